//*************************************************************
/// <summary>
/// 案件表示をするMonoBehaviour 
/// 
/// 正式に使いたい場合はこれを継承した上で使いましょう
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Base component that asks the shared Incentive data which entry may be shown at spot _spot,
    /// and keeps that entry for Last and OpenUrl. Subclasses call Judge and then build their UI
    /// from IncentiveDto.
    /// </summary>
    public class IncentiveController : MonoBehaviour
    {
        //案件のスポットID
        [SerializeField]
        private int _spot;

        //OnEnableで判定を行うか（初回起動専用の案件は起動時に判定する）
        [SerializeField]
        private bool _onEnable;

        //案件情報
        [SerializeField]
        private Incentive _incentive;

        //表示する案件情報
        [SerializeField]
        private IncentiveDto _incentiveDto;

        //イベント処理が記述されたリスト
        [SerializeField]
        private List<IncentiveEventBase> _incentiveEventList = new List<IncentiveEventBase>();

        /// <summary>
        /// 案件情報
        /// </summary>
        public Incentive Incentive
        {
            get { return this._incentive; }
            private set { this._incentive = value; }
        }

        /// <summary>
        /// 表示される案件情報
        /// </summary>
        public IncentiveDto IncentiveDto
        {
            get { return this._incentiveDto; }
            private set { this._incentiveDto = value; }
        }

        void OnEnable()
        {
            // With _onEnable set, Judge runs each time the component is enabled; its bool result
            // is discarded, but the chosen entry is still stored.
            if (this._onEnable)
            {
                this.Judge();
            }
        }

        /// <summary>
        /// リストから振り分けて表示してもいい広告を取得する
        /// 実使用前にIncentive.SetDefaultIncentiveを使って表示する案件情報を取得させる必要があり。
        /// </summary>
        public bool Judge()
        {
            // Without default data, or with an empty list, Judge returns false and leaves
            // Incentive and IncentiveDto as they were.
            if (Incentive.DefaultIncentive == null || Incentive.DefaultIncentive.IncentiveDtoList == null || Incentive.DefaultIncentive.IncentiveDtoList.Count == 0)
            {
                return false;
            }

            this.IncentiveDto = null;

            this.Incentive = Incentive.DefaultIncentive;

            // The out argument writes the backing field directly, so IncentiveDto holds whatever
            // Incentive.Judge assigned; the event list and this component are passed along with
            // the spot.
            return this.Incentive.Judge (this._spot, out this._incentiveDto, this._incentiveEventList, this);
        }

        /// <summary>
        /// 案件の最後に登録する処理
        /// </summary>
        public void Last()
        {
            // Needs a Judge call that passed the data check, since that is the only place
            // Incentive is assigned.
            this.Incentive.Last(this.IncentiveDto);
        }

        /// <summary>
        /// 表示した案件にジャンプする処理
        /// </summary>
        public void OpenUrl()
        {
            // Reads IncentiveDto, so an entry must have been stored by an earlier Judge.
            Application.OpenURL(this.IncentiveDto.url);
        }
    }
}
