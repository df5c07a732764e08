using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The contest tutorial, carried from the ContestSelect scene into the ContestStage scene. Each of
/// them holds one and calls Initialize; the screens report the player's steps through the static
/// SetData, which only moves forward. The phase is kept in SaveData.contestTutorial.
/// </summary>
public class ContestTutorial : MonoBehaviour
{
    /// <summary>
    /// One step: its message and whether a tap on it goes on (NextPhase).
    /// </summary>
    private class PhaseData
    {
        public Phase phase;
        public string textKey;
        public bool nextMark;

        public PhaseData(Phase phase, string textKey, bool nextMark)
        {
            this.phase = phase;
            this.textKey = textKey;
            this.nextMark = nextMark;
        }
    }

    /// <summary>
    /// As in StudioTutorial, 0 is the start and 1 the end; the steps follow from 2.
    /// </summary>
    public enum Phase
    {
        Greeting,
        Finish,
        ElementHelp,
        SelectFriend,
        GoContestStage,
        StartContest,
        CaptureExecute,
        CaptureDescription,
    }

    /// <summary>
    /// The steps in the order they are taken; the last one's tap finishes the tutorial.
    /// </summary>
    private static readonly List<PhaseData> PhaseDataList = new List<PhaseData>
    {
        new PhaseData(Phase.Greeting, "ct1", false),
        new PhaseData(Phase.ElementHelp, "ct2", false),
        new PhaseData(Phase.SelectFriend, "ct3", false),
        new PhaseData(Phase.GoContestStage, "ct4", false),
        new PhaseData(Phase.StartContest, "ct5", false),
        new PhaseData(Phase.CaptureExecute, "ct6", false),
        new PhaseData(Phase.CaptureDescription, "ct7", true),
    };

    public static bool IsEnd
    {
        get { return SaveData.Instance.contestTutorial == (int)Phase.Finish; }
    }

    /// <summary>
    /// Set once a contest scene has started the tutorial, so it carries over between scenes.
    /// </summary>
    public static bool IsTutorial
    {
        get { return !IsEnd && isTutorial; }
    }
    private static bool isTutorial = false;

    private static ContestTutorial Instance = null;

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

    public void Initialize()
    {
        Instance = this;
        if (IsEnd)
        {
            activObject.SetActive(false);
            return;
        }

        // The steps wait on windows that a newly loaded scene has closed, so they start over;
        // GoContestStage is the step that leads from ContestSelect into ContestStage.
        if (SaveData.Instance.contestTutorial != (int)Phase.GoContestStage)
        {
            SaveData.Instance.contestTutorial = (int)Phase.Greeting;
        }
        isTutorial = true;
        activObject.SetActive(true);
        Show(GetIndex(SaveData.Instance.contestTutorial));
    }

    private static int GetIndex(int phase)
    {
        for (int i = 0, iMax = PhaseDataList.Count; i < iMax; i++)
        {
            if ((int)PhaseDataList[i].phase == phase)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Reports that the player reached a step. Ignored outside the tutorial, in a scene without a
    /// tutorial object, and for a step not after the current one.
    /// </summary>
    public static void SetData(Phase phase)
    {
        if (Instance == null || !IsTutorial)
        {
            return;
        }
        int index = GetIndex((int)phase);
        if (index <= GetIndex(SaveData.Instance.contestTutorial))
        {
            return;
        }
        SaveData.Instance.contestTutorial = (int)phase;
        Instance.Show(index);
    }

    /// <summary>
    /// Tap on a message that waits for one.
    /// </summary>
    public void NextPhase()
    {
        int index = GetIndex(SaveData.Instance.contestTutorial);
        if (index < 0 || !PhaseDataList[index].nextMark)
        {
            return;
        }
        if (index + 1 < PhaseDataList.Count)
        {
            SaveData.Instance.contestTutorial = (int)PhaseDataList[index + 1].phase;
            Show(index + 1);
        }
        else
        {
            Finish();
        }
    }

    private void Show(int index)
    {
        PhaseData data = PhaseDataList[index];
        windowObject.SetActive(true);
        nextMarkObject.SetActive(data.nextMark);
        nextTapObject.SetActive(data.nextMark);
        windowText.text = Localization.GetText(data.textKey);
    }

    private void Finish()
    {
        SaveData.Instance.contestTutorial = (int)Phase.Finish;
        isTutorial = false;
        activObject.SetActive(false);
    }
}
