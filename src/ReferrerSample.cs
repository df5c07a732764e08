/*
 * Shows when to send the referrer. With no stored generateId, it registers first and sends from
 * the registration callback using the new id. Otherwise it logs in and sends at once with the
 * stored id.
 */
using UnityEngine;

using JALNEDOR;

/// <summary>
/// ReferrerManagerの使い方】
/// MdotObvezaのゲーム起動後(広告起動確認済み)の処理に下記ソース追加してください
/// </summary> 
public class ReferrerSample : MonoBehaviour
{
    void Start()
    {
        User user = new User();

        string generateId = user.GenerateId;

        if (string.IsNullOrEmpty(generateId))
        {
            user.Register(
                (json) =>
                {
                    generateId = json.user.generateId;

                    var referrer = new Referrer();
                    referrer.SendReferrerTypeUser(generateId);
                }
            );
        }
        else
        {
            // The referrer send does not wait for Login to finish. It only needs the stored
            // generateId.
            user.Login();

            //参照タイプ送信
            var referrer = new Referrer();
            referrer.SendReferrerTypeUser(generateId);
        }
    }
}
