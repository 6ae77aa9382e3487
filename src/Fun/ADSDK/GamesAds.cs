/*
 * Declares the ad kinds with their numeric codes, and the listener interface that receives each ad
 * event as a string message.
 */
using UnityEngine;

namespace Fun.ADSDK
{
    public enum AdType
    {
        AdTypeBannerAds = 2720,

        AdTypeInterstitialAds = 2722,

        AdTypeRewardedAds = 2724,

        AdTypeNativeAds = 2725,

        /// <summary>
        /// -1 lies outside the 2720 to 2725 codes of the real ad kinds.
        /// </summary>
        AdTypeNone = -1
    };

    /// <summary>
    /// 广告回调提示窗口.
    /// </summary>
    public interface IAdsInterface
    {               
        void OnAdsLoaded(string message);// 获取广告成功.

        void OnAdsFailed(string message);// 获取广告失败.

        void OnAdsWillCollapse(string message);// 将要关闭广告.

        void OnAdsCollapsed(string message); // 关闭广告成功.

        void OnAdsExpanded(string message);// 展开广告.

        void OnAdsClicked(string message);// 广告被点击.

        void OnRewarded(string message);// 广告获得奖励.
    };
}
