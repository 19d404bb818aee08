/*
 * Sells a consumable for coins and keeps how many the player owns in PlayerPrefs under the
 * object's name. Buy charges through InterfaceShop and fires onBuy, and Apply uses one to heal the
 * player by 30.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class ShopItem : MonoBehaviour {

    public string displayName;
    public int price;
    public Sprite icon;
    public UnityEvent onBuy = new UnityEvent();
    public int count
    {
        get
        {
            // The key comes from the GameObject name, so objects with the same name share one
            // count.
            return PlayerPrefs.GetInt(name + "_count", 0);
        }
        set
        {
            PlayerPrefs.SetInt(name + "_count", value);
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Buy()
    {
        // With too few coins, Buy returns without counting, charging, firing onBuy or logging.
        if (InterfaceShop.Instance.coins < price)
        {
            return;
        }
        count += 1;
        InterfaceShop.Instance.coins -= price;
        onBuy.Invoke();

        Analytics.CustomEvent("buy", new Dictionary<string, object>
            {
                { "name", name },
                { "coinsLeft", InterfaceShop.Instance.coins }
            });
    }

    public void Apply()
    {
        count -= 1;
        Player.Instance.health += 30;

        GameController.Instance.sound.PickUpHealth();
    }
}
