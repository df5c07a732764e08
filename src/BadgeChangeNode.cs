/*
 * One badge cell in the badge list that shows its icon, a selection mark and a lock overlay, and
 * passes clicks to the owning BadgeChangeWindow with its id and event flag. The player setup reads
 * the selection from saved data, while the friend setup takes it from the caller and turns the
 * button off.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeChangeNode : MonoBehaviour
{
    public int id { get; private set; }
    public bool isEvent { get; private set; }

    [SerializeField]
    BadgeChangeWindow badgeChangeWindow;

    [SerializeField]
    Image badgeImage;
    [SerializeField]
    GameObject selectObject;
    [SerializeField]
    GameObject lockObject;
    [SerializeField]
    Button button;

    public void InitializeUser(int id, bool isLock, bool isEvent)
    {
        this.id = id;
        this.isEvent = isEvent;

        badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(id, isEvent);

        if (isEvent)
        {
            // Event badges are stored in selectBadge as negative ids, so only the local parameter
            // is negated while the id property keeps the positive value; for example, event badge
            // 5 shows as selected when selectBadge is -5.
            id = -id;
        }
        SetSelect(SaveData.Instance.selectBadge == id);
        lockObject.SetActive(isLock);
        button.interactable = !isLock;
    }

    public void InitializeFriend(int id, bool isLock, bool isSelect, bool isEvent)
    {
        this.id = id;
        this.isEvent = isEvent;

        badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(id, isEvent);

        SetSelect(isSelect);
        lockObject.SetActive(isLock);
        button.interactable = false;
    }

    public void SetSelect(bool active)
    {
        selectObject.SetActive(active);
    }

    public void Click()
    {
        badgeChangeWindow.ClickNode(id, isEvent);
    }
}
