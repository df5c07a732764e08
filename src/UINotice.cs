/*
 * Shows a badge and count for one notice type. The count lives in PlayerPrefs under a key built
 * from the type, so it persists and is shared by every badge of that type. Each instance adds
 * itself to a static list on Awake. SetNotice writes the stored value and refreshes every live
 * badge of that type, pruning destroyed ones as it goes. Refresh reapplies the stored count,
 * restarts or freezes the animator and, for any type other than All, recomputes the All total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINotice : MonoBehaviour
{
    [SerializeField]
    protected UINoticeType _uiNoticeType;

    [SerializeField]
    private Image _flag;

    [SerializeField]
    private Text _count;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private bool _allCount;

    private int _countValue;

    private const string Key = "UINotice.NoticeStatus.Key.";

    private static List<UINotice> _all = new List<UINotice>();

    public int Count
    {
        get
        {
            return this._countValue;
        }
        // The flag shows only for a count above zero, while the text shows the value even when it
        // is 0.
        private set
        {
            this._countValue = value;
            if (this._flag != null)
            {
                this._flag.gameObject.SetActive(this._countValue > 0);
            }
            if (this._count != null)
            {
                this._count.text = this._countValue.ToString();
            }
        }
    }

    /// <summary>
    /// Sums Count over live registered badges that have _allCount set. It sums per instance, so two
    /// such badges of one type with count 3 add 6.
    /// </summary>
    public static int CountAll
    {
        get
        {
            int num = 0;
            int i = 0;
            int count = UINotice._all.Count;
            while (i < count)
            {
                if (!(UINotice._all[i] == null))
                {
                    if (UINotice._all[i].Count > 0 && UINotice._all[i]._allCount)
                    {
                        num += UINotice._all[i].Count;
                    }
                }
                i++;
            }
            return num;
        }
    }

    /// <summary>
    /// Defaults to 0 when unset. The key is the prefix followed by the enum's name.
    /// </summary>
    public int NoticeStatus
    {
        get
        {
            return PlayerPrefs.GetInt("UINotice.NoticeStatus.Key." + this._uiNoticeType, 0);
        }
        set
        {
            PlayerPrefs.SetInt("UINotice.NoticeStatus.Key." + this._uiNoticeType, value);
        }
    }

    public static void SetNotice(UINoticeType uiNoticeType, bool status)
    {
        UINotice.SetNotice(uiNoticeType, status ? 1 : 0);
    }

    public static void SetNoticeMinusOne(UINoticeType uiNoticeType)
    {
        // A stored 0 becomes -1, which SetNotice clamps back to 0.
        UINotice.SetNotice(uiNoticeType, PlayerPrefs.GetInt("UINotice.NoticeStatus.Key." + uiNoticeType, 0) - 1);
    }

    public static void SetNotice(UINoticeType uiNoticeType, int count = 0)
    {
        if (count < 0)
        {
            count = 0;
        }
        PlayerPrefs.SetInt("UINotice.NoticeStatus.Key." + uiNoticeType, count);
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = UINotice._all.Count - 1; i >= 0; i--)
        {
            UINotice uINotice = UINotice._all[i];
            if (uINotice == null)
            {
                UINotice._all.RemoveAt(i);
            }
            else if (uINotice._uiNoticeType == uiNoticeType)
            {
                uINotice.Refresh();
            }
        }
    }

    public static int GetNotice(UINoticeType uiNoticeType)
    {
        return PlayerPrefs.GetInt("UINotice.NoticeStatus.Key." + uiNoticeType, 0);
    }

    /// <summary>
    /// Fills unset references from this object's Image and the first child Text.
    /// </summary>
    private void Reset()
    {
        if (this._flag == null)
        {
            this._flag = base.GetComponent<Image>();
        }
        if (this._count == null)
        {
            this._count = base.GetComponentInChildren<Text>();
        }
    }

    private void Awake()
    {
        this.Register();
    }

    /// <summary>
    /// Prunes destroyed entries and returns early if this instance is already listed, so calling it
    /// again adds no duplicate.
    /// </summary>
    public void Register()
    {
        for (int i = UINotice._all.Count - 1; i >= 0; i--)
        {
            UINotice uINotice = UINotice._all[i];
            if (uINotice == null)
            {
                UINotice._all.RemoveAt(i);
            }
            else if (uINotice == this)
            {
                return;
            }
        }
        UINotice._all.Add(this);
    }

    private void OnEnable()
    {
        this.Refresh();
    }

    public virtual void Refresh()
    {
        this.Count = this.NoticeStatus;
        if (this._animator != null)
        {
            AnimatorStateInfo currentAnimatorStateInfo = this._animator.GetCurrentAnimatorStateInfo(0);
            // Replays the current state from time 0. Speed 0 freezes the animation while there is
            // nothing to show.
            this._animator.Play(currentAnimatorStateInfo.fullPathHash, 0, 0f);
            this._animator.speed = ((this.Count <= 0) ? 0f : 1f);
        }
        // The guard stops recursion: SetNotice(All) refreshes the All badges, and their Refresh
        // would otherwise call SetNotice(All) again.
        if (this._uiNoticeType != UINoticeType.All)
        {
            UINotice.SetNotice(UINoticeType.All, UINotice.CountAll);
        }
    }
}
