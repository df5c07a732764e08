/// <summary>
/// イベントステージマスタ
/// </summary>
[System.Serializable]
public class MstEventStageDto
{
	public int id;
	public int stage_id;
	public int use_stage;
}

/// <summary>
/// イベント報酬マスタ
/// </summary>
[System.Serializable]
public class MstEventRewardDto
{
	public int id;
	public int event_id;
	public int type;	// 0:累計スコア報酬 1:ランキング報酬
	public int value;	// ポイント or ランキングの上限（それ以上いたら終了）
	/// <summary>
	/// Reward items, split on commas by EventRewardNode through BuyManager.Item.CreateList; each
	/// entry becomes one item the row cycles through.
	/// </summary>
	public string data;
}

/// <summary>
/// イベントマスタ
/// </summary>
[System.Serializable]
public class MstEventDto
{
	public int id;
	public int android;
	public int ios;
	public int need_ver;
	public string start_datetime;
	/// <summary>
	/// Cache for StartDatetime. The other private DateTime fields below do the same for their
	/// getters.
	/// </summary>
	private System.DateTime startDatetime;
	public string finish_datetime;
	private System.DateTime finishDatetime;
	public string reward_datetime;
	private System.DateTime rewardDatetime;
	public string close_datetime;
	private System.DateTime closeDatetime;

	public System.DateTime StartDatetime {
		get {
			// The default DateTime stands for "not parsed yet", so the string is parsed on the
			// first read and the cached value is returned after that. The three getters below work
			// the same way.
			if(startDatetime == default(System.DateTime)) {
				// DateTime.Parse uses the current culture and throws if the string is null or
				// cannot be read as a date.
				startDatetime = System.DateTime.Parse(start_datetime);
			}
			return startDatetime;
		}
	}

	public System.DateTime FinishDatetime {
		get {
			if(finishDatetime == default(System.DateTime)) {
				finishDatetime = System.DateTime.Parse(finish_datetime);
			}
			return finishDatetime;
		}
	}

	public System.DateTime RewardDatetime {
		get {
			if(rewardDatetime == default(System.DateTime)) {
				rewardDatetime = System.DateTime.Parse(reward_datetime);
			}
			return rewardDatetime;
		}
	}

	public System.DateTime CloseDatetime {
		get {
			if(closeDatetime == default(System.DateTime)) {
				closeDatetime = System.DateTime.Parse(close_datetime);
			}
			return closeDatetime;
		}
	}
}
