/*
 * Counts a stage's remaining time down from maxTime and shows a fading "+N" label when time is
 * added. Init runs on every enable and refills restTime. Update lowers restTime by speed per
 * second while neither stop nor the StageModeManager holds it, clamping at zero. AddTime adds
 * bonus time and sets the label back to fully opaque, and Update then fades it at labelFadeSpeed.
 */
using UnityEngine;

public class TimeGauge : MonoBehaviour
{
    [HideInInspector]
    public StageModeManager stageModeManager = null;


    [HideInInspector]
    public float restTime = 0.0f;

    /// <summary>
    /// 時間ゲージの回復速度
    /// </summary>
    private const float TimeGaugeSpeed = 1.0f / 30.0f;

    public float maxTime = 100.0f;
    public float speed = 0.01f;

    public bool stop = false;

    void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// ゲーム開始時の明示的な初期化はこれらを使用
    /// </summary>
    public void Init()
    {
        restTime = maxTime;
    }

    /// <summary>
    /// Counts the time down while the gauge runs and no item animation holds it, and fades the
    /// "+N" label of added time.
    /// </summary>
    void Update()
    {
        if (!stop && !stageModeManager.TimeGaugeStop())
        {
            // With speed 0.01, the default maxTime of 100 lasts 10000 seconds of running time.
            restTime -= Time.deltaTime * speed;
            if (restTime < 0.0f)
                restTime = 0.0f;
        }

        if (addTimeLabel != null && addTimeLabelAlpha > 0.0f)
        {
            addTimeLabelAlpha -= labelFadeSpeed * Time.deltaTime;
            addTimeLabel.color = new Color(1.0f, 1.0f, 1.0f, addTimeLabelAlpha);
        }
    }

    public float labelFadeSpeed = 0.5f;

    public UnityEngine.UI.Text addTimeLabel;
    private float addTimeLabelAlpha = 0.0f;

    private float addTime = 0.0f;

    private Vector3 gaugeScl = new Vector3();

    private bool addTimeFlag = false;

    public void AddTime(float time, bool continueFlag)
    {
        // continueFlag bypasses the addTimeFlag check; while addTimeFlag is false, only continue
        // calls add time.
        if (!addTimeFlag && !continueFlag)
            return;

        // Amounts under one second are dropped, and the label shows the whole part, so 2.7 reads
        // +2.
        if (time >= 1.0f)
        {
            addTime = time;
            restTime += time;

            if (addTimeLabel != null)
            {
                addTimeLabel.text = "+" + ((int)addTime).ToString();
                // Here the color still uses the old alpha; the next Update applies the new full
                // alpha.
                addTimeLabel.color = new Color(1.0f, 1.0f, 1.0f, addTimeLabelAlpha);
            }

            // At labelFadeSpeed 0.5, the label fades out over 2 seconds.
            addTimeLabelAlpha = 1.0f;
        }
    }
}
