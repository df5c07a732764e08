/*
 * Invokes the Inspector-assigned UnityEvent when Action is called, and does nothing while it is
 * null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AnimationEvent : MonoBehaviour
{
    public UnityEvent animationEvent;

    public void Action()
    {
        if (this.animationEvent != null)
        {
            this.animationEvent.Invoke();
        }
    }
}
