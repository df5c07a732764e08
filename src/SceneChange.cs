/*
 * Static helpers that start or change scenes through SceneLoader, each call handing over a newly
 * made fade or curtain effect as the scene load event. Each effect prefab is loaded from
 * Resources, instantiated, deactivated and given its save flag before being returned.
 */
using CF.Scene;
using UnityEngine;

public class SceneChange
{
    public static void FadeIn(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeIn(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInAsync(int sceneBuildIndex)
    {
        SceneLoader.FirstScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInAsync(string sceneName)
    {
        SceneLoader.FirstScene(sceneName, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(int sceneBuildIndex)
    {
        SceneLoader.ChangeScene(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOut(string sceneName, bool save = true)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeFadeInOut(save));
    }

    public static void FadeInOutAsync(int sceneBuildIndex)
    {
        SceneLoader.ChangeSceneAsync(sceneBuildIndex, CreateSceneChangeFadeInOut());
    }

    public static void FadeInOutAsync(string sceneName)
    {
        SceneLoader.ChangeSceneAsync(sceneName, CreateSceneChangeFadeInOut());
    }

    private static ISceneLoadEvent CreateSceneChangeFadeInOut(bool save = true)
    {
        // Every call loads and instantiates a new prefab copy, so each scene change gets its own
        // effect object.
        var prefab = Resources.Load("SceneChangeEffect/FadeInOut");
        var obj = Object.Instantiate(prefab) as GameObject;
        obj.SetActive(false);
        var result = obj.GetComponent<SceneChangeEffect.FadeInOut>();
        // The save flag is handed to the effect unchanged; of the fade overloads only
        // FadeInOut(string, bool) lets callers clear it (Curtain does so for the curtain effect).
        result.save = save;
        return result;
    }

    /// <summary>
    /// Same flow as FadeInOut(string, bool) but with the curtain effect, and save is passed
    /// straight to it.
    /// </summary>
    public static void Curtain(string sceneName, bool save = true)
    {
        SceneLoader.ChangeScene(sceneName, CreateSceneChangeCurtain(save));
    }

    private static ISceneLoadEvent CreateSceneChangeCurtain(bool save = true)
    {
        var prefab = Resources.Load("SceneChangeEffect/Curtain");
        var obj = Object.Instantiate(prefab) as GameObject;
        obj.SetActive(false);
        // The curtain prefab has to carry SceneChangeEffectCurtain, since the GetComponent result
        // is used without a null check.
        var result = obj.GetComponent<SceneChangeEffect.SceneChangeEffectCurtain>();
        result.save = save;
        return result;
    }
}
