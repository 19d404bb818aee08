/*
 * A pickup that adds cartridgeCount, truncated to an int, to the player's current weapon when a
 * Player-tagged collider enters its trigger. It then refreshes the ammo text and destroys itself.
 * If the player has no weapon, it stays.
 */
using UnityEngine;

public class CartridgeBox : MonoBehaviour {
    public float cartridgeCount = 7;

    void Start () {
	
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag != "Player") {
            return;
        }
        Weapon weapon = Player.Instance.weapon;
        if (weapon == null) {
            return;
        }

        weapon.cartridgeCount += (int)cartridgeCount;

        Interface.Instance.OnCartridgeChange();

        GameController.Instance.sound.Success();

        Destroy(gameObject);
    }
}
