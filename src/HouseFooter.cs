/*
 * Slides the footer buttons between two x positions. The static OpenFlag, flipped by Click, sets
 * the direction and is shared by every instance.
 */
using UnityEngine;

public class HouseFooter : MonoBehaviour
{
    public static bool OpenFlag = false;

    [SerializeField]
    private GameObject[] buttonObjects;

    const float animTime = 0.5f;
    float animCount;

    void Start()
    {
        if (OpenFlag)
        {
            // Start jumps straight to the end that matches OpenFlag, so no slide plays when the
            // footer first appears.
            animCount = animTime;
        }
        else
        {
            animCount = 0;
        }

        SetMove();
    }

    void Update()
    {
        // Stops moving once the timer rests at the end the flag points to.
        if(animCount <= 0 && !OpenFlag ||
            animCount >= animTime && OpenFlag)
        {
            return;
        }

        animCount += Time.deltaTime * (OpenFlag ? 1 : -1);

        SetMove();
    }

    void SetMove()
    {
        if(animCount < 0)
        {
            animCount = 0;
        }
        else if(animCount > animTime)
        {
            animCount = animTime;
        }

        for(int i = 0, max = buttonObjects.Length; i < max; i++)
        {
            // The 0 to 1 ratio (for example, 0.25 of the 0.5 seconds gives 0.5) is passed to
            // Ease.InOutCubic with 400 and 290 as its ends.
            float posx = Ease.InOutCubic(400, 290, animCount / animTime);
            buttonObjects[i].transform.SetLocalPositionX(posx);
        }
    }

    public void Click()
    {
        OpenFlag = !OpenFlag;
    }
}
