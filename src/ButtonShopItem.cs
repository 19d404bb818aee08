/*
 * Shows one shop item as a UI button. Start caches the child Text and Image components and
 * subscribes to the item's onBuy event, so each purchase or selection change refreshes the title,
 * price and count texts. Selecting swaps the background sprite; clicking plays a sound and makes
 * this button the shop's current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonShopItem : MonoBehaviour
{
	public ShopItem shopItem;

	private Text textTitle;
	private Text textPrice;
	private Text textCount;
	public Sprite bkgActive;
	public Sprite bkgInactive;
	private Image bkgImage;

	private bool _selected;

	// Use this for initialization
	void Start ()
	{
		// Start must run before selected is set, because the setter and UpdateButtonState use
		// these cached references.
		bkgImage = GetComponent<Image>();
		textTitle = transform.FindChild("pnlTitle").FindChild("txtTitle").GetComponent<Text>();
		textPrice = transform.FindChild("pnlTitle").FindChild("txtPrice").GetComponent<Text>();
		textCount = transform.FindChild("txtCount").GetComponent<Text>();
		shopItem.onBuy.AddListener(UpdateButtonState);

		textTitle.text = Translater.TranslateString(textTitle.text);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public bool selected { 
		get {
			return _selected;
		}
		set {
			_selected = value;
			UpdateButtonState();
			
			
			if (_selected)
			{
				bkgImage.sprite = bkgActive;
			}
			else
			{
				bkgImage.sprite = bkgInactive;
			}
		}
	}

	private Color GetElementColor (Color color, bool enabled) 
	{
		return new Color(color.r, color.g, color.b, enabled ? 1 : 0.25f); 
	}
	
	void UpdateButtonState()
	{

		textTitle.text = Translater.TranslateString(shopItem.displayName);
		textPrice.text = shopItem.price.ToString();
		textCount.text = shopItem.count.ToString();
	}
	
	public void OnButtonClick()
	{
		GameController.Instance.sound.Click();
		InterfaceShop.Instance.currentButtonShopItem = this;
	}
}
