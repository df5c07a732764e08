//*************************************************************
/// <summary>
/// 通信先管理クラス
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using UnityEngine;
    using System;

    /// <summary>
    /// Endpoint settings asset, loaded once from Resources under the name Url. Each API area has an
    /// Environment with its own base URL. Every static helper uses that area's base when it is
    /// non-empty, otherwise the _default base, then appends a fixed area path and the caller's
    /// action name.
    /// </summary>
    public class Url : ScriptableObject
    {
        #region Internal Class

        /// <summary>
        /// Base-URL settings for one API area, with a production address and a testing address per
        /// platform entry.
        /// </summary>
        [Serializable]
        public class Environment
        {
            [Serializable]
            public class Platform
            {
                /// <summary>
                /// When true, the testing address is returned instead of the production address.
                /// </summary>
                public bool _testMode;
                [TextArea] public string _production;
                [TextArea] public string _testing;
            }

            public Url.Environment.Platform _editor;
            public Url.Environment.Platform _android;
            public Url.Environment.Platform _ios;

            public string Url
            {
                get
                {
                    // The result comes from the _android entry: _testing when its _testMode is
                    // set, otherwise _production.
                    Url.Environment.Platform platform = this._android;

                    if (platform._testMode)
                    {
                        return platform._testing;
                    }

                    return platform._production;
                }
            }
        }


        /// <summary>
        /// Separate base addresses for purchase checks, split by store and by consumable versus
        /// subscription; they are plain strings with no test switch.
        /// </summary>
        [Serializable]
        public class Purchase4
        {
            [Serializable]
            public class Os
            {
                /// <summary>
                /// Empty means the matching property falls back to the _default base.
                /// </summary>
                public string consumable;
                public string subscription;
            }

            public Url.Purchase4.Os android;
            public Url.Purchase4.Os iOS;
        }

        #endregion





        #region 変数

        /// <summary>
        /// Fallback base used by every helper whose own area URL is empty.
        /// </summary>
        [SerializeField]
        Url.Environment _default;

        /// <summary>
        /// _account and each field below feed the one helper named after it.
        /// </summary>
        [SerializeField]
        Url.Environment _account;

        [SerializeField]
        Url.Environment _general;

        [SerializeField]
        Url.Environment _incentive;

        [SerializeField]
        Url.Environment _user;

        [SerializeField]
        Url.Environment _referrer;

        [SerializeField]
        Url.Environment _history;

        [SerializeField]
        Url.Environment _present;

        [SerializeField]
        Url.Environment _takeover;

        [SerializeField]
        Url.Environment _purchase;

        /// <summary>
        /// Read directly as strings by the four purchase properties, not through Environment.Url.
        /// </summary>
        [SerializeField]
        Url.Purchase4 _purchase4;

        [SerializeField]
        Url.Environment _twitter;

        [SerializeField]
        Url.Environment _friend;

        [SerializeField]
        Url.Environment _news;

        [SerializeField]
        Url.Environment _loginBonus;

        [SerializeField]
        Url.Environment _gacha;

        [SerializeField]
        Url.Environment _event;

        [SerializeField]
        Url.Environment _sale;

        [SerializeField]
        Url.Environment _version;

        [SerializeField]
        Url.Environment _save;

        [SerializeField]
        Url.Environment _feedBack;

        #endregion





        #region プロパティ

        ////--------------------------
        /// <summary>
        /// urlの実体(singleton)
        /// </summary>
        //--------------------------
        public static Url Instance
        {
            get
            {
                // Loaded on first access and cached in _instance; if no Resources asset named Url
                // exists, Load returns null and every helper throws on its field access.
                if (Url._instance == null)
                {
                    Url._instance = Resources.Load<Url>("Url");
                }

                return Url._instance;
            }
        }

        ////--------------------------
        /// <summary>
        /// ゲームの処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Account(string add)
        {
            // Example: with the account base empty and the default base B, Account with add Login
            // returns B/Account/Login; if B is also empty, the result is just /Account/Login.
            return (string.IsNullOrEmpty (Url.Instance._account.Url) ? Url.Instance._default.Url : Url.Instance._account.Url ) + "/Account/" + add;
        }

        ////--------------------------
        /// <summary>
        /// 汎用処理の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string General(string add)
        {
            // General.GetGeneralList passes GetGeneralList, so the request goes to the general
            // base, or the default base, plus /General/GetGeneralList.
            return (string.IsNullOrEmpty (Url.Instance._general.Url) ? Url.Instance._default.Url : Url.Instance._general.Url ) + "/General/" + add;
        }

        ////--------------------------
        /// <summary>
        /// 案件の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Incentive(string add)
        {
            // Incentive area: the _incentive base when set, else _default, then /Incentive/ and
            // the action name.
            return (string.IsNullOrEmpty (Url.Instance._incentive.Url) ? Url.Instance._default.Url : Url.Instance._incentive.Url ) + "/Incentive/" + add;
        }

        ////--------------------------
        /// <summary>
        /// ユーザー情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string User(string add)
        {
            // User area, same fallback: the _user base or _default, then /User/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._user.Url) ? Url.Instance._default.Url : Url.Instance._user.Url ) + "/User/" + add;
        }

        ////--------------------------
        /// <summary>
        /// 紹介情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Referrer(string add)
        {
            // Referrer area: the _referrer base or _default, then /Referrer/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._referrer.Url) ? Url.Instance._default.Url : Url.Instance._referrer.Url ) + "/Referrer/" + add;
        }

        ////--------------------------
        /// <summary>
        /// 履歴情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string History(string add)
        {
            // History area: an empty _history base falls back to _default before /History/ is
            // appended.
            return (string.IsNullOrEmpty (Url.Instance._history.Url) ? Url.Instance._default.Url : Url.Instance._history.Url ) + "/History/" + add;
        }

        ////--------------------------
        /// <summary>
        /// プレゼント情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Present(string add)
        {
            // Present area: the _present base or _default, then /Present/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._present.Url) ? Url.Instance._default.Url : Url.Instance._present.Url ) + "/Present/" + add;
        }

        ////--------------------------
        /// <summary>
        /// プレイ権引き継ぎの処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Takeover(string add)
        {
            // Takeover area: the _takeover base or _default, then /Takeover/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._takeover.Url) ? Url.Instance._default.Url : Url.Instance._takeover.Url ) + "/Takeover/" + add;
        }

        ////--------------------------
        /// <summary>
        /// ゲーム内課金情報の登録・更新処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Purchase(string add)
        {
            // Purchase area through the Environment settings, separate from the _purchase4 store
            // addresses below.
            return (string.IsNullOrEmpty (Url.Instance._purchase.Url) ? Url.Instance._default.Url : Url.Instance._purchase.Url ) + "/Purchase/" + add;
        }

        ////--------------------------
        /// <summary>
        /// AndroidConsumableのAPIのURL
        /// </summary>
        //--------------------------
        public static string AndroidConsumable
        {
            get
            {
                // Unlike the area helpers, this takes no action name; the URL ends in
                // /AndroidConsumable/ with its trailing slash.
                return (string.IsNullOrEmpty (Url.Instance._purchase4.android.consumable) ? Url.Instance._default.Url : Url.Instance._purchase4.android.consumable ) + "/AndroidConsumable/";
            }
        }

        ////--------------------------
        /// <summary>
        /// AndroidSubscriptionのAPIのURL
        /// </summary>
        //--------------------------
        public static string AndroidSubscription
        {
            get
            {
                // Falls back to the default base when the Android subscription string is empty.
                return (string.IsNullOrEmpty (Url.Instance._purchase4.android.subscription) ? Url.Instance._default.Url : Url.Instance._purchase4.android.subscription ) + "/AndroidSubscription/";
            }
        }

        ////--------------------------
        /// <summary>
        /// iOSConsumableのAPIのURL
        /// </summary>
        //--------------------------
        public static string iOSConsumable
        {
            get
            {
                // The iOS consumable address, or the default base, plus /iOSConsumable/.
                return (string.IsNullOrEmpty (Url.Instance._purchase4.iOS.consumable) ? Url.Instance._default.Url : Url.Instance._purchase4.iOS.consumable ) + "/iOSConsumable/";
            }
        }

        ////--------------------------
        /// <summary>
        /// iOSSubscriptionのAPIのURL
        /// </summary>
        //--------------------------
        public static string iOSSubscription
        {
            get
            {
                // The iOS subscription address, or the default base, plus /iOSSubscription/.
                return (string.IsNullOrEmpty (Url.Instance._purchase4.iOS.subscription) ? Url.Instance._default.Url : Url.Instance._purchase4.iOS.subscription ) + "/iOSSubscription/";
            }
        }

        ////--------------------------
        /// <summary>
        /// ツイッターの処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Twitter(string add)
        {
            // The path segment is the fixed /TwitterAndroid/ for every caller.
            string os = "/TwitterAndroid/";

            return (string.IsNullOrEmpty (Url.Instance._twitter.Url) ? Url.Instance._default.Url : Url.Instance._twitter.Url ) + os + add;
        }

        ////--------------------------
        /// <summary>
        /// フレンド情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Friend(string add)
        {
            // Friend area: the _friend base or _default, then /Friend/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._friend.Url) ? Url.Instance._default.Url : Url.Instance._friend.Url ) + "/Friend/" + add;
        }

        ////--------------------------
        /// <summary>
        /// ニュース情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string News(string add)
        {
            // News area: the _news base or _default, then /News/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._news.Url) ? Url.Instance._default.Url : Url.Instance._news.Url ) + "/News/" + add;
        }

        ////--------------------------
        /// <summary>
        /// ログインボーナス情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string LoginBonus(string add)
        {
            // LoginBonus area: the _loginBonus base or _default, then /LoginBonus/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._loginBonus.Url) ? Url.Instance._default.Url : Url.Instance._loginBonus.Url ) + "/LoginBonus/" + add;
        }

        ////--------------------------
        /// <summary>
        /// ガチャ情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Gacha(string add)
        {
            // Gacha area: the _gacha base or _default, then /Gacha/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._gacha.Url) ? Url.Instance._default.Url : Url.Instance._gacha.Url ) + "/Gacha/" + add;
        }

        ////--------------------------
        /// <summary>
        /// イベント情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Event(string add)
        {
            // Event area: the _event base or _default, then /Event/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._event.Url) ? Url.Instance._default.Url : Url.Instance._event.Url ) + "/Event/" + add;
        }

        ////--------------------------
        /// <summary>
        /// セール情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Sale(string add)
        {
            // Sale area: the _sale base or _default, then /Sale/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._sale.Url) ? Url.Instance._default.Url : Url.Instance._sale.Url ) + "/Sale/" + add;
        }

        ////--------------------------
        /// <summary>
        /// バージョン情報の処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Version(string add)
        {
            // Version area: the _version base or _default, then /Version/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._version.Url) ? Url.Instance._default.Url : Url.Instance._version.Url ) + "/Version/" + add;
        }

        ////--------------------------
        /// <summary>
        /// ユーザーデータ保存処理のURLの取得
        /// </summary>
        //--------------------------
        public static string Save(string add)
        {
            // Save area: the _save base or _default, then /Save/ plus add.
            return (string.IsNullOrEmpty (Url.Instance._save.Url) ? Url.Instance._default.Url : Url.Instance._save.Url ) + "/Save/" + add;
        }

        ////--------------------------
        /// <summary>
        /// フィードバックのURLの取得
        /// </summary>
        //--------------------------
        public static string FeedBack(string add)
        {
            // FeedBackManager.Send passes Send here, giving the feedback base, or the default
            // base, plus /FeedBack/Send.
            return (string.IsNullOrEmpty (Url.Instance._feedBack.Url) ? Url.Instance._default.Url : Url.Instance._feedBack.Url ) + "/FeedBack/" + add;
        }

        #endregion



        //--------------------------
        //--------------------------

        private static Url _instance = null;
    }
}
