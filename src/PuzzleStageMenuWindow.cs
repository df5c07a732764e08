/*
 * Drives the in-stage puzzle menu: it flips the shared BGM and SE mute flags on SoundManager.Mute,
 * tints each button grey when muted and white when playing, opens help at the puzzle page, and
 * leaves through SceneChange.Curtain to the house or to a selection scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// パズルステージのメニュー
/// </summary>
public class PuzzleStageMenuWindow : MonoBehaviour {

    [SerializeField]
    Image bgmImage;

    [SerializeField]
    Image seImage;

    [SerializeField]
    private HelpWindow helpWindow;

    /// <summary>
    /// Colours are recomputed on every enable because the mute flags are shared static state that
    /// other code can change while this menu is hidden.
    /// </summary>
    private void OnEnable() {
        bgmImage.color = SoundManager.Mute.Bgm ? Color.gray : Color.white;
        seImage.color = SoundManager.Mute.Se ? Color.gray : Color.white;
    }

    /// <summary>
    /// BGMをクリック
    /// </summary>
    public void ClickBGM() {
         // The flag is flipped first and the tint read back from it, so the icon always shows the
         // state after the click.
         SoundManager.Mute.Bgm = !SoundManager.Mute.Bgm;
        bgmImage.color = SoundManager.Mute.Bgm ? Color.gray : Color.white;
    }

    /// <summary>
    /// SEをクリック
    /// </summary>
    public void ClickSE() {
        SoundManager.Mute.Se = !SoundManager.Mute.Se;
        seImage.color = SoundManager.Mute.Se ? Color.gray : Color.white;
    }

    /// <summary>
    /// ヘルプをクリック
    /// </summary>
    public void ClickHelp() {
        // Opens help at the puzzle top node.
        helpWindow.ClickNode(HelpNode.PuzzleTop);
    }

    /// <summary>
    /// 家へ戻る
    /// </summary>
    public void ClickHouse() {
        SceneChange.Curtain("House", true);
    }
    
    /// <summary>
    /// 戻る
    /// </summary>
    public void ClickReturn() {

        // Only a scene named exactly "PuzzleStage" returns to PuzzleSelect; any other active scene
        // goes to EventSelect.
        if(SceneManager.GetActiveScene().name == "PuzzleStage") {
            SceneChange.Curtain("PuzzleSelect", true);
        } else {
            SceneChange.Curtain("EventSelect", true);
        }
    }
}
