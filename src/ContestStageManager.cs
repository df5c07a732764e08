/*
 * Runs the contest stage screen. The player picks cats, buildings, a wall and a floor in the theme
 * window, confirms the choice, and takes a screenshot of the stage. From there they can retake it,
 * share it, or open the result window with the selections and the shot. The contest, the profile
 * and the friend flag come in through static fields, so they must be set before the scene starts;
 * if no contest is set, Start loads contest 1. Capture runs as two chained coroutines, and
 * isCapture blocks another capture until the flash sequence ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ContestStageManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the value survives scene loads. Start and ClickResult read it, and Start fills it
    /// in when it is still null.
    /// </summary>
    public static MstContest mstContest = null;

    public static FriendWindow.TblUserProfileDto profile = null;
    public static bool isFriend = false;

    [SerializeField]
    ContestStageThemeWindow themeWindow;
    [SerializeField]
    ContestTutorial contestTutorial;
    [SerializeField]
    Window footer;
    [SerializeField]
    Window notEnough;
    [SerializeField]
    Window notEnough2;
    [SerializeField]
    Window captureButton;
    [SerializeField]
    Window captureResultWindow;
    [SerializeField]
    UnityEngine.UI.RawImage captureImage;
    [SerializeField]
    GameObject flashObject;
    [SerializeField]
    GameObject shareObject;
    /// <summary>
    /// Set in ClickCapture and cleared only at the end of UpdateFlash, about 0.17 seconds after the
    /// shot is taken.
    /// </summary>
    bool isCapture = false;
    [SerializeField]
    ContestStageResultWindow resultWindow;

    [SerializeField]
    GameObject captureShareButton;
    [SerializeField]
    GameObject captureShareRewardObject;
    /// <summary>
    /// Alternates between 0 and 1 on each share, so the tweet text key goes s7_1, s7_2, s7_1 and so
    /// on. It is static, so it keeps its place across scene loads.
    /// </summary>
    static int captureShareIdx = 0;


    [SerializeField]
    HelpWindow helpWindow;


    // Use this for initialization
    void Start()
    {
        // The tutorial is initialized before its phase is set, and the theme window before the
        // share button is set up.
        contestTutorial.Initialize();
        ContestTutorial.SetData(ContestTutorial.Phase.StartContest);

        // デバッグ用
        if (mstContest == null)
        {
            mstContest = MstData.GetMstContest(1);
        }

        themeWindow.Initialize(mstContest);

        InitializeShareButton();
    }

    public void ClickDecision()
    {
        // The selection is accepted only when it has at least as many cats and buildings as the
        // contest asks for and both a wall and a floor. For example, with cat = 3 and two cats
        // picked, both warning windows open and nothing else changes.
        if (themeWindow.selectCatList.Count < mstContest.cat ||
            themeWindow.selectBuildingList.Count < mstContest.building ||
            themeWindow.selectWall == null ||
            themeWindow.selectFloor == null)
        {
            notEnough.openFlag = true;
            notEnough2.openFlag = true;
            return;
        }

        footer.openFlag = false;
        captureButton.openFlag = true;
        themeWindow.openFlag = false;

        ContestTutorial.SetData(ContestTutorial.Phase.CaptureExecute);
    }

    public void ClickCapture()
    {
        // An open warning window or a capture in progress turns the button into a no-op, so only
        // one capture coroutine runs at a time.
        if (notEnough.openFlag || isCapture)
        {
            return;
        }

        isCapture = true;
        StartCoroutine(UpdateCapture());
    }

    IEnumerator UpdateCapture()
    {
        // The capture button and the tutorial are hidden and shareObject is shown only for the
        // frame being shot, then restored after the capture.
        captureButton.Close(Window.AnimType.None);
        shareObject.SetActive(true);
        contestTutorial.gameObject.SetActive(false);

        //イメージ初期化
        if (captureImage.texture != null)
        {
            // The previous capture texture is destroyed before it is replaced, so each retake does
            // not leave the old texture behind.
            Destroy(captureImage.texture);
        }

        // Waits until the frame has finished rendering, so the screenshot reads a complete image
        // with the UI changes above applied.
        yield return new WaitForEndOfFrame();

        //スクリーンショットカメラから、スクリーンショット撮影して登録
        var tex = ScreenShotManager.Capture(0, 0);
        captureImage.texture = tex;

        captureButton.Open(Window.AnimType.None);
        shareObject.SetActive(false);
        contestTutorial.gameObject.SetActive(true);

        StartCoroutine(UpdateFlash());
    }

    IEnumerator UpdateFlash()
    {
        SoundManager.PlaySe("WakeUp", false);
        // Deactivating first makes the activation start the flash over again, even if the object
        // is still active from an earlier shot.
        flashObject.SetActive(false);
        flashObject.SetActive(true);
        yield return new WaitForSeconds(0.17f);

        captureButton.Close(Window.AnimType.None);
        // The result window opens only after the 0.17 second flash delay, and only then is another
        // capture allowed.
        captureResultWindow.openFlag = true;

        ContestTutorial.SetData(ContestTutorial.Phase.CaptureDescription);
        isCapture = false;
    }

    public void ClickRetake()
    {
        captureResultWindow.openFlag = false;
        captureButton.openFlag = true;
    }

    public void ClickBack()
    {
        captureButton.openFlag = false;
        footer.openFlag = true;
    }

    public void ClickResult()
    {
        // Passes the element bonus for the contest's category along with the current selections
        // and the last captured texture.
        resultWindow.Open(mstContest, MstData.GetElementBonus(mstContest.category), profile, isFriend, themeWindow.selectCatList, themeWindow.selectBuildingList, themeWindow.selectWall, themeWindow.selectFloor, captureImage.texture);
    }

    void InitializeShareButton()
    {
        // The share button is shown only when a twitter controller exists, and the reward marker
        // only while the share reward count is below its limit.
        var isAvailable = MainManager.Instance.twitterController != null;
        captureShareButton.SetActive(isAvailable);
        captureShareRewardObject.SetActive(SaveData.Instance.shareContestCaptureRewardCount < MstData.ShareContestCaptureRewardLimit);
    }

    public void ClickCaptureShareButton()
    {
        ShareResultWindow.StartShare();
        // Assumes a capture has been taken and that its texture is a Texture2D.
        byte[] pngBytes = ((Texture2D)captureImage.texture).EncodeToPNG();
        MainManager.Instance.TweetImage(Localization.GetText("s7_" + (captureShareIdx + 1)), pngBytes,
            () =>
            {
                Debug.Log("成功");
                ShareResultWindow.Success(
                    () =>
                    {
                        bool isReward = false;
                        if (SaveData.Instance.shareContestCaptureRewardCount < MstData.ShareContestCaptureRewardLimit &&
                        captureShareRewardObject.activeSelf)
                        {
                            // A reward is given only while the count is under the limit and the
                            // marker is still showing. After the first successful share the marker
                            // is hidden, so later shares on this screen give no reward.
                            GetPadPointWindow.Open(MstData.ShareContestCaptureReward);
                            isReward = true;
                        }

                        // The count goes up on every successful share, whether or not a reward was
                        // given.
                        SaveData.Instance.shareContestCaptureRewardCount++;
                        MainManager.Instance.SendShareHst((int)ShareResultWindow.ResultType.Contest, SaveData.Instance.shareContestCaptureRewardCount, 1, isReward);

                        captureShareRewardObject.SetActive(false);
                    });
            },
            () =>
            {
                Debug.Log("失敗");
                ShareResultWindow.Failed(null);
            });

        // Advanced right after the request is made, whatever its outcome, so a failed share still
        // changes the text used next time.
        captureShareIdx = (captureShareIdx + 1) % 2;
    }

    public void ClickReturn()
    {
        SceneChange.Curtain("ContestSelect", true);
    }

    public void OpenHelp()
    {
        // Goes straight to the detail pages of help category 12, skipping the category list.
        helpWindow.ClickNode(12);
    }
}
