/*
 * Shows one consumable shop item as an icon and count, hiding itself when there is no item or the
 * count is zero. A click applies the item and refreshes, which hides the button once the count
 * runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevelItem : MonoBehaviour {
    public ShopItem shopItem;

    private Image icon;
    private Text textCount;

    void Start () {
        icon = transform.FindChild("Icon").GetComponent<Image>();
        textCount = transform.FindChild("Image").FindChild("TextGenesis").GetComponent<Text>();

        UpdateState();
    }
  
    void Update () {

    }

    public void UpdateState () {
        gameObject.SetActive(shopItem != null && shopItem.count > 0);
        if (!gameObject.active) {
            return;
        }
        icon.sprite = shopItem.icon;
        textCount.text = shopItem.count.ToString();
    }

    public void OnClick () {
        GameController.Instance.sound.Click();
        shopItem.Apply();

        UpdateState();
    }
}
