/*
 * Runs the puzzle result screen for a game over or a clear. Both entry points fill texts, call
 * Initialize to hide and shrink the animated parts, open resultWindow and start a coroutine once
 * it has opened. OpenClear first writes the clear rewards to SaveData: added stars, coins, a
 * first-clear diamond and heart, and a stage drop decided by a random rate and a miss counter.
 * After the clear animation, optional popups chain in order, each close handler continuing the
 * chain. When a step has nothing to show, an interstitial ad plays, which LoadResultInterstitial
 * must have loaded. Screenshot sharing runs separately and has its own rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResultWindow : JALNEDOR.Ad.AdEventBase
{
    public Window resultWindow;
    [System.NonSerialized] public bool isOpenResult;
    [SerializeField] private Text[] titleTexts;
    [SerializeField] protected Image[] starImages;
    [SerializeField] private GameObject[] shareStarObjects;
    [SerializeField] private Text[] scoreTexts;
    [SerializeField] protected Image logoImage;
    private const string gameoverName = "efect_5";
    private const string clearName = "efect_6";
    [SerializeField] protected GameObject normalClearObject;
    [SerializeField] private Text normalClearText;
    [SerializeField] private GameObject firstClearObject;
    [SerializeField] private Text firstClearDiamondText;
    [SerializeField] private Text firstClearCoinText;
    [SerializeField] private GameObject gameOverObject;
    [SerializeField] protected GameObject nextButtonObject;
    [SerializeField] protected GameObject shareButtonObject;
    [SerializeField] private GameObject shareRewardObject;
    [SerializeField] private GameObject[] shareShowObjects;

    [SerializeField] private Window dropWindow;
    [SerializeField] private Image[] dropImages;
    [SerializeField] private GameObject dropCloseButtonObject;
    [SerializeField] private GameObject dropShareButtonObject;
    [SerializeField] private GameObject dropShareRewardObject;
    [SerializeField] private GameObject[] dropShareShowObjects;
    [SerializeField] private Window convertWindow;
    [SerializeField] private Text convertText;
    /// <summary>
    /// Set by SetNormalDrop when the drop is already at its possession cap; DropCheck then shows a
    /// conversion window or a limit window.
    /// </summary>
    private bool isConvet;
    /// <summary>
    /// Amount granted in place of a capped drop: 1 for a cat, or pad points for a building. It
    /// stays 0 when the conversion limit is used up, which selects convertLimitWindow.
    /// </summary>
    private int convertNum;

    [SerializeField] private Window convertLimitWindow;
    [SerializeField] private Window lastStageClearWindow;
    [SerializeField] private SecondRateDialog rateDialog;

    protected int stageNo;
    protected int star;
    /// <summary>
    /// True only when this clear is the stage's first (stored rank 0), which adds the first-clear
    /// panel to the animation.
    /// </summary>
    private bool first;
    /// <summary>
    /// The drop chosen for this clear, or null when none is granted; DropCheck opens the drop
    /// window only when it is non-null.
    /// </summary>
    private MstStageDrop stageDrop;

    [SerializeField] private CatSaleWindow catSaleWindow;
    /// <summary>
    /// Blocks a second share until the tweet callbacks reset it.
    /// </summary>
    private bool isShare;
    /// <summary>
    /// Static, so the share text keeps alternating between two entries across result screens.
    /// </summary>
    private static int shareIdx;
    private static int dropShareIdx;
    /// <summary>
    /// The last screenshot, destroyed before the next capture.
    /// </summary>
    private Texture2D tex;

    #region 広告
    [SerializeField, Header("広告")] protected JALNEDOR.Ad.AdLauncher successAdLancher;
    [SerializeField] protected JALNEDOR.Ad.AdLauncher failedAdLancher;

    private JALNEDOR.Ad.AdLauncher useAdLauncher;
    /// <summary>
    /// Set by OnAdLoaded and cleared by each LoadResultInterstitial; ShowResultInterstitial does
    /// nothing while it is false.
    /// </summary>
    private bool adReady;
    /// <summary>
    /// Seconds the loading overlay stays up before the ad is shown.
    /// </summary>
    private float loadingTime = 1f;

    private System.Action adFinishAction;
    #endregion

    void Awake()
    {
    }

    /// <summary>
    /// Ad callbacks only store a pending action, and Update runs it and clears it during the frame
    /// loop, so each stored action runs once.
    /// </summary>
    void Update()
    {
        // 広告後処理アクションあればここで実行
        if (adFinishAction != null)
        {
            adFinishAction();
            adFinishAction = null;
        }
    }

    /// <summary>
    /// Stars, the logo and the panels start fully transparent or at zero scale so that UpdateImage
    /// and UpdateScale can bring them in. Optional objects are null-checked.
    /// </summary>
    protected void Initialize()
    {
        for (int i = 0, max = starImages.Length; i < max; i++)
        {
            starImages[i].ChangeAlpha(0f);
            starImages[i].gameObject.SetActive(true);
        }
        logoImage.ChangeAlpha(0f);

        normalClearObject.transform.SetLocalScale(0f);
        normalClearObject.SetActive(true);

        if (firstClearObject != null)
        {
            firstClearObject.transform.SetLocalScale(0f);
            firstClearObject.SetActive(true);
        }

        if (nextButtonObject != null)
        {
            nextButtonObject.transform.SetLocalScale(0f);
        }

        // Share buttons appear only when a twitter controller exists and the tutorial is not
        // running.
        bool showShareButton = (MainManager.Instance.twitterController != null && !MainTutorial.IsTutorial);
        if (shareButtonObject != null)
        {
            shareButtonObject.SetActive(showShareButton);
            shareButtonObject.transform.SetLocalScale(0f);
        }

        if (shareRewardObject != null)
        {
            // The share reward badge shows only while the player has earned fewer share rewards
            // than the limit.
            shareRewardObject.SetActive((SaveData.Instance.sharePuzzleRewardCount < MstData.SharePuzzleRewardLimit));
        }

        if (dropShareButtonObject != null)
        {
            dropShareButtonObject.SetActive(showShareButton);
        }
        if (dropShareRewardObject != null)
        {
            dropShareRewardObject.SetActive(true);
        }
    }

    public virtual void OpenGameOver(int stageNo, int score, List<object> hstParams)
    {
        isOpenResult = true;
        resultWindow.Open();

        Utility.SetText(titleTexts, "Stage" + stageNo);
        logoImage.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(gameoverName);
        Utility.SetText(scoreTexts, score.ToString());

        Initialize();

        // Time scale is reset to 1 because the result coroutines use WaitForSeconds and
        // Time.deltaTime, which are both scaled.
        Time.timeScale = 1.0f;

        gameOverObject.SetActive(true);
        resultWindow.Open();
        // The listener starts the game-over animation once the window has finished opening.
        resultWindow.openCompleteEvent.AddListener(() => { OpneCompleteGameOver(); });
        SendHst(hstParams);
    }

    protected virtual void SendHst(List<object> hstParams)
    {
        StageModeManager.SendHstStage(hstParams);
    }

    private void OpneCompleteGameOver()
    {
        StartCoroutine(UpdateGameOver());
    }

    /// <summary>
    /// Waits half a second, fades in the logo, runs the rating check, tries the failure ad, then
    /// pops in the next button.
    /// </summary>
    private IEnumerator UpdateGameOver()
    {
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(UpdateImage(0.5f, logoImage));

        rateDialog.RateCheck(false);
        ShowFailedInterstitial();
        yield return StartCoroutine(UpdateScale(0.5f, nextButtonObject));
    }

    protected virtual void ShowFailedInterstitial()
    {
        ShowResultInterstitial();
    }

    /// <summary>
    /// Applies the rewards immediately and only then opens the window; the animation and popups
    /// follow once opening completes.
    /// </summary>
    public virtual void OpenClear(int stageNo, int star, int score, List<object> hstParams)
    {
        this.stageNo = stageNo;
        this.star = star;
        isOpenResult = true;
        SetStageCleartUI(stageNo, score, star);

        // The selection screen now points at the following stage; LastStageCheck sets it back to
        // this stage.
        PuzzleSelectManager.StageNo = stageNo + 1;
        int befor = SaveData.Instance.GetPuzzleRank(stageNo);

        // Only an improvement adds to the star total. A stage previously cleared with 1 star and
        // now cleared with 3 adds 2, and a lower result adds nothing.
        int addStar = star - befor;
        if (addStar > 0)
        {
            SaveData.Instance.puzzleStar += addStar;
        }

        // SetPuzzleRank keeps the stored best when this clear's star count is lower.
        SaveData.Instance.SetPuzzleRank(stageNo, star);
        MstStageCoin coin = MstData.GetPuzzleStageCoin(stageNo);

        // 初回クリア
        if (befor == 0)
        {
            SaveData.Instance.diamond++;
            first = true;
            firstClearCoinText.text = "+" + coin.GetCoin(0, true);
            firstClearDiamondText.text = "+1";
            SaveData.Instance.heart++;
        }

        // GetCoin is told whether this is the first clear. The normal clear text shows the amount
        // for the star count with the first-clear flag off.
        SaveData.Instance.coin += coin.GetCoin(star, (befor == 0));
        normalClearText.text = "+" + coin.GetCoin(star, false);
        stageDrop = MstData.GetPuzzleStageDropFromStageId(stageNo);

        if (stageDrop != null)
        {
            // A first-type drop is granted only on the clear where the best star count first
            // reaches needStar. With needStar 3, going from 2 stars to 3 grants it, while clearing
            // again at 3 does not.
            if (stageDrop.first)
            {
                if (stageDrop.needStar > befor && stageDrop.needStar <= star)
                {
                    SetNormalDrop();
                }
                else
                {
                    stageDrop = null;
                }
            }
            else
            {
                if (stageDrop.needStar <= star)
                {
                    // Random.Range with integers excludes 100, so a roll in 0 to 99 hits with a
                    // chance of rate percent.
                    if (Random.Range(0, 100) < stageDrop.rate)
                    {
                        SetRareDrop();
                    }
                    else
                    {
                        // A miss raises the stored miss count, and when the count reaches relief
                        // the drop is forced. With relief 5, misses store 1 to 4 and the fifth
                        // miss grants the drop; SetRareDrop then resets the count to 0.
                        int dropCount = SaveData.Instance.GetPuzzleDrop(stageDrop.id);
                        dropCount++;
                        if (dropCount >= stageDrop.relief)
                        {
                            SetRareDrop();
                        }
                        else
                        {
                            SaveData.Instance.SetPuzzleDrop(stageDrop.id, dropCount);
                            stageDrop = null;
                        }
                    }
                }
                else
                {
                    stageDrop = null;
                }
            }
        }

        if (stageDrop != null)
        {
            // Every drop image shows the same item sprite.
            for (int i = 0, max = dropImages.Length; i < max; i++)
            {
                dropImages[i].sprite = BuyManager.GetSprite(stageDrop.itemCategory, stageDrop.itemId);
            }
        }

        Time.timeScale = 1.0f;

        resultWindow.Open();
        resultWindow.openCompleteEvent.AddListener(() => { OpneCompleteClear(); });

        if (MainTutorial.IsTutorial)
        {
            MainTutorial.SetData(MainTutorial.Phase.FinishPuzzle);
        }
        SendHst(hstParams);
    }

    protected void SetStageCleartUI(int dispStageNo, int score, int star)
    {
        Utility.SetText(titleTexts, "Stage" + dispStageNo);
        logoImage.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(clearName);
        Utility.SetText(scoreTexts, score.ToString());

        for (int i = 0, max = shareStarObjects.Length; i < max; i++)
        {
            shareStarObjects[i].SetActive(star > i);
        }

        Initialize();
        gameOverObject.SetActive(false);
    }

    protected void OpneCompleteClear()
    {
        StartCoroutine(UpdateClear());
    }

    /// <summary>
    /// Resets the drop's miss counter, which happens both on a successful roll and on a forced
    /// drop.
    /// </summary>
    private void SetRareDrop()
    {
        if (stageDrop == null)
        {
            return;
        }
        SaveData.Instance.SetPuzzleDrop(stageDrop.id, 0);
        SetNormalDrop();
    }

    private void SetNormalDrop()
    {
        if (stageDrop == null)
        {
            return;
        }

        // The owned count before adding decides between granting the item and converting it.
        int num = BuyManager.GetPossesionNum(stageDrop.itemCategory, stageDrop.itemId);

        if (stageDrop.itemCategory == BuyManager.Category.Cat)
        {
            if (num < MstData.CatTypeCapacityMax)
            {
                BuyManager.AddItem(stageDrop.itemCategory, stageDrop.itemId, 1);
            }
            else
            {
                isConvet = true;
                // At the cat cap, the cat is still added and convertNum is set to 1 while
                // convertDiamond is below 3; once it reaches 3, nothing is added.
                if (SaveData.Instance.convertDiamond < 3)
                {
                    BuyManager.AddItem(stageDrop.itemCategory, stageDrop.itemId, 1);
                    convertNum = 1;
                    SaveData.Instance.convertDiamond++;
                }
            }
        }
        else if (stageDrop.itemCategory == BuyManager.Category.Building)
        {
            if (num < MstData.MaxPossesionBuilding)
            {
                BuyManager.AddItem(stageDrop.itemCategory, stageDrop.itemId, 1);
            }
            else
            {
                // 交換
                isConvet = true;
                // A capped building becomes pad points, limited so that convertPadPoint does not
                // pass 30 here. With 25 already converted and a building worth 10, only 5 are
                // added; at 30, nothing is granted.
                if (SaveData.Instance.convertPadPoint < 30)
                {
                    convertNum = MstData.GetConvertPadPoint(stageDrop.itemId);
                    if (convertNum > 30 - SaveData.Instance.convertPadPoint)
                    {
                        convertNum = 30 - SaveData.Instance.convertPadPoint;
                    }

                    SaveData.Instance.convertPadPoint += convertNum;
                    SaveData.Instance.padPoint += convertNum;

                    convertText.text = "+" + convertNum;
                }
            }
        }
    }

    /// <summary>
    /// Each earned star fades in one after another, then the logo, then the clear panel, with the
    /// first-clear panel alongside it on a first clear.
    /// </summary>
    protected virtual IEnumerator UpdateClear()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0, max = starImages.Length; i < max; i++)
        {
            if (star > i)
            {
                yield return StartCoroutine(UpdateImage(0.5f, starImages[i]));
            }
        }
        yield return StartCoroutine(UpdateImage(0.5f, logoImage));

        if (first)
        {
            yield return StartCoroutine(UpdateScale(0.5f, normalClearObject, firstClearObject));
        }
        else
        {
            yield return StartCoroutine(UpdateScale(0.5f, normalClearObject));
        }

        // Short-circuit order makes the popups exclusive: the drop window comes first, then the
        // last-stage window, then the rating dialog. The ad plays only when none of them opened;
        // otherwise the later steps run from the opened window's close handler.
        if (!DropCheck() && !LastStageCheck() && !rateDialog.RateCheck(true))
        {
            ShowResultInterstitial();
        }
        yield return StartCoroutine(UpdateScale(0.5f, nextButtonObject, shareButtonObject));
    }

    /// <summary>
    /// Fades alpha from 0 to 1 and shrinks scale from 2 to 1 with an OutQuad ease over time
    /// seconds. The final loop sets exact end values because the last frame's progress may not land
    /// on 1.
    /// </summary>
    protected IEnumerator UpdateImage(float time, params Image[] image)
    {
        float animCount = 0f;
        while (animCount < time)
        {
            animCount += Time.deltaTime;
            for (int i = 0, max = image.Length; i < max; i++)
            {
                image[i].ChangeAlpha(Ease.OutQuad(0f, 1f, animCount / time));
                image[i].transform.SetLocalScale(Ease.OutQuad(2f, 1f, animCount / time));
            }

            yield return null;
        }

        for (int i = 0, max = image.Length; i < max; i++)
        {
            image[i].ChangeAlpha(1f);
            image[i].transform.SetLocalScale(1f);
        }

        yield break;
    }

    /// <summary>
    /// Pops scale from 0 to 1 with an OutBack ease. Null entries are skipped so that optional
    /// objects, such as an unassigned share button, can be passed.
    /// </summary>
    protected IEnumerator UpdateScale(float time, params GameObject[] gameObject)
    {
        float animCount = 0f;
        while (animCount < time)
        {
            animCount += Time.deltaTime;
            for (int i = 0, max = gameObject.Length; i < max; i++)
            {
                if (gameObject[i] == null)
                {
                    continue;
                }
                gameObject[i].transform.SetLocalScale(Ease.OutBack(0f, 1f, animCount / time));
            }

            yield return null;
        }

        for (int i = 0, max = gameObject.Length; i < max; i++)
        {
            if (gameObject[i] == null)
            {
                continue;
            }
            gameObject[i].transform.SetLocalScale(1f);
        }

        yield break;
    }

    private bool DropCheck()
    {
        if (stageDrop != null)
        {
            // Closing the drop window continues the chain with the last-stage check, the rating
            // dialog and the ad.
            dropWindow.closeCompleteEvent.AddListener(() =>
            {
                if (!LastStageCheck() && !rateDialog.RateCheck(true))
                {
                    ShowResultInterstitial();
                }
            });
            // After opening, a capped drop shows its outcome. A building with converted points
            // opens convertWindow, a cat that was still added opens catSaleWindow on the last
            // matching cat, and convertNum 0 opens convertLimitWindow.
            dropWindow.openCompleteEvent.AddListener(() =>
            {
                if (isConvet)
                {
                    if (stageDrop.itemCategory == BuyManager.Category.Building)
                    {
                        if (convertNum > 0)
                        {
                            convertWindow.openFlag = true;
                        }
                        else
                        {
                            convertLimitWindow.openFlag = true;
                        }
                    }
                    else
                    {
                        if (convertNum > 0)
                        {
                            List<UserCatData> userCatDatas = SaveData.Instance.GetUserCatDataFromCatNo(stageDrop.itemId);
                            catSaleWindow.Open(userCatDatas[userCatDatas.Count - 1]);
                        }
                        else
                        {
                            convertLimitWindow.openFlag = true;
                        }
                    }
                }
            });
            dropWindow.openFlag = true;
            MainTutorial.SetData(MainTutorial.Phase.OpenPuzzleDrop);
            return true;
        }
        return false;
    }

    public void CloseDrop()
    {
        dropWindow.openFlag = false;
        MainTutorial.SetData(MainTutorial.Phase.ReturnHouse);
    }

    private bool LastStageCheck()
    {
        // Applies only in Core world mode, when this stage number is at or past the stage total.
        if (stageNo >= WorldManager.GetStageTotal() && WorldManager.worldMode == WorldManager.WorldMode.Core)
        {
            lastStageClearWindow.closeCompleteEvent.AddListener(() =>
            {
                if (!rateDialog.RateCheck(true))
                {
                    ShowResultInterstitial();
                }
            });
            PuzzleSelectManager.StageNo = stageNo;
            lastStageClearWindow.openFlag = true;
            return true;
        }
        return false;
    }

    public virtual void ClickNext()
    {
        // During the tutorial, the player goes to House instead of the puzzle select scene.
        string sceneName = "PuzzleSelect";
        if (MainTutorial.IsTutorial)
        {
            sceneName = "House";
        }

        SceneChange.Curtain(sceneName, true);
    }

    public void ClickShareButton()
    {
        if (isShare)
        {
            return;
        }

        // Hides the share and next buttons and shows the share-only objects so that the screenshot
        // captures the share layout; Share restores them.
        isShare = true;
        shareButtonObject.SetActive(false);

        for (int i = 0, max = shareShowObjects.Length; i < max; i++)
        {
            shareShowObjects[i].SetActive(true);
        }
        nextButtonObject.SetActive(false);

        StartCoroutine(UpdateShare(Share));
    }

    private void Share()
    {
        shareButtonObject.SetActive(true);
        for (int i = 0, max = shareShowObjects.Length; i < max; i++)
        {
            shareShowObjects[i].SetActive(false);
        }
        nextButtonObject.SetActive(true);

        // Encodes the screenshot taken by UpdateShare; the tweet text key cycles through two
        // localized entries.
        byte[] bytes = tex.EncodeToPNG();
        MainManager.Instance.TweetImage(Localization.GetText("s3_" + (shareIdx + 1)), bytes,
            () =>
            {
                Debug.Log("成功");
                ShareResultWindow.Success(() =>
                {
                    bool getFlag = false;
                    // The reward is given only while the count is under the limit and the badge
                    // was visible, but the count rises on every successful share either way.
                    if (SaveData.Instance.sharePuzzleRewardCount < MstData.SharePuzzleRewardLimit && shareRewardObject.activeSelf)
                    {
                        GetPadPointWindow.Open(MstData.SharePuzzleReward);
                        getFlag = true;
                    }
                    SaveData.Instance.sharePuzzleRewardCount++;
                    MainManager.Instance.SendShareHst(3, SaveData.Instance.sharePuzzleRewardCount, 3, getFlag);
                    shareRewardObject.SetActive(false);
                    isShare = false;
                });
            },
            () =>
            {
                Debug.Log("失敗");
                ShareResultWindow.Failed();
                isShare = false;
            });
        // Advanced right after the tweet request, not inside its callbacks.
        shareIdx = (shareIdx + 1) % 2;
    }

    public void ClickDropShareButton()
    {
        if (isShare)
        {
            return;
        }

        isShare = true;
        dropShareButtonObject.SetActive(false);

        for (int i = 0, max = dropShareShowObjects.Length; i < max; i++)
        {
            dropShareShowObjects[i].SetActive(true);
        }
        dropCloseButtonObject.SetActive(false);

        StartCoroutine(UpdateShare(DropShare));
    }

    private void DropShare()
    {
        dropShareButtonObject.SetActive(true);
        for (int i = 0, max = dropShareShowObjects.Length; i < max; i++)
        {
            dropShareShowObjects[i].SetActive(false);
        }
        dropCloseButtonObject.SetActive(true);

        byte[] bytes = tex.EncodeToPNG();
        MainManager.Instance.TweetImage(Localization.GetText("s4_" + (dropShareIdx + 1)), bytes,
            () =>
            {
                Debug.Log("成功");
                ShareResultWindow.Success(() =>
                {
                    bool getFlag = false;
                    // Drop shares grant the reward while the badge is visible. Hiding the badge
                    // afterwards limits the reward to once until Initialize shows it again.
                    if (dropShareRewardObject.activeSelf)
                    {
                        GetPadPointWindow.Open(MstData.ShareDropReward);
                        getFlag = true;
                    }
                    MainManager.Instance.SendShareHst(4, 0, 3, getFlag);
                    dropShareRewardObject.SetActive(false);
                    isShare = false;
                });
            },
            () =>
            {
                Debug.Log("失敗");
                ShareResultWindow.Failed();
                isShare = false;
            });
        dropShareIdx = (dropShareIdx + 1) % 2;
    }

    /// <summary>
    /// Waits for the end of the frame so that the capture holds the fully rendered frame, including
    /// the share-only objects, then starts the share window and runs the action.
    /// </summary>
    private IEnumerator UpdateShare(System.Action shareAction)
    {
        if (tex != null)
        {
            Destroy(tex);
        }

        yield return new WaitForEndOfFrame();
        tex = ScreenShotManager.CaptureLandscape();
        ShareResultWindow.StartShare();
        if (shareAction != null)
        {
            shareAction();
        }
    }

    /// <summary>
    /// 結果画面的なところの広告を読み込む
    /// 原則にこっちで呼ぶ
    /// </summary>
    public void LoadResultInterstitial(bool success)
    {
        // adReady is cleared first, so ShowResultInterstitial waits for this load to report back.
        // During the tutorial, no ad is loaded.
        adReady = false;

        if (MainTutorial.IsTutorial)
        {
            return;
        }

        if (success)
        {
            useAdLauncher = successAdLancher;
        }
        else
        {
            useAdLauncher = failedAdLancher;
        }
        useAdLauncher.LoadAd();
    }

    /// <summary>
    /// 結果画面的なところの広告を表示する
    /// </summary>
    public void ShowResultInterstitial()
    {
        // Does nothing until OnAdLoaded has reported a loaded ad, and does nothing during the
        // tutorial.
        if (!adReady || MainTutorial.IsTutorial)
        {
            return;
        }

        StartCoroutine(ShowAd());
    }

    private void AdStartAction()
    {
        LoadingWindow.OpenLoad();
    }

    private void AdFinishAction()
    {
        LoadingWindow.CloseLoad();
    }

    /// <summary>
    /// Shows the loading overlay, waits loadingTime seconds, then shows the ad. The overlay is
    /// closed by the queued AdFinishAction after the ad closes.
    /// </summary>
    private IEnumerator ShowAd()
    {
        AdStartAction();

        yield return new WaitForSeconds(loadingTime);

        useAdLauncher.ShowAd();
    }

    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        // A failed load also queues the overlay close for Update.
        adFinishAction = AdFinishAction;
    }

    public override void OnAdOpening(params object[] args)
    {
    }

    public override void OnAdClosed(params object[] args)
    {
        adFinishAction = AdFinishAction;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    public override void OnAdRewarded(params object[] args)
    {
    }
}
