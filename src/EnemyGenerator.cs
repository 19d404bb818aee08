/*
 * Spawns enemyPref at this transform after startTime seconds, then every generateTime seconds,
 * aiming each spawn at the player. PlayerDie stops the coroutine, so nothing spawns after the
 * player dies.
 */
using UnityEngine;
using System.Collections;

public class EnemyGenerator : MonoBehaviour {
    public GameObject enemyPref;
    public float generateTime;
    public float startTime;

    private bool playerDie;
    private Coroutine generate;

    void Start () {
        Player.Instance.onDie.AddListener(PlayerDie);
        generate = StartCoroutine(Generate());
    }

    void Update () {
    }

    public void PlayerDie () {
        playerDie = true;
        StopCoroutine(generate);
    }

    IEnumerator Generate () {
        yield return new WaitForSeconds(startTime);
        while (true) {
            // PlayerDie stops this coroutine, so this branch is not reached.
            if (playerDie) {
                yield return null;
            }
            GameObject enemyGameObject = Instantiate(enemyPref, transform.position, transform.rotation);
            Enemy enemy = enemyGameObject.GetComponent<Enemy>();
            enemy.enabled = true;
            if (!playerDie) {
                // Setting target before the new Enemy's Start runs makes it begin FindPathToTarget
                // instead of patrolling.
                enemy.target = Player.Instance.transform;
            }

            yield return new WaitForSeconds(generateTime);
        }
    }
}
