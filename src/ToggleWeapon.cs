using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon slot toggle in the level; the slot is hidden when no weapon is set.
/// </summary>
public class ToggleWeapon : MonoBehaviour {

    private Toggle toggle;
    private Image icon;
    public Weapon weapon;
    // Use this for initialization
    void Awake () {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnChanged);
        icon = transform.FindChild("Icon").GetComponent<Image>();

        SetWeapon(weapon);
    }

    public void SetWeapon(Weapon weapon)
    {
        this.weapon = weapon;
        if (weapon != null)
        {
            icon.sprite = weapon.Icon;
        }
        gameObject.SetActive(weapon != null);
    }

    public void OnChanged(bool value)
    {
        if (weapon == null)
        {
            return;
        }

        // Turning off only stops this weapon updating the interface.
        if (!value)
        {
            weapon.onCartridgeCountChanged.RemoveListener(Interface.Instance.OnWeaponChanged);
            return;
        }

        // Reloads on selection only when the magazine is not already full.
        if (toggle.isOn && weapon.cartridgeLoaded< weapon.capacity)
        {
            GameController.Instance.sound.WeaponReload();

            weapon.Reload();
        }
        GameController.Instance.sound.Click();

        // Set weapon as active
        Player.Instance.weapon = weapon;

        // Set updating interface
        if (value)
        {
            // The listener is added each time the toggle turns on and removed when it turns off.
            weapon.onCartridgeCountChanged.AddListener(Interface.Instance.OnWeaponChanged);
        }
        else
        {
            weapon.onCartridgeCountChanged.RemoveListener(Interface.Instance.OnWeaponChanged);
        }
    }
}
