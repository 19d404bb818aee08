using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One weapon: its stats are scene data, its bought state and cartridges are saved under the
/// object's name, and Shoot fires from the magazine at the weapon's rate.
/// </summary>
public class Weapon : MonoBehaviour {

    [System.Serializable]
    public class WeaponEvent : UnityEvent<Weapon> {
    }

    public string displayName;
    public Sprite Icon;
    public int price;
    public int cartridgesPrice;
    // Shots a second.
    public int speed;
    // Rounds in a magazine; 0 for weapons whose rounds are single, such as the grenade.
    public int capacity;
    public float damage;
    public bool isAuto;
    public bool unlimitedCartridges;
    public GameObject bulletPref;
    public int bodyState;
    public int weaponState;
    public Vector3 firePosition;
    public Vector3 bulletPosition;
    public Character owner;

    public WeaponEvent onCartridgeCountChanged = new WeaponEvent();

    public int cartridgeLoaded;
    public float timeFireLeft;

    public bool bought {
        get {
            return PlayerPrefs.GetInt(name + "_bought", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt(name + "_bought", value ? 1 : 0);
        }
    }

    /// <summary>
    /// All the rounds the player holds, the loaded ones included.
    /// </summary>
    public int cartridgeCount {
        get {
            return PlayerPrefs.GetInt(name + "_cartridges", 0);
        }
        set {
            PlayerPrefs.SetInt(name + "_cartridges", value);
            onCartridgeCountChanged.Invoke(this);
        }
    }

    void Update () {
        timeFireLeft -= Time.deltaTime;
    }

    public void Reload () {
        cartridgeLoaded = unlimitedCartridges ? capacity : Mathf.Min(capacity, cartridgeCount);
        onCartridgeCountChanged.Invoke(this);
    }

    public bool Shoot (Vector3 position) {
        if (timeFireLeft > 0) {
            return false;
        }
        // A capacity-0 weapon fires from the count alone.
        if ((capacity == 0) ? (cartridgeCount <= 0) : (cartridgeLoaded <= 0)) {
            return false;
        }

        Quaternion rotation = owner.transform.rotation;
        GameObject bullet = Instantiate(bulletPref, position, rotation);
        bullet.tag = owner.tag;
        Bullet bulletScript = bullet.GetComponent<Bullet>();
        bulletScript.damage = damage;
        bullet.GetComponent<Rigidbody2D>().velocity = rotation * Vector3.right * bulletScript.speed;

        if (capacity > 0) {
            cartridgeLoaded -= 1;
        }
        if (!unlimitedCartridges) {
            cartridgeCount -= 1;
        }
        if (capacity > 0 && cartridgeLoaded == 0) {
            Reload();
        }
        timeFireLeft = 1.0f / speed;

        GameController.Instance.sound.WeaponRelease();
        return true;
    }
}
