/*
 * Runs the shop scene. Start sizes the weapon grid, pays out the last run's rewards from
 * GameController.gameResult, shows them on PanelGameResult, then clears the result. Weapon tiles
 * and shop items register through currentButtonWeapon and currentButtonShopItem, whose setters
 * keep at most one of the two selected and decide whether the buy and cartridge buttons appear.
 * The buy handlers spend coins through the coins property, which stores the balance in
 * GameController and refreshes the label. They then reassign the current tile to recompute the
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class InterfaceShop : MonoBehaviour {

    public static InterfaceShop Instance;

    public Transform panelInfo;
    public Text txtCoins;
    public ScrollRect scrollViewWeapons;
    public Button buttonBuy;
    public Button buttonPlay;
    public Button buttonBuyCartridges;
    public int priceWin;
    public int priceSecurityDie;

    public Toggle toggleSound;
    public Toggle toggleMusic;

    public Text textCoinsItem;

    private Text txtWeaponPrice;
    private Text txtCartridges;
    private Text txtCartridgesPrice;
    private ButtonWeapon _currentButtonWeapon;
    private ButtonShopItem _currentButtonShopItem;
    public ButtonWeapon currentButtonWeapon
    {
        get
        {
            return _currentButtonWeapon;
        }
        set
        {
            // Deselects the previous tile first, so reassigning the same tile deselects and then
            // reselects it; the buy handlers use this to refresh the buttons after coins change.
            if (_currentButtonWeapon != null)
            {
                _currentButtonWeapon.selected = false;
            }
            _currentButtonWeapon = value;

            // A null assignment leaves both buttons in their last state.
            if (_currentButtonWeapon == null)
            {
                return;
            }
            else
            currentButtonShopItem = null;

            // The shop item was just set to null, and its setter deselects the item and returns
            // early, so the two setters do not call each other in a loop.
            _currentButtonWeapon.selected = true;
            // Buy shows for an unbought weapon the player can afford, and cartridges for a bought
            // one the player can afford; with 300 coins and a price of 500, an unbought weapon
            // shows neither.
            buttonBuy.gameObject.SetActive(_currentButtonWeapon != null && !_currentButtonWeapon.bought 
                && !(coins < _currentButtonWeapon.weapon.price));
            buttonBuyCartridges.gameObject.SetActive(_currentButtonWeapon != null && _currentButtonWeapon.bought 
                && !(coins < _currentButtonWeapon.weapon.cartridgesPrice));

            txtWeaponPrice.text = _currentButtonWeapon.weapon.price.ToString();
            // A weapon with capacity 0 gets one cartridge per purchase, so the label shows 1;
            // OnButtonCartridgesBuyClick adds by the same rule.
            if (_currentButtonWeapon.weapon.capacity == 0)
            {
                txtCartridges.text = "1";
            }
            else
            {
                txtCartridges.text = _currentButtonWeapon.weapon.capacity.ToString();
            }
            txtCartridgesPrice.text = _currentButtonWeapon.weapon.cartridgesPrice.ToString();
        }
    }

    public ButtonShopItem currentButtonShopItem
    {
        get
        {
            return _currentButtonShopItem;
        }
        set
        {
            if (_currentButtonShopItem != null)
            {
                _currentButtonShopItem.selected = false;
            }
            _currentButtonShopItem = value;

            if (_currentButtonShopItem == null)
            {
                return;
            }
            else
                currentButtonWeapon = null;

            _currentButtonShopItem.selected = true;
            // Shop items use only buttonBuy, and its price label is shared with weapons.
            buttonBuy.gameObject.SetActive((coins >= _currentButtonShopItem.shopItem.price));
            buttonBuyCartridges.gameObject.SetActive(false);
           
            txtWeaponPrice.text = _currentButtonShopItem.shopItem.price.ToString();
        }
    }

    public int coins
    {
        get { return GameController.coins; }
        // Every write goes to PlayerPrefs through GameController and updates the label, so
        // subtractions elsewhere need no extra refresh.
        set { GameController.coins = value; txtCoins.text = value.ToString(); }
    }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
    // Use this for initialization
    void Start () {

        int countInLine = 5;
        float itemWidthMin = 200;
        GridLayoutGroup grid = scrollViewWeapons.content.GetComponent<GridLayoutGroup>();
        // Divides the content width left after padding and spacing among five cells: 1200 - 20 -
        // 20 - 5*10 = 1110, giving 222 per cell.
        float itemWidth = scrollViewWeapons.content.GetComponent<RectTransform>().rect.width 
            - grid.padding.left - grid.padding.right
            - grid.spacing.x * countInLine;
        itemWidth /= countInLine;
        // Cells are never narrower than 200.
        if (itemWidth< itemWidthMin)
        {
            itemWidth = itemWidthMin;
        }
        // Height scales with width to keep the cell's aspect ratio, so a 100x150 cell becomes
        // 222x333.
        grid.cellSize = new Vector2(itemWidth, itemWidth * grid.cellSize.y / grid.cellSize.x);

        txtWeaponPrice = buttonBuy.transform.FindChild("txtPrice").GetComponent<Text>();
        txtCartridges = buttonBuyCartridges.transform.FindChild("txtCartridges").GetComponent<Text>();
        txtCartridgesPrice = buttonBuyCartridges.transform.FindChild("txtPrice").GetComponent<Text>();
        // Both buttons stay hidden until a tile or item is selected.
        buttonBuy.gameObject.SetActive(false);
        buttonBuyCartridges.gameObject.SetActive(false);

        // The panel shows the same sums that are added to coins just below, and hides itself after
        // 3 seconds.
        StartCoroutine(PanelGameResult.Instance.Show(GameController.gameResult.securityDied, 
            GameController.gameResult.securityDied * priceSecurityDie, 
            (GameController.gameResult.isWin) ? (priceWin):(0),
            3.0f));
        coins += GameController.gameResult.securityDied * priceSecurityDie;
        if (GameController.gameResult.isWin)
        {
            coins += priceWin;
        }

        // Clearing the result right after payout keeps a later load of this scene from paying the
        // same run twice.
        GameController.gameResult = new GameController.GameResult();

        txtCoins.text = coins.ToString();
        toggleSound.isOn = GameController.Instance.sound.soundEnabled;
        toggleMusic.isOn = GameController.Instance.sound.musicEnabled;

        TranslateButton(buttonPlay);
        TranslateButton(buttonBuy);
        TranslateButton(buttonBuyCartridges);

        textCoinsItem.text = Translater.TranslateString("Монеты");
    }

    private void TranslateButton(Button button)
    {
        Text text = button.transform.FindChild("Text").GetComponent<Text>();
        text.text = Translater.TranslateString(text.text);
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void OnButtonPlayClick()
    {
        GameController.Instance.LoadLevel();
    }

    public void OnButtonBuyClick()
    {
       
        GameController.Instance.sound.Click();
        if (currentButtonWeapon != null)
        {
            // There is no coin check here: buttonBuy is shown for a weapon only when coins cover
            // its price.
            currentButtonWeapon.bought = true;
            coins -= currentButtonWeapon.weapon.price;
            // Reassigning refreshes the buy and cartridge buttons for the new balance and bought
            // state.
            currentButtonWeapon = currentButtonWeapon;

            Analytics.CustomEvent("buyWeapon", new Dictionary<string, object>
            {
                { "weapon", currentButtonWeapon.weapon.name },
                { "coinsLeft", coins },
                { "level", GameController.Instance.level }
            });
        }
        else if (currentButtonShopItem != null)
        {
            // Shop items check the price and deduct coins themselves in Buy.
            currentButtonShopItem.shopItem.Buy();
        }
    }

    public void OnButtonCartridgesBuyClick()
    {
        if (currentButtonWeapon == null)
        {
            return;
        }

        GameController.Instance.sound.Click();
        if (currentButtonWeapon.weapon.capacity == 0)
        {
            currentButtonWeapon.cartridges += 1;
        }
        else
        {
            // Capacity 30 adds 30 cartridges for one cartridgesPrice; capacity 0 added 1 above.
            currentButtonWeapon.cartridges += currentButtonWeapon.weapon.capacity;
        }
        coins -= currentButtonWeapon.weapon.cartridgesPrice;
        currentButtonWeapon = currentButtonWeapon;

        Analytics.CustomEvent("buyCartridges", new Dictionary<string, object>
            {
                { "weapon", currentButtonWeapon.weapon.name },
                { "coinsLeft", coins }
            });
    }

    public void InfoShow(string text)
    {
        panelInfo.Find("Text").GetComponent<Text>().text = Translater.TranslateString(text);
        panelInfo.GetComponent<Animator>().SetBool("visible", true);
    }

    public void InfoShow(string text, float time)
    {
        InfoShow(text);
        // Hides the panel by method name after time seconds.
        Invoke("InfoHide", time);
    }

    public void InfoHide()
    {
        panelInfo.GetComponent<Animator>().SetBool("visible", false);
    }

    public void OnPurchaseComplite(Product product)
    {
        if (product == null)
        {
            return;
        }

        // Only the coins_1000 product is credited; other ids are logged and grant nothing.
        switch (product.definition.id)
        {
            case "coins_1000":
                coins += 1000;
                Debug.Log("Gold 1000 purchase complite");
                break;
            default:
                Debug.Log(string.Format("Unrecognized productId \"{0}\"", product.definition.id));
                break;
        }
    }

    public void OnTriggerSoundChange(bool value)
    {
        GameController.Instance.sound.soundEnabled = value;
    }

    public void OnTriggerMusicChange(bool value)
    {
        GameController.Instance.sound.musicEnabled = value;
    }
}
