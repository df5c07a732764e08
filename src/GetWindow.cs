/*
 * Shows a window listing received items, with one GetNode per item cloned from a template node and
 * reused across openings. Open grows the pool as needed, fills and shows the first entries and
 * hides the surplus. It then hides the template and sets the window's open flag. Close clears the
 * flag and sets the tutorial phase to GoodLuck.
 */
using System;
using UnityEngine;

public class GetWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;

    [SerializeField]
    private GetNode getNodeBase;

    private System.Collections.Generic.List<GetNode> getNodeList = new System.Collections.Generic.List<GetNode>();

    public void Open(params BuyManager.Item[] data)
    {
        this.getNodeBase.gameObject.SetActive(true);
        int i = 0;
        int num = data.Length;
        while (i < num)
        {
            if (this.getNodeList.Count <= i)
            {
                GetNode getNode = UnityEngine.Object.Instantiate<GetNode>(this.getNodeBase);
                getNode.transform.SetParent(this.getNodeBase.transform.parent, false);
                this.getNodeList.Add(getNode);
            }
            this.getNodeList[i].Initialize(data[i], false, "x");
            this.getNodeList[i].gameObject.SetActive(true);
            i++;
        }
        // Pool entries beyond this call's item count stay allocated but are hidden, so a later,
        // longer list can reuse them.
        int j = data.Length;
        int count = this.getNodeList.Count;
        while (j < count)
        {
            this.getNodeList[j].gameObject.SetActive(false);
            j++;
        }
        this.getNodeBase.gameObject.SetActive(false);
        this.window.openFlag = true;
    }

    public void Close()
    {
        this.window.openFlag = false;
        MainTutorial.SetData(MainTutorial.Phase.GoodLuck);
    }
}
