/*
 * Runs the shared flow of a puzzle stage. Start shows the stage number, registers the score bonus
 * with BlockManager and then initializes it. Update watches the Escape key to open or close the
 * menu. Each block release adds releaseScore times comboCount to the score, plays the combo badge
 * and passes the new score to BreakDoor for score locks. Stop and StopFinish pause the board and
 * the time gauge together.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public BlockManager blockManager = null;

    public ResultWindow resultWindow = null;

    public Text headerStageText;
    public Window menuWindow;
    bool timeStopTemp = false;

    [HideInInspector]
    public bool resultFlag = false;

    public TimeGauge timeGauge;
    public Score score;

    public Effect effect;

    protected virtual void Start()
    {
        InitWindow();

        InitBlockReleaseBonus();
        InitBlockManager();

    }

    protected void Update()
    {
        UpdateMenuWindow();
    }

    private void InitBlockManager()
    {
        blockManager.Init();
    }

    protected virtual void InitWindow()
    {
        headerStageText.text = WorldManager.GetStageNumber().ToString();
    }

    protected void Stop()
    {
        blockManager.stopFlag = true;
        // Saving the gauge flag lets StopFinish restore a stop that was already on, instead of
        // always restarting the clock.
        timeStopTemp = timeGauge.stop;
        timeGauge.stop = true;
    }

    public void StopFinish()
    {
        blockManager.stopFlag = false;
        timeGauge.stop = timeStopTemp;
    }

    private void InitBlockReleaseBonus()
    {
        // Removing first keeps the handler registered only once if this runs again on the same
        // BlockManager.
        blockManager.blockReleaseFuncs.Remove(BlockReleaseBonus);
        blockManager.blockReleaseFuncs.Add(BlockReleaseBonus);
        score.currentValue = 0;
        timeGauge.stop = true;
    }

    private void BlockReleaseBonus()
    {
        // With releaseScore 10 and a combo of 3, a release adds 30.
        score.currentValue += blockManager.releaseScore * blockManager.comboCount;
        effect.TweenEffect(blockManager.comboCount);
        blockManager.BreakDoor(null, score.currentValue, LockDoor.LockType.Score);
    }

    public float timeBonus = 0.175f;

    /// <summary>
    /// Frames still ignored after the menu filter closes or Escape is handled, so one press cannot
    /// act twice.
    /// </summary>
    private int skipFrame = 0;
    private const int SkipFrame = 5;
    private void UpdateMenuWindow()
    {
        // While the filter is showing, input is ignored and the countdown restarts at 5 on every
        // such frame.
        if (menuWindow.endMyFillter != null && menuWindow.endMyFillter.activeSelf)
        {
            skipFrame = SkipFrame;
            return;
        }

        if (skipFrame > 0)
        {
            skipFrame--;
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            skipFrame = SkipFrame;
            // Escape does nothing once the result is showing, and the menu opens only if the board
            // is not already stopped.
            if (!resultWindow.gameObject.activeSelf && !resultFlag)
            {
                if (menuWindow.openFlag)
                {
                    menuWindow.Close();
                }
                else if (!blockManager.stopFlag)
                {
                    menuWindow.Open();
                    Stop();
                }
            }
        }
    }
}
