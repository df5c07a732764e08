//*************************************************************
/// <summary>
/// 汎用情報のデータクラス
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using System;
    
    /// <summary>
    /// One entry of GeneralJson.generalList, filled by JsonUtility, which matches public fields to
    /// JSON keys by name; start and end stay plain strings and are not parsed into dates here.
    /// </summary>
    [Serializable]
    public class GeneralDto
    {

        public int id;
        public bool active;
        public int int1;
        public int int2;
        public int int3;
        public int int4;
        public int int5;
        public string string1;
        public string string2;
        public string string3;
        public string string4;
        public string string5;
        public string common;
        public string start;
        public string end;
    }
}
