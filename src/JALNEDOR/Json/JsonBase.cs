/*
 * Base type for every server reply: the status fields eof and error, the server time text, and a
 * process-wide clock. The clock estimates server time by adding the device time that has passed
 * since the last sync.
 */
#region Namespace

using System;

namespace JALNEDOR.Json
{
    #endregion



    //*************************************************************
    /// <summary>
    /// サーバとものとの通信に使用するJsonシリアライズクラスの基本となるクラス
    /// </summary>
    //*************************************************************
    [Serializable]
    public class JsonBase
    {
        #region 変数

        /// <summary>
        /// JsonUtility leaves this false when the key is missing, and JsonController treats a false
        /// eof as a failure.
        /// </summary>
        public Boolean eof;

        public String error;
        public String serverDateTime;

        private DateTime serverDatetime;

        #endregion





        #region プロパティ

        ////--------------------------
        /// <summary>
        /// サーバ時刻
        /// </summary>
        //--------------------------
        public DateTime ServerDatetime
        {
            get
            {
                if (this.serverDatetime == default(DateTime))
                {
                    // Parsed once on first read and cached; DateTime.Parse throws if
                    // serverDateTime is null or is not a date.
                    this.serverDatetime = DateTime.Parse(this.serverDateTime);
                }


                return this.serverDatetime;
            }
        }

        ////--------------------------
        /// <summary>
        /// 現在の時刻
        /// </summary>
        //--------------------------
        public static DateTime CurrentDatetime
        {
            get
            {
                // Example: synced to server time 12:05:00 when the device read 12:00:00; at device
                // time 12:00:30 this returns 12:05:30.
                return(JsonBase.currentDatetime + (DateTime.Now - JsonBase.deviceDatetime));
            }

            set
            {
                JsonBase.currentDatetime = value;
                JsonBase.deviceDatetime  = DateTime.Now;
            }
        }

        #endregion



        //--------------------------
        //--------------------------

        private static DateTime currentDatetime = DateTime.Now;
        private static DateTime deviceDatetime  = DateTime.Now;
    }
}
