/*
 * Shows one contest result entry (a cat, toy or back item) and animates it in. Each Initialize
 * method sets the sprite and value, then shrinks the icon to zero and makes the number
 * transparent. StartAnimation then grows the icon over 0.5 seconds and passes the value to
 * middleAction. It fades the number in over 0.25 seconds and holds for 0.5 seconds before setting
 * isFinish and calling finishAction. Call SetAction before StartAnimation, or the callbacks are
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ContestStageResultNode : MonoBehaviour
{
    [SerializeField]
    private Image itemImage;
    [SerializeField]
    private Text valueText;

    [SerializeField]
    private GameObject catScaleObject;
    [SerializeField]
    private Image dressImage;   //着せ替え

    private int value;

    private const float moveY = 30f;

	private System.Action<int> middleAction;
	private System.Action finishAction;

    /// <summary>
	/// 終了したか
	/// </summary>
	/// <value><c>true</c> if is finish; otherwise, <c>false</c>.</value>
	public bool isFinish { get; private set; }

	public void SetAction(System.Action<int> middleAction, System.Action finishAction)
    {
        this.middleAction = middleAction;
        this.finishAction = finishAction;
    }


    public void InitializeCat(MstCat mstCat, int exp, int size, int dress)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        // This is the target size for the pop-in animation: 1 for size 0, otherwise 0.75.
        scale = (size == 0) ? 1f : 0.75f;

        MstCatLevel mstCatLevel = MstData.GetMstCatLevelFromExp(exp);
        value = mstCatLevel.charm;

        valueText.text = "+" + value.ToString();

        DressUpWindow.SetDressIcon(dress, new Image[] { dressImage });

        //共通部分
        InitializeCommon();

        // Cats grow through the catScaleObject wrapper instead of the icon, so the icon is reset
        // to full scale and the wrapper is zeroed.
        itemImage.transform.SetLocalScale(1f);
        catScaleObject.transform.SetLocalScale(0f);
    }

	public void InitializeToy(MstBuilding mstBuilding, int charm)
    {
		itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);
		// The shown value is the master charm plus the passed charm. A back item shows an empty
		// value and adds 0.
		value = mstBuilding.charm + charm;
		valueText.text = "+" + value.ToString();
        if (dressImage != null)
        {
            dressImage.gameObject.SetActive(false);
        }
        //共通部分
        InitializeCommon();
    }

    public void InitializeBack(MstBuilding mstBuilding)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);
        value = 0;
        valueText.text = string.Empty;
        if (dressImage != null)
        {
            dressImage.gameObject.SetActive(false);
        }
        //共通部分
        InitializeCommon();
    }

    private void InitializeCommon()
    {
        //共通部分
        isFinish = false;

        itemImage.transform.SetLocalScale(0f);
        valueText.ChangeAlpha(0f);
    }

    /// <summary>
    /// Elapsed time of the current animation phase, kept as a field and reset between the scale
    /// phase and the fade phase.
    /// </summary>
    private float animCount = 0f;
    private float scale = 1f;

    public void StartAnimation()
    {
        // Animates the wrapper when one is assigned, otherwise the icon itself.
        StartCoroutine(UpdateAnimation((catScaleObject == null) ? itemImage.transform : catScaleObject.transform, scale));
    }

    private IEnumerator UpdateAnimation( Transform transform, float scale)
    {
        while (animCount < 0.5f)
        {
            animCount += Time.deltaTime;
            // The last frame can push progress past 1, so the scale is snapped to the exact target
            // after the loop.
            transform.SetLocalScale(Ease.OutBack(0f, scale, animCount / 0.5f));
            yield return null;
        }
        transform.SetLocalScale(scale);

        if (middleAction != null)
        {
            middleAction(value);
        }

        animCount = 0f;
        while (animCount < 0.25f)
        {
            animCount += Time.deltaTime;
            valueText.ChangeAlpha(Mathf.Lerp(0f, 1f, animCount / 0.25f));
            yield return null;
        }
        valueText.ChangeAlpha(1f);

		// Holds for a moment so the finished entry stays on screen before isFinish and
		// finishAction.
		yield return new WaitForSeconds(0.5f);

        isFinish = true;
        if (finishAction != null)
        {
            finishAction();
        }

		yield break;
    }
}
