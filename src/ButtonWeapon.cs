/*
 * Shows one weapon as a shop tile. Start looks up the tile's child labels and images by fixed
 * names and fills them from the assigned Weapon. UpdateButtonState then dims or hides parts
 * depending on whether the weapon is bought or the tile is selected. The bought and selected
 * setters rerun that styling, and cartridges writes the count through to both the weapon and its
 * label. A click hands the tile to InterfaceShop, whose currentButtonWeapon setter clears the old
 * tile's selection and marks this one. The setters use components found in Start, so Start must
 * have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWeapon : MonoBehaviour
{
    /// <summary>
    /// Source of the tile's labels; the bought flag and cartridge count are stored on it, not on
    /// this component.
    /// </summary>
    public Weapon weapon;
    public Sprite bkgActive;
    public Sprite bkgInactive;

    private Image bkgImage;
    private Text title;
    private Image imgCoin;
    private Text price;
    private Image icon;
    private Image imgSpeed;
    private Text speed;
    private Image imgCapacity;
    private Text capacity;
    private Image imgDamage;
    private Text damage;
    private Image imgCartridges;
    private Text txtCartridges;
    /// <summary>
    /// Selection belongs to the tile only and is not stored on the weapon.
    /// </summary>
    private bool _selected = false;
    // Use this for initialization
    void Start()
    {
        bkgImage = GetComponent<Image>();
        title = transform.FindChild("pnlTitle").FindChild("txtTitle").GetComponent<Text>();
        imgCoin = transform.FindChild("pnlTitle").FindChild("imgCoin").GetComponent<Image>();
        price = transform.FindChild("pnlTitle").FindChild("txtPrice").GetComponent<Text>();
        icon = transform.FindChild("imgWeapon").GetComponent<Image>();
        imgSpeed = transform.FindChild("imgSpeed").GetComponent<Image>();
        speed = transform.FindChild("txtSpeed").GetComponent<Text>();
        imgCapacity = transform.FindChild("imgCapacity").GetComponent<Image>();
        capacity = transform.FindChild("txtCapacity").GetComponent<Text>();
        imgDamage = transform.FindChild("imgDamage").GetComponent<Image>();
        damage = transform.FindChild("txtDamage").GetComponent<Text>();
        imgCartridges = transform.FindChild("imgCartridges").GetComponent<Image>();
        txtCartridges = transform.FindChild("txtCartridges").GetComponent<Text>();

        title.text = weapon.displayName;
        
        price.text = weapon.price.ToString();
        icon.sprite = weapon.Icon;
        speed.text = weapon.speed.ToString();
        capacity.text = weapon.capacity.ToString();
        // The damage label is filled only for weapons with a bullet prefab, and the same test
        // below hides the damage icon and label otherwise.
        if (weapon.bulletPref != null)
        {
            damage.text = weapon.damage.ToString();
        }
        
        // A zero speed or capacity hides that stat's icon and label instead of showing 0.
        imgSpeed.gameObject.SetActive(weapon.speed > 0);
        speed.gameObject.SetActive(weapon.speed > 0);
        imgCapacity.gameObject.SetActive(weapon.capacity > 0);
        capacity.gameObject.SetActive(weapon.capacity > 0);
        imgDamage.gameObject.SetActive(weapon.bulletPref != null);
        damage.gameObject.SetActive(weapon.bulletPref != null);

        UpdateButtonState();

        // Weapons with unlimited cartridges show the infinity sign instead of a count.
        if (weapon.unlimitedCartridges)
        {
            char symbol = '\u221E';
            txtCartridges.text = symbol.ToString();
        }
        else
        {
            txtCartridges.text = weapon.cartridgeCount.ToString();
        }
      
        // Translates the weapon name after it was set at the top of Start.
        title.text = Translater.TranslateString(title.text);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Keeps the colour's RGB and sets alpha to 1 when enabled and 0.25 otherwise, so a dimmed
    /// element is faded but still visible.
    /// </summary>
    private Color GetElementColor(Color color, bool enabled)
    {
        return new Color(color.r, color.g, color.b, enabled ? 1: 0.25f);
    }

    public int cartridges
    {
        get
        {
            return weapon.cartridgeCount;
        }
        set
        {
            // Writes to the weapon first, then shows the stored count; the shop adds with +=, so a
            // count of 10 plus a capacity of 30 stores and shows 40.
            weapon.cartridgeCount = value;
            txtCartridges.text = weapon.cartridgeCount.ToString();
        }
    }

    public bool bought
    {
        get
        {
            return weapon.bought;
        }
        set
        {
            weapon.bought = value;
            UpdateButtonState();
        }
    }

    public bool selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;
            UpdateButtonState();

            // The background swaps between the active and inactive sprites; UpdateButtonState
            // above changes only alpha.
            bkgImage.sprite = (!_selected) ? bkgInactive:bkgActive;
        }
    }

    private void UpdateButtonState()
    {
        // An element is at full alpha when the weapon is bought or the tile is selected, so an
        // unbought, unselected tile shows its stats at 0.25.
        title.color = GetElementColor(title.color, bought || selected);
        icon.color = GetElementColor(icon.color, bought || selected);
        imgSpeed.color = GetElementColor(imgSpeed.color, bought || selected);
        speed.color = GetElementColor(icon.color, bought || selected);
        imgCapacity.color = GetElementColor(imgCapacity.color, bought || selected);
        capacity.color = GetElementColor(icon.color, bought || selected);
        imgDamage.color = GetElementColor(imgDamage.color, bought || selected);
        damage.color = GetElementColor(icon.color, bought || selected);

        // The cartridge icon and count are fully transparent until the weapon is bought, matching
        // the shop, which offers cartridges only for bought weapons.
        if (!weapon.bought)
        {
            imgCartridges.color = new Color(imgCartridges.color.r, imgCartridges.color.g, imgCartridges.color.b, 0);
            txtCartridges.color = new Color(txtCartridges.color.r, txtCartridges.color.g, txtCartridges.color.b, 0);
        }
        else
        {
            imgCartridges.color = GetElementColor(imgCartridges.color, bought || selected);
            txtCartridges.color = GetElementColor(txtCartridges.color, bought || selected);
        }

        // Price and coin icon do the reverse: alpha 1 before purchase, 0 after.
        imgCoin.color = new Color(imgCoin.color.r, imgCoin.color.g, imgCoin.color.b, (weapon.bought)?(0):(1));
        price.color = new Color(price.color.r, price.color.g, price.color.b, (weapon.bought) ? (0) : (1));
    }

    public void OnButtonClick()
    {
        GameController.Instance.sound.Click();
        // Buy stays interactable only for an unbought weapon; assigning the tile next lets the
        // shop deselect the previous tile and select this one.
        InterfaceShop.Instance.buttonBuy.interactable = !weapon.bought;
        InterfaceShop.Instance.currentButtonWeapon = this;
    }
}
