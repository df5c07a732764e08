/*
 * Shows a before item and an after item, both at normal size with a "+" before their volume.
 */
using UnityEngine;
using UnityEngine.UI;


public class ConvertNode : MonoBehaviour
{
    [SerializeField]GetNode beforeNode;
    [SerializeField] GetNode afterNode;

    public void Initialize(BuyManager.Item before, BuyManager.Item after)
    {
        beforeNode.Initialize(before, false, "+");
        afterNode.Initialize(after, false, "+");
    }
}
