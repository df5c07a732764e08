/*
 * Returns to an earlier scene with a fade when Escape is pressed or BackScene is called.
 */
using UnityEngine;

/// <summary>ESCキーが押された時の処理</summary>
public class EscapeManager : MonoBehaviour {
    [SerializeField]
    private string sceneName = string.Empty;
    public static bool GameSetting = false;
	public static bool StageSelect;

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackScene();
        }
    }

    public void BackScene() {
        // The static GameSetting and StageSelect flags win over sceneName, in that order, and each
        // is cleared when used.
        if (GameSetting) {
            GameSetting = false;
			SceneChange.FadeInOut("GameSetting", true);
            return;
		}
		if(StageSelect){
			StageSelect = false;
			SceneChange.FadeInOut("StageSelect", true);
			return;
		}

        SceneChange.FadeInOut(sceneName, true);
    }
}
