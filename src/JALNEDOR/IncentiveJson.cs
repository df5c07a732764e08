/*
 * Reply shape for incentive data: the JsonBase status fields plus a list of IncentiveDto entries.
 */
namespace JALNEDOR
{
    using System;
    using System.Collections.Generic;
    using Json;

    /// <summary>
    /// 案件情報のjsonクラス
    /// </summary>
    [Serializable]
    public class IncentiveJson : JsonBase
    {
        public List<IncentiveDto> incentiveList;
    }
}
