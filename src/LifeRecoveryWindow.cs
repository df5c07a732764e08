using UnityEngine;

/// <summary>
/// ハート不足ウインドウ.
/// Opens when a stage is started with no heart left; hearts come back with
/// time (SaveData refills one every 1200 seconds).
/// </summary>
public class LifeRecoveryWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;

    public void Open()
    {
        window.openFlag = true;
    }
}
