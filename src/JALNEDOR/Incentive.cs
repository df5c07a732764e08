//*************************************************************
/// <summary>
/// 案件情報
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Json;

    /// <summary>
    /// The campaigns the server offers, and which of them this device has already taken up.
    /// </summary>
    [Serializable]
    public class Incentive
    {
        private const string LastKeyBase = "JALNEDOR.Incentive.Last.";

        /// <summary>
        /// 起動時に取得した案件情報(SetDefaultIncentiveまではnull)
        /// </summary>
        public static Incentive DefaultIncentive { get; private set; }

        /// <summary>
        /// 案件リスト
        /// </summary>
        public List<IncentiveDto> IncentiveDtoList = new List<IncentiveDto>();

        ////--------------------------
        /// <summary>
        /// 案件リストを取得してDefaultIncentiveにする
        /// </summary>
        ////--------------------------
        public static void SetDefaultIncentive(Action<IncentiveJson> success, Action failure)
        {
            new JsonController<IncentiveJson>(Url.Incentive("GetIncentiveList"), (json) =>
            {
                DefaultIncentive = new Incentive { IncentiveDtoList = json.incentiveList };
                if (success != null)
                {
                    success(json);
                }
            }, failure);
        }

        /// <summary>
        /// The first campaign of the spot that this device has not taken up yet; false when there is none.
        /// </summary>
        public bool Judge(int spot, out IncentiveDto dto, List<IncentiveEventBase> events, IncentiveController owner)
        {
            dto = null;
            foreach (IncentiveDto item in this.IncentiveDtoList)
            {
                if (item.spot == spot && PlayerPrefs.GetInt(LastKeyBase + item.id, 0) == 0)
                {
                    dto = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 案件を実施済みにする(以後表示しない)
        /// </summary>
        public void Last(IncentiveDto dto)
        {
            PlayerPrefs.SetInt(LastKeyBase + dto.id, 1);
            PlayerPrefs.Save();
        }
    }
}
