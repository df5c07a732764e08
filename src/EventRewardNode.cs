/*
 * Displays one event reward row, either a point threshold or a rank band, together with the items
 * it grants. Both Initialize methods go through InitializeCommon, which parses the item list. When
 * there are several items, it starts a loop that waits two seconds, fades the item image out,
 * advances rewardIdx, rebuilds the texts and fades the image back in. The loop runs through
 * CoroutineManager, so it is stopped on re-initialization and in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント報酬ノード
/// </summary>
public class EventRewardNode : MonoBehaviour
{
	[SerializeField]
	private Text	valueText		= null;
	[SerializeField]
	private Image	rewardImage		= null;
	[SerializeField]
	private Text	rewardTextBase	= null;
	[SerializeField]
	private GameObject receivedObject	= null;
	[SerializeField]
	private GameObject currentObject	= null;

	private MstEventRewardDto			eventReward;
	private int							rewardIdx;
	private List<BuyManager.Item>		rewardList;
	/// <summary>
	/// Text lines cloned from rewardTextBase and reused across calls. Surplus lines are hidden, not
	/// destroyed.
	/// </summary>
	private List<Text>					rewardTextList	= new List<Text>();
	private UnityEngine.Coroutine		coroutine;

	private const float alphaTime = 0.5f;

	/// <summary>
	/// ポイント報酬
	/// </summary>
	public void InitializePoint(MstEventRewardDto eventReward, int receiveCount)
	{
		InitializeCommon(eventReward);

		valueText.text = eventReward.value.ToString() + "pt";
		receivedObject.SetActive(receiveCount > 0);
		currentObject.SetActive(false);
	}

	/// <summary>
	/// ランキング報酬
	/// </summary>
	public void InitializeRanking(MstEventRewardDto eventReward, int upperRank, int myRank)
	{
		InitializeCommon(eventReward);

		valueText.text = EventManager.GetRankingText(upperRank) + "～" + EventManager.GetRankingText(eventReward.value);
		// Marks the player's own band, active when upperRank <= myRank <= value; for example,
		// upperRank 11, value 50 and myRank 20 shows it.
		currentObject.SetActive(eventReward.value >= myRank && !(myRank < upperRank));
		receivedObject.SetActive(false);
	}

	private void OnDestroy()
	{
		if(coroutine != null)
		{
			CoroutineManager.Stop(coroutine);
			coroutine = null;
		}
	}

	private void InitializeCommon(MstEventRewardDto eventReward)
	{
		this.eventReward	= eventReward;
		this.rewardIdx		= 0;
		rewardList			= BuyManager.Item.CreateList(eventReward.data, ',');

		// With no parsed items nothing below runs, so SetRewardInfo never indexes an empty list.
		if(rewardList.Count == 0)
		{
			return;
		}

		SetRewardInfo();
		rewardImage.ChangeAlpha(1.0f);

		// Stops the loop left from an earlier call, so two loops never advance the same index.
		if(coroutine != null)
		{
			CoroutineManager.Stop(coroutine);
			coroutine = null;
		}

		if(rewardList.Count > 1)
		{
			coroutine = CoroutineManager.Start(UpdateRewardInfo());
		}
	}

	private void SetRewardInfo()
	{
		rewardTextBase.gameObject.SetActive(true);

		for(int i = 0, length = rewardList.Count; i < length; ++i)
		{
			if(rewardTextList.Count <= i)
			{
				Text rewardText = Instantiate(rewardTextBase);
				rewardText.transform.SetParent(rewardTextBase.transform.parent, false);
				rewardTextList.Add(rewardText);
			}

			if(rewardIdx == i)
			{
				// The current item is wrapped in a rich-text color tag so it stands out from the
				// other lines.
				rewardTextList[i].text = "<color=#f84949ff>" + BuyManager.GetName(rewardList[i].itemCategory, rewardList[i].itemId) + " x" + rewardList[i].itemVolume + "</color>";
			}
			else
			{
				rewardTextList[i].text = BuyManager.GetName(rewardList[i].itemCategory, rewardList[i].itemId) + " x" + rewardList[i].itemVolume;
			}

			rewardTextList[i].gameObject.SetActive(true);
		}

		for(int i = rewardList.Count, length = rewardTextList.Count; i < length; ++i)
		{
			rewardTextList[i].gameObject.SetActive(false);
		}

		rewardTextBase.gameObject.SetActive(false);
		rewardImage.sprite = BuyManager.GetSprite(rewardList[rewardIdx].itemCategory, rewardList[rewardIdx].itemId, false);
	}

	private System.Collections.IEnumerator UpdateRewardInfo()
	{
		while(true)
		{
			yield return new WaitForSeconds(2.0f);

			float count = 0.0f;

			while(count < alphaTime)
			{
				count += Time.deltaTime;
				// Fades over alphaTime (0.5 s). Lerp clamps its factor, so the overshoot on the
				// last frame still gives 0.
				rewardImage.ChangeAlpha(Mathf.Lerp(1.0f, 0.0f, count / alphaTime));
				yield return null;
			}

			rewardImage.ChangeAlpha(0);
			yield return null;

			// Wraps around, so with 3 items the index runs 0, 1, 2, 0.
			rewardIdx = (rewardIdx + 1) % rewardList.Count;
			SetRewardInfo();

			count = 0.0f;

			while(count < alphaTime)
			{
				count += Time.deltaTime;
				rewardImage.ChangeAlpha(Mathf.Lerp(0.0f, 1.0f, count / alphaTime));
				yield return null;
			}

			rewardImage.ChangeAlpha(1);
		}
	}
}
