/*
 * Holds one event's server data: master event, stages, rewards and the user's progress, plus a
 * 1-based integer value list and lookups over the reward and stage lists.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json;

public class EventJson : JsonBase {
    public MstEventDto mstEvent;
    public List<MstEventStageDto> stageList;
    public List<MstEventRewardDto> rewardList;
    public List<VersionDto> versionList;
    public TblUserEventDto userEvent;
    public List<int> valueList;
    /// <summary>
    /// 1-based read that returns 0 when the list is null or shorter than idx; e.g. with three
    /// values, idx 3 reads the last and idx 4 gives 0.
    /// </summary>
    public int GetValue(int idx) {
        if (valueList == null) {
            return 0;
        }

        if (valueList.Count < idx) {
            return 0;
        }

        return valueList[idx - 1];
    }
    public void SetValue(int idx, int value){
        if (valueList == null) {
            valueList = new List<int>();
        }

        // Pads with zeros up to idx, so SetValue(3, 5) on an empty list gives [0, 0, 5].
        while (valueList.Count < idx) {
            valueList.Add(0);
        }

        valueList[idx - 1] = value;
    }

    /// <summary>指定したタイプの報酬一覧を返す</summary>
    public List<MstEventRewardDto> GetEventRewardList(int type) {
        List<MstEventRewardDto> mstEventRewards = new List<MstEventRewardDto>();

        for (int i = 0, cnt = rewardList.Count; i < cnt; i++) {
            if (rewardList[i].type == type) {
                mstEventRewards.Add(rewardList[i]);
            }
        }

        return mstEventRewards;
    }
    /// <summary>指定したタイプの、指定した値の報酬を返す</summary>
    public MstEventRewardDto GetEventReward(int type, int value) {
        // Returns the first reward of the type whose value equals value, or null.
        List<MstEventRewardDto> mstEventRewards = GetEventRewardList(type);

        for (int i = 0, cnt = mstEventRewards.Count; i < cnt; i++) {
            if (mstEventRewards[i].value == value) {
                return mstEventRewards[i];
            }
        }

        return null;
    }
    /// <summary>指定したイベントポイントで、次の報酬を返す</summary>
    public MstEventRewardDto GetNextEventPointReward(int point) {
        List<MstEventRewardDto> mstEventRewards = new List<MstEventRewardDto>();

        for (int i = 0, cnt = rewardList.Count; i < cnt; i++) {
            // Keeps only point rewards strictly above point, then returns the lowest; e.g. rewards
            // at 100, 300 and 500 with point 300 give 500, and point 500 gives null.
            if (rewardList[i].type == (int)EventRewardManager.EventRewardType.Point && rewardList[i].value > point) {
                mstEventRewards.Add(rewardList[i]);
            }
        }

        if (mstEventRewards.Count == 0) {
            return null;
        }

        mstEventRewards.Sort((a, b) => {
            if (a.value < b.value) {
                return -1;
            } else if (a.value > b.value) {
                return 1;
            } else {
                return 0;
            }
        });

        return mstEventRewards[0];
    }

    public MstEventStageDto GetMstEventStage(int stageId) {
        // stageId is a 1-based position in stageList, which EventManager.SetEventJson sorts by
        // stage_id, not a match on stage_id; past the end gives null.
        if (stageList.Count < stageId) {
            return null;
        }

        return stageList[stageId - 1];
    }

    public MstEventStageDto GetMstEventStageFromUseId(int useStageId) {
        for (int i = 0, cnt = stageList.Count; i < cnt; i++) {
            if (stageList[i].use_stage == useStageId) {
                return stageList[i];
            }
        }

        return null;
    }
}
