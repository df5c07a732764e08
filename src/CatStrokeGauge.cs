/*
 * Runs the stroke mini-game on a house cat. TouchDown starts it, and Update then reads the first
 * touch each frame to drive a charge phase and a swipe phase; the outcome adds 1, 2 or 3 to the
 * cat's stroke value. Holding for two seconds fills the gauge and shows an arrow in a random
 * direction, while releasing earlier gives the smallest reward outside the tutorial. A release
 * after at least 100 units of travel in the arrow's direction gives the largest reward; any other
 * release, or a five second wait, gives the middle one. Each outcome goes through AddExp, which
 * caps the value, shows a floating text and starts its coroutine, and then Finish, which spends
 * one life and hands control back to the cat.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatStrokeGauge : MonoBehaviour
{
    /// <summary>
    /// Set by TouchDown and cleared after an outcome. While it is true, further TouchDown calls are
    /// ignored and Update runs the phases.
    /// </summary>
    private bool isUse = false;
    /// <summary>
    /// Holds the running floating-text animation so that a new stroke can stop it before the two
    /// overlap.
    /// </summary>
    private Coroutine coroutine;
    private HouseCatManager catManager;
    [SerializeField]
    private FollowObject followObject;
    [SerializeField]
    private GameObject gaugeObject;
    [SerializeField]
    private Image gaugeImage;
    [SerializeField]
    private GameObject arrowObject;
    [SerializeField]
    private Image arrowImage;
    [SerializeField]
    private Text expText;

    private Phase phase;
    private Vector3 startPos;
    private Vector3 touchPos;
    private Touch touch;
    /// <summary>
    /// Cached at Start from the editor layout. The arrow's height is rebuilt from these originals
    /// every time, so repeated strokes do not compound the size or the offset.
    /// </summary>
    private float arrowPosY;
    private float arrowLength;
    /// <summary>
    /// Stroke cap, taken at Start from the last entry of the cat level table.
    /// </summary>
    private int maxExp;

    /// <summary>
    /// Seconds a finger must stay down to fill the gauge. Time only accrues in frames that have a
    /// touch.
    /// </summary>
    private const float chargeTime = 2;
    private float chargeCount = 0.0f;
    private const float swipeTime = 5;
    private float swipeCount = 0.0f;
    /// <summary>
    /// Minimum swipe length, measured in the UI camera's local space as produced by
    /// ConvertToLocalPos.
    /// </summary>
    private const float needLength = 100;

    [SerializeField]
    private Camera uiCamera;

    /// <summary>
    /// Rewards are 1 for releasing during the charge, 2 for a wrong or short swipe or a timeout,
    /// and 3 for a swipe that matches the arrow.
    /// </summary>
    private const int normalExp = 1;
    private const int goodExp = 2;
    private const int excelentExp = 3;

    [SerializeField]
    private CatCharmUpWindow charmUpWindow;

    private void Start()
    {
        MstCatLevel mstLevel = MstData.GetLastMstCatLevel();
        maxExp = mstLevel.exp;
        arrowPosY = arrowObject.transform.localPosition.y;
        arrowLength = arrowImage.rectTransform.sizeDelta.y;
    }

    //ストローク開始
    public void TouchDown(HouseCatManager cat)
    {
        if (isUse)
        {
            return;
        }

        isUse = true;
        catManager = cat;
        phase = Phase.Charge;
        // Both counters are reset so each stroke starts a fresh two second charge and five second
        // swipe window.
        chargeCount = 0;
        swipeCount = 0;

        Debug.Log("TouchDown");
        followObject.targetTrans = catManager.transform;

        gaugeObject.SetActive(true);
        gaugeImage.fillAmount = 0;
        arrowObject.SetActive(false);

        // チャージ中に連続で触った時に表示が重ならないようにする
        if(coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
            expText.gameObject.SetActive(false);
        }

        MainTutorial.SetData(MainTutorial.Phase.StrokeStationary);
    }

    private void Update()
    {
        if(isUse == false)
        {
            return;
        }

        // ゲージをキャラの座標に合わせて出すXに表示する
        if(transform.localPosition.x > 0)
        {
            // The gauge goes 100 units to the side opposite this object's local x. For example, at
            // x = 30 it goes to -100, and at 0 or below it goes to +100.
            gaugeObject.transform.SetLocalPositionX(-100);
        }
        else
        {
            gaugeObject.transform.SetLocalPositionX(100);
        }

        // Having no touch at all counts as a release, as does touch 0 ending or being cancelled.
        // touchPos keeps the last seen position, and the swipe judgement uses it.
        bool isEnd = true;

        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            touchPos = touch.position;
            isEnd = false;

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                isEnd = true;
            }
        }
        
        // Phase None is the field default before the first TouchDown and falls through with no
        // action.
        switch(phase)
        {
            case Phase.Charge:
                UpdateCharge(isEnd);
                break;

            case Phase.Swipe:
                UpdateSwipe(isEnd);
                break;
        }
    }

    //チャージ中
    void UpdateCharge(bool isEnd)
    {
        // Outside the tutorial, an early release ends the stroke with the normal reward. In the
        // tutorial, releasing only pauses the charge, because chargeCount grows only while a
        // finger is down.
        if (isEnd && !MainTutorial.IsTutorial)
        {
            //通常
            Nomal();
            isUse = false;
            return;
        }

        if (!isEnd)
        {
            chargeCount += Time.deltaTime;
        }

        //待機完了
        if (chargeCount >= chargeTime)
        {
            gaugeImage.fillAmount = 1;
            phase = Phase.Swipe;
            // This needs an active touch. The charge only grows in a frame with a finger down, so
            // the frame it finishes always has a touch for GetTouch(0).
            touch = Input.GetTouch(0);
            // The swipe is measured from where the finger is at the moment the charge completes.
            startPos = touch.position;

            //方向抽選
            direction = (Direction)Random.Range(0, (int)Direction.Max);
            Debug.Log(direction);

            //矢印調整
            if (direction == Direction.Up)
            {
                // Random.Range with int bounds excludes Max, so the drawn direction is one of the
                // four real values. Vertical arrows have their height changed by the cached
                // offset: shortened by it for Up and lengthened by it for Down. Horizontal arrows
                // keep the original length.
                arrowImage.rectTransform.sizeDelta = new Vector2(
                        arrowImage.rectTransform.sizeDelta.x,
                        arrowLength - arrowPosY);
            }
            else if (direction == Direction.Down)
            {
                arrowImage.rectTransform.sizeDelta = new Vector2(
                        arrowImage.rectTransform.sizeDelta.x,
                        arrowLength + arrowPosY);
            }
            else
            {
                arrowImage.rectTransform.sizeDelta = new Vector2(
                        arrowImage.rectTransform.sizeDelta.x,
                        arrowLength);
            }

            //矢印表示
            arrowObject.SetActive(true);
            // Each enum step rotates the arrow 90 degrees about Z: Up is 0, Left 90, Down 180 and
            // Right 270.
            arrowObject.transform.SetLocalEulerAnglesZ((int)direction * 90);
            // The touch point is converted from screen to world space and then into the arrow's
            // parent space, so the arrow starts at the finger and is then lifted by the cached
            // offset.
            Vector3 pos = uiCamera.ScreenToWorldPoint(startPos);
            pos = arrowObject.transform.parent.InverseTransformPoint(pos);
            arrowObject.transform.SetLocalPosition(pos);
            arrowObject.transform.AddLocalPositionY(arrowPosY);

            MainTutorial.SetData(MainTutorial.Phase.StrokeRelease);
        }

        //ゲージ更新
        gaugeImage.fillAmount = chargeCount / chargeTime;
    }

    //スワイプ中
    void UpdateSwipe(bool isEnd)
    {
        //指を離した
        if (isEnd)
        {
            bool excelent = false;
            // Both endpoints are converted the same way, so the distance is compared against
            // needLength in a single space.
            Vector3 move = ConvertToLocalPos(touchPos) - ConvertToLocalPos(startPos);

            //成功判定
            if (move.magnitude >= needLength)
            {
                // The angle from straight up picks a quadrant. Up to 45 degrees is Up, 135 or more
                // is Down, and in between the sign of x decides Right or Left. For example, a move
                // of (80, 80) is about 113 long at 45 degrees, so it counts as Up; a move of (60,
                // 60) is only about 85 long and gets no match.
                float angle = Vector3.Angle(Vector3.up, move);

                if (angle <= 45)
                {
                    excelent = direction == Direction.Up;
                }
                else if (angle >= 135)
                {
                    excelent = direction == Direction.Down;
                }
                else
                {
                    if (move.x > 0)
                    {
                        excelent = direction == Direction.Right;
                    }
                    else
                    {
                        excelent = direction == Direction.Left;
                    }
                }
            }
            
            // In the tutorial, every release after the charge counts as a match.
            if (excelent || MainTutorial.IsTutorial)
            {
                //成功
                Excelent();
            }
            else
            {
                //失敗
                Good();
            }
            isUse = false;
            MainTutorial.SetData(MainTutorial.Phase.FinishStroke);
        }
        //時間切れ
        else if (MainTutorial.IsTutorial == false)
        {
            // In the tutorial the swipe never times out.
            swipeCount += Time.deltaTime;

            if (swipeCount >= swipeTime)
            {
                Good();
                isUse = false;
            }
        }
    }

    /// <summary>
    /// Maps a screen point into the UI camera's own local space by way of world space.
    /// </summary>
    Vector3 ConvertToLocalPos(Vector3 screenPos)
    {
        Vector3 pos = uiCamera.ScreenToWorldPoint(screenPos);
        return uiCamera.transform.InverseTransformPoint(pos);
    }

    void Nomal()
    {
        // Each outcome records the value before the change for the charm window check, applies its
        // reward, and then finishes the stroke.
        int before = catManager.userCat.stroke;
        AddExp(normalExp, before);
        Debug.Log("Normal: " + before + " → " + catManager.userCat.stroke);

        Finish();
    }

    void Good()
    {
        int before = catManager.userCat.stroke;
        AddExp(goodExp, before);
        Debug.Log("Good: " + before + " → " + catManager.userCat.stroke);

        Finish();
    }

    void Excelent()
    {
        int before = catManager.userCat.stroke;
        AddExp(excelentExp, before);
        Debug.Log("Excelent: " + before + " → " + catManager.userCat.stroke);

        Finish();
    }

    //経験値獲得
    void AddExp(int add, int before)
    {
        // The sum is capped at maxExp. With a cap of 100 and a value of 99, adding 3 gives 100,
        // and the text shows MAX instead of +3.
        catManager.userCat.stroke += add;

        if (catManager.userCat.stroke >= maxExp)
        {
            catManager.userCat.stroke = maxExp;
            expText.text = "MAX";
        }
        else
        {
            expText.text = "+" + add;
        }
        // The achievement step is recalculated from the total charm level after the new value has
        // been applied.
        SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.CatCharmLevel, AchieveManager.GetStep(AchieveManager.AchieveType.CatCharmLevel, SaveData.GetCatTotalCharmLevel()));

        charmUpWindow.Check(catManager.userCat, before);
        // The coroutine handle is kept so the next TouchDown can stop the text animation.
        coroutine = StartCoroutine(UpdateExpText());
    }

    //終了
    void Finish()
    {
        //体力減らす
        SaveData.Instance.life--;
        // Hands control back to the cat, which clears its touch flag. The caller then clears
        // isUse.
        catManager.FinishStroke();
        gaugeObject.SetActive(false);
        arrowObject.SetActive(false);
    }

    //経験値テキスト更新
    System.Collections.IEnumerator UpdateExpText()
    {
          // The text rises from 25 to 50 while fading in over 0.25 seconds, holds for 0.5 seconds,
          // then rises to 75 while fading out, taking about one second in all.
          expText.gameObject.SetActive(true);

        //フェードイン
        float animCount = 0;

        while (animCount < 0.25f)
        {
            animCount += Time.deltaTime;
            expText.ChangeAlpha(Mathf.Lerp(0, 1, animCount / 0.25f));
            expText.transform.SetLocalPositionY(Mathf.Lerp(25, 50, animCount / 0.25f));
            yield return null;
        }

        expText.ChangeAlpha(1);
        yield return new WaitForSeconds(0.5f);
        animCount = 0;

        //フェードアウト
        while (animCount < 0.25f)
        {
            animCount += Time.deltaTime;
            expText.ChangeAlpha(Mathf.Lerp(1, 0, animCount / 0.25f));
            expText.transform.SetLocalPositionY(Mathf.Lerp(50, 75, animCount / 0.25f));
            yield return null;
        }

        expText.ChangeAlpha(0);
        expText.gameObject.SetActive(false);
    }

    //アロー方向
    Direction direction = Direction.Max;

    //ストローク矢印方向
    public enum Direction
    {
        Up,
        Left,
        Down,
        Right,
        /// <summary>
        /// Max serves both as the value before any draw and as the exclusive upper bound for the
        /// random draw.
        /// </summary>
        Max
    }

    //フェーズ
    public enum Phase
    {
        None,
        Charge,
        Swipe
    }
}
