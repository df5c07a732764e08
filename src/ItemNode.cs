/*
 * Shows one shop item's icon and either its price or the owned count. Each frame it compares the
 * serialized category and id with the pair it last drew. It reloads the item and currency icons
 * only when they differ, then refreshes the price or possession display from BuyManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemNode : MonoBehaviour {
	[SerializeField]
	private BuyManager.Category itemCategory;
	/// <summary>
	/// Both start at their default values, so ChangeImage first runs only once the serialized pair
	/// differs from those defaults.
	/// </summary>
	BuyManager.Category lastItemCategory;
	[SerializeField]
	private int itemId;
	int lastItemId;
	[SerializeField]
	private Image itemImage;
	[SerializeField]
	private GameObject priceObject;
	[SerializeField]
	private Image currencyImage;
	[SerializeField]
	private Text priceText;
	[SerializeField]
	private GameObject possesionObject;
	[SerializeField]
	private Text possesionText;

	void Update() {
		if(itemCategory != lastItemCategory || itemId != lastItemId){
			ChangeImage();
		}
		UpdateValue();
	}

	void ChangeImage() {
		itemImage.sprite = BuyManager.GetSprite(itemCategory, itemId);
		currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.GetCurrencyType(itemCategory, itemId));
		lastItemCategory = itemCategory;
		lastItemId = itemId;
	}

	/// <summary>
	/// An owned count above zero hides the price and shows the count; zero or less shows the price
	/// instead. Each reference is null-checked so unassigned widgets are skipped, and activeSelf is
	/// checked before each SetActive.
	/// </summary>
	void UpdateValue() {
		int num = BuyManager.GetPossesionNum(itemCategory, itemId);
		if(num > 0){
			if(priceObject != null && priceObject.activeSelf){
				priceObject.SetActive(false);
			}
			if(priceText != null && priceText.gameObject.activeSelf){
				priceText.gameObject.SetActive(false);
			}
			if(possesionObject != null && !possesionObject.activeSelf){
				possesionObject.SetActive(true);
			}
			if(possesionText != null){
				if(!possesionText.gameObject.activeSelf){
					possesionText.gameObject.SetActive(true);
				}
				possesionText.text = string.Empty + num.ToString();
			}
		}else{
			if(priceObject != null && !priceObject.activeSelf){
				priceObject.SetActive(true);
			}
			if(priceText != null){
				if(!priceText.gameObject.activeSelf){
					priceText.gameObject.SetActive(true);
				}
				priceText.text = string.Empty + BuyManager.GetPrice(itemCategory, itemId).ToString();
			}
			if(possesionObject != null && possesionObject.activeSelf){
				possesionObject.SetActive(false);
			}
			if(possesionText != null && possesionText.gameObject.activeSelf){
				possesionText.gameObject.SetActive(false);
			}
		}
	}
}
