/*
 * Drives the shared footer. On Start it lights the icon for the active scene and shows the studio
 * and contest tutorial prompts, and Update keeps those prompts in step with the tutorial state.
 * ClickSceneChange fades to another scene unless it is the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using Convert = System.Convert;

public class CommonFooter : MonoBehaviour
{
    [SerializeField]
    private GameObject[] currentSceneObjects = null;
    [SerializeField]
    private GameObject studioTutorialObject = null;
    [SerializeField]
    private GameObject contestTutorialObject = null;

    private string currentScene = string.Empty;

    private void Start()
    {
        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // 選択中のアイコンに合わせてアクティブにする.
        var active = -1;
        // A scene not listed here leaves active at -1, so every icon is turned off.
        switch(currentScene)
        {
            case "House":
                active = 0;
                break;
            case "PuzzleSelect":
                active = 1;
                break;
            case "Studio":
                active = 2;
                break;
            case "ContestSelect":
                active = 3;
                break;
        }

        for(int i = 0, iMax = currentSceneObjects.Length; i < iMax; i++)
        {
            currentSceneObjects[i].SetActive(i == active);
        }

        // Each prompt shows only while its own tutorial is unfinished and no studio, contest or
        // main tutorial is running.
        studioTutorialObject.SetActive(!StudioTutorial.IsEnd && !StudioTutorial.IsTutorial && !ContestTutorial.IsTutorial && !MainTutorial.IsTutorial);
        contestTutorialObject.SetActive(!ContestTutorial.IsEnd && !ContestTutorial.IsTutorial && !StudioTutorial.IsTutorial && !MainTutorial.IsTutorial);
    }

    private void Update()
    {
        // Once both prompts are hidden and both tutorials have ended, nothing can change, so the
        // per-frame check stops early.
        if (!studioTutorialObject.activeSelf && !contestTutorialObject.activeSelf && StudioTutorial.IsEnd && ContestTutorial.IsEnd)
        {
            return;
        }

        studioTutorialObject.SetActive(!StudioTutorial.IsEnd && !StudioTutorial.IsTutorial && !ContestTutorial.IsTutorial && !MainTutorial.IsTutorial);
        contestTutorialObject.SetActive(!ContestTutorial.IsEnd && !ContestTutorial.IsTutorial && !StudioTutorial.IsTutorial && !MainTutorial.IsTutorial);
    }

    public void ClickSceneChange(string scene)
    {
        // Tapping the icon of the scene already shown does nothing, so no fade starts.
        if (scene == currentScene)
        {
            return;
        }

        // ステージ選択時は初期化.
        if (scene == "PuzzleSelect")
        {
            PuzzleSelectManager.StageNo = -1;
        }

        SceneChange.FadeInOut(scene);
    }
}
