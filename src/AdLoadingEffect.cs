/*
 * Rotates loadingImage by 30 degrees about Z every 0.05 seconds of unscaled time, so the spinner
 * keeps turning even while Time.timeScale is zero.
 */
using UnityEngine;

/// <summary>
/// 演出用パーツ
/// </summary>
public class AdLoadingEffect : MonoBehaviour
{
    public GameObject loadingImage;
    float rotateTimer;
    float angle = 30f;

    void Update()
    {
        rotateTimer -= Time.unscaledDeltaTime;

        if (rotateTimer < 0f)
        {
            rotateTimer = 0.05f;
            loadingImage.gameObject.transform.eulerAngles = new Vector3(0, 0, loadingImage.gameObject.transform.eulerAngles.z + angle);
        }
    }
}
