/*
 * Wraps the three present endpoints in calls that send a request with the generateId through
 * JsonController and pass the reply to the caller's callbacks. List replies deserialize into
 * PresentJson, whose PresentDto entries keep their start and end as strings and parse them into
 * DateTime only when read.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class Present
    {
        public Present()
        {
        }

        #region プレゼントリスト

        public void LoadPresentList(string generateId, Action<PresentJson> success = null, Action failure = null)
        {
            // The arguments after the callbacks alternate name and value, so each request here
            // carries the pair "generateId" and its value.
            new JsonController<PresentJson>(Url.Present("LoadPresentList"), success, failure,
                "generateId", generateId
            );
        }

        public void LoadPresentHistoryList(string generateId, Action<PresentJson> success = null,
            Action failure = null)
        {
            new JsonController<PresentJson>(Url.Present("LoadPresentHistoryList"), success, failure,
                "generateId", generateId
            );
        }

        public void GetPresent(string generateId, int presentId, Action<JsonBase> success = null, Action failure = null)
        {
            // A single id is wrapped in a one-element array, so both overloads send the same
            // array-shaped "presentId" parameter.
            GetPresent(generateId, new[] { presentId }, success, failure);
        }

        public void GetPresent(string generateId, int[] presentId, Action<JsonBase> success = null,
            Action failure = null)
        {
            new JsonController<JsonBase>(Url.Present("GetPresent"), success, failure,
                "generateId", generateId,
                "presentId", presentId
            );
        }

        #endregion
    }

    [Serializable]
    public class PresentJson : JsonBase
    {
        public List<PresentDto> presentList;
    }

    [Serializable]
    public class PresentDto
    {
        public int id;
        public int itemId;
        public int count;
        public string title;
        public string description;
        public string start;
        public string end;

        #region プライベート変数

        private DateTime _start;
        private DateTime _end;

        #endregion

        #region プロティパイ

        public DateTime Start
        {
            get
            {
                // default(DateTime) marks "not parsed yet", so the first read parses start and
                // later reads return the cached value. A null start makes DateTime.Parse throw. A
                // string that parses to DateTime.MinValue is parsed again on every read.
                if (_start == default)
                {
                    _start = DateTime.Parse(start);
                }

                return _start;
            }
        }

        public DateTime End
        {
            get
            {
                if (_end == default)
                {
                    _end = DateTime.Parse(end);
                }

                return _end;
            }
        }

        #endregion
    }
}
