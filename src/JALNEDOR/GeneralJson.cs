/*
 * Reply shape for the general list: the JsonBase status fields plus a list of GeneralDto entries.
 */
namespace JALNEDOR
{
    using System;
    using System.Collections.Generic;
    using Json;

    /// <summary>
    /// 汎用データのjsonクラス
    /// </summary>
    [Serializable]
    public class GeneralJson : JsonBase
    {
        public List<GeneralDto> generalList;
    }
}
