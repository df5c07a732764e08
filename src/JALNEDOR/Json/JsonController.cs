//*************************************************************
/// <summary>
/// サーバとのjsonによるやり取りのスレッド
/// Result : 返って来るjsonのオブジェクトの型(Json.JsonBaseを継承している事)
/// </summary>
//*************************************************************
namespace JALNEDOR.Json
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// Sends one request per instance. Each constructor stores one callback pair and calls
    /// Initialise, which starts ConnectThread on a shared hidden GameObject. ConnectThread polls
    /// the WWW every frame until it finishes or the time limit passes. OnWWWIsDone or OnTimeOut
    /// then sets CurrentStatus and calls at most one callback, and callers read IsComplete,
    /// CurrentStatus and Log afterwards.
    /// </summary>
    public class JsonController<Result> where Result : JsonBase
    {
        /// <summary> 通信規制時間(30秒) </summary>
        public const float DefaultTimeLimit = 30.0f;

        /// <summary> 成功時の戻り値 </summary>
        private Action<Result> _successResult = null;

        /// <summary> 成功時の戻り値(WWW) </summary>
        private Action<WWW, Result> _successWwwResult = null;

        /// <summary> 失敗時の戻り値 </summary>
        private Action _failure = null;

        /// <summary> 失敗時の戻り値(WWW) </summary>
        private Action<WWW> _failureWww = null;





        ////--------------------------
        /// <summary>
        /// サーバとのjsonによるやり取りを開始する
        /// 制限時間30秒でのタイムアウト処理
        /// </summary>
        /// <param name="url"> 接続先のurl </param>
        /// <param name="success"> 成功した場合に呼ばれ、返却された値を保持しているクラス </param>
        /// <param name="failure"> 失敗した時に呼ばれる </param>
        /// <param name="parameter"> POST送信するKeyとValueのパラメータ(詳細はDictionaryToPostForm関数参照) </param>
        //--------------------------
        public JsonController( string url, Action<Result> success, Action failure, params object[] parameter )
        {
            // Only the plain callbacks are set and the WWW-taking pair stays null; the result
            // handlers try the plain callback first, then the WWW one.
            this._successResult = success;
            this._failure       = failure;

            this.Initialise( url, JsonController<Result>.DefaultTimeLimit, parameter );
        }

        ////--------------------------
        /// <summary>
        /// サーバとのjsonによるやり取りを開始する
        /// </summary>
        /// <param name="url"> 接続先のurl </param>
        /// <param name="timeLimit"> 通信の規制時間 </param>
        /// <param name="success"> 成功した場合に呼ばれ、返却された値を保持しているクラス </param>
        /// <param name="failure"> 失敗した時に呼ばれる </param>
        /// <param name="parameter"> POST送信するKeyとValueのパラメータ(詳細はDictionaryToPostForm関数参照) </param>
        //--------------------------
        public JsonController( string url, float? timeLimit, Action<Result> success, Action failure, params object[] parameter )
        {
            // A null timeLimit means no timeout: ConnectThread then waits for the WWW for as long
            // as it takes.
            this._successResult = success;
            this._failure       = failure;

            this.Initialise( url, timeLimit, parameter );
        }


        ////--------------------------
        /// <summary>
        /// サーバとのjsonによるやり取りを開始する
        /// 制限時間30秒でのタイムアウト処理
        /// </summary>
        /// <param name="url"> 接続先のurl </param>
        /// <param name="success"> 成功した場合に呼ばれ、返却された値を保持しているクラス(直接WWWも保持) </param>
        /// <param name="failure"> 失敗した時に呼ばれる(直接WWWも保持) </param>
        /// <param name="parameter"> POST送信するKeyとValueのパラメータ(詳細はDictionaryToPostForm関数参照) </param>
        //--------------------------
        public JsonController( string url, Action<WWW, Result> success, Action<WWW> failure, params object[] parameter )
        {
            // Only the WWW-taking pair is set here, so both failure and success hand over the raw
            // WWW, with the parsed result on success.
            this._successWwwResult = success;
            this._failureWww       = failure;

            this.Initialise( url, JsonController<Result>.DefaultTimeLimit, parameter );
        }

        ////--------------------------
        /// <summary>
        /// サーバとのjsonによるやり取りを開始する
        /// </summary>
        /// <param name="url"> 接続先のurl </param>
        /// <param name="timeLimit"> 通信の規制時間 </param>
        /// <param name="success"> 成功した場合に呼ばれ、返却された値を保持しているクラス(直接WWWも保持) </param>
        /// <param name="failure"> 失敗した時に呼ばれる(直接WWWも保持) </param>
        /// <param name="parameter"> POST送信するKeyとValueのパラメータ(詳細はDictionaryToPostForm関数参照) </param>
        //--------------------------
        public JsonController( string url, float? timeLimit, Action<WWW, Result> success, Action<WWW> failure, params object[] parameter )
        {
            // Same as above with a caller-chosen limit in seconds, measured against wall-clock
            // time.
            this._successWwwResult = success;
            this._failureWww       = failure;

            this.Initialise( url, timeLimit, parameter );
        }





        ////--------------------------
        /// <summary>
        /// 通信が終了したかどうか
        /// </summary>
        //--------------------------
        public bool IsComplete{ get; private set; }

        ////--------------------------
        /// <summary>
        /// 通信の現在の状態
        /// </summary>
        //--------------------------
        public JsonConnectionStatus CurrentStatus{ get; private set; }

        ////--------------------------
        /// <summary>
        /// ログメッセージ
        /// </summary>
        //--------------------------
        public string Log{ get; private set; }





        ////--------------------------
        /// <summary>
        /// サーバとのjsonによるやり取りを開始する
        /// </summary>
        /// <param name="url"> 接続先のurl </param>
        /// <param name="timeLimit"> 通信の規制時間 </param>
        /// <param name="parameter"> POST送信するKeyとValueのパラメータ(詳細はDictionaryToPostForm関数参照) </param>
        //--------------------------
        private void Initialise( string url, float? timeLimit, params object[] parameter )
        {
            // With an empty url nothing is sent, no callback runs, and IsComplete stays false.
            if( string.IsNullOrEmpty( url ) )
            {
                Debug.LogError( "urlが設定されていません。" );

                return;
            }

            // Log is filled only when OnWWWIsDone finishes; OnTimeOut writes to the Unity console
            // but leaves Log empty.
            this.Log = string.Empty;

            // StartCoroutine runs ConnectThread up to its first yield straight away, so the WWW is
            // created before the constructor returns.
            this.StartCoroutine( this.ConnectThread( url, timeLimit, parameter ) );
        }

        ////--------------------------
        /// <summary>
        /// サーバとのjsonによるやり取りの処理部分
        /// </summary>
        /// <param name="url"> 接続先のurl </param>
        /// <param name="timeLimit"> 接続規制時間 </param>
        /// <param name="parameter"> POST送信するKeyとValueのパラメータ(詳細はDictionaryToPostForm関数参照) </param>
        //--------------------------
        private IEnumerator ConnectThread( string url, float? timeLimit, params object[] parameter )
        {
            WWWForm postData = null;

            Dictionary<string, string> postLog = null;

            // Without parameters, or when the pairs are rejected, postData stays null and the
            // request is a GET; otherwise it is a POST of the form.
            if( parameter != null && parameter.Length > 0 )
            {
                this.DictionaryToWWWForm( out postData, out postLog, parameter );
            }
            else
            {
                postData = null;
            }

            WWW www = null;

            // The one-argument WWW constructor issues a GET; passing the form turns the request
            // into a POST.
            if( postData == null )
            {
                www = new WWW( url );
            }
            else
            {
                www = new WWW( url, postData );
            }



            //通信開始
            this.CurrentStatus = JsonConnectionStatus.Connecting;

            //規制時間の計算用
            DateTime startTime = DateTime.Now;

            // The finally block sets IsComplete on every exit, including when a callback throws
            // inside OnWWWIsDone.
            try
            {
                while( true )
                {
                    //接続完了
                    if( www.isDone )
                    {
                        // isDone is checked before the timeout, so a reply that finishes in the
                        // same frame as the deadline still counts as done.
                        this.OnWWWIsDone( www, postLog ); break;
                    }

                    //タイムアウト処理
                    if( timeLimit != null )
                    {
                        // Measures wall-clock seconds since the request was created: with the
                        // default of 30, the first frame at or past 30 seconds ends the request as
                        // a timeout.
                        if( timeLimit <= ( DateTime.Now - startTime ).TotalSeconds )
                        {
                            this.OnTimeOut( www, postLog ); break;
                        }
                    }

                    yield return null;
                }
            }
            finally
            {
                //通信の終了
                this.IsComplete = true;
            }
        }

        ////--------------------------
        /// <summary>
        /// WWWの通信終了時の処理
        /// </summary>
        /// <param name="www"> 通信情報を保持している変数 </param>
        //--------------------------
        private void OnWWWIsDone( WWW www, Dictionary<string, string> post )
        {
            // err only chooses between Debug.LogError and Debug.Log in the finally block.
            Boolean err = false;

            try
            {
                // IsJson also fails on a transport error, so both a WWW error and a body not
                // wrapped in braces end here with JsonLack.
                if( !this.IsJson( www ) )
                {
                    //通信情報がnullやjsonじゃなかった場合は失敗
                    err = true;

                    this.CurrentStatus = JsonConnectionStatus.JsonLack;

                    if( this._failure != null )
                    {
                        this._failure();
                    }
                    else if( this._failureWww != null )
                    {
                        this._failureWww( www );
                    }

                    return;
                }

                if( !string.IsNullOrEmpty( www.error ) )
                {
                    //サーバーエラーが出ていた場合は失敗
                    err = true;

                    this.CurrentStatus = JsonConnectionStatus.WWWError;

                    if( this._failure != null )
                    {
                        this._failure();
                    }
                    else if( this._failureWww != null )
                    {
                        this._failureWww( www );
                    }

                    return;
                }




                //json通信結果判定用の変数およびサーバからのデータ取得
                Result jsonObject = this.GetJsonObject( www.text );

                // Null means JsonUtility threw or the result was not a Result; either way the
                // status ends as Failure.
                if( jsonObject == null )
                {
                    //JsonBaseを継承しているResultクラスへのデシリアライズが出来なかったら失敗
                    err = true;

                    this.CurrentStatus = JsonConnectionStatus.Failure;

                    if( this._failure != null )
                    {
                        this._failure();
                    }
                    else if( this._failureWww != null )
                    {
                        this._failureWww( www );
                    }

                    return;
                }


                // A reply must carry eof true and an empty error; a well-formed JSON object with
                // no eof key fails here.
                if( !string.IsNullOrEmpty( jsonObject.error ) || jsonObject.eof == false )
                {
                    //json通信結果判定が存在しなかったりサーバーエラーが出ていたりしていた場合は失敗
                    err = true;

                    this.CurrentStatus = JsonConnectionStatus.Failure;

                    if( this._failure != null )
                    {
                        this._failure();
                    }
                    else if( this._failureWww != null )
                    {
                        this._failureWww( www );
                    }

                    return;
                }


                //全て通ったので成功
                this.CurrentStatus = JsonConnectionStatus.Success;

                //サーバ時刻の取得
                JsonBase.CurrentDatetime = jsonObject.ServerDatetime;

                // The shared clock is synced before the callback, so success code already sees the
                // new server time; if ServerDatetime throws, no callback runs and the exception
                // leaves after logging.
                if( this._successResult != null )
                {
                    this._successResult( jsonObject );
                }
                else if( this._successWwwResult != null )
                {
                    this._successWwwResult( www, jsonObject );
                }
            }
            finally
            {
                //ログ設定
                this.Log = "JsonController : " + this.CurrentStatus + "\n" + this.ToLog( www, post );

                // Log holds the status, the URL, the posted pairs, and the reply text or the
                // error.
                if( err )
                {
                    Debug.LogError( this.Log );
                }
                else
                {
                    Debug.Log( this.Log );
                }
            }
        }

        ////--------------------------
        /// <summary>
        /// サーバとの接続がタイムアウトになった場合の処理
        /// </summary>
        /// <param name="www"> 通信情報を保持している変数 </param>
        //--------------------------
        private void OnTimeOut( WWW www, Dictionary<string, string> post )
        {
            //ログ設定
            this.CurrentStatus = JsonConnectionStatus.TimeOut;

            Debug.Log( "JsonController : TimeOut\n" + this.ToLog( www, post ) );

            if( this._failure != null )
            {
                this._failure();
            }
            else if( this._failureWww != null )
            {
                this._failureWww( www );
            }
        }

        ////--------------------------
        /// <summary>
        /// StartCoroutineをラッパー
        /// </summary>
        //--------------------------
        private void StartCoroutine( IEnumerator routine )
        {
            // monoBehaviour is static inside a generic class, so each Result type gets its own
            // host; the first request for a type creates a GameObject named Json Thread.
            if( JsonController<Result>.monoBehaviour == null )
            {
                GameObject obj = new GameObject( "Json Thread" );

                // The host is kept across scene loads, so a scene change does not stop running
                // requests.
                GameObject.DontDestroyOnLoad( obj );

                JsonController<Result>.monoBehaviour = obj.AddComponent<JsonThread>();
            }

            // Every coroutine for this Result type runs on that one host, so requests overlap
            // rather than queue.
            JsonController<Result>.monoBehaviour.StartCoroutine( routine );
        }

        ////--------------------------
        /// <summary>
        /// 引数の情報をPostに使用するWWWFormに変換する
        /// </summary>
        /// <param name="parameter"> DictioonaryのKeyとValue </param>
        //--------------------------
        private bool DictionaryToWWWForm( out WWWForm form, out Dictionary<string, string> post, params object[] parameter )
        {
            // Both outputs start null, so every early return leaves no form and no log entries.
            form = null;

            post = null;

            //要素が設定されていない場合は、null
            if( parameter == null || parameter.Length <= 0 )
            {
                Debug.LogError( "formが設定されていません。" );

                return false;
            }

            // Arguments alternate key, value; an odd count is rejected, and the request then goes
            // out as a GET with no body.
            if( parameter.Length % 2 == 0 )
            {
                form = new WWWForm();

                post = new Dictionary<string, string>();

                for( int i = 0; i < parameter.Length - 1; i += 2 )
                {
                    // A pair whose value is null is left out of both the form and the log.
                    if( parameter[i + 1] != null )
                    {
                        Array array = parameter[i + 1] as Array;

                        if( array == null )
                        {
                            if( parameter[i + 1] == null )
                            {
                                form.AddField( parameter[i].ToString(), ( string )null );

                                post.Add( parameter[i].ToString(), ( string )null );
                            }
                            else
                            {
                                // Scalar values are sent through ToString: the int 0 becomes 0 and
                                // the bool true becomes True.
                                form.AddField( parameter[i].ToString(), parameter[i + 1].ToString() );

                                // Dictionary.Add throws on a repeated key, so each key may appear
                                // only once per request.
                                post.Add( parameter[i].ToString(), parameter[i + 1].ToString() );
                            }
                        }
                        else
                        {
                            // An array value becomes one form field per element, all under the
                            // same key, while the log stores it as a single braced string.
                            this.SetFromArray( ref form, parameter[i].ToString(), array );

                            post.Add( parameter[i].ToString(), this.ArrayToString( array ) );
                        }
                    }
                }

                return true;
            }

            // Reached only when the number of arguments is odd.
            Debug.LogError( "Postするkeyとobjectの数が一致していません" );

            return false;
        }

        ////--------------------------
        /// <summary>
        /// 要素一つの配列情報をWWWFormに設定する
        /// </summary>
        /// <param name="fieldName"> フォーム名 </param>
        /// <param name="array"> フォームに設定する配列 </param>
        //--------------------------
        private void SetFromArray( ref WWWForm form, string fieldName, Array array )
        {
            if( array == null )
            {
                return;
            }

            // Nested arrays are flattened in order: key k with {1, {2, 3}} adds k=1, k=2 and k=3,
            // and a null element adds k with an empty string.
            foreach( object obj in array )
            {
                if( obj == null )
                {
                    form.AddField( fieldName, string.Empty ); continue;
                }

                Array array2 = obj as Array;

                if( array2 != null )
                {
                    this.SetFromArray( ref form, fieldName, array2 ); continue;
                }

                form.AddField( fieldName, obj.ToString() );
            }
        }

        ////--------------------------
        /// <summary>
        /// WWWからの戻り値がJsonかチェックする
        /// </summary>
        /// <param name="www"> 判定するWWW </param>
        //--------------------------
        private bool IsJson( WWW www )
        {
            // A null WWW or any error text means there is no usable reply.
            if( www == null || !string.IsNullOrEmpty( www.error ) )
            {
                return false;
            }


            string returnText = www.text;

            if( string.IsNullOrEmpty( returnText ) )
            {
                return false;
            }


            // Accepts only text whose first and last characters are braces, so a reply with
            // leading whitespace or a trailing newline counts as not JSON.
            if( returnText[0] != '{' || returnText[returnText.Length - 1] != '}' )
            {
                return false;
            }


            return true;
        }

        ////--------------------------
        /// <summary>
        /// WWWの戻り値をResult型のクラスに変えて取得する
        /// </summary>
        /// <param name="wwwText"> wwwのText </param>
        //--------------------------
        private Result GetJsonObject( string wwwText )
        {
            object result = null;

            try
            {
                // JsonUtility fills the public serializable fields of Result whose names match
                // JSON keys; unknown keys are ignored and missing ones keep their defaults.
                result = JsonUtility.FromJson<Result>( wwwText );
            }
            catch
            {
                this.CurrentStatus = JsonConnectionStatus.JsonDeserializationFailure;

                Debug.LogError( "Jsonのデシリアライズに失敗 : \n" + wwwText );

                return null;
            }


            // The is check also rejects a null result.
            if( result is Result )
            {
                return ( Result )result;
            }
            else
            {
                Debug.LogError( "Jsonオブジェクトのキャストに失敗 : " + typeof( Result ).Name );

                return null;
            }
        }





        //--------------------------

        /// <summary> コルーチンを実行する用のクラス参照用変数 </summary>
        private static MonoBehaviour monoBehaviour = null;

        //--------------------------



        ////--------------------------
        /// <summary>
        /// パラメータを簡易的なログ文字化
        /// </summary>
        //--------------------------
        private String ToLog( WWW www, Dictionary<string, string> post )
        {
            // The url line comes first, then one line per posted pair, then the reply text on
            // success or the error text otherwise.
            string result = "Url : " + www.url;

            if( post != null )
            {
                foreach( string key in post.Keys )
                {
                    result += "\n" + "Post " + key + " : " + post[key];
                }
            }

            if( string.IsNullOrEmpty( www.error ) )
            {
                result += "\n" + "text : " + www.text;
            }
            else
            {
                result += "\n" + "erorr : " + www.error;
            }

            return result;
        }

        ////--------------------------
        /// <summary>
        /// Arrayを簡易的な文字列に変換
        /// </summary>
        //--------------------------
        public string ArrayToString( System.Array array )
        {
            // Formats elements as {a, b, c}; an empty array gives {} and null gives an empty
            // string.
            if( array == null )
            {
                return string.Empty;
            }
            else
            {
                StringBuilder sb = null;

                foreach( object obj in array )
                {
                    // sb is created on the first element, and that also decides between writing
                    // the opening brace and writing the comma separator.
                    if( sb == null )
                    {
                        sb = new StringBuilder();

                        sb.Append( "{" );
                    }
                    else
                    {
                        sb.Append( ", " );
                    }

                    if( obj as System.Array != null )
                    {
                        sb.Append( this.ArrayToString( obj as System.Array ) );
                    }

                    sb.Append( obj );
                }

                if( sb == null )
                {
                    return "{}";
                }

                // The closing brace is added only after at least one element, since the empty case
                // has already returned.
                sb.Append( "}" );

                return sb.ToString();
            }
        }
    }
}
