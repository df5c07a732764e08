/*
 * Runs the tutorial's start prompt, name entry and world movie. Each step moves MainTutorial on to
 * the next phase. Open pre-fills a random name. CloseInput saves the name only if CheckName
 * passes, and switches to the Greeting phase once the input window has finished closing;
 * CloseStart does the same for the NameInput phase. The movie coroutine switches to
 * OpenTutorialReward when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainTutorialWindow : NameInputWindow
{
    [SerializeField]
    private Window inputWindow;

    [SerializeField]
    private Window startWindow;

    [SerializeField]
    private Animator worldMovieAnimator;

    public void Open()
    {
        ClickRandom();
        inputWindow.openFlag = true;
    }

    public void CloseInput()
    {
        if (CheckName() == false)
        {
            return;
        }

        SaveData.Instance.userName = nameInputField.text;

        UnityAction action = () => { MainTutorial.SetData(MainTutorial.Phase.Greeting); };

        // Listeners are cleared first, so calling this again never registers the phase change
        // twice.
        inputWindow.closeCompleteEvent.RemoveAllListeners();
        inputWindow.closeCompleteEvent.AddListener(action);
        inputWindow.openFlag = false;
    }

    public void OpenStart()
    {
        startWindow.openFlag = true;
    }

    public void CloseStart()
    {
        startWindow.openFlag = false;

        UnityAction action = () => { MainTutorial.SetData(MainTutorial.Phase.NameInput); };

        startWindow.closeCompleteEvent.RemoveAllListeners();
        startWindow.closeCompleteEvent.AddListener(action);
    }

    public void OpenMovie()
    {
        StartCoroutine(UpdateMovie());
    }

    /// <summary>
    /// Shows and plays the movie, waits one frame and then for the layer 0 animation, hides the
    /// movie and only then advances the phase.
    /// </summary>
    private IEnumerator UpdateMovie()
    {
        worldMovieAnimator.gameObject.SetActive(true);
        worldMovieAnimator.Play("WorldMovie");
        yield return null;
        yield return new WaitForAnimation(worldMovieAnimator, 0);

        worldMovieAnimator.gameObject.SetActive(false);

        MainTutorial.SetData(MainTutorial.Phase.OpenTutorialReward);
    }

    public void ClickRandom()
    {
        string name = string.Empty;

        // Keeps drawing until the name differs from the current text, so each click shows a new
        // name.
        while (true)
        {
            name = GetRandomName();

            if (nameInputField.text != name)
            {
                break;
            }
        }

        nameInputField.text = name;
    }

    private static string[] randomUsNames =
    {
 "Cat","Kitty","Meow","Baby","Love","Happy","Luna","Chloe","Lucy","Lily","Sophie","Oliver","Leo","Charlie","Milo","Max","Jack","Loki","Simba","Nala","Zoe","Bella",
};

    private static string[] randomJpNames =
    {
 "ねこ","ねこちゃん","ねこ様","にゃんこ","にゃんにゃん","にゃあにゃあ","にゃんまる","にゃんた","タマ","ミケ","ココ","クロ","ナナ","チビ","ハナ","モモ","ヒメ","フク","トラ","ミー","リン","レオ"
};

    public static string GetRandomName()
    {
        // The language flag in the save data chooses the list, and the index is drawn uniformly
        // from that list.
        string[] list = SaveData.Instance.japanese ? randomJpNames : randomUsNames;
        return list[UnityEngine.Random.Range(0, list.Length)];
    }
}
