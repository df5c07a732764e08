/*
 * Loading indicator: On and Off toggle its GameObject, and each frame it spins the assigned
 * RectTransform.
 */
using UnityEngine;

public class TwitterLoading : MonoBehaviour
{
    [SerializeField]
    private RectTransform _loading;

    public void On()
    {
        if (gameObject.activeSelf == false) { gameObject.SetActive(true); }
    }

    public void Off()
    {
        if (gameObject.activeSelf == true) { gameObject.SetActive(false); }
    }

    void Update()
    {
        Rotation(_loading);
    }

    private void Rotation(RectTransform rectTransform)
    {
        if (rectTransform == null) { return; }
        // Adds -2 degrees about z each frame, so the speed follows the frame rate: 120 degrees per
        // second at 60 fps.
        rectTransform.localEulerAngles += Vector3.back * 2f;
    }

}
