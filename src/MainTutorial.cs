using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The first-play tutorial, carried across the House, PuzzleSelect and puzzle stage scenes. Each
/// of those scenes holds one and calls Initialize; the game's windows report what the player did
/// through the static SetData, which moves on only when the reported phase is the one that follows
/// the current one. The phase is kept in SaveData.mainTutorial.
/// </summary>
public class MainTutorial : MonoBehaviour
{
    /// <summary>
    /// One step: its message (null for none) and the step after it (-1: the id that follows).
    /// A message with nextMark waits for a tap on the message (NextPhase).
    /// </summary>
    public class PhaseData
    {
        public int id;
        public string textKey;
        public bool nextMark;
        public int next;

        public PhaseData(Phase id, string textKey, bool nextMark, int next = -1)
        {
            this.id = (int)id;
            this.textKey = textKey;
            this.nextMark = nextMark;
            this.next = next == -1 ? this.id + 1 : next;
        }
    }

    /// <summary>
    /// A pointing finger shown during the phases in usePhaseList, after the given delay in
    /// seconds.
    /// </summary>
    [Serializable]
    public class FingerData
    {
        public float appear = 0.5f;
        public Vector3 position = new Vector3();
        public float angle = 0f;
        public List<Phase> usePhaseList = null;
    }

    /// <summary>
    /// The values are the saved numbers, which CatVisualDictionaryWindow compares with
    /// SaveData.mainTutorial (3 opens the cat list for the first cat, 29 for the capacity purchase).
    /// 21 to 28 are not used.
    /// </summary>
    public enum Phase
    {
        Start = 0,
        NameInput = 1,
        Greeting = 2,
        OpenCatList = 3,
        SelectMongrel = 4,
        PlacementMongrel = 5,
        CloseCatIdentityWindow = 6,
        CloseCatList = 7,
        LevelDescription = 8,
        StrokeCat = 9,
        StrokeStationary = 10,
        StrokeRelease = 11,
        FinishStroke = 12,
        GoPuzzle = 13,
        OpenPuzzleHelp = 14,
        GoPuzzleStage = 15,
        StartPuzzle = 16,
        FinishPuzzle = 17,
        OpenPuzzleDrop = 18,
        ReturnHouse = 19,
        IntoHouse = 20,
        OpenCatList2 = 29,
        OpenLimitWindow = 30,
        OpenLimitConfirm = 31,
        BuyLimit = 32,
        CloseLimit = 33,
        SelectRagdoll = 34,
        PlacementRagdoll = 35,
        CloseCatIdentityWindow2 = 36,
        CloseCatList2 = 37,
        LastSpurt = 38,
        WorldMovie = 39,
        OpenTutorialReward = 40,
        GoodLuck = 41,
        Finish = 42,
    }

    private static readonly List<PhaseData> PhaseDataList = new List<PhaseData>
    {
        new PhaseData(Phase.Start, null, false),
        new PhaseData(Phase.NameInput, null, false),
        new PhaseData(Phase.Greeting, "mt1", true),
        new PhaseData(Phase.OpenCatList, "mt2", false),
        new PhaseData(Phase.SelectMongrel, "mt3", false),
        new PhaseData(Phase.PlacementMongrel, "mt4", false),
        new PhaseData(Phase.CloseCatIdentityWindow, "mt5", false),
        new PhaseData(Phase.CloseCatList, "mt6", false),
        new PhaseData(Phase.LevelDescription, "mt7", true),
        new PhaseData(Phase.StrokeCat, "mt8", false),
        new PhaseData(Phase.StrokeStationary, "mt9", false),
        new PhaseData(Phase.StrokeRelease, "mt10", false),
        new PhaseData(Phase.FinishStroke, "mt11", true),
        new PhaseData(Phase.GoPuzzle, "mt12", false),
        new PhaseData(Phase.OpenPuzzleHelp, "mt13", false),
        new PhaseData(Phase.GoPuzzleStage, "mt14", false),
        new PhaseData(Phase.StartPuzzle, null, false),
        new PhaseData(Phase.FinishPuzzle, null, false),
        new PhaseData(Phase.OpenPuzzleDrop, "mt15", false),
        new PhaseData(Phase.ReturnHouse, "mt16", false),
        new PhaseData(Phase.IntoHouse, "mt17", true, (int)Phase.OpenCatList2),
        new PhaseData(Phase.OpenCatList2, "mt18", false),
        new PhaseData(Phase.OpenLimitWindow, "mt19", false),
        new PhaseData(Phase.OpenLimitConfirm, "mt20", false),
        new PhaseData(Phase.BuyLimit, "mt21", false),
        new PhaseData(Phase.CloseLimit, "mt22", false),
        new PhaseData(Phase.SelectRagdoll, "mt23", false),
        new PhaseData(Phase.PlacementRagdoll, "mt24", false),
        new PhaseData(Phase.CloseCatIdentityWindow2, "mt25", false),
        new PhaseData(Phase.CloseCatList2, "mt26", false),
        new PhaseData(Phase.LastSpurt, "mt27", true),
        new PhaseData(Phase.WorldMovie, null, false),
        new PhaseData(Phase.OpenTutorialReward, null, false),
        new PhaseData(Phase.GoodLuck, "mt28", true),
    };

    public static bool IsEnd
    {
        get { return SaveData.Instance.mainTutorial == (int)Phase.Finish; }
    }

    /// <summary>
    /// The tutorial runs from the first play until it is finished.
    /// </summary>
    public static bool IsTutorial
    {
        get { return !IsEnd; }
    }

    private static MainTutorial Instance = null;

    [SerializeField]
    private GameObject activObject;
    [SerializeField]
    private GameObject windowObject;
    [SerializeField]
    private Text windowText;
    [SerializeField]
    private GameObject nextMarkObject;
    [SerializeField]
    private GameObject nextTapObject;
    [SerializeField]
    private List<FingerData> fingerDataList;
    [SerializeField]
    private GameObject fingerObject;

    [SerializeField, Header("ハウス")]
    private MainTutorialWindow mainTutorialWindow;
    [SerializeField]
    private GetWindow getWindow;
    /// <summary>
    /// The tutorial reward, as item strings ("category_id_volume", comma separated).
    /// </summary>
    [SerializeField]
    private string rewardData;
    /// <summary>
    /// Called when a scene starts while the tutorial runs (the cat book locks its scroll here).
    /// </summary>
    [SerializeField]
    private UnityEvent startEvent = new UnityEvent();
    /// <summary>
    /// Called when the tutorial ends (the House scene starts its delayed windows here).
    /// </summary>
    [SerializeField]
    private UnityEvent finishEvent = new UnityEvent();

    private bool dispFinger;
    private float fingerAppearCount;

    public void Initialize()
    {
        Instance = this;
        if (IsEnd)
        {
            activObject.SetActive(false);
            return;
        }

        Phase phase = GetResumePhase((Phase)SaveData.Instance.mainTutorial);
        SaveData.Instance.mainTutorial = (int)phase;
        activObject.SetActive(true);
        startEvent.Invoke();
        Show(phase);

        // The windows of the first steps and the movie open again when the House is loaded on them.
        if (phase == Phase.Start || phase == Phase.NameInput || phase == Phase.WorldMovie)
        {
            SetAction(phase);
        }
    }

    private void Update()
    {
        UpdateFinger();
    }

    /// <summary>
    /// Steps that need a window left open, or a touch in progress, cannot go on after the scene
    /// is loaded again: they go back to the step that opens it, or on past what was already done.
    /// </summary>
    private static Phase GetResumePhase(Phase phase)
    {
        switch (phase)
        {
            case Phase.SelectMongrel:
            case Phase.PlacementMongrel:
            case Phase.CloseCatIdentityWindow:
            case Phase.CloseCatList:
                return Phase.OpenCatList;
            case Phase.StrokeStationary:
            case Phase.StrokeRelease:
                return Phase.StrokeCat;
            case Phase.OpenPuzzleHelp:
                return Phase.GoPuzzle;
            case Phase.FinishPuzzle:
            case Phase.OpenPuzzleDrop:
                return Phase.ReturnHouse;
            case Phase.OpenLimitWindow:
            case Phase.OpenLimitConfirm:
            case Phase.BuyLimit:
                return Phase.OpenCatList2;
            case Phase.CloseLimit:
            case Phase.PlacementRagdoll:
            case Phase.CloseCatIdentityWindow2:
            case Phase.CloseCatList2:
                return Phase.SelectRagdoll;
            case Phase.OpenTutorialReward:
                return Phase.GoodLuck;
            default:
                return phase;
        }
    }

    private static PhaseData GetPhaseData(int id)
    {
        for (int i = 0, iMax = PhaseDataList.Count; i < iMax; i++)
        {
            if (PhaseDataList[i].id == id)
            {
                return PhaseDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reports that the player reached a step. Ignored outside the tutorial, in a scene without a
    /// tutorial object, and unless it is the step right after the current one.
    /// </summary>
    public static void SetData(Phase phase)
    {
        if (Instance == null || !IsTutorial)
        {
            return;
        }
        if (GetPhaseData(SaveData.Instance.mainTutorial).next != (int)phase)
        {
            return;
        }
        Instance.ChangePhase(phase);
    }

    /// <summary>
    /// Tap on a message that waits for one.
    /// </summary>
    public void NextPhase()
    {
        PhaseData data = GetPhaseData(SaveData.Instance.mainTutorial);
        if (data == null || !data.nextMark)
        {
            return;
        }
        ChangePhase((Phase)data.next);
    }

    private void ChangePhase(Phase phase)
    {
        SaveData.Instance.mainTutorial = (int)phase;
        if (phase == Phase.Finish)
        {
            Finish();
            return;
        }
        Show(phase);
        SetAction(phase);
    }

    private void Show(Phase phase)
    {
        PhaseData data = GetPhaseData((int)phase);
        bool dsp = data.textKey != null;
        windowObject.SetActive(dsp);
        nextMarkObject.SetActive(dsp && data.nextMark);
        nextTapObject.SetActive(dsp && data.nextMark);
        if (dsp)
        {
            windowText.text = Localization.GetText(data.textKey);
        }
        SetFinger(phase);
    }

    private void SetAction(Phase phase)
    {
        switch (phase)
        {
            case Phase.Start:
                mainTutorialWindow.OpenStart();
                break;
            case Phase.NameInput:
                mainTutorialWindow.Open();
                break;
            case Phase.WorldMovie:
                mainTutorialWindow.OpenMovie();
                break;
            case Phase.OpenTutorialReward:
                // Closing the reward window reports GoodLuck.
                List<BuyManager.Item> rewardList = BuyManager.Item.CreateList(rewardData);
                for (int i = 0, iMax = rewardList.Count; i < iMax; i++)
                {
                    BuyManager.AddItem(rewardList[i]);
                }
                getWindow.Open(rewardList.ToArray());
                break;
        }
    }

    private void Finish()
    {
        activObject.SetActive(false);
        fingerObject.SetActive(false);
        dispFinger = false;
        finishEvent.Invoke();
    }

    private void SetFinger(Phase phase)
    {
        // The finger is hidden at once; UpdateFinger shows it again after the appear delay.
        fingerObject.SetActive(false);
        dispFinger = false;

        for (int i = 0, iMax = fingerDataList.Count; i < iMax; i++)
        {
            if (!fingerDataList[i].usePhaseList.Contains(phase))
            {
                continue;
            }
            fingerObject.transform.SetLocalPosition(fingerDataList[i].position);
            fingerObject.transform.SetLocalEulerAnglesZ(fingerDataList[i].angle);
            fingerAppearCount = fingerDataList[i].appear;
            dispFinger = true;
            break;
        }
    }

    private void UpdateFinger()
    {
        if (!dispFinger || fingerObject.activeSelf)
        {
            return;
        }

        fingerAppearCount -= Time.deltaTime;
        if (fingerAppearCount <= 0f)
        {
            fingerObject.SetActive(true);
        }
    }
}
