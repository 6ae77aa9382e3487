/*
 * Callback contract for in-app purchases, grouped into purchase results, restore results,
 * product-data requests and subscription status; every callback takes one string message.
 */
using UnityEngine;

namespace Fun.IAP
{
    /// <summary>
    /// 支付回调接口.
    /// </summary>
    public interface IIAPInterface
    {
        void OnPurchaseSuccess(string message);// 成功购买.
        void OnPurchaseFailed(string message);// 购买失败.
        void OnPurchaseCancelled(string message);// 取消购买.

        /// <summary>
        /// Five restore callbacks cover failure, a successful query, success, cancellation and
        /// nothing to restore.
        /// </summary>
        void OnRestoreFailed(string message);// 恢复失败.
        void OnRestoreQuerySuccess(string message);// 恢复查询成功.
        void OnRestoreSuccess(string message);// 恢复成功.
        void OnRestoreCancelled(string message);// 取消恢复.
        void OnNoRestore(string message);// 没有可以恢复的.

        void OnProductRequestBegin(string message);// 开始请求商品数据.
        void OnProductRequestEnd(string message);// 结束请求商品数据.
        void OnProductsNotReady(string message);// 商品没有准备好.
        void OnProductsInfos(string message);// 包括价格，本地化名字，本地化描述.

        void OnSubscriptionStatus(string message);// 获取包月状态.
    }
}
