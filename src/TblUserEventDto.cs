/*
 * Holds one user's event record and builds typed views from its string fields on first access: the
 * boost expiry, the cleared-stage list and the reward receipt list, which CheckReceiveInfo
 * searches. Each view is cached, so later changes to the source strings do not show in it.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーイベントテーブル
/// </summary>
[System.Serializable]
public class TblUserEventDto
{
	public int user_id;
	public int point;							// その月の累計ポイント
	public string get_info;// イベント報酬の受け取り情報	mst_id_count,mst_id_count
	public string stage;// クリアできたステージ
	public int boost_type;						// ブースト種類	0:オフ、1:素, 2:青, 3:緑, 4:赤, 5:虹
	public string boost_datetime;				// ブーストのタイマー
	private System.DateTime boostDatetime;
	public int ranking_reward;					// 前月のランキング報酬（0:未受取、1:受取済み、2:報酬なし）

	private List<int>			_stageList;
	private List<ReceiveInfo>	_receiveInfo;

	public int							rank;		// 現在のランク順位

	public System.DateTime BoostDatetime
	{
		get
		{
			if(boostDatetime == default(System.DateTime))
			{
				// Parsed once; a null or unreadable boost_datetime makes this throw.
				boostDatetime = System.DateTime.Parse(boost_datetime);
			}

			return boostDatetime;
		}
	}

	public List<int>					stageList
	{
		get
		{
			if(_stageList != null)
			{
				return _stageList;
			}

			_stageList	= new List<int>();

			if(stage == null)
			{
				stage = string.Empty;
			}

			for(int i = 0, length = stage.Length; i < length; ++i)
			{
				// Each character is one digit, so "312" gives [3, 1, 2], and any non-digit
				// character throws. CreateStageIcon uses the list's length as the cleared-stage
				// count.
				_stageList.Add(int.Parse(stage[i].ToString()));
			}

			return _stageList;
		}
	}

	public List<ReceiveInfo> receiveInfo
	{
		get
		{
			if(_receiveInfo != null)
			{
				return _receiveInfo;
			}

			_receiveInfo	= ReceiveInfo.CreateList(get_info);

			return _receiveInfo;
		}
	}

	/// <summary>
	/// 受け取ったマスタIDの情報を調べる
	/// </summary>
	public int CheckReceiveInfo(int mstId)
	{
		// Returns the count of the first entry with this master ID, or 0 when none matches.
		for(int j = 0, n = receiveInfo.Count; j < n; ++j)
		{
			if(receiveInfo[j].mstId != mstId)
			{
				continue;
			}

			return receiveInfo[j].count;
		}

		return 0;
	}

	/// <summary>
	/// 受け取り情報
	/// </summary>
	public class ReceiveInfo
	{
		public ReceiveInfo(int mstId, int count)
		{
			this.mstId = mstId;
			this.count = count;
		}

		public static ReceiveInfo Create(string data)
		{
			if(string.IsNullOrEmpty(data))
			{
				return null;
			}

			// "12_3" gives mstId 12 and count 3. Parts after the second are ignored, and an empty
			// or non-numeric part gives null.
			string[] values = data.Split('_');

			if((values != null) && (values.Length >= 2) && !string.IsNullOrEmpty(values[0]) && !string.IsNullOrEmpty(values[1]))
			{
				int mstId	= 0;
				int count	= 0;
				bool flag	= true;

				// Both TryParse calls always run, since each sits to the left of &&.
				flag		= int.TryParse(values[0], out mstId) && flag;
				flag		= int.TryParse(values[1], out count) && flag;

				if(flag)
				{
					return new ReceiveInfo(mstId, count);
				}
			}

			return null;
		}

		public static List<ReceiveInfo> CreateList(string data, char split = ',')
		{
			List<ReceiveInfo> receiveInfoList = new List<ReceiveInfo>();

			if(string.IsNullOrEmpty(data))
			{
				return receiveInfoList;
			}

			// Splits on commas by default, so "12_3,x,15_1" gives two entries and the unreadable
			// one is dropped.
			string[] values = data.Split(split);

			if(values == null || values.Length == 0)
			{
				return receiveInfoList;
			}

			for(int i = 0, length = values.Length; i < length; ++i)
			{
				ReceiveInfo receiveInfo = Create(values[i]);

				if(receiveInfo != null)
				{
					receiveInfoList.Add(receiveInfo);
				}
			}

			return receiveInfoList;
		}

		public int mstId;
		public int count;
	}
}
