/*
 * Drives a guard that patrols waypoints with an A* Seeker until it sees the player, then chases
 * and shoots. seeker.StartPath completes asynchronously in OnPathComplete, which replaces path.
 * Movement consumes path.vectorPath from the front. Once target is set, FindPathToTarget
 * re-requests a path and may fire every 0.3 seconds, while Update accumulates canShootTime. A
 * player death clears target through the onDie listener, returning the guard to patrol.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class Enemy : Character {
	public Transform target;
    private Path path;
    public Transform[] waypoints;
    private int waypoint;
    private Seeker seeker;

    /// <summary>
    /// Both masks default to -1, meaning all layers. maskLook governs sight and maskCanShoot
    /// governs a clear shot.
    /// </summary>
    public LayerMask maskLook = -1;
    public LayerMask maskCanShoot = -1;
    public float waitTimeBeforeAttack = 0.8f;
    /// <summary>
    /// Time with an unbroken clear shot. MoveToTarget keeps advancing until it reaches one second.
    /// </summary>
    private float canShootTime;
    /// <summary>
    /// The step through waypoints, +1 or -1.
    /// </summary>
    private int waypointDirect = 1;
   
    void Start () {
        Init();

        seeker = GetComponent<Seeker>();

        if (waypoints.Length > 0) {
            seeker.StartPath(transform.position, waypoints[waypoint].position, OnPathComplete);
        }

        weapon = Weapons.Instance.NewPistol(this, 100);

        if (target != null) {
            StartCoroutine(FindPathToTarget());
        }

        MoveDirect(Vector2.zero);

        // Parenting under securities puts the guard among the aim-assist candidates that
        // Player.FindClosestEnemy iterates.
        transform.parent = Level.Instance.securities;
    }
  
    bool PlayerVisible () {
        if (Player.Instance == null) {
            return false;
        }
        // Only a guard whose body reports isVisible can spot the player. The ray must reach a
        // Player-tagged collider first, so anything on maskLook in between blocks sight.
        if (body.isVisible == false) {
            return false;
        }
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Player.Instance.transform.position - transform.position, 100, maskLook);
        if (hit.collider != null && hit.collider.tag == "Player") {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets canShootTime when there is no player or the shot is blocked, so the one-second hold
    /// in MoveToTarget restarts each time the line of fire breaks.
    /// </summary>
    bool CanShootToPlayer () {
        if (Player.Instance == null) {
            canShootTime = 0;
            return false;
        }
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Player.Instance.transform.position - transform.position, 100, maskCanShoot);
        if (hit.collider != null && hit.collider.tag == "Player") {
            return true;
        }

        canShootTime = 0;

        return false;
    }

    void Update () {
        if (target == null) {
            MoveByWaypoints();
            if (PlayerVisible()) {
                // A listener is added each time the player is spotted while there is no target; they
                // are removed when the guard is destroyed.
                Player.Instance.onDie.AddListener(OnPlayerDie);

                target = Player.Instance.transform;
                StartCoroutine(FindPathToTarget());
            }
            return;
        }
        MoveToTarget();
        canShootTime += Time.deltaTime;
    }

    void OnPlayerDie () {
        target = null;
    }

    IEnumerator FindPathToTarget () {
        // Delays both the first path request and the first shot after the player is spotted.
        yield return new WaitForSeconds(waitTimeBeforeAttack);
        while (true) {
            if (target == null) {
               yield break;
            }
            seeker.StartPath(transform.position, target.position, OnPathComplete);
            if (CanShootToPlayer() && body.isVisible) {
                fireBullet();
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    void OnDestroy () {
        if (Player.Instance != null) {
            Player.Instance.onDie.RemoveListener(OnPlayerDie);
        }
    }

    public void MoveByWaypoints () {
        if (path == null) {
            return;
        }
        if (waypoints.Length == 0) {
            return;
        }
        
        if (path.vectorPath.Count == 0) {
            // At either end of the list the direction flips, so the guard walks the waypoints back
            // and forth: 0,1,2,1,0 for three points. A single waypoint is kept.
            if (waypoint == waypoints.Length - 1) {
                waypointDirect = -1;
            } else if (waypoint == 0) {
                waypointDirect = 1;
            }

            waypoint = Mathf.Clamp(waypoint + waypointDirect, 0, waypoints.Length - 1);

            seeker.StartPath(transform.position, waypoints[waypoint].position, OnPathComplete);
            return;
        }
        LookAt(path.vectorPath[0]);

        MoveDirect(path.vectorPath[0] - transform.position);
    
        // 8 units is the arrival radius. The next call steers toward the following point.
        if (Vector3.Distance(transform.position, path.vectorPath[0]) < 8) {
            path.vectorPath.RemoveAt(0);
        }
    }

    public void MoveToTarget () {
        if (path == null) {
            return;    
        }
        if (path.vectorPath.Count == 0) {
            return;
        }

        LookAt(target.position);
        float dist = Vector3.Distance(transform.position, target.position);
        // Keeps advancing while farther than 40 units or until a clear shot has lasted a second.
        // For example, at 30 units with canShootTime 0.5 it still moves. Otherwise it stops and
        // only turns to face the target.
        if (dist > 40 || canShootTime < 1) {
            MoveDirect(path.vectorPath[0] - transform.position);
        } else {
            rig.velocity = Vector2.zero;
        }

        if (Vector3.Distance(transform.position, path.vectorPath[0]) < 8) {
            path.vectorPath.RemoveAt(0);
        }
    }

    /// <summary>
    /// Failed searches are ignored, so the guard keeps following its previous path.
    /// </summary>
    public void OnPathComplete (Path p) {
        if (p.error == false) {
            path = p;
        }
    }
}
