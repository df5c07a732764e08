using UnityEngine;

/// <summary>
/// Keeps this object on the target each frame: the stroke gauge rides on the cat being stroked.
/// </summary>
public class FollowObject : MonoBehaviour
{
    /// <summary>
    /// The object to follow; nothing moves while it is unset.
    /// </summary>
    public Transform targetTrans;

    private void LateUpdate()
    {
        if (targetTrans == null)
        {
            return;
        }

        transform.position = targetTrans.position;
    }
}
