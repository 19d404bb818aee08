/*
 * Runs the in-level HUD as a singleton: weapon carousel, ammo, grenade and genesis counters,
 * health text and a timed info panel. Start trims the weapon list to bought weapons, selects the
 * first, instantiates the current level prefab and subscribes to the player's fire and health
 * events, so Player.Awake must already have run. OnButtonWeaponChangeClick wraps weaponIndex,
 * scrolls the list and turns that entry's Toggle on, and OnCartridgeChange rebuilds the ammo text.
 * Spending a genesis charge starts a ten-second shield and hides the genesis toggle for
 * genesisTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class Interface : MonoBehaviour {
    public static Interface Instance;

    public Transform panelInfo;
    public GameObject panelWeapon;
    public GameObject panelWeaponSelect;
    public ScrollRect scrollViewWeapons;
    public float genesisTime = 30;

    public ToggleWeapon toggleGrenade;
    public Toggle toggleGenesis;
    public Text textCartridges;
    public Text textGrenades;
    public Text textGenesisCount;
    public Image imageTime;
    public Text textTime;
    public Text textLevel;

    public Text textHealth;

    public GameObject joystickMove;
    public GameObject joystickLook;

    private int weaponIndex;
    private float genesisTimeLeft;

    /// <summary>
    /// Keeps the first instance and destroys any later duplicate.
    /// </summary>
    void Awake () {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// Resizes around the pivot by splitting the size change between offsetMin and offsetMax. With
    /// pivot x 0.5 and a width gain of 20, offsetMin.x moves by -10 and offsetMax.x by +10, so the
    /// centre stays put.
    /// </summary>
    public void SetRectSize (RectTransform trans, Vector2 newSize) {
        Vector2 oldSize = trans.rect.size;
        Vector2 deltaSize = newSize - oldSize;
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }

    void Start () {
        // Every entry is stretched to the viewport width, so one entry fills the view at each
        // scroll stop.
        float width = scrollViewWeapons.viewport.GetComponent<RectTransform>().rect.size.x;
        int visibleWeaponCount = scrollViewWeapons.content.childCount;

        // Walks backward so removing children does not shift the indices still to visit. Destroy is
        // deferred to the end of the frame, so an unbought entry is detached first, or it would be
        // selected below.
        for (int i = scrollViewWeapons.content.childCount - 1; i >= 0; i--) {
            Transform weaponSelect = scrollViewWeapons.content.GetChild(i);
            RectTransform weaponSize = weaponSelect.GetComponent<RectTransform>();
            SetRectSize(weaponSize, new Vector2(width, weaponSize.rect.size.y));

            Weapon weapon = weaponSelect.GetComponent<ToggleWeapon>().weapon;

            if (weapon == null) {
                continue;
            }

            if (weapon.bought == false) {
                weaponSelect.parent = null;
                Destroy(weaponSelect.gameObject);
                visibleWeaponCount--;
                continue;
            }
        }

        if (toggleGrenade.weapon.bought == false) {
            toggleGrenade.SetWeapon(null);
        }

        textGrenades.text = Weapons.Instance.grenade.cartridgeCount.ToString();

        Player.Instance.onFire.AddListener(OnPlayerFire);

        // With no bought entries the selector and ammo text are hidden. Otherwise a step of 0
        // selects the entry at weaponIndex, which starts at 0.
        if (visibleWeaponCount <= 0) {
            panelWeaponSelect.SetActive(false);
            textCartridges.gameObject.SetActive(false);
        } else {
            OnButtonWeaponChangeClick(0);
        }

        Instantiate(GameController.Instance.levelPrefs[GameController.Instance.level]);

        toggleGrenade.gameObject.SetActive(Weapons.Instance.grenade.bought && Weapons.Instance.grenade.cartridgeCount > 0);
        UpdateGenesisStatus();

        // Shows the 1-based level and the total. For example, level index 2 with 5 prefabs reads
        // "3-5".
        textLevel.text = (GameController.Instance.level + 1).ToString() + "-" + GameController.Instance.levelPrefs.Length.ToString();

        joystickMove.SetActive(Application.platform == RuntimePlatform.Android);
        joystickLook.SetActive(Application.platform == RuntimePlatform.Android);

        Player.Instance.onHealthChanged.AddListener(OnPlayerHealthChange);
        OnPlayerHealthChange();
    }

    /// <summary>
    /// The value keeps falling below zero after the cooldown; only the test against zero matters.
    /// </summary>
    void Update () {
        genesisTimeLeft -= Time.deltaTime;

        UpdateGenesisStatus();
    }

    void UpdateGenesisStatus () {
        Weapon genesis = Weapons.Instance.genesis;
        textGenesisCount.text = genesis.cartridgeCount.ToString();
        // The toggle appears only when genesis is bought, holds a charge and its cooldown has
        // elapsed.
        toggleGenesis.gameObject.SetActive(genesis.bought && genesis.cartridgeCount > 0 && genesisTimeLeft <= 0);
    }

    public void InfoShow (string text) {
        panelInfo.Find("Text").GetComponent<Text>().text = Translater.TranslateString(text);
        panelInfo.GetComponent<Animator>().SetBool("visible", true);
    }

    /// <summary>
    /// Hides the panel after time seconds through Invoke by method name; the one-argument overload
    /// leaves it shown.
    /// </summary>
    public void InfoShow (string text, float time) {
        InfoShow(text);
        Invoke("InfoHide", time);
    }

    public void InfoHide () {
        panelInfo.GetComponent<Animator>().SetBool("visible", false);
    }

    /// <summary>
    /// Freezes the level, shows the loss message and returns to the shop after 4 seconds.
    /// </summary>
    public void Lost () {
        Level.Instance.stopped = true;
        InfoShow("Вы проиграли");
        Invoke("LoadShop", 4);
        return;
    }

    public void LoadShop () {
        GameController.Instance.LoadShop();
    }

    /// <summary>
    /// direct is a step: +1, -1, or 0 to reselect. The index wraps both ways: with 3 entries, 2+1
    /// gives 0 and 0-1 gives 2.
    /// </summary>
    public void OnButtonWeaponChangeClick (int direct) {
        weaponIndex += direct;
        if (weaponIndex >= scrollViewWeapons.content.childCount) {
            weaponIndex = 0;
        }
        if (weaponIndex < 0) {
            weaponIndex = scrollViewWeapons.content.childCount - 1;
        }
        if (weaponIndex >= scrollViewWeapons.content.childCount) {
            return;
        }
        Weapon weapon = scrollViewWeapons.content.GetChild(weaponIndex).GetComponent<ToggleWeapon>().weapon;
        // The scroll step per entry is 1/(count-1), so with 5 entries index 2 scrolls to 0.5. With
        // one entry, float division by zero gives infinity, Clamp01 makes it 1, and index 0 keeps
        // position 0.
        float pos = Mathf.Clamp01((1f / (scrollViewWeapons.content.childCount - 1)));
        scrollViewWeapons.horizontalNormalizedPosition = weaponIndex * pos;
        scrollViewWeapons.content.GetChild(weaponIndex).GetComponent<Toggle>().isOn = true;

        OnCartridgeChange();
    }

    public void OnCartridgeChange () {
        if (Player.Instance.weapon == null) {
            return;
        }
        if (Player.Instance.weapon == Weapons.Instance.grenade) {
            UpdateGrenadeState();
        }
        
        // Shows loaded over remaining. For example, 30 total with 10 loaded reads "10/20".
        // Unlimited weapons show the infinity sign instead.
        int cartridgeCountNow = Player.Instance.weapon.cartridgeCount - Player.Instance.weapon.cartridgeLoaded;
        if (Player.Instance.weapon.unlimitedCartridges) {
            textCartridges.text = Player.Instance.weapon.cartridgeLoaded.ToString() + "/" + '\u221E';
        } else {
            textCartridges.text = Player.Instance.weapon.cartridgeLoaded.ToString() + "/" + cartridgeCountNow.ToString();
        }
    }

    public void UpdateGrenadeState () {
        textGrenades.text = Weapons.Instance.grenade.cartridgeCount.ToString();
        toggleGrenade.gameObject.SetActive(Weapons.Instance.grenade.bought && Weapons.Instance.grenade.cartridgeCount > 0);
    }

    public void OnWeaponChanged (Weapon weapon) {
        OnCartridgeChange();
    }

    /// <summary>
    /// Re-selects the current entry's Toggle after each shot, returning first if weaponIndex is
    /// outside the list.
    /// </summary>
    public void OnPlayerFire () {
        if (scrollViewWeapons.content.childCount <= weaponIndex) {
            return;
        }

        OnCartridgeChange();
        scrollViewWeapons.content.GetChild(weaponIndex).GetComponent<Toggle>().isOn = true;
    }

    /// <summary>
    /// Always turns the toggle back off, so it acts as a momentary button. Crystal also calls this
    /// with true.
    /// </summary>
    public void OnToggleGenesis (bool isOn) {
        toggleGenesis.isOn = false;

        if (isOn == false) {
            return;
        }

        // Activation spends one charge and starts the genesisTime cooldown, which Update counts
        // down.
        genesisTimeLeft = genesisTime;

        Weapons.Instance.genesis.cartridgeCount -= 1;

        GameController.Instance.sound.ShieldActivate();
        GameController.Instance.sound.Click();

        UpdateGenesisStatus();

        // The shield lasts 10 seconds, faded in ten one-second steps by ActivateShield.
        StartCoroutine(Player.Instance.ActivateShield(10));
        OnButtonWeaponChangeClick(0);
    }

    public void OnPlayerHealthChange () {
        textHealth.text = Player.Instance.health.ToString();
    }
}
