/*
 * Shows a level-up popup after stroking a cat. Check turns the stroke totals from before and after
 * into levels through MstData, and opens the window only when the level went up, showing the new
 * level and the charm change from old to new.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatCharmUpWindow : MonoBehaviour
{
    [SerializeField]
    Window window;
    [SerializeField]
    Image catImage;
    [SerializeField]
    Text levelText;
    [SerializeField]
    Text charmText;

    public void Check(UserCatData userCat, int beforeStroke)
    {
        MstCatLevel before = MstData.GetMstCatLevelFromExp(beforeStroke);
        MstCatLevel after = MstData.GetMstCatLevelFromExp(userCat.stroke);

        if(before.level < after.level)
        {
            Open(userCat, before, after);
        }
    }

    void Open(UserCatData userCat, MstCatLevel before, MstCatLevel after)
    {
        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(userCat.catNo);
        // Cats of size 0 are drawn at full scale and every other size at 0.75.
        catImage.transform.SetLocalScale(userCat.size == 0 ? 1 : 0.75f);
        levelText.text = "Lv." + after.level.ToString();
        charmText.text = "<color=#DF4D4AFF>" + before.charm.ToString() + "</color>→" + after.charm.ToString();
        SoundManager.PlaySe("CityLevelUp", false);
        BuyManager.SendHst(1004, userCat.catNo, userCat.identity, after.level, 0, 0, 0, 0, 0);
        window.openFlag = true;
    }
}
