/*
 * Renders one contest stage button and routes clicks on it. Initialize fills the id, name, colour,
 * earned rank stars and frame from a contest master record, then decides whether the stage is
 * locked. Click either asks the manager to open that contest's theme, or builds a message listing
 * each unmet unlock condition and passes it to the manager's lock dialog. The element-cat
 * condition goes through the same helper twice: once as a boolean for the lock, once to build its
 * message. Initialize must run before Click, because Click reads mstContest and isLock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContestSelectStageNode : MonoBehaviour
{
    public RectTransform rectTransform { get; private set; }
    public MstContest mstContest { get; private set; }

    [SerializeField]
    private ContestSelectManager contestSelectManager;

    [SerializeField]
    private Text stageIdText;
    [SerializeField]
    private Text stageNameText;
    [SerializeField]
    private Image[] rankImages;
    [SerializeField]
    private GameObject lockObject;
    [SerializeField]
    private CircleOutline outline;

    [SerializeField]
    private Image frameImage;
    [SerializeField]
    private string[] frameImageNames;
    [SerializeField]
    private Color[] textColors;
    [SerializeField]
    private string onImageName = "star_3_1";
    [SerializeField]
    private string offImageName = "star_3_2";

    public bool isLock { get; private set; }

    public void Initialize(MstContest mstContest)
    {
        this.mstContest = mstContest;

        // The RectTransform is looked up on the first call only and reused by later Initialize
        // calls.
        if (rectTransform == null)
        {
            rectTransform = transform as RectTransform;
        }

        stageIdText.text = Localization.GetText("t421") + mstContest.id.ToString();
        stageNameText.text = mstContest.GetName() + " " + Localization.GetText("t411") + mstContest.stageId.ToString();

        Color color = Color.white;
        // Level is used as a 1-based index into textColors, so level 2 with three colours takes
        // textColors[1]. A level past the end of the array falls back to the shared colour keyed
        // "contest_select_" plus the level.
        if (textColors.Length > mstContest.level - 1)
        {
            color = textColors[mstContest.level - 1];
        }
        else
        {
            color = ColorContainer.GetColor("contest_select_" + mstContest.level.ToString());
        }
        stageNameText.color = color;
        outline.m_EffectColor = color;

        int curRank = SaveData.Instance.GetContestRank(mstContest.id);

        // Stars up to the saved rank use the on sprite and the rest use the off sprite, so rank 2
        // with three images lights the first two.
        for (int i = 0, count = rankImages.Length; i < count; ++i)
        {
            rankImages[i].sprite = SpriteAtlasHolder.Instance.GetUISprite((i < curRank) ? this.onImageName : this.offImageName);
        }

        frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("bt_4_" + this.mstContest.level.ToString());

        // The stage is locked when any of these holds: a prerequisite contest (releaseId > 0)
        // still has rank 0, an element requirement is unmet, fewer cats are available than cat, or
        // fewer buildings are owned than building.
        isLock = (mstContest.releaseId > 0 && SaveData.Instance.GetContestRank(mstContest.releaseId) == 0) ||
                 CheckNeedElement() ||
                 SaveData.Instance.GetAvailableCatNum() < mstContest.cat ||
                 SaveData.Instance.GetBuildingPossesionNum() < mstContest.building;

        lockObject.SetActive(isLock);
    }

    public void Click()
    {
        if (isLock)
        {
            string text = string.Empty;

            // Each unmet condition adds one paragraph, with paragraphs separated by a blank line.
            // The prerequisite line is added only when its master record is found. The element
            // requirement comes last here, even though it is checked second for the lock.
            if (mstContest.releaseId > 0 && SaveData.Instance.GetContestRank(mstContest.releaseId) == 0)
            {
                MstContest before = MstData.GetMstContest(mstContest.releaseId);

                if (before != null)
                {
                    text += Localization.GetText("t240")+mstContest.releaseId.ToString()+Localization.GetText("t241");
                }
            }

            if (SaveData.Instance.GetAvailableCatNum() < mstContest.cat)
            {
                if (string.IsNullOrEmpty(text) == false)
                {
                    text += "\n\n";
                }
                text += Localization.GetText("t242")+mstContest.cat.ToString()+Localization.GetText("t234");
            }

            if (SaveData.Instance.GetBuildingPossesionNum() < mstContest.building)
            {
                if (string.IsNullOrEmpty(text) == false)
                {
                    text += "\n\n";
                }
                text += Localization.GetText("t243")+mstContest.building.ToString()+Localization.GetText("t234");
            }

            string elementText = GetNeedElementText();
            if (string.IsNullOrEmpty(elementText) == false)
            {
                if (string.IsNullOrEmpty(text) == false)
                {
                    text += "\n\n";
                }
                text += elementText;
            }

            contestSelectManager.OpenLock(text);
        }
        else
        {
            contestSelectManager.OpenTheme(mstContest);
        }
    }

    /// <summary>
    /// Returns true as soon as one requirement entry is unmet. An empty requirement list returns
    /// false.
    /// </summary>
    private bool CheckNeedElement()
    {
        List<MstContest.NeedElement> list = mstContest.GetNeedElement();

        for (int i = 0, count = list.Count; i < count; ++i)
        {
            if (CheckNeedElementCat(list[i].element, list[i].num))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Collects only the unmet element entries, each as a localized element name, "x" and a count.
    /// Entries are joined with commas in Japanese and with newlines otherwise, under a header that
    /// shows needLevel. Returns an empty string when every entry is met.
    /// </summary>
    private string GetNeedElementText()
    {
        string text = string.Empty;

        List<MstContest.NeedElement> list = mstContest.GetNeedElement();

        for (int i = 0, count = list.Count; i < count; ++i)
        {
            if (CheckNeedElementCat(list[i].element, list[i].num))
            {
                if (string.IsNullOrEmpty(text) == false)
                {
                    if (SaveData.Instance.japanese)
                    {
                        text += ",";
                    }
                    else
                    {
                        text += "\n";
                    }
                }

                text += (Localization.GetText("e" + list[i].element) + " x " + list[i].num);
            }
        }

        if (string.IsNullOrEmpty(text) == false)
        {
            return Localization.GetText("t448") + mstContest.needLevel.ToString() + Localization.GetText("t449") + "\n" + text;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns true when the requirement is not met. It counts owned cats of the element whose
    /// stroke reaches the exp of the needLevel level record, and returns false as soon as the count
    /// reaches needNum. With needNum 2 and three qualifying cats, it stops at the second. If no cat
    /// qualifies, it returns true even when needNum is zero.
    /// </summary>
    private bool CheckNeedElementCat(int element, int needNum)
    {
        MstCatLevel mstLevel = MstData.GetMstCatLevel(mstContest.needLevel);

        List<MstCat> catList = MstData.GetMstCatFromElement(element);
        int availableNum = 0;
        for (int i = 0, count = catList.Count; i < count; ++i)
        {
            List<UserCatData> list = SaveData.Instance.GetUserCatDataFromCatNo(catList[i].id);

            if (list.Count == 0)
            {
                continue;
            }

            for (int j = 0, countJ = list.Count; j < countJ; ++j)
            {
                if (list[j].stroke >= mstLevel.exp)
                {
                    ++availableNum;

                    if (availableNum >= needNum)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
}
