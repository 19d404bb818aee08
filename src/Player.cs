/*
 * Controls the player as a singleton: reads movement and aiming each frame, fires, and draws an
 * aiming laser. On other platforms it aims at the mouse and fires while the left button is held
 * over no UI. On Android the look joystick aims, with help toward visible guards under
 * Level.Instance.securities. Android fires on release, or continuously for automatic weapons, and
 * turns toward movement once the look stick has been idle for fogotTargetTime. Interface starts
 * the ActivateShield coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CnControls;
using UnityEngine.EventSystems;

public class Player : Character {
    public static Player Instance;
    /// <summary>
    /// Seconds since the look stick last left its rest position.
    /// </summary>
    private float fogotTagetTimeLeft;
    public float fogotTargetTime = 2;
    private Vector2 joystickLookPrev = Vector2.zero;
    public LayerMask maskLaser = -1;
    private LineRenderer line;
    private Transform laserEndPos;

    void Awake () {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        Init();
        // Every level starts the player at this fixed point.
        transform.position = new Vector3(-376, 0, -1);
        shieldTrans.gameObject.SetActive(false);
        line = GetComponent<LineRenderer>();
        laserEndPos = bulletPos.FindChild("LaserEndPos").GetComponent<Transform>();
    }

    void Update () {
        fogotTagetTimeLeft += Time.deltaTime;

        Vector2 moveDirect = new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
        MoveDirect(moveDirect);
        if (Application.platform != RuntimePlatform.Android) {
            LookAt(FindClosestEnemy(Camera.main.ScreenToWorldPoint(Input.mousePosition)));
            if (Input.GetMouseButton(0)) {
                if (!EventSystem.current.IsPointerOverGameObject())
                    fireBullet();
            }
        } else {
            Vector2 lookDirect = new Vector2(CnInputManager.GetAxis("LookHorizontal"), CnInputManager.GetAxis("LookVertical"));
            // Starting to aim resets the timer that decides when movement takes over facing.
            if (joystickLookPrev == Vector2.zero && lookDirect != Vector2.zero) {
                fogotTagetTimeLeft = 0;
            }
            // The release edge fires one shot, so non-automatic weapons shoot when the stick is
            // let go.
            if (lookDirect == Vector2.zero && joystickLookPrev != Vector2.zero) {
                fireBullet();
            }
            if (lookDirect != Vector2.zero) {
                LookAt(FindClosestEnemy(new Vector2(transform.position.x, transform.position.y) + lookDirect));
                if (weapon != null && weapon.isAuto) {
                    fireBullet();
                }
            } else if (moveDirect != Vector2.zero && fogotTagetTimeLeft > fogotTargetTime) {
                LookAt(new Vector2(transform.position.x, transform.position.y) + moveDirect);
            }
            joystickLookPrev = lookDirect;
        }

        // The laser runs from bulletPos to LaserEndPos and is cut short at the first maskLaser hit
        // within 100 units.
        line.enabled = weapon != null;
        if (weapon != null) {
            line.SetPosition(0, bulletPos.position);
            line.SetPosition(1, laserEndPos.position);
            RaycastHit2D hit = Physics2D.Raycast(bulletPos.position, laserEndPos.position - bulletPos.position, 100, maskLaser);
            if (hit.collider != null) {
                line.SetPosition(1, hit.point);
            }
        }
    }

    static float AIM_ANGLE_HELP = 6;
    /// <summary>
    /// On Android, picks the guard whose direction is closest in angle to the target direction,
    /// among guards whose ray hits their own collider first. A guard 5 degrees off beats one 20
    /// degrees off, whatever their distances. Otherwise target is returned unchanged.
    /// </summary>
    public Vector3 FindClosestEnemy (Vector3 target) {
        if (Application.platform != RuntimePlatform.Android) {
            return target;
        }
        // A level without a "Securities" child has no guards to aim at.
        if (Level.Instance.securities == null) {
            return target;
        }
        float minAngle = 360;
        Transform targetEnemy = null;
        foreach (Transform enemy in Level.Instance.securities) {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, enemy.position - transform.position, 100, maskLaser);
            if (hit.collider == null) {
                continue;
            }
            if (hit.collider.gameObject != enemy.gameObject) {
                continue;
            }
            float angle = Vector2.Angle(target - transform.position, enemy.position - transform.position);
            if (angle < minAngle) {
                minAngle = angle;
                targetEnemy = enemy;
            }
        }

        if (targetEnemy != null) {
            return targetEnemy.position;
        }

        return target;
    }

    public IEnumerator ActivateShield (float shieldLifeTime) {
        shieldTrans.gameObject.SetActive(true);

        // Fades in ten equal steps: alpha goes 0.8, 0.74, down to 0.26 as tick falls from 10 to 1.
        // A 10-second shield ticks once per second.
        float tickTime = shieldLifeTime / 10;
        for (int tick = 10; tick > 0; tick--) {
            shieldTrans.GetComponent<MeshRenderer>().materials[0].SetColor("_RimColor", new Color(1, 1, 1, tick * 0.06f + 0.2f));
            yield return new WaitForSeconds(tickTime);
        }

        shieldTrans.gameObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Defining LateUpdate here hides Character's, so the base call keeps its per-frame work
    /// running.
    /// </summary>
    void LateUpdate () {
        base.LateUpdate();
    }
}
