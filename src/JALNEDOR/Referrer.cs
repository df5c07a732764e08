/*
 * Reports an install referrer type to the server once. The value is read from a native Android
 * class through AndroidJavaClass and sent with the generateId. On success the native value is
 * removed, and a PlayerPrefs flag stops any later send.
 */
using System;

using UnityEngine;

using JALNEDOR.Json;

namespace JALNEDOR
{
    public class Referrer
    {
        private const string IsSendReferrerTypeKey = "JALNEDOR.Referrer.ReferrerManager.IsSendReferrerTypeKey";

        public Referrer()
        {
        }

        /// <summary>
        /// 送信報告フラグ
        /// </summary>
        private bool IsSendReferrerType
        {
            // The flag is stored as 1 or 0. A missing key reads as 0, meaning not sent yet.
            get { return PlayerPrefs.GetInt(IsSendReferrerTypeKey, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(IsSendReferrerTypeKey, value ? 1 : 0);
                // Save writes the flag to disk right away, so it survives even if the app is
                // closed before the next automatic save.
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// ユーザーの参照タイプを取得し、参照タイプ送信を行います
        /// </summary>
        /// <param name="generateId">端末固有の識別子</param>
        public void SendReferrerTypeUser(string generateId)
        {
            var value = GetReferrerType();

            // Returns early when there is no referrer value or the flag is already set. A failed
            // earlier request leaves the flag unset, so the next call retries.
            if (string.IsNullOrEmpty(value) || IsSendReferrerType)
            {
                return;
            }

            Action<JsonBase> tempSuccess = (json) =>
            {
                try
                {
                    RemoveReferrerType();
                }
                catch (Exception e)
                {
                    Debug.Log($"ReferrerManager.SendReferrerTypeUser.RemoveReferrerType : {e}");
                }
                finally
                {
                    Debug.Log("ReferrerManager.SendReferrerTypeUser : Success");
                    // Placed in finally, so the flag is set after every successful request, even
                    // when removing the native value fails.
                    IsSendReferrerType = true;
                }
            };

            Action tempFailure = () =>
            {
                // A failure is only logged; the flag stays unset.
                Debug.LogError("ReferrerManager.SendReferrerTypeUser : Failure");
            };

            new JsonController<JsonBase>(
                Url.Referrer("RegisterUser"),
                tempSuccess,
                tempFailure,
                "referrerType", value,
                "generateId", generateId
            );
        }

        /// <summary>
        /// 参照タイプを取得します
        /// </summary>
        /// <returns>参照タイプ</returns>
        private string GetReferrerType()
        {
            // Any exception from the Java bridge is logged and leaves this empty, which makes
            // SendReferrerTypeUser return early.
            var value = string.Empty;

            try
            {
                using (var javaObject = new AndroidJavaClass("com.obveza.referrer.ReferrerReceiver"))
                {
                    value = javaObject.CallStatic<string>("getReferrerType");
                }
            }
            catch (Exception e)
            {
                Debug.Log($"ReferrerManager.GetReferrerType : {e}");
            }

            return value;
        }

        /// <summary>
        /// 参照タイプを削除します
        /// </summary>
        private void RemoveReferrerType()
        {
            try
            {
                using (var javaObject = new AndroidJavaClass("com.obveza.referrer.ReferrerReceiver"))
                {
                    javaObject.CallStatic("removeReferrerType");
                }
            }
            catch (Exception e)
            {
                Debug.Log($"ReferrerManager.RemoveReferrerType : {e}");
            }
        }
    }
}
