/*
 * Shows one gacha entry as a UI node, from a list of gacha master records handed to Initialize.
 * Initialize sorts the list, then InitializeCommon sets the top banner and reports a version lock.
 * Otherwise the node builds either a normal view or a step-up view. The normal view has purchase
 * buttons plus an optional movie slot fed by the last record; the step-up view has a single button
 * for the user's current step. Update runs a countdown only for normal entries whose movie record
 * is not yet available. The click handlers send records from the same sorted mstList back to
 * gachaWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.Json;

public class GachaTypeNode : MonoBehaviour
{
    [SerializeField] private GachaWindow gachaWindow;
    /// <summary>
    /// Holds the caller's list itself, so the in-place Sort in Initialize and the RemoveAt calls in
    /// InitializeNormal also change the caller's list.
    /// </summary>
    private List<GachaManager.MstGachaDto> mstList;

    [Header("表示物")]
    [SerializeField] private Text desText;
    [SerializeField] private GameObject[] topImageObjects;
    [SerializeField] private Image topSpriteImage;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private Text lockText;
    private AssetResourcesLoader<Sprite> imageLoader;

    [Header("ボタン")]
    [SerializeField] private GameObject[] buttonObjects;
    [SerializeField] private Text[] buttonTexts;
    [SerializeField] private Image[] buttonCurencyImages;
    [SerializeField] private Text[] buttonPriceTexts;

    [SerializeField, Header("ステップアップ")] private GameObject stepCountObject;
    [SerializeField] private Text stepCountText;
    [SerializeField] private Text stepInfoText;
	[SerializeField] private Text stepCycleText;
    /// <summary>
    /// Taken from the first sorted record's step. It selects the view, whether Update runs the
    /// countdown, and which record ClickPlay sends.
    /// </summary>
    private bool isStepUp;

    [SerializeField, Header("動画")] private GameObject movieObject;
    [SerializeField] private GameObject movieReadyObject;
    [SerializeField] private GameObject movieWaitObject;
    [SerializeField] private Text movieWaitText;
    /// <summary>
    /// The movie record whose NextDatetime is still in the future; non-null only while the
    /// countdown is shown, and read by UpdateNormal each frame.
    /// </summary>
    private GachaManager.MstGachaDto waitMst;
    
    public void Initialize(List<GachaManager.MstGachaDto> mstList)
    {
        this.mstList = mstList;

        //動画を最後に並び替える
        mstList.Sort((a, b) =>
        {
            // Records with movie != 1 sort before movie records, with ascending id inside each
            // group; for example ids 5 (movie), 3, 2 become 2, 3, 5.
            if (a.movie != 1 && b.movie == 1)
                return -1;
            else if (a.movie == 1 && b.movie != 1)
                return 1;
            else if (a.id < b.id)
                return -1;
            else if (a.id > b.id)
                return 1;

            return 0;
        });

        // Every path indexes mstList[0], so the list must hold at least one record; an empty list
        // throws here.
        isStepUp = mstList[0].step > 0;

        // A true result means the entry is version-locked: the lock text is shown, the description
        // is cleared, all buttons are hidden, and neither the normal nor the step-up setup runs.
        if (InitializeCommon())
        {
            this.lockObject.SetActive(true);
            this.lockText.text = Localization.GetText("t547");

            if (this.stepCountObject != null)
                this.stepCountObject.SetActive(false);

            this.desText.text = string.Empty;
            Utility.SetActive(this.buttonObjects, false);
            return;
        }

        if(!isStepUp)
        {
            InitializeNormal();
            return;
        }
        
        InitializeStepUp();
    }

    private void Update()
    {
        // Before Initialize is called, mstList is null, so Update does nothing.
        if (this.mstList == null || this.mstList.Count == 0)
            return;
        if (!this.isStepUp)
            this.UpdateNormal();
    }

    private void UpdateNormal()
    {
        if (this.waitMst == null)
            return;
        else if (this.waitMst.NextDatetime <= JsonBase.CurrentDatetime)
        {
            // Once the time is reached, the whole normal view is rebuilt, which recomputes waitMst
            // and switches the movie slot from waiting to ready.
            this.InitializeNormal();
            return;
        }

        // Remaining time is truncated to whole seconds.
        int timeSec = (int)(this.waitMst.NextDatetime - JsonBase.CurrentDatetime).TotalSeconds;

        // Formatted as hours:minutes:seconds; 3725 s gives 3725/3600 = 1, (125)/60 = 2 and 3725%60
        // = 5, so "01:02:05". D2 only sets a minimum width, so 100 hours or more prints three
        // digits.
        this.movieWaitText.text = (timeSec / 3600).ToString("D2") + ":" + ((timeSec % 3600) / 60).ToString("D2") + ":" + (timeSec % 60).ToString("D2");
    }
    
    private bool InitializeCommon()
    {
        // Banner and version lock are judged from the first sorted record only.
        GachaManager.MstGachaDto mst = this.mstList[0];
        
        //テキスト初期化
        this.topSpriteImage.gameObject.SetActive(false);

        // Above this need_ver, the banner objects are hidden and the caller shows the locked view.
        if (mst.need_ver > 23)
        {
            Utility.SetActive(this.topImageObjects, false);
            return true;
        }
        else if (mst.top_image_id > 0)
        {
            // top_image_id is 1-based into topImageObjects; the loop shows only the matching
            // object and notes whether one existed.
            bool enableFlag = false;
            for (int i = 0, max = this.topImageObjects.Length; i < max; i++)
            {
                this.topImageObjects[i].SetActive(i == mst.top_image_id - 1);
                if (i == mst.top_image_id - 1)
                    enableFlag = true;
            }

            // With no built-in object for the id, a sprite named "gacha_<type>_<id>" is loaded.
            // The loader is created once and reused on later calls.
            if (!enableFlag)
            {
                if (this.imageLoader == null)
                    this.imageLoader = new AssetResourcesLoader<Sprite>(SaveData.AssetBundle, string.Empty);

                this.imageLoader.Load("gacha_" + mst.type.ToString() + "_" + mst.top_image_id.ToString(), (r) =>
                {
                    // A failed load leaves topSpriteImage hidden, because it was deactivated at
                    // the start of this method.
                    if (r == null)
                        return;
                    
                    this.topSpriteImage.gameObject.SetActive(true);
                    this.topSpriteImage.sprite = r;
                });
            }
        }
        else
            Utility.SetActive(this.topImageObjects, false);

        return false;
    }
    
    private void InitializeNormal()
    {
        this.lockObject.SetActive(false);

        // Keeps at most the first three sorted records; because movie records sort last, they are
        // the first ones removed.
        while(this.mstList.Count > 3)
            this.mstList.RemoveAt(this.mstList.Count - 1);

        if (this.stepCountObject != null)
            this.stepCountObject.SetActive(false);

        this.desText.text = this.mstList[0].GetDesTop();

        int i = 0;
        int max = this.mstList.Count;
        
        // Buttons are filled only up to the number of button objects.
        if (max > this.buttonObjects.Length)
            max = this.buttonObjects.Length;
        
        for (; i < max; i++)
        {
            this.buttonObjects[i].SetActive(true);

            //テキスト
            this.buttonTexts[i].text = Localization.GetText("t481") + this.mstList[i].GetDropCount().ToString() + Localization.GetText("t482");

            BuyManager.Item priceData = this.mstList[i].GetCurrentPriceData();
            this.buttonCurencyImages[i].gameObject.SetActive(true);
            this.buttonCurencyImages[i].transform.AddLocalPositionX(1f);
            this.buttonCurencyImages[i].transform.AddLocalPositionX(-1f);
            this.buttonCurencyImages[i].sprite = BuyManager.GetSprite(priceData.itemCategory, priceData.itemId, true);
            this.buttonPriceTexts[i].text = priceData.itemVolume.ToString();
        }

        // i continues from the first loop, so every button past the filled ones is hidden.
        for (int max2 = this.buttonObjects.Length; i < max2; i++)
            this.buttonObjects[i].SetActive(false);
        
        //動画確認
        this.waitMst = null;

        // The movie slot appears only when records outnumber buttons. For example, with 3 records
        // and 2 buttons, records 0 and 1 fill the buttons and record 2 drives the slot, showing
        // the wait object if its NextDatetime is still ahead and the ready object otherwise.
        if (this.mstList.Count > this.buttonObjects.Length)
        {
            if (this.mstList[this.mstList.Count - 1].NextDatetime > JsonBase.CurrentDatetime)
                this.waitMst = this.mstList[this.mstList.Count - 1];

            if (this.movieObject != null)
                this.movieObject.SetActive(true);

            if (this.movieWaitObject != null)
                this.movieWaitObject.SetActive(this.waitMst != null);

            if (this.movieReadyObject != null)
                this.movieReadyObject.SetActive(this.waitMst == null);
        }
        else
        {
            if (this.movieObject != null)
                this.movieObject.SetActive(false);
        }
    }

    private void InitializeStepUp()
    {
        // user_step of the first record is 1-based into the sorted list, so user_step 2 selects
        // mstList[1].
        GachaManager.MstGachaDto mst = this.mstList[this.mstList[0].user_step - 1];
        
        // Locked when a cycle limit exists and user_cycle has reached it; the description text is
        // not updated in this branch.
        if(mst.cycle > 0 && mst.user_cycle >=  mst.cycle)
        {
            //ロック状態
            lockObject.SetActive(true);
            lockText.text = Localization.GetText("t484");

            //ステップ状況
            if (this.stepCountObject != null)
                this.stepCountObject.SetActive(false);

            //ボタン
            for (int i = 0, max = this.buttonObjects.Length; i < max; i++)
            {
                this.buttonObjects[i].SetActive(false);
            }
        }
        else
        {
            lockObject.SetActive(false);
            //ステップ状況
            if (this.stepCountObject != null)
                this.stepCountObject.SetActive(true);
            // user_cycle is shown plus one, so a user_cycle of 0 displays as cycle 1.
            this.stepCountText.text = Localization.GetText("t497") + (mst.user_cycle + 1).ToString() + Localization.GetText("t479") + " " + mst.user_step.ToString() + Localization.GetText("t480");

            this.desText.text = mst.GetDesTop();

            //ボタン
            this.buttonObjects[0].SetActive(true);

            //テキスト
            this.buttonTexts[0].text = Localization.GetText("t481") + mst.GetDropCount().ToString() + Localization.GetText("t482");

            BuyManager.Item priceData = mst.GetCurrentPriceData();
            this.buttonCurencyImages[0].gameObject.SetActive(true);
            this.buttonCurencyImages[0].transform.AddLocalPositionX(1f);
            this.buttonCurencyImages[0].transform.AddLocalPositionX(-1f);
            this.buttonCurencyImages[0].sprite = BuyManager.GetSprite(priceData.itemCategory, priceData.itemId, true);
            this.buttonPriceTexts[0].text = priceData.itemVolume.ToString();
        }

        //ステップ説明
        string s = string.Empty;
        int maxStep = 0;
        // Joins every record's window description with newlines and tracks the largest step value
        // for the cycle text.
        for (int i = 0, max = this.mstList.Count; i < max; i++)
        {
            if (i > 0)
                s += "\n";
            s += this.mstList[i].GetDesWindow();

            if (maxStep < this.mstList[i].step)
                maxStep = this.mstList[i].step;
        }

        this.stepInfoText.text = s;
        this.stepCycleText.text = Localization.GetText("t475") + maxStep.ToString() + Localization.GetText("t496");

        // A cycle-limit line is appended only when the first record's cycle is above zero.
        if (this.mstList[0].cycle > 0)
            this.stepCycleText.text += "\n" + Localization.GetText("t500") + this.mstList[0].cycle.ToString() + Localization.GetText("t476");

        //動画確認
        this.waitMst = null;

        // Step-up entries never show the movie slot.
        if (this.movieObject != null)
            this.movieObject.SetActive(false);
    }
    
    public void ClickPlay(int index)
    {
        if(this.isStepUp)
        {
            // For step-up, index is ignored and the current step's record is sent, chosen the same
            // way as in InitializeStepUp.
            this.gachaWindow.ClickNode(this.mstList[this.mstList[0].user_step-1]);
        }
        else
        {
            this.gachaWindow.ClickNode(this.mstList[index]);
        }
    }

    public void ClickMovie()
    {
        // Sends the last record, which is the one InitializeNormal tied to the movie slot.
        this.gachaWindow.ClickNode(this.mstList[this.mstList.Count - 1]);
    }

    public void ClickDetail()
    {
        this.gachaWindow.OpenDetail(this.mstList);
    }
}
