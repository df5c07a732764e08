/*
 * One gacha result that shows the capsule by rarity, the won item, the rarity marks and, when part
 * of the prize is converted, the converted item with its amount. The caller reads isConvert to
 * decide whether to play the Convert animation after Open.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaObtainNode : MonoBehaviour
{
    [SerializeField] Image capsuleImage;
    [SerializeField] Image itemImage;
    [SerializeField] GameObject[] rareObjects;

    [SerializeField] Image convertImage;
    [SerializeField] Text convertText;

    [SerializeField] Animator animator;

    GachaWindow.Obtain obtain;

    public void Initialize(GachaWindow.Obtain obtain)
    {
        this.obtain = obtain;

        capsuleImage.sprite = SpriteAtlasHolder.Instance.GetCapsuleIcon(obtain.rare);
        // Uses the small sprite variant for the won item.
        itemImage.sprite = BuyManager.GetSprite((BuyManager.Category)obtain.item_category, obtain.item_id, true);

        for(int i = 0, max = rareObjects.Length;i < max; ++i)
        {
            // rare 2 lights the first two rarity objects.
            rareObjects[i].SetActive((obtain.rare > i));
        }

        // isConvert is true only when convert_volume is above 0; otherwise the amount text is
        // cleared and convertImage keeps its previous sprite.
        isConvert = obtain.convert_volume > 0;

        if (isConvert)
        {
            convertText.text = "+" + obtain.convert_volume.ToString();
            convertImage.sprite = BuyManager.GetSprite((BuyManager.Category)obtain.convert_category, obtain.convert_id, true);
        }
        else
        {
            convertText.text = string.Empty;
        }
    }

    public bool isConvert
    {
        get;
        private set;
    }

    public void StartOpenAnim()
    {
        animator.Play("Open");
    }

    public void StartConvertAnim()
    {
        animator.Play("Convert");
    }
}
