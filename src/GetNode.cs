/*
 * Shows one item icon and its volume with a prefix; the Item overload unpacks category, id and
 * volume and calls the detailed overload.
 */
using UnityEngine;
using UnityEngine.UI;


public class GetNode : MonoBehaviour 
{
    [SerializeField] Image itemImage;
    [SerializeField] Text volumeText;

    public void Initialize(BuyManager.Item data, bool small = false, string front = "x")
    {
        Initialize(data.itemCategory, data.itemId, data.itemVolume, small, front);
    }

    public void Initialize(BuyManager.Category category, int itemId, int volume, bool small = false, string front = "x")
    {
        itemImage.sprite = BuyManager.GetSprite(category, itemId, small);

        // Example: with the default prefix "x" and volume 5 the text is "x5", and ConvertNode
        // passes "+" to show "+5".
        volumeText.text = front + volume.ToString();
    }
    
}
