/*
 * One row in the friend screens, filled by one of three initializers for the friend list, the
 * approval list and the visitor list. Each of them stores the profile and calls InitializeCommon
 * for the cat, level, name, badge and dress. The Click methods pass the stored profile, or only
 * its user id, to FriendWindow. The optional objects are null-checked because a row may not have
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FriendListNode : MonoBehaviour
{
    [SerializeField] FriendWindow friendWindow;

    [SerializeField] Image catImage;
    [SerializeField] Text levelText;
    [SerializeField] Text nameText;
    [SerializeField] Image badgeImage;

    [SerializeField] Text updateText;

    [SerializeField] GameObject catScaleObject;
    [SerializeField] Image dressImage;


    /// <summary>
    /// Profile of the last initializer call, used by every click handler.
    /// </summary>
    FriendWindow.TblUserProfileDto profile;
    /// <summary>
    /// Set only by InitializeFriend and passed on by ClickRequest.
    /// </summary>
    bool isRecommend;

    [SerializeField] GameObject requestObject;
    [SerializeField] GameObject unapplovedObject;

    [SerializeField] GameObject visitorObject;
    [SerializeField] GameObject friendObject;


    /// <summary>
    /// The last-update label counts down from the largest unit: days, then hours, then minutes.
    /// </summary>
    public void InitializeFriend(FriendWindow.TblUserProfileDto profile, DateTime now, bool isRecommend = false)
    {
        this.profile = profile;
        this.isRecommend = isRecommend;

        InitializeCommon(profile);

        if (updateText != null)
        {
            // Time since the profile's last update, measured from the now value the caller passes
            // in.
            var span = now - profile.UpdateDatetime;

            string text = string.Empty;

            if (span.Days > 0)
            {
                // Days are capped at 99, so 150 days shows "99" followed by text t223.
                if (span.Days >= 99)
                {
                    text = "99" + Localization.GetText("t223");
                }
                else
                {
                    // Example: 3 days 5 hours shows "3" with t223, because the larger unit wins.
                    text = span.Days.ToString() + Localization.GetText("t223");
                }
                
            }
            else if (span.Hours > 0)
            {
                // Example: 0 days 5 hours 40 minutes shows "5" with t222.
                text = span.Hours.ToString() + Localization.GetText("t222");
            }
            else if (span.Minutes > 0)
            {
                text = span.Minutes.ToString() + Localization.GetText("t221");
            }
            else
            {
                // Less than a minute still shows "1" with t221, so the label never reads 0.
                text = "1" + Localization.GetText("t221");
            }

            updateText.text = text;
        }
    }

    void InitializeCommon(FriendWindow.TblUserProfileDto profile)
    {

        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(profile.cat_no);

        // cat_size 0 keeps full scale; any other value shrinks the cat to 0.75.
        catScaleObject.transform.SetLocalScale((profile.cat_size == 0) ? 1f : 0.75f);

        // The level is looked up from the total cat experience.
        MstCatLevel mstCatLevel = MstData.GetMstCatLevelFromExp(profile.cat_exp);
        levelText.text = "Lv." + mstCatLevel.level.ToString();

        nameText.text = profile.GetName();

        // A badge_select of 0 hides the badge image.
        badgeImage.gameObject.SetActive(profile.badge_select != 0);
        if (badgeImage.gameObject.activeSelf)
        {
            // The sign of badge_select picks the badge list: -3 loads badge 3 with the second
            // argument true, the same argument CollectionWindow passes as isEvent.
            badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon( Mathf.Abs( profile.badge_select ),profile.badge_select < 0 );
        }

        DressUpWindow.SetDressIcon( profile.cat_dress, new Image[] { dressImage } );
    }


    public void ClickProfile()
    {
        friendWindow.OpenProfile(profile);
    }

    public void ClickRequest()
    {
        friendWindow.ClickRequest(profile, isRecommend);
    }

	public void ClickVisit()
	{
		friendWindow.ClickNodeVisit(profile.user_id);
	}


    /// <summary>
    /// Shows requestObject for a request the player sent and unapplovedObject otherwise, and hides
    /// the visitor and friend marks.
    /// </summary>
    public void InitializeApproval(FriendWindow.TblUserProfileDto profile, bool isRequest)
    {
        this.profile = profile;

        InitializeCommon(profile);

        if (requestObject != null)
        {
            requestObject.SetActive(isRequest);
        }

        if (unapplovedObject != null)
        {
            unapplovedObject.SetActive(!isRequest);
        }

        if (visitorObject != null)
        {
            visitorObject.SetActive(false);
        }

        if (friendObject != null)
        {
            friendObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the visitor mark, shows the friend mark only when isFriend is set, and hides both
    /// request objects.
    /// </summary>
    public void InitializeVisitor(FriendWindow.TblUserProfileDto profile)
    {
        this.profile = profile;

        InitializeCommon(profile);

        if (friendObject != null)
        {
            friendObject.SetActive(profile.isFriend);
        }

        if (requestObject != null)
        {
            requestObject.SetActive(false);
        }

        if (unapplovedObject != null)
        {
            unapplovedObject.SetActive(false);
        }

        if (visitorObject != null)
        {
            visitorObject.SetActive(true);
        }
    }

    public void ClickApproval()
    {
        friendWindow.ClickApproval(profile);
    }

    public void ClickRejection()
    {
        friendWindow.ClickRejection(profile);
    }

    public void ClickCancel()
    {
        friendWindow.ClickCancel(profile);
    }
}           
