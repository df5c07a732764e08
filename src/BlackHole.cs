/*
 * Holds a sprite, a move vector, two timers and a BlockManager.Type.
 */
using System;
using UnityEngine;

public class BlackHole : MonoBehaviour
{
    public SpriteRenderer sprite;
    public Vector3 move;
    public float timerX, timerY;
    public BlockManager.Type changeType;
}
