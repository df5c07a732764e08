/*
 * Shows one login bonus entry: its item icon, greyed out with a check mark once received.
 * StartGetAnimation plays the check mark appearing on an entry just claimed, then invokes the
 * callback stored by Initialize.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusNode : MonoBehaviour
{
    [SerializeField]
    Image itemImage;
    [SerializeField]
    Image checkImage;

    Action finishAction;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(BuyManager.Item item, bool isReceive, Action finishAction)
    {
        this.itemImage.sprite = BuyManager.GetSprite(item.itemCategory, item.itemId, true);
        // Received entries are tinted grey and show the check mark right away, with no animation.
        this.itemImage.color = (isReceive) ? Color.gray : Color.white;
        this.checkImage.gameObject.SetActive(isReceive);

        this.finishAction = finishAction;
    }

    /// <summary>
    /// 受け取りアニメーション開始
    /// </summary>
    public void StartGetAnimation()
    {
        // The check starts fully transparent, so it is invisible until the fade begins.
        this.checkImage.ChangeAlpha(0f);
        this.checkImage.gameObject.SetActive(true);
        this.StartCoroutine(this.UpdateGetAnimation());
    }

    IEnumerator UpdateGetAnimation()
    {
        // Pauses half a second before the check mark starts to appear.
        yield return new WaitForSeconds(0.5f);

        const float ScalingTime = 0.5f;
        float animCount = 0f;
        // Over 0.5 seconds, alpha eases from 0 to 1 and scale from 2 to 1 with OutQuad, so the
        // mark shrinks into place while fading in.
        while (animCount < ScalingTime)
        {
            animCount += Time.deltaTime;
            this.checkImage.ChangeAlpha(Ease.OutQuad(0f, 1f, animCount / ScalingTime));
            this.checkImage.transform.SetLocalScale(Ease.OutQuad(2f, 1f, animCount / ScalingTime));
            yield return null;
        }

        // The last loop frame can pass the end point by up to one deltaTime, so the final alpha
        // and scale are set exactly here.
        this.checkImage.ChangeAlpha(1f);
        this.checkImage.transform.SetLocalScale(1f);

        // The callback runs only if the coroutine finishes; Unity stops it if this object is
        // deactivated first.
        if (this.finishAction != null) this.finishAction();
    }
}
