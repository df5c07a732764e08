/*
 * Client for a server record of saved data, identified by a uid and name kept in PlayerPrefs. Each
 * method posts one request through JsonController to a Takeover endpoint and handles the reply in
 * a callback. The constructor checks the stored uid against the server at once, and the mismatch
 * handler passed to it is reused by later load and update calls whenever a reply says the uid is
 * unknown. Successful insert, transfer and name changes write the returned uid or name back, so
 * later requests send the new values.
 */
using System;
using UnityEngine;
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class Takeover
    {
        /// <summary>
        /// Set once in the constructor and read by MismatchUid for every later reply, so it stays
        /// in effect for the whole life of the object.
        /// </summary>
        private Action<TakeoverJson> _mismatchUid;
        private const string UidKey = "JALNEDOR.Takeover.Uid";
        private const string NameKey = "JALNEDOR.Takeover.Name";

        public Takeover(Action noUid, Action<TakeoverJson> matchUid, Action<TakeoverJson> mismatchUid, Action failure = null)
        {
            _mismatchUid = mismatchUid;

            // Uidが無かったら処理終了
            if (string.IsNullOrEmpty(Uid))
            {
                if (noUid != null) { noUid(); }
                return;
            }

            // サーバーのデータをロードしてUidの存在を確認
            Action<TakeoverJson> success = (json) => {
                // An unknown uid has already been passed to mismatchUid, so the stored uid and
                // name are left as they were.
                if (MismatchUid(json) == true) { return; }

                // The server's uid and name overwrite the local ones before matchUid runs, so the
                // handler already sees them saved.
                Uid = json.takeover.uid;
                Name = json.takeover.name;

                // Uidを確認してデータの同一性を確認
                if (matchUid != null) { matchUid(json); }
            };

            // Constructing the controller starts the request. The instance is not kept, so results
            // arrive only through success or failure.
            new JsonController<TakeoverJson>(
                Url.Takeover("LoadFromUid"),
                success,
                failure,
                "uid", Uid);
        }

        public string Uid
        {
            get
            {
                // The null default makes a missing key read as null, which the IsNullOrEmpty
                // checks treat like an empty string.
                return PlayerPrefs.GetString(UidKey, null);
            }
            set
            {
                // Assigning null or empty removes the key rather than storing an empty string.
                // Only the non-empty branch calls Save.
                if (string.IsNullOrEmpty(value) == true)
                {
                    PlayerPrefs.DeleteKey(UidKey);
                }
                else
                {
                    PlayerPrefs.SetString(UidKey, value);
                    PlayerPrefs.Save();
                }
            }
        }
        /// <summary>
        /// Stored the same way as Uid, under its own key.
        /// </summary>
        public string Name
        {
            get
            {
                return PlayerPrefs.GetString(NameKey, null);
            }
            set
            {
                if (string.IsNullOrEmpty(value) == true)
                {
                    PlayerPrefs.DeleteKey(NameKey);
                }
                else
                {
                    PlayerPrefs.SetString(NameKey, value);
                    PlayerPrefs.Save();
                }
            }
        }

        private bool MismatchUid(TakeoverJson json)
        {
            // Returns true only when the reply is non-null, isUid is false and a mismatch handler
            // exists. With no handler, an unknown uid passes through as a match. An exception from
            // the handler is swallowed and reported as false, so the caller's success path then
            // runs as well.
            try
            {
                if (json == null) { return false; }
                if (json.isUid == true) { return false; }

                if (_mismatchUid != null)
                {
                    Debug.Log("サーバーにUidが存在しませんでした");
                    _mismatchUid(json);
                    return true;
                }
            }
            catch { }
            return false;
        }

        public JsonController<TakeoverJson> InsertData(string generateId, string name, string password, string data, Action<TakeoverJson> success = null, Action failure = null, Action<TakeoverJson> exists = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                // A true exists means the name is already taken. Both exists and failure then run,
                // each shielded from the other's exceptions, and the stored uid and name are left
                // unchanged.
                if (json.exists == true)
                {
                    Debug.LogError("InsertData : 同じ名前のデータが既に存在します");
                    try { if (exists != null) { exists(json); } }
                    catch { }
                    try { if (failure != null) { failure(); } }
                    catch { }
                }
                else
                {
                    // A new record's uid and name become the local identity, so later load and
                    // update calls target it.
                    Uid = json.takeover.uid;
                    Name = json.takeover.name;
                    if (success != null) { success(json); }
                }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("InsertData"),
                callback,
                failure,
                "generateId", generateId,
                "name", name,
                "password", password,
                "data", data);
        }

        /// <summary>
        /// Fetches the record for the stored uid. An unknown uid goes to the constructor's mismatch
        /// handler instead of success.
        /// </summary>
        public JsonController<TakeoverJson> LoadData(Action<TakeoverJson> success = null, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                if (MismatchUid(json) == true) { return; }
                if (success != null) { success(json); }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("LoadFromUid"),
                callback,
                failure,
                "uid", Uid);
        }

        /// <summary>
        /// Looks a record up by name and password. Unlike the other calls, it adopts the returned
        /// uid and name with no mismatch check, so this device switches to that record.
        /// </summary>
        public JsonController<TakeoverJson> TransferData(string generateId, string name, string password, Action<TakeoverJson> success = null, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                Uid = json.takeover.uid;
                Name = json.takeover.name;
                if (success != null) { success(json); }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("LoadFromNameAndPassword"),
                callback,
                failure,
                "generateId", generateId,
                "name", name,
                "password", password);
        }

        public JsonController<TakeoverJson> CheckName(string name, Action<bool> success, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                if (success != null)
                {
                    // A null reply counts as false. CheckName reports exists here, while
                    // CheckPassword below reports isPassword for the stored uid.
                    bool judge = json == null ? false : json.exists;
                    success(judge);
                }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("CheckName"),
                callback,
                failure,
                "name", name);
        }

        public JsonController<TakeoverJson> CheckPassword(string password, Action<bool> success, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                if (success != null)
                {
                    bool judge = json == null ? false : json.isPassword;
                    success(judge);
                }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("CheckPassword"),
                callback,
                failure,
                "uid", Uid,
                "password", password);
        }

        /// <summary>
        /// Sends the stored uid and name along with the data. Names are changed through UpdateName,
        /// which saves the returned name locally.
        /// </summary>
        public JsonController<TakeoverJson> UpdateData(string data, Action<TakeoverJson> success = null, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                if (MismatchUid(json) == true) { return; }
                if (success != null) { success(json); }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("UpdateData"),
                callback,
                failure,
                "uid", Uid,
                "name", Name,
                "data", data);
        }

        public JsonController<TakeoverJson> UpdateName(string password, string newName, Action<TakeoverJson> success = null, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                if (MismatchUid(json) == true) { return; }
                // The name is updated locally only after the uid check passes, so later UpdateData
                // and UpdatePassword calls send the new name.
                Name = json.takeover.name;
                if (success != null) { success(json); }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("UpdateName"),
                callback,
                failure,
                "uid", Uid,
                "name", Name,
                "password", password,
                "newName", newName);
        }

        public JsonController<TakeoverJson> UpdatePassword(string password, string newPassword, Action<TakeoverJson> success = null, Action failure = null)
        {
            Action<TakeoverJson> callback = (json) =>
            {
                if (MismatchUid(json) == true) { return; }
                if (success != null) { success(json); }
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("UpdatePassword"),
                callback,
                failure,
                "uid", Uid,
                "Name", Name,
                "password", password,
                "newPassword", newPassword);
        }
    }

    /// <summary>
    /// Reply shape shared by every endpoint here. This class reads exists for insert and name
    /// checks, isUid through MismatchUid, and isPassword for password checks.
    /// </summary>
    [System.Serializable]
    public class TakeoverJson : JsonBase
    {
        public TakeoverDto takeover;
        public bool exists;
        public bool isUid;
        public bool isPassword;
    }

    /// <summary>
    /// Server record nested in each reply. Of its fields, this class reads only uid and name.
    /// </summary>
    [System.Serializable]
    public class TakeoverDto
    {
        public int id;
        public string uid;
        public int user_id;
        public string db_name;
        public string name;
        public string password;
        public string data;
        public string updateDate;
        public string updateDateTime;
        public string insertDate;
        public string insertDateTime;
    }
}
