/*
 * Holds the stage's running score; GameManager resets it and adds release bonuses to it.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
    public int currentValue = 0;
    private float workValue;
}
