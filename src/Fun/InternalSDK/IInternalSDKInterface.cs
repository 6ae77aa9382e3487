using UnityEngine;

namespace Fun.InternalSDK
{
    /// <summary>
    /// 内部SDK回调接口.
    /// </summary>
    public interface IInternalSDKInterface
    {
        /// <summary>
        /// 进入应用时的网络状态.
        /// 除了 NotReachable 是没有网络以外，其他都表示有网.
        /// </summary>
        /// <param name="message">Lanleren.NetworkReachability.NotReachable(|ReachableViaCarrierDataNetwork|ReachableViaLocalWiFiNetwork)</param>
        void OnNetworkIsReady(string message);

        /// <summary>
        /// 成功加载网络用户数据回调.
        /// </summary>
        /// <param name="message">成功赋值nickName|pictureURL.</param>
        void OnUserDataIsReady(string message);

        /// <summary>
        /// 成功恢复用户数据后的回调.
        /// </summary>
        /// <param name="message">用户数据格式：n:用户名;p:头像地址;e:邮箱.</param>
        void OnRestoreUserDataSuccessfully(string message);
        /// <summary>
        /// Failure counterpart of OnRestoreUserDataSuccessfully.
        /// </summary>
        void OnRestoreUserDataFailed(string message);// 恢复用户数据失败.

        /// <summary>
        /// Share and webview results arrive as separate paired callbacks, each with a string
        /// message.
        /// </summary>
        void OnShareSuccessed(string message);// 分享成功的回调.
        void OnShareFailed(string message);// 分享失败的回调.

        void OnWillOpenWebview(string message);// 打开网址的回调.
        void OnWillCloseWebview(string message);// 关闭网址的回调.
    }
}
