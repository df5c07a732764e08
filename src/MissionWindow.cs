/*
 * Lists the goals of the current stage in a popup and closes it after closeTime. Open returns
 * early on listed tutorial stages the player has not reached yet. Otherwise it appends one
 * localized line for each goal type that BlockManager and StageModeManager report as present,
 * separated by newlines, and opens the window only if some text was added. Update counts time from
 * the component's first frame, not from Open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class MissionWindow : MonoBehaviour
{
    public Window window;

    public BlockManager blockManager;
    public StageModeManager stageModeManager;

    private readonly List<int> TutorialStageList = new List<int>()
    {1,2,3,4,5,6,7,8,9,10,34,314,358};
    private readonly List<int> TutorialDifficultStageList = new List<int>()
    {1};

    [SerializeField]
    private Text missionText;

    float timer = 0.0f;
    private const float closeTime = 2;

    // Use this for initialization
    void Start()
    {
    }

    public void Open()
    {
        int stageNum = WorldManager.GetStageNumber();
        for (int i = 0, iCnt = TutorialStageList.Count; i < iCnt; i++)
        {
            // A listed stage is skipped while puzzleList has fewer entries than its number: for
            // stage 5, 4 entries skip the popup and 5 entries show it.
            if (TutorialStageList[i] == stageNum
                && TutorialStageList[i] > SaveData.Instance.puzzleList.Count)
                return;
        }
        // The text is rebuilt from empty so goals from an earlier stage do not remain.
        missionText.text = string.Empty;
        
        if (blockManager.plateTotal > 0)
            missionText.text += Localization.GetText("t260");

        if (blockManager.clearBlockExist > 0)
        {
            // A newline goes in only when text already exists, so the first line has no leading
            // break.
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t261");
        }

        if (blockManager.enemyTotal > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t262");
        }

        if (blockManager.flowerNeed > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            // With color flowers on, this goal adds only the separator and no line of text.
            if (!stageModeManager.ColorFlower)
            {
                missionText.text += Localization.GetText("t263");
            }
        }

        if (blockManager.ribbonTotal > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t264");
        }

        if (blockManager.loopPlateTotal > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t265");
        }

        if (blockManager.cloverNeed > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
        }

        // Sums what remains over all colors; any positive total adds the color goal line.
        int colorRestTotal = 0;
        for (int i = 0; i < stageModeManager.colorRestTotals.Count; i++)
        {
            colorRestTotal += stageModeManager.colorRestTotals[i];
        }

        if (colorRestTotal > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t266");
        }

        if (stageModeManager.scoreStar1 > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t267");
        }

        if (stageModeManager.timeGauge.maxTime > 0)
        {
            if (!string.IsNullOrEmpty(missionText.text))
                missionText.text += "\n";
            missionText.text += Localization.GetText("t268");
        }

        // A stage with no goal text opens no window.
        if (!string.IsNullOrEmpty(missionText.text))
            window.Open();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // Closes by clearing openFlag once at least closeTime seconds have passed.
        if (window.openFlag && timer >= closeTime)
            window.openFlag = false;
    }
}
