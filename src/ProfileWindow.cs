/*
 * Shows and edits the player's profile. OpenUserProfile fills the fields from SaveData and opens
 * the window, and CloseUserProfile writes the name and comment back only when the name passes its
 * check. Changing the favorite cat goes through the cat dictionary window, which calls
 * UpdateFavoriteImage with the choice. Sharing runs as a coroutine: it swaps in a share layout,
 * captures the screen at end of frame, restores the layout and posts the PNG with one of two
 * alternating localized messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileWindow : MonoBehaviour
{
    [SerializeField] private Window window;

    [SerializeField] private Image catImage;
    [SerializeField] private Text catLvText;

    [SerializeField] private InputField nameInputField;
    [SerializeField] private Text nameJudgeText;

    [SerializeField] private InputField idText;

    [SerializeField] private InputField commentInputField;

    [SerializeField] private Image badgeImage;
    [SerializeField] private Text totalBadgeText;

    [SerializeField] private GameObject catScaleObject;
    [SerializeField] private Image dressImage;

    [SerializeField] private CatVisualDictionaryWindow catVisualDictionaryWindow;
    
    [SerializeField] private GameObject shareButton;
    [SerializeField] private GameObject shareRewardObject;
    [SerializeField] private GameObject[] shareHideObjects;
    [SerializeField] private GameObject[] shareShowObjects;
    [SerializeField] private Text shareNameText;
    [SerializeField] private Text shareIdText;
    [SerializeField] private Text shareLevelText;
    [SerializeField] private Text shareCommentText;
    [SerializeField] private Image shareCatImage;
    [SerializeField] private Image shareBadgeImage;

    /// <summary>
    /// Set by ClickShareButton and cleared only in the post's success or failure callbacks, so
    /// repeated taps during a share are ignored.
    /// </summary>
    private bool isShare;
    /// <summary>
    /// The last captured screenshot; it is destroyed before each new capture, so at most one is
    /// kept.
    /// </summary>
    private Texture2D tex;

    public void OpenUserProfile()
    {
        this.nameInputField.text = SaveData.Instance.userName;
        this.UpdateInputName();
        this.commentInputField.text = SaveData.Instance.comment;

        this.catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(SaveData.Instance.favoriteNo);
        UserCatData ucd = SaveData.Instance.GetUserCatData(SaveData.Instance.favoriteNo, SaveData.Instance.favoriteIdentity);
        // A size of 0 keeps full scale, and any other size shrinks the cat to 0.75.
        this.catScaleObject.transform.SetLocalScale(ucd.size == 0 ? 1f : 0.75f);
        MstCatLevel level = MstData.GetMstCatLevelFromExp(ucd.stroke);
        this.catLvText.text = "Lv." + level.level.ToString();

        UserDressData dress = null;
        dress = SaveData.Instance.GetDressDataFromCatData(ucd.catNo, ucd.identity);

        // The dress icon is shown only when the cat has dress data that CheckUseCatData accepts;
        // otherwise the dress image is hidden.
        if (dress != null && dress.CheckUseCatData(ucd))
            DressUpWindow.SetDressIcon(dress.itemNo, this.dressImage);
        else
            this.dressImage.gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(SaveData.FriendId))
            this.idText.text = SaveData.FriendId;
        else
            this.idText.text = "--------";

        this.UpdateSelectBadge();
        // Badge total is finished achievements plus the count of event badges.
        this.totalBadgeText.text = (SaveData.Instance.GetFinishAchieveNum() + SaveData.Instance.eventBadgeList.Count).ToString();

        this.shareButton.SetActive(MainManager.Instance.twitterController != null);
        // The reward marker stays visible only while the share reward count is below its limit.
        this.shareRewardObject.SetActive(SaveData.Instance.shareProfileRewardCount < MstData.ShareProfileRewardLimit);
        
        this.window.openFlag = true;
    }

    public void CloseUserProfile()
    {
        // An empty or rejected name keeps the window open, and the comment is not saved either.
        if (string.IsNullOrEmpty(this.nameInputField.text) || !MstData.CheckEmptyString(this.nameInputField.text))
            return;

        SaveData.Instance.userName = this.nameInputField.text;

        SaveData.Instance.comment = this.commentInputField.text;

        this.window.openFlag = false;
    }

    public void UpdateInputName()
    {
        bool nameInvalid = false;

        if (string.IsNullOrEmpty(this.nameInputField.text) || !MstData.CheckEmptyString(this.nameInputField.text))
            nameInvalid = true;

        // Uses the same test as CloseUserProfile, so "OK!" means closing will succeed.
        this.nameJudgeText.text = nameInvalid ? "Failed" : "OK!";
    }

    public void ClickChangeFavorite()
    {
        // The callback is set before opening, so picking a cat refreshes this window's icon,
        // level, scale and dress.
        this.catVisualDictionaryWindow.favoriteAction = this.UpdateFavoriteImage;
        this.catVisualDictionaryWindow.OpenAllList(true);
    }

    private void UpdateFavoriteImage(MstCat mstCat, UserCatData userCat)
    {
        this.catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        MstCatLevel level = MstData.GetMstCatLevelFromExp(userCat.stroke);
        this.catScaleObject.transform.SetLocalScale(userCat.size == 0 ? 1f : 0.75f);
        this.catLvText.text = "Lv." + level.level.ToString();

        UserDressData dress = null;
        dress = SaveData.Instance.GetDressDataFromCatData(userCat.catNo, userCat.identity);

        if (dress != null && dress.CheckUseCatData(userCat))
            DressUpWindow.SetDressIcon(dress.itemNo, this.dressImage);
        else
            this.dressImage.gameObject.SetActive(false);
    }

    public void UpdateSelectBadge()
    {
        // A selectBadge of 0 means no badge; otherwise its absolute value picks the icon, and a
        // negative value passes true as the second argument.
        this.badgeImage.gameObject.SetActive(SaveData.Instance.selectBadge != 0);

        if(this.badgeImage.gameObject.activeSelf)
            this.badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(Mathf.Abs(SaveData.Instance.selectBadge), SaveData.Instance.selectBadge < 0);
    }

    public void ClickShareButton()
    {
        if (this.isShare)
            return;
        this.isShare = true;

        this.StartCoroutine(this.UpdateShare());
    }

    private IEnumerator UpdateShare()
    {
        // Normal controls are hidden and share-only objects shown so the capture contains only the
        // share layout.
        this.shareButton.SetActive(false);

        for (int i = 0, max = this.shareHideObjects.Length; i < max; i++)
            this.shareHideObjects[i].SetActive(false);

        for (int i = 0, max = this.shareShowObjects.Length; i < max; i++)
            this.shareShowObjects[i].SetActive(true);

        // Invalid or empty name and comment fall back to localized default texts in the shared
        // image.
        if (string.IsNullOrEmpty(this.nameInputField.text) || !MstData.CheckEmptyString(this.nameInputField.text))
            this.shareNameText.text = Localization.GetText("NoName");
        else
            this.shareNameText.text = this.nameInputField.text;

        if (string.IsNullOrEmpty(this.commentInputField.text) || !MstData.CheckEmptyString(this.commentInputField.text))
            this.shareCommentText.text = Localization.GetText("t363");
        else
            this.shareCommentText.text = this.commentInputField.text;

        this.shareIdText.text = "ID " + this.idText.text;
        this.shareLevelText.text = this.catLvText.text;
        this.shareCatImage.sprite = this.catImage.sprite;
        // Copies the cat scale so a small cat also appears smaller in the capture.
        this.shareCatImage.transform.localScale = this.catImage.transform.localScale;
        this.shareBadgeImage.sprite = this.badgeImage.sprite;
        this.shareBadgeImage.gameObject.SetActive(this.badgeImage.gameObject.activeSelf);

        if(this.tex != null)
            Destroy(this.tex);
        
        // Capturing after the frame has rendered makes the screenshot include the layout set
        // above.
        yield return new WaitForEndOfFrame();
        this.tex = ScreenShotManager.CaptureLandscape();
        
        ShareResultWindow.StartShare();
        // The layout is restored right after capture, before the post completes.
        this.shareButton.SetActive(true);

        for (int i = 0, max = this.shareHideObjects.Length; i < max; i++)
            this.shareHideObjects[i].SetActive(true);

        for (int i = 0, max = this.shareShowObjects.Length; i < max; i++)
            this.shareShowObjects[i].SetActive(false);

        this.Share();
    }

    private void Share()
    {
        byte[] data = tex.EncodeToPNG();
        // The message key alternates between "s5_1" and "s5_2" through shareIdx.
        MainManager.Instance.TweetImage(Localization.GetText("s5_" + (ProfileWindow.shareIdx + 1).ToString()), data, () =>
        {
            Debug.Log("成功");
            ShareResultWindow.Success(() =>
            {
                bool isPadDropFlag = false;
                // The reward is granted only while under the limit and while the reward marker is
                // still visible; the count and share history are updated on every success, with
                // isPadDropFlag recording whether a reward was given.
                if(SaveData.Instance.shareProfileRewardCount < MstData.ShareProfileRewardLimit && this.shareRewardObject.activeSelf)
                {
                    GetPadPointWindow.Open(MstData.ShareProfileReward);
                    isPadDropFlag = true;
                }
                SaveData.Instance.shareProfileRewardCount++;
                MainManager.Instance.SendShareHst((int)ShareResultWindow.ResultType.Profile, SaveData.Instance.shareProfileRewardCount, (int)ShareResultWindow.Result.Success, isPadDropFlag);
                this.shareRewardObject.SetActive(false);
                this.isShare = false;
            });
        }, () =>
        {
            Debug.Log("失敗");
            ShareResultWindow.Failed(null);
            this.isShare = false;
        });

        // Advanced as soon as the post is started, not in the callbacks, so the text alternates
        // per attempt: 0 becomes 1, then 1 becomes 0.
        ProfileWindow.shareIdx = (ProfileWindow.shareIdx + 1) % 2;
    }

    /// <summary>
    /// Static, so the alternation is shared across all ProfileWindow instances.
    /// </summary>
    private static int shareIdx = 0;
}
