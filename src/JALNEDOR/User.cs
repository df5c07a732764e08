using System;

using UnityEngine;

using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>
    /// The device's user on the server. GenerateId is empty until Register has been answered; the
    /// server makes the id, and it is kept in PlayerPrefs from then on.
    /// </summary>
    public class User
    {
        private const string GenerateIdKey = "JALNEDOR.User.GenerateId";

        public User()
        {
        }

        /// <summary>
        /// 端末固有の識別子
        /// </summary>
        public string GenerateId
        {
            get { return PlayerPrefs.GetString(GenerateIdKey, string.Empty); }
            set
            {
                // null forgets the id, so the next start registers anew and gets a new one.
                if (value == null)
                {
                    PlayerPrefs.DeleteKey(GenerateIdKey);
                }
                else
                {
                    PlayerPrefs.SetString(GenerateIdKey, value);
                }
                PlayerPrefs.Save();
            }
        }

        public void Register(Action<UserJson> success)
        {
            new JsonController<UserJson>(
                Url.User("Register"),
                (json) => Success(json, success),
                null,
                "generateId", string.IsNullOrEmpty(GenerateId) ? null : GenerateId,
                "language", Application.systemLanguage.ToString(),
                "appVer", Application.version,
                "model", SystemInfo.deviceModel
            );
        }

        public void Login(Action<UserJson> success = null)
        {
            new JsonController<UserJson>(
                Url.User("Login"),
                (json) => Success(json, success),
                null,
                "generateId", GenerateId,
                "language", Application.systemLanguage.ToString(),
                "appVer", Application.version,
                "model", SystemInfo.deviceModel
            );
        }

        /// <summary>
        /// Keeps the ids the server gave this user.
        /// </summary>
        private void Success(UserJson json, Action<UserJson> success)
        {
            GenerateId = json.user.generateId;
            SaveData.PublicId = json.user.publicId;
            SaveData.FriendId = json.user.friendId;

            if (success != null)
            {
                success(json);
            }
        }
    }
}
