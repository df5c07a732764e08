//*************************************************************
/// <summary>
/// 案件のイベント処理の基底クラス
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using UnityEngine;

    /// <summary>
    /// The base of the event handlers an IncentiveController lists.
    /// </summary>
    public abstract class IncentiveEventBase : MonoBehaviour
    {
    }
}
