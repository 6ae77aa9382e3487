/*
 * Callback contract for a recommended-games panel: icons downloaded, panel shown, panel hidden,
 * each with a string message.
 */
using UnityEngine;

namespace Fun.ADSDK
{
    /// <summary>
    /// 广告联盟回调提示窗口.
    /// </summary>
    public interface IMoreGameInterface
    {               
        void OnMoreGameDownloadImagesFinished(string message);// 下载推荐图标完成.

        void OnMoreGameDidAppear(string message);// 推荐出现.

        void OnMoreGameDidDisappear(string message); // 推荐消失.
    };
}
