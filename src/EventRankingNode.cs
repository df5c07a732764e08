/*
 * Fills one ranking row from an EventRankDto, setting the cat icon and scale, dress, name, points
 * and rank label, and keeps the row so ClickVisit can visit that user.
 */
using JALNEDOR;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントランキングノード
/// </summary>
public class EventRankingNode : MonoBehaviour
{
	[SerializeField]
	private Text	rankText			= null;
	[SerializeField]
	private Image	catImage			= null;
	[SerializeField]
	private Text	nameText			= null;
	[SerializeField]
	private Text	pointText			= null;
	[SerializeField]
	private GameObject catScaleObject	= null;
	[SerializeField]
	private Image	dressImage			= null;
	[SerializeField]
	private GameObject visitObject		= null;

	private EventRankDto eventRank;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(EventRankDto eventRank, int rank)
	{
		this.eventRank	= eventRank;

		catImage.sprite		= SpriteAtlasHolder.Instance.GetCatIcon(eventRank.cat_no);
		// cat_size 0 shows the cat at full scale, and any other value shrinks it to 0.75.
		catScaleObject.transform.SetLocalScale((eventRank.cat_size == 0 ? 1 : 0.75f));
		nameText.text		= eventRank.GetName();
		pointText.text		= eventRank.point + "pt";

		DressUpWindow.SetDressIcon(eventRank.cat_dress, new Image[] { dressImage });

		visitObject.SetActive(eventRank.user_id > 0);
		rankText.text		= EventManager.GetRankingText(rank);
	}

	/// <summary>
	/// 訪問クリック
	/// </summary>
	public void ClickVisit()
	{
		// Guards against a click before Initialize and against rows whose user_id is not positive;
		// Initialize also hides the visit button for those rows.
		if(eventRank == null || eventRank.user_id <= 0)
		{
			return;
		}

		// The visit place is House when the active scene is named House, and Event otherwise.
		FriendWindow.Visit(eventRank.user_id, (SceneManager.GetActiveScene().name == "House" ? FriendWindow.VisitPlace.House : FriendWindow.VisitPlace.Event));
	}
}
