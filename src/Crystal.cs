/*
 * Spins one degree per frame. When a Player-tagged collider enters while the component is enabled,
 * it adds one genesis charge and spends it at once through OnToggleGenesis(true), which starts the
 * shield, then destroys itself.
 */
using UnityEngine;

public class Crystal : MonoBehaviour {
    private float angle;

    void Start () {
    
    }
    void Update () {
        angle++;
        if (angle > 360) {
            angle = 0;
        }
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (enabled == false) {
            return;
        }

        if (other.tag != "Player") {
            return;
        }

        Weapons.Instance.genesis.cartridgeCount += 1;
        Interface.Instance.OnToggleGenesis(true);
        GameController.Instance.sound.Success();

        Destroy(gameObject);
    }
}
