/*
 * Runs a timed reward button whose next unlock time is stored as text in PlayerPrefs under
 * "bonus". Start sets that time if none is stored. It also starts a coroutine that, once per
 * second, enables the button and shows either a localized label or the remaining time. OnClick
 * gives coins or extra cartridges for a random owned weapon and reports the reward to Unity
 * Analytics. It then moves the unlock time forward by hours and schedules an Android notification
 * for the same delay.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Bonus : MonoBehaviour {
    public Text title;
    public Text detail;
    public float hours;

    private Button button;

    void Start () {
        button = GetComponent<Button>();

        // A missing or unparseable stored value reads as null, so a first launch starts the
        // countdown at now plus hours instead of granting the bonus at once.
        if (unlockTime == null) {
            unlockTime = System.DateTime.Now.AddHours(hours);
        }
        StartCoroutine(UpdateButtonState());

        title.text = Translater.TranslateString("Бонус");
        // The label's existing text serves as its own translation key.
        detail.text = Translater.TranslateString(detail.text);
    }
    void Update () {
    
    }

    /// <summary>
    /// The value round-trips through DateTime.ToString and DateTime.TryParse, both using the
    /// current culture. Setting null stores an empty string, which the getter reads back as null.
    /// </summary>
    public System.DateTime? unlockTime {
        get {
            DateTime unlockTime;
            if (DateTime.TryParse(PlayerPrefs.GetString("bonus"), out unlockTime)) {
                return unlockTime;
            }
            return null;
        }
        set {
            if (value == null) {
                PlayerPrefs.SetString("bonus", string.Empty);
            } else {
                PlayerPrefs.SetString("bonus", value.ToString());
            }
        }
    }

    /// <summary>
    /// Lifted subtraction gives null when unlockTime is null. Parts are unpadded and the highest
    /// nonzero unit picks the format: 1 h 5 min 3 s gives "1:5:3", 0 h 4 min 9 s gives "4:9".
    /// </summary>
    public string timeLeft () {
        TimeSpan? timeLeft = unlockTime - DateTime.Now;
        if (timeLeft == null) {
            return string.Empty;
        }
        if (timeLeft.Value.Hours > 0) {
            return timeLeft.Value.Hours.ToString() + ":" + timeLeft.Value.Minutes.ToString() + ":" + timeLeft.Value.Seconds.ToString();
        } else if (timeLeft.Value.Minutes > 0) {
            return timeLeft.Value.Minutes.ToString() + ":" + timeLeft.Value.Seconds.ToString();
        }
        return timeLeft.Value.Seconds.ToString();
    }

    /// <summary>
    /// Runs for the life of the object, re-checking once per second. The button is interactable
    /// only after a stored unlock time has passed.
    /// </summary>
    public IEnumerator UpdateButtonState () {
        while (true) {
            button.interactable = unlockTime != null && unlockTime <= DateTime.Now;
            if (button.interactable) {
                detail.text = Translater.TranslateString("Открыть");
            } else {
                detail.text = timeLeft();
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Selects from weapons that are bought, are neither the machine gun nor the grenade, have
    /// limited cartridges and have a nonzero capacity, since capacity scales the reward in OnClick.
    /// Children without a ButtonWeapon are skipped.
    /// </summary>
    ButtonWeapon GetRandomWeapon () {
        RectTransform weaponList = InterfaceShop.Instance.scrollViewWeapons.content;
        List<ButtonWeapon> weaponListWithCost = new List<ButtonWeapon>();

        for (int i = 0; i < weaponList.childCount; i++) {
            ButtonWeapon buttonWeapon = weaponList.GetChild(i).GetComponent<ButtonWeapon>();
            if (buttonWeapon == null) {
                continue;
            }
            if (buttonWeapon.weapon.bought == false) {
                continue;
            }
            if (buttonWeapon.weapon == Weapons.Instance.machineGun) {
                continue;
            }
            if (buttonWeapon.weapon == Weapons.Instance.grenade) {
                continue;
            }
            if (buttonWeapon.weapon.unlimitedCartridges) {
                continue;
            }
            if (buttonWeapon.weapon.capacity == 0) {
                continue;
            }
            weaponListWithCost.Add(buttonWeapon);
        }

        if (weaponListWithCost.Count == 0) {
            return null;
        }

        // The int overload excludes the maximum, so any index from 0 to Count-1 can be chosen.
        return weaponListWithCost[UnityEngine.Random.Range(0, weaponListWithCost.Count)];
    }

    public void OnClick () {
        GameController.Instance.sound.Click();
        ButtonWeapon buttonWeapon = GetRandomWeapon();
  
        // Range(0, 100) yields 0..99, so 51..99 choose coins, 49 chances in 100. With no eligible
        // weapon, coins are given regardless.
        if (buttonWeapon == null || UnityEngine.Random.Range(0, 100) > 50) {
            // Range(1, 3) yields 1 or 2, giving 10 or 20 coins.
            int coins = UnityEngine.Random.Range(1, 3) * 10;
            InterfaceShop.Instance.coins += coins;
            InterfaceShop.Instance.InfoShow(coins.ToString() + Translater.TranslateString(" монет"), 3);

            Analytics.CustomEvent("openBonus", new Dictionary<string, object>
            {
                {"coins", coins}
            });
        } else {
            // Range(1, 4) yields 1 to 3, so a capacity of 12 gives 12, 24 or 36 cartridges.
            int cartridges = UnityEngine.Random.Range(1, 4) * buttonWeapon.weapon.capacity;
            buttonWeapon.cartridges += cartridges;
            InterfaceShop.Instance.InfoShow(Translater.TranslateString("Патроны х") + cartridges.ToString() + Translater.TranslateString(" для ") + buttonWeapon.weapon.displayName, 3);

            Analytics.CustomEvent("openBonus", new Dictionary<string, object>
            {
                {"weapon", buttonWeapon.weapon.name},
                {"cartridges", cartridges}
            });
        }

        // UpdateButtonState picks up the new time on its next one-second tick.
        unlockTime = System.DateTime.Now.AddHours(hours);

        // The notification delay equals the new countdown, so it fires about when the button
        // unlocks.
        Assets.SimpleAndroidNotifications.NotificationManager.Send(TimeSpan.FromHours(hours), "Genesis", Translater.TranslateString("Доступен бонус"), Color.magenta, Assets.SimpleAndroidNotifications.NotificationIcon.Star);
    }
}
