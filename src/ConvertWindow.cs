/*
 * Lists reward items that were swapped for other items, one pooled row per before/after pair, then
 * opens the window and runs an optional callback once it finishes closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConvertWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;

    [SerializeField]
    private ConvertNode nodeBase;

    private List<ConvertNode> nodeList = new List<ConvertNode>();

    public void Initialize(List<BuyManager.Item> beforeList, List<BuyManager.Item> afterList, Action closeAction = null)
    {
        // Pairs are matched by index, so both lists must be non-empty and of equal length;
        // otherwise nothing is shown.
        if(beforeList == null || beforeList.Count == 0 || afterList == null || afterList.Count == 0 || beforeList.Count != afterList.Count) { return; }
        nodeBase.gameObject.SetActive(true);
        for (int j = 0, jMax = beforeList.Count; j < jMax; j++)
        {
            if (nodeList.Count <= j)
            {
                var newNode = Instantiate(nodeBase);
                newNode.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(newNode);
            }
            nodeList[j].Initialize(beforeList[j], afterList[j]);
            nodeList[j].gameObject.SetActive(true);
        }
        // Pooled rows beyond this call's count are hidden, e.g. five pooled rows and three pairs
        // hide rows 3 and 4.
        for (int i = beforeList.Count, iMax = nodeList.Count; i < iMax; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
        window.openFlag = true;
        window.closeCompleteEvent.RemoveAllListeners();
        window.closeCompleteEvent.AddListener(() =>
        {
            if (closeAction != null) { closeAction(); }
        });
    }
}
