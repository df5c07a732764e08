/*
 * Runs the studio tutorial as a chain of phases whose progress is kept in
 * SaveData.Instance.studioTutorial. Initialize ranks the PhaseDataList chain, rewinds a saved
 * mid-tutorial phase to a restart point and applies it; after that, other code advances through
 * the static SetData or through NextPhase. Applying a phase shows its message, runs phase side
 * effects, places the tap collider and finger pointer from Inspector-tuned lists, and sets the
 * help image. Editor context menus capture, save and load the collider and finger layouts.
 */
using JALNEDOR;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StudioTutorial : MonoBehaviour
{
    /// <summary>
    /// One tutorial step. Passing -1 as next (the default) makes it id + 1, and sort is filled in
    /// later by SetSort.
    /// </summary>
    public class PhaseData
    {
        public int id;
        public MessageData messageData = null;
        public Help help;
        public int next;
        public int sort;

        public PhaseData(int id, MessageData messageData, Help help, int next = -1)
        {
            this.id = id;
            this.messageData = messageData;
            this.help = help;
            if (next == -1)
            {
                this.next = id + 1;
            }
            else
            {
                this.next = next;
            }
        }
    }

    public class MessageData
    {
        public string textKey;
        public bool nextMark;
        public float posY;
        const float posTop = 270f;
        const float posBottom = -270f;

        /// <summary>
        /// isPosTop picks a window Y of 270 for the top or -270 for the bottom. The other
        /// constructor takes any Y.
        /// </summary>
        public MessageData(string textKey, bool nextMark, bool isPosTop)
        {
            this.textKey = textKey;
            this.nextMark = nextMark;
            posY = isPosTop ? posTop : posBottom;
        }
        public MessageData(string textKey, bool nextMark, float posY)
        {
            this.textKey = textKey;
            this.nextMark = nextMark;
            this.posY = posY;
        }
    }

    public class Help
    {
        public int category;
        public int page;

        public Help(int category, int page)
        {
            this.category = category;
            this.page = page;
        }
    }

    /// <summary>
    /// Inspector-tuned tap area. The first entry whose usePhaseList holds the current phase is
    /// used, and ticking show previews it in the editor.
    /// </summary>
    [Serializable]
    public class ColliderData
    {
        public Vector2 size = new Vector2(50f, 50f);
        public Vector3 position = new Vector3();
        public List<Phase> usePhaseList = null;
        public bool show = false;
    }

    /// <summary>
    /// Pointer placement per phase. appear is the delay in seconds before the finger shows.
    /// </summary>
    [Serializable]
    public class FingerData
    {
        public float appear = 0.5f;
        public Vector3 position = new Vector3();
        public float angle = 0f;
        public List<Phase> usePhaseList = null;
    }

    public class TutorialData
    {
        public List<FingerData> fingerDataList;
        public List<ColliderData> colliderDataList;

        public TutorialData(List<FingerData> fingerDataList, List<ColliderData> colliderDataList)
        {
            this.fingerDataList = fingerDataList;
            this.colliderDataList = colliderDataList;
        }
    }

    /// <summary>
    /// Values are stored as ints in save data, so Greeting is 0 and Finish is 1; reordering members
    /// would change the meaning of saved progress.
    /// </summary>
    public enum Phase
    {
        Greeting,
        Finish,
        OpenCatList,
        SelectMongrel,
        PlacementMongrel,
        CloseCatIdentityWindow,
        CloseCatList,
        CaptureReady,
        CaptureExecute,
        ShareDescription,
        SaveImage,
        OpenAlbum,
        AlbumDescription,
        GoodLuck
    }

    /// <summary>
    /// The chain runs 0, 2, 3 and so on up to 13, then 1. Id 1 (Finish) has no entry, so looking it
    /// up returns null, and every entry passes no help.
    /// </summary>
    private readonly List<PhaseData> PhaseDataList = new List<PhaseData>
    {
        new PhaseData(0, new MessageData("st1", true, true), null, 2),
        new PhaseData(2, new MessageData("st2", false, false), null),
        new PhaseData(3, new MessageData("st3", false, false), null),
        new PhaseData(4, new MessageData("st4", false, false), null),
        new PhaseData(5, new MessageData("st5", false, false), null),
        new PhaseData(6, new MessageData("st6", false, false), null),
        new PhaseData(7, new MessageData("st7", false, true), null),
        new PhaseData(8, new MessageData("st8", false, true), null),
        new PhaseData(9, new MessageData("st9", true, true), null),
        new PhaseData(10, new MessageData("st10", false, true), null),
        new PhaseData(11, new MessageData("st11", false, true), null),
        new PhaseData(12, new MessageData("st12", true, false), null),
        new PhaseData(13, new MessageData("st13", true, false), null, 1)
    };

    public static bool IsEnd
    {
        get { return SaveData.Instance.studioTutorial == (int)Phase.Finish; }
    }
    public static bool IsTutorial
    {
        // Needs both the static flag set by Create and an unfinished save, so it is false before
        // any Initialize runs and after Finish.
        get { return !IsEnd && isTutorial; }
    }
    private static bool isTutorial = false;

    [SerializeField]
    private GameObject activObject;
    [SerializeField]
    private GameObject windowObject;
    [SerializeField]
    private GameObject nextMarkObject;
    [SerializeField]
    private GameObject nextTapObject;
    [SerializeField]
    private Text windowText;
    [SerializeField]
    private GameObject helpObject;
    [SerializeField]
    private Image helpImage;
    [SerializeField]
    private List<ColliderData> colliderDataList;
    [SerializeField]
    private RectTransform uiCollider;
    [SerializeField]
    private List<FingerData> fingerDataList;
    [SerializeField]
    private GameObject fingerObject;

    /// <summary>
    /// dispFinger marks a finger waiting to appear, and fingerAppearCount is the remaining delay
    /// that UpdateFinger counts down.
    /// </summary>
    private bool dispFinger;
    private float fingerAppearCount;

    private const string FileName = "StudioTutorial.txt";

    private static StudioTutorial Instance = null;

    private PhaseData GetPhaseData(int id)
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

    private void SetSort()
    {
        // Walks the chain from the first entry, numbering 1, 2, 3 and so on. With the list shown,
        // id 0 gets 1, id 2 gets 2 and id 13 gets 13, and the walk stops at 13 because its next,
        // Finish, has no entry.
        PhaseData data = PhaseDataList[0];
        var sort = 1;
        data.sort = sort;
        while (true)
        {
            data = GetPhaseData(data.next);
            if (data == null)
            {
                break;
            }
            sort++;
            data.sort = sort;
        }
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public void Initialize()
    {
        // Instance and the sort order must be ready before SetData, which compares sort values.
        Instance = this;
        SetSort();
        InitiCheckTutorialPhase();
        // initialize=true lets the saved phase apply while isTutorial is still false and skips the
        // forward-only check. A saved Finish makes SetData return false, and the tutorial closes.
        if (SetData(SaveData.Instance.studioTutorial, true))
        {
            Create();
        }
        else
        {
            Finish();
        }
    }

    private void Update()
    {
        UpdateFinger();
    }

    private void InitiCheckTutorialPhase()
    {
        // Resuming mid-tutorial restarts a section. Any phase up to ShareDescription goes back to
        // Greeting and any from SaveImage on goes back to OpenAlbum, so the SaveImage reward is
        // not granted again on reload; Finish is left as it is.
        var phase = (Phase)SaveData.Instance.studioTutorial;
        switch(phase)
        {
            case Phase.Greeting:
            case Phase.OpenCatList:
            case Phase.SelectMongrel:
            case Phase.PlacementMongrel:
            case Phase.CloseCatIdentityWindow:
            case Phase.CloseCatList:
            case Phase.CaptureReady:
            case Phase.CaptureExecute:
            case Phase.ShareDescription:
                SaveData.Instance.studioTutorial = (int)Phase.Greeting;
                break;
            case Phase.SaveImage:
            case Phase.OpenAlbum:
            case Phase.AlbumDescription:
            case Phase.GoodLuck:
                SaveData.Instance.studioTutorial = (int)Phase.OpenAlbum;
                break;
        }
    }

    private void Create()
    {
        isTutorial = true;
        activObject.SetActive(true);
    }

    private void Finish()
    {
        // Writing Finish to the save makes IsEnd true, which also turns IsTutorial false for other
        // screens.
        SaveData.Instance.studioTutorial = (int)Phase.Finish;
        isTutorial = false;
        activObject.SetActive(false);
        uiCollider.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for other code. Returns false when no tutorial object has initialised or the
    /// phase was not applied.
    /// </summary>
    public static bool SetData(Phase phase)
    {
        if (Instance == null)
        {
            return false;
        }

        return Instance.SetData((int)phase);
    }

    public bool SetData(int phase, bool initialize = false)
    {
        // Outside a running tutorial, requests are ignored unless this is the initial apply.
        if (!IsTutorial && !initialize)
        {
            return false;
        }

        if (phase == (int)Phase.Finish)
        {
            Finish();
            return false;
        }

        PhaseData newData = GetPhaseData(phase);
        PhaseData oldData = GetPhaseData(SaveData.Instance.studioTutorial);
        // Progress only moves forward along the chain. With the save at id 5 (sort 5), a request
        // for 3 or 5 returns false, while 6 is applied.
        if(newData.sort <= oldData.sort && !initialize)
        {
            return false;
        }

        SaveData.Instance.studioTutorial = phase;

        SetMessage(newData.messageData);

        SetAction(phase);

        SetColider(phase);

        SetHelp(newData.help);

        SetFinger(phase);
        return true;
    }

    private void SetMessage(MessageData message)
    {
        // A null message hides the window along with its next mark and tap prompt.
        var dsp = message != null;
        windowObject.SetActive(dsp);
        nextMarkObject.SetActive(dsp && message.nextMark);
        nextTapObject.SetActive(dsp && message.nextMark);
        if (dsp)
        {
            windowText.text = Localization.GetText(message.textKey);
            windowObject.transform.SetLocalPositionY(message.posY);
        }
    }

    private void SetAction(int phase)
    {
        switch ((Phase)phase)
        {
            case Phase.Greeting:
                // Since reloads rewind to Greeting, this useFlag change on the first mongrel cat
                // runs again on each restart of that section.
                var data = SaveData.Instance.GetUserCatDataFromTypeSort(UserCatDataType.Mongrel, 0);
                data.useFlag = -1;
                break;
            case Phase.SaveImage:
                // The SaveImage reward is granted each time the phase is applied. The forward-only
                // check and the reload rewind keep that to once per pass.
                GetPadPointWindow.Open(3);
                SaveData.Instance.shareAlbumRewardCount++;
                break;
            case Phase.CaptureReady:
            case Phase.OpenAlbum:
                StudioFooter.OpenFlag = true;
                break;
        }
    }

    private void SetHelp(Help help)
    {
        // Help is hidden when the phase has none or when HelpWindow finds no page for its category
        // and page.
        var dsp = help != null;
        if (!dsp)
        {
            helpObject.SetActive(false);
            return;
        }

        var tutorial = HelpWindow.GetHelp(help.category, help.page);
        dsp = tutorial != null;
        if (!dsp)
        {
            helpObject.SetActive(false);
            return;
        }

        helpObject.SetActive(true);

        helpImage.sprite = HelpWindow.GetHelpSprite(tutorial.imageId, SaveData.Instance.japanese);
    }

    public void NextPhase()
    {
        // Follows the current phase's next. Reaching Finish ends the tutorial directly; otherwise
        // SetData applies the next id, which passes the forward check because its sort is one
        // higher.
        PhaseData data = GetPhaseData(SaveData.Instance.studioTutorial);
        if (data.next == (int)Phase.Finish)
        {
            Finish();
        }
        else
        {
            SetData(data.next);
        }
    }

    // エディター用
    private void OnValidate()
    {
        if (colliderDataList == null || uiCollider == null || activObject == null)
        {
            return;
        }

        for (int i = 0, Maxi = colliderDataList.Count; i < Maxi; i++)
        {
            // The first entry with show ticked is previewed and its show is cleared, so the tick
            // acts like a one-shot button. Later ticked entries wait for the next validation.
            if (colliderDataList[i].show)
            {
                colliderDataList[i].show = false;
                uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
                uiCollider.sizeDelta = colliderDataList[i].size;
                uiCollider.gameObject.SetActive(true);
                activObject.SetActive(true);
                break;
            }
        }
    }

    // コライダー.
    private void SetColider(int phase)
    {
        var dsp = false;
        // Only the first matching entry is used. With no match, the tap collider is hidden.
        for (int i = 0, Maxi = colliderDataList.Count; i < Maxi; i++ )
        {
            if (!colliderDataList[i].usePhaseList.Contains((Phase)phase))
            {
                continue;
            }
            uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
            uiCollider.sizeDelta = colliderDataList[i].size;
            uiCollider.gameObject.SetActive(true);
            dsp = true;
            break;
        }

        if (!dsp)
        {
            uiCollider.gameObject.SetActive(false);
        }
    }

    // コライダー追加
    [ContextMenu("AddColliderData")]
    private void AddColliderData()
    {
        if (uiCollider == null)
        {
            return;
        }
        // Captures the collider's current local position and size as a new entry, with
        // usePhaseList left null.
        ColliderData data = new ColliderData();
        data.position = uiCollider.transform.localPosition;
        data.size = uiCollider.sizeDelta;
        if (colliderDataList == null)
        {
            colliderDataList = new List<ColliderData>();
        }
        colliderDataList.Add(data);
    }

    // 指

    private void SetFinger(int phase)
    {
        // The finger is hidden on every phase change. UpdateFinger shows it again only after the
        // matched entry's appear delay, for example 0.5 seconds of frame time.
        fingerObject.SetActive(false);
        dispFinger = false;

        for (int i = 0, iMax = fingerDataList.Count; i < iMax; i++)
        {
            if (!fingerDataList[i].usePhaseList.Contains((Phase)phase))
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
        // Nothing to do when no finger is pending or it is already visible, so the countdown runs
        // once per phase.
        if (!dispFinger || fingerObject.activeSelf)
        {
            return;
        }

        fingerAppearCount -= Time.deltaTime;
        var appear = fingerAppearCount <= 0f;
        if (appear)
        {
            // 表示と同時に位置がずれてアニメーションがおかしくなることがあるので暫定対処
            fingerObject.SetActive(true);
            fingerObject.transform.AddLocalPositionX(1f);
            fingerObject.transform.AddLocalPositionX(-1f);
        }
    }

    // 指追加
    [ContextMenu("AddFingerData")]
    private void AddFingerData()
    {
        if (fingerObject == null)
        {
            return;
        }
        FingerData data = new FingerData();
        data.position = fingerObject.transform.localPosition;
        data.angle = fingerObject.transform.localEulerAngles.z;
        if (fingerDataList == null)
        {
            fingerDataList = new List<FingerData>();
        }
        fingerDataList.Add(data);
    }

    #region 保存

    // フィンガー、コライダーのデータ保存.
    [ContextMenu("SaveTutorialData")]
    private void SaveTutorialData()
    {
        TutorialData data = new TutorialData(fingerDataList, colliderDataList);

        FileExtensions.WriteTextFile(FileName, JsonUtility.ToJson(data));
    }
    // フィンガー、コライダーのデータ読込.
    [ContextMenu("LoadTutorialData")]
    private void LoadTutorialData()
    {
        TutorialData data = JsonUtility.FromJson<TutorialData>(FileExtensions.ReadTextFile(FileName));
        // A list missing from the file keeps the current Inspector list instead of clearing it.
        if (data.fingerDataList != null)
        {
            fingerDataList = data.fingerDataList;
        }
        if (data.colliderDataList != null)
        {
            colliderDataList = data.colliderDataList;
        }
    }
    #endregion
}
