/*
 * Extends CatManager so that touching the player's own house cat starts a stroke instead of the
 * base handling. A touch on a visitor opens the friend window. A touch on an unmixed own cat,
 * outside visit mode and with life left, starts the stroke gauge unless CheckStroke returns true
 * or another cat is held. Every other case goes to the base class. CatStrokeGauge calls
 * FinishStroke when the stroke ends.
 */
using UnityEngine;

public class HouseCatManager : CatManager
{
    [SerializeField]
    private CatStrokeGauge catStrokeGauge;
    [SerializeField]
    private FriendWindow friendWindow;

    //タッチ開始時の処理.
    protected override void TouchEventDown()
    {
        if (visitorFlag)
        {
            friendWindow.OpenVisitor(userProfile);
        }
        else if (!visitMode && !visitorFlag && userCat != null && userCat.mix == 0 && SaveData.Instance.life > 0)
        {
            if (CheckStroke() || CheckTouchDownAll(this))
            {
                return;
            }

            // The touch flag is set before the gauge starts so that CheckTouchDownAll on other
            // cats sees this one as held for the whole stroke.
            touchDownFlag = true;
            ChangeMotion(MotionType.CharmStroke);
            catStrokeGauge.TouchDown(this);
        }
        else
        {
            base.TouchEventDown();
        }
    }

    //ドラッグ開始時の処理.
    protected override void TouchEventMove()
    {
        // This condition is the exact negation of the stroke condition in TouchEventDown, so a cat
        // that can be stroked never starts a drag or a stationary hold.
        if (visitMode || visitorFlag || userCat == null || userCat.mix != 0 || SaveData.Instance.life <= 0)
        {
            base.TouchEventMove();
        }
    }

    //移動時の処理.
    protected override void TouchEventStationary()
    {
        if (visitMode || visitorFlag || userCat == null || userCat.mix != 0 || SaveData.Instance.life <= 0)
        {
            base.TouchEventStationary();
        }
    }

    //引っ張り終了.
    public void FinishStroke()
    {
        touchDownFlag = false;
        CancelStationary(true);
    }

    // 他の猫がタッチされているかどうか
    public bool CheckTouchDownAll(CatManager cat)
    {
        // A missing list means no other cat can block the touch.
        if (catManagerList == null)
        {
            return false;
        }

        for (int i = 0; i < catManagerList.Count; i++)
        {
            // The given cat is skipped so that its own touch flag never blocks it.
            if (catManagerList[i].gameObject.activeInHierarchy && catManagerList[i].touchDownFlag && catManagerList[i].userCat.mix != 2 && catManagerList[i] != cat)
            {
                return true;
            }
        }

        return false;
    }
}
