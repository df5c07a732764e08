/*
 * Fills a pooled list of BadgeChangeNode cells, with achievement badges first and event badges
 * after them, for either the local player or a friend's profile, and then opens the list window.
 * Cells in nodeList are reused each time the window opens, and new ones are cloned from the
 * nodeBase template only when more are needed; any left over are hidden. Clicking a cell in the
 * player view calls ClickNode, which saves the choice in SaveData and refreshes the selection mark
 * on every cell.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BadgeChangeWindow : MonoBehaviour
{
    [SerializeField]
    Window listWindow;
    [SerializeField]
    Text titleText;

    [SerializeField]
    BadgeChangeNode nodeBase;

    [SerializeField]
    UnityEvent changeAction;

    /// <summary>
    /// Pool of cells kept between openings; during each fill, createCount is the index of the next
    /// cell to reuse or create.
    /// </summary>
    List<BadgeChangeNode> nodeList = new List<BadgeChangeNode>();

    public void Open()
    {
        titleText.text = Localization.GetText("t162");
        CreateUserNode();

        listWindow.openFlag = true;
    }

    void CreateUserNode()
    {
        int createCount = 0;

        // The template is active while cloning so that copies start active, and it is turned off
        // again at the end so it never shows as a cell itself.
        nodeBase.gameObject.SetActive(true);
        List<AchieveManager.Achieve> achieveList = AchieveManager.AchieveList;

        for (int i = 0, max = achieveList.Count; i < max; i++)
        {
            if (nodeList.Count <= createCount)
            {
                BadgeChangeNode node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }

            int step = SaveData.Instance.GetAchieveStep(achieveList[i].achieveType);
            // A badge stays locked while the saved step for its achievement type is below the
            // badge's required step; for example, required 3 with saved 2 gives a locked cell.
            nodeList[createCount].InitializeUser(achieveList[i].id, achieveList[i].step > step, false);
            nodeList[createCount].gameObject.SetActive(true);

            createCount++;
        }

        List<int> eventBadgeList = SaveData.Instance.eventBadgeList;

        for (int i = 0, max = eventBadgeList.Count; i < max; i++)
        {
            if (nodeList.Count <= createCount)
            {
                BadgeChangeNode node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }

            // Event badges listed in the player's save data are never locked.
            nodeList[createCount].InitializeUser(eventBadgeList[i], false, true);
            nodeList[createCount].gameObject.SetActive(true);

            createCount++;
        }

        // Hides pooled cells beyond this fill; for example, 12 cells left from an earlier opening
        // with 10 badges now leaves cells 10 and 11 hidden.
        for (int i = createCount, max = nodeList.Count; i < max; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }

        nodeBase.gameObject.SetActive(false);
    }

    public void ClickNode(int id ,bool isEvent)
    {
        // Negates event ids to match how selectBadge stores them, so achievement badge 5 and event
        // badge 5 stay distinct.
        if (isEvent)
        {
            id = -id;
        }

        // Clicking the badge that is already selected returns here, so changeAction fires only
        // when the selection really changes.
        if(SaveData.Instance.selectBadge == id)
        {
            return;
        }

        SaveData.Instance.selectBadge = id;

        for (int i = 0, max = nodeList.Count; i < max; i++)
        {
            // Cells hold positive ids, so each one is matched by the absolute value of the stored
            // id together with the event flag.
            nodeList[i].SetSelect( nodeList[i].id == Mathf.Abs(id) && nodeList[i].isEvent == isEvent );
        }

        if (changeAction != null)
        {
            changeAction.Invoke();
        }
    }

    public void Open(FriendWindow.TblUserProfileDto profile)
    {
        titleText.text = Localization.GetText("t198");
        nodeBase.gameObject.SetActive(true);
        List<AchieveManager.Achieve> achieveList = AchieveManager.AchieveList;

        int createCount = 0;

        for (int i = 0, max = achieveList.Count; i < max; i++)
        {
            if (nodeList.Count <= createCount)
            {
                BadgeChangeNode node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }

            int step = profile.GetAchieveStep(achieveList[i].achieveType);
            // A cell is locked when the friend's step for that achievement type is below the
            // required step; achievement cells match the friend's selection by plain id.
            nodeList[createCount].InitializeFriend(achieveList[i].id, achieveList[i].step > step, 
                profile.badge_select == achieveList[i].id, false);
            nodeList[createCount].gameObject.SetActive(true);

            createCount++;
        }

        for (int i = achieveList.Count, max = nodeList.Count; i < max; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }

        List<int> eventBadgeList = profile.eventBadgeList;

        for (int i = 0, max = eventBadgeList.Count; i < max; i++)
        {
            if (nodeList.Count <= createCount)
            {
                BadgeChangeNode node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }

            // Event cells match the friend's selection by absolute value, so a negative
            // badge_select still marks the positive event id.
            nodeList[createCount].InitializeFriend(eventBadgeList[i], false,
                Mathf.Abs(profile.badge_select) == eventBadgeList[i], true);
            nodeList[createCount].gameObject.SetActive(true);

            createCount++;
        }

        for (int i = createCount, max = nodeList.Count; i < max; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }

        nodeBase.gameObject.SetActive(false);

        listWindow.openFlag = true;
    }
}
