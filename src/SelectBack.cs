/*
 * Drives the panel shown while the wall or floor is being changed. Each frame it slides and fades
 * the panel and background in or out following CreateFurniture.IsChangingBack, and pulses the
 * brightness of the wall or floor sprite that matches CreateFurniture.ChangingType. The finish and
 * cancel buttons hand off to CreateFurniture and then reopen the storage window.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectBack : MonoBehaviour
{
    public static Vector3 DiffPos = new Vector3(0,-300,0);

    [SerializeField]
    CreateFurniture createFurniture;
    [SerializeField]
    StorageWindow storageWindow;
    [SerializeField]
    Button cancelButton;

    [SerializeField]
    CanvasGroup panel;

    Vector3 defaultPos;
    const float UnderLimit = 0.4f;
    const float DiffTime = 0.35f;
    float diffTimer = 0;
    const float GridTime = 1.0f;
    const float GridHalfTime = GridTime * 0.5f;
    float gridTimer = 0;

    [SerializeField]
    GameObject background;

    [SerializeField]
    SpriteRenderer wallSpriteRenderer;
    [SerializeField]
    SpriteRenderer floorSpriteRenderer;

    bool visitMode = false;
    int oldSelect = 0;

    [SerializeField][Range(0, 1)]
    float flashValue = 0.3f;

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

        bool flag = CreateFurniture.IsChangingBack;

        // diffTimer counts up while a change is in progress and down otherwise, clamped to 0
        // through DiffTime, so reversing partway continues from the current point.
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
        // With DiffTime 0.35 and diffTimer 0.175, param is 0.5, so the panel sits half of DiffPos
        // (150 units) below its default position at alpha 0.5.
        panel.transform.localPosition = defaultPos + DiffPos * (1 - param);
        panel.alpha = param;

        // The panel and background are turned off only once fully faded out, and turned back on as
        // soon as fading in starts.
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

        if(cancelButton != null)
        {
            cancelButton.interactable = !MainTutorial.IsTutorial;
        }

        // The wall is category 1 and the floor category 2; passing the previous frame's
        // ChangingType lets each call detect a category that has just been selected.
        UpdateSpriteRenderer(wallSpriteRenderer, 1, CreateFurniture.ChangingType, oldSelect);
        UpdateSpriteRenderer(floorSpriteRenderer, 2, CreateFurniture.ChangingType, oldSelect);

        oldSelect = CreateFurniture.ChangingType;
    }

    void UpdateSpriteRenderer(SpriteRenderer spriteRenderer, int category, int currentSelect, int oldSelect)
    {
        if (spriteRenderer == null)
        {
            return;
        }

        // Both renderers share gridTimer, but only the selected one advances it, and it restarts
        // from 0 when that category has just become selected.
        bool oldSelectFlag = category == oldSelect;
        bool newSelectFlag = category == currentSelect;

        if (newSelectFlag)
        {
            if (oldSelectFlag != newSelectFlag)
            {
                gridTimer = 0;
            }

            gridTimer += Time.deltaTime;

            float param = 1;
            if (gridTimer > GridTime)
            {
                gridTimer -= GridTime;
            }

            // param rises from 0 to 1 over the first half of GridTime and falls back to 0 over the
            // second half.
            if (gridTimer <= GridHalfTime)
            {
                param = gridTimer / GridHalfTime;
            }
            else
            {
                param = 1f - (gridTimer - GridHalfTime) / GridHalfTime;
            }

            if (param > 1)
            {
                param = 1;
            }
            else if (param < 0)
            {
                param = 0;
            }

            // With flashValue 0.3, each channel is 0.7 + 0.3 * param; for example, gridTimer 0.25
            // gives param 0.5 and grey 0.85, so the sprite pulses between 0.7 and full white.
            spriteRenderer.color = new Color(param * flashValue + (1 - flashValue), param * flashValue + (1 - flashValue), param * flashValue + (1 - flashValue), 1f);
        }
        else
        {
            spriteRenderer.color = Color.white;
        }
    }

    public void ClickFinish()
    {
        // Does nothing unless a wall or floor change is in progress.
        if (!CreateFurniture.IsChangingBack)
        {
            return;
        }

        createFurniture.FinishBack();

        storageWindow.Open();
    }

    public void ClickCancel()
    {
        if (!CreateFurniture.IsChangingBack)
        {
            return;
        }

        createFurniture.CancelBack();

        storageWindow.Open();
    }
}
