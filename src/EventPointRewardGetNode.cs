/*
 * One reward row: shows an item's sprite and its volume as "x" plus the count, labelled either
 * with a point threshold such as "120pt" or a stage such as "Stage 3".
 */
using UnityEngine;
using UnityEngine.UI;

public class EventPointRewardGetNode : MonoBehaviour
{
    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Text volumeText;

    [SerializeField]
    private Text pointText;

    public void InitializePoint(int point, BuyManager.Item item)
    {
        pointText.text = point + "pt";
        itemImage.sprite = BuyManager.GetSprite(item.itemCategory, item.itemId, false);
        volumeText.text = "x" + item.itemVolume;
    }

    public void InitializeStage(int stage, BuyManager.Item item)
    {
        pointText.text = "Stage " + stage;
        itemImage.sprite = BuyManager.GetSprite(item.itemCategory, item.itemId, false);
        volumeText.text = "x" + item.itemVolume;
    }
}
