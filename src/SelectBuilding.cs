/*
 * Drives the panel shown while a building is being moved, tracked through
 * StationaryMove.NowStationaryMove. Each frame it slides and fades the panel and background, sets
 * ObjectDown, and enables the box, reverse and cancel buttons. The button methods call the moving
 * building's FinishWork, BoxWork, ReverseWork and CancelWork, and do nothing when no building is
 * moving.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectBuilding : MonoBehaviour
{
    /// <summary>
    /// Public and static so other code can read it; it is true while the moving building is in the
    /// lowest 40% of the camera view.
    /// </summary>
    public static bool ObjectDown = false;
    public static Vector3 DiffPos = new Vector3(0, -300, 0);

    [SerializeField]
    CanvasGroup panel;
    [SerializeField]
    Camera camera;
    [SerializeField]
    Button boxButton;
    [SerializeField]
    Button reverceButton;
    [SerializeField]
    Button cancelButton;
    
    Vector3 defaultPos;
    const float UnderLimit = 0.4f;
    const float DiffTime = 0.35f;
    float diffTimer = 0;
    const float GridTime = 3;
    const float GridHalfTime = GridTime * 0.5f;
    float gridTimer = 0;

    [SerializeField]
    GameObject background;

    bool visitMode = false;

    void Awake()
    {
        visitMode = false;
    }

    void Start()
    {
        if(panel == null)
        {
            return;
        }

        defaultPos = panel.transform.localPosition;
    }

    void Update()
    {
        if(panel == null)
        {
            return;
        }

        bool flag = StationaryMove.NowStationaryMove != null;
        // Reset every frame, so it stays false whenever no building is moving or no camera is set.
        ObjectDown = false;

        if (flag && camera != null)
        {
            // Viewport y is 0 at the bottom of the view, so a building at y 0.3 is below
            // UnderLimit 0.4 and counts as low.
            ObjectDown = camera.WorldToViewportPoint(StationaryMove.NowStationaryMove.transform.position).y <= UnderLimit;
        }

        diffTimer += flag ? Time.deltaTime : -Time.deltaTime;
        if (diffTimer < 0)
        {
            diffTimer = 0f;
        }
        else if (diffTimer > DiffTime)
        {
            diffTimer = DiffTime;
        }
        float param = diffTimer / DiffTime;
        // When the building is low, the panel slides toward the parent's origin instead of its
        // default position, keeping the same DiffPos offset; halfway through the 0.35-second fade
        // it sits 150 units below that point.
        panel.transform.localPosition = (ObjectDown ? Vector3.zero : defaultPos) + DiffPos * (1 - param);
        panel.alpha = param;

        if (diffTimer <= 0 && panel.gameObject.activeSelf)
        {
            panel.gameObject.SetActive(false);
        }
        else if (diffTimer > 0 && !panel.gameObject.activeSelf)
        {
            panel.gameObject.SetActive(true);
        }

        if (diffTimer <= 0 && background.activeSelf)
        {
            background.SetActive(false);
        }
        else if (diffTimer > 0 && !background.activeSelf)
        {
            background.SetActive(true);
        }

        if (boxButton != null)
        {
            // Boxing needs a furniture manager with a useItem and is turned off during the
            // tutorial.
            boxButton.interactable = flag && StationaryMove.NowStationaryMove.furnitureManager != null && StationaryMove.NowStationaryMove.furnitureManager.useItem != null
                && !MainTutorial.IsTutorial;
        }

        if (reverceButton != null)
        {
            if (flag && StationaryMove.NowStationaryMove.furnitureManager != null)
            {
                if (StationaryMove.NowStationaryMove.furnitureManager.mstBuilding != null)
                {
                    // Reversing is allowed only when the building's master data has reverce set to
                    // 1, and any missing link turns the button off.
                    reverceButton.interactable = StationaryMove.NowStationaryMove.furnitureManager.mstBuilding.reverce == 1;
                }
                else
                {
                    reverceButton.interactable = false;
                }
            }
            else
            {
                reverceButton.interactable = false;
            }
        }

        if (cancelButton != null)
        {
            cancelButton.interactable = !MainTutorial.IsTutorial;
        }
    }

    public void BuildingMoveFinish()
    {
        if (StationaryMove.NowStationaryMove == null)
        {
            return;
        }

        StationaryMove.NowStationaryMove.FinishWork();
    }

    public void BuildingMoveCancel()
    {
        BuindlingMoveCancelCode();
    }

    public void BuildingBox()
    {
        if (StationaryMove.NowStationaryMove == null)
        {
            return;
        }

        StationaryMove.NowStationaryMove.BoxWork();
    }

    public void BuildingReverse()
    {
        if (StationaryMove.NowStationaryMove == null)
        {
            return;
        }

        StationaryMove.NowStationaryMove.ReverseWork();
    }

    /// <summary>
    /// Static so the cancel can run without an instance; the button handler above just calls it.
    /// </summary>
    public static void BuindlingMoveCancelCode()
    {
        if (StationaryMove.NowStationaryMove == null)
        {
            return;
        }

        StationaryMove.NowStationaryMove.CancelWork();
    }
}
