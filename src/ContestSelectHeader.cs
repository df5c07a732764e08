/*
 * Each frame, copies the saved heart count into the heart text and shows the time until the next
 * heart, doing nothing until the save singleton exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestSelectHeader : MonoBehaviour
{
    [SerializeField]
    private Text heartNumText;
    [SerializeField]
    private Text addHeartTimeText;

    private void Update()
    {
        UpdateHeart();
    }

    private void UpdateHeart()
    {
        if (SaveData.Instance == null)
        {
            return;
        }

        int heart = SaveData.Instance.heart;
        if (heart > 0)
        {
            heartNumText.text = heart.ToString();
        }
        else
        {
            heartNumText.text = "0";
        }

        // Ten or more hearts shows "MAX!". Below that, the timer is cut to whole seconds and shown
        // as minutes:seconds, so 125 seconds shows "02:05".
        if (heart >= 10)
        {
            addHeartTimeText.text = "MAX!";
        }
        else
        {
            int val = (int)SaveData.Instance.addHeartTimer;
            addHeartTimeText.text = ((val / 60).ToString("D2") + ":" + (val % 60).ToString("D2"));
        }
    }
}
