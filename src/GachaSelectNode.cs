/*
 * One choice in the gacha selection list that shows the item and its rarity and sends its
 * GachaData to GachaWindow when clicked. GachaWindow can highlight it with SetSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaSelectNode : MonoBehaviour
{
    [SerializeField] GachaWindow gachaWindow;
    [SerializeField] Image itemImage;

    [SerializeField] GameObject[] rareObjects;

    [SerializeField] GameObject selectObject;

    public GachaManager.GachaData gachaData
    {
        get;
        private set;
    }

    public void Initialize(GachaManager.GachaData gachaData)
    {
        this.gachaData = gachaData;

        // Uses the normal-size sprite, not the small one.
        itemImage.sprite = BuyManager.GetSprite((BuyManager.Category)gachaData.item_category, gachaData.item_id, false);
        for (int i = 0, max = rareObjects.Length; i < max; ++i)
        {
            rareObjects[i].SetActive((gachaData.rare > i));
        }

        // Every node starts unselected; the select object may be absent, in which case SetSelect
        // does nothing.
        if (selectObject != null)
        {
            selectObject.SetActive(false);
        }
    }

    public void Click()
    {
        gachaWindow.ClickSelectNode(gachaData);
    }

    public void SetSelect(bool active)
    {
        if (selectObject != null)
        {
            selectObject.SetActive(active);
        }
    }
}
