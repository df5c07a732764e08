/*
 * Holds one server product entry whose time window arrives as strings. Four properties parse those
 * strings on demand into a TimeSpan or DateTime and cache the result. ProductJson carries an array
 * of these entries, and ProductLoaderBase reads their productId values.
 */
using System;

namespace JALNEDOR.Purchase4
{
    [Serializable]
    public class ProductDto
    {
        public int id;
        public string productId;
        public int volume;
        public int price;
        public int weekday; //平日フェア
        public string startTime; //開始時間
        public string endTime; //終了時間
        public string startDateTime; //日付開始
        public string endDateTime; //日付終了

        #region プライベート変数

        /// <summary>
        /// These readonly defaults serve two roles: the value returned when a string is empty, and
        /// the marker for a cache that has not been filled yet.
        /// </summary>
        private readonly TimeSpan _timeSpan = default;
        private readonly DateTime _dateTime = default;

        private TimeSpan _startTime = default;
        private TimeSpan _endTime = default;
        private DateTime _startDateTime = default;
        private DateTime _endDateTime = default;

        #endregion

        #region プロティパイ

        /// <summary>
        /// 開始時間
        /// </summary>
        public TimeSpan StartTime
        {
            get
            {
                // A null or empty string yields TimeSpan.Zero rather than an exception. For
                // example, startTime "10:30" parses to 10 hours 30 minutes on the first read.
                if (string.IsNullOrEmpty(startTime))
                {
                    return _timeSpan;
                }

                // A string that parses to zero, such as "00:00", matches the marker, so it is
                // parsed again on each read.
                if (_startTime == _timeSpan)
                {
                    _startTime = TimeSpan.Parse(startTime);
                }

                return _startTime;
            }
        }

        /// <summary>
        /// 終了時間
        /// </summary>
        public TimeSpan EndTime
        {
            get
            {
                if (string.IsNullOrEmpty(endTime))
                {
                    return _timeSpan;
                }

                if (_endTime == _timeSpan)
                {
                    _endTime = TimeSpan.Parse(endTime);
                }

                return _endTime;
            }
        }

        /// <summary>
        /// 開始お日
        /// </summary>
        public DateTime StartDateTime
        {
            get
            {
                if (string.IsNullOrEmpty(startDateTime))
                {
                    return _dateTime;
                }

                // DateTime.Parse uses the current culture. An empty startDateTime returns
                // DateTime.MinValue, which callers can treat as "no start date".
                if (_startDateTime == _dateTime)
                {
                    _startDateTime = DateTime.Parse(startDateTime);
                }

                return _startDateTime;
            }
        }

        /// <summary>
        /// 終了日
        /// </summary>
        public DateTime EndDateTime
        {
            get
            {
                if (string.IsNullOrEmpty(endDateTime))
                {
                    return _dateTime;
                }

                if (_endDateTime == _dateTime)
                {
                    _endDateTime = DateTime.Parse(endDateTime);
                }

                return _endDateTime;
            }
        }

        #endregion
    }

    [Serializable]
    public class ProductJson : JALNEDOR.Json.JsonBase
    {
        public ProductDto[] productList;
    }
}
