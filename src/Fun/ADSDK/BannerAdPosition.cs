/*
 * Banner ad placements on a three-by-three grid, coded 0xa0 to 0xa8.
 */
using UnityEngine;

namespace Fun.ADSDK
{
    /// <summary>
    /// 广告位置。
    /// Note:横竖屏的左右上下是相反的，请注意纠正.
    /// </summary>
    public enum BannerAdPosition
    {
        /// <summary>
        /// Codes run row by row from the top-left: within a row they step by 1, and between rows by
        /// 3.
        /// </summary>
        kLayoutTopLeft        = 0xa0,   //160
        kLayoutTopCenter      = 0xa1,   //161
        kLayoutTopRight       = 0xa2,   //162
        kLayoutCenterLeft     = 0xa3,   //163
        kLayoutCenter         = 0xa4,   //164
        kLayoutCenterRight    = 0xa5,   //165
        kLayoutBottomLeft     = 0xa6,   //166
        kLayoutBottomCenter   = 0xa7,   //167
        kLayoutBottomRight    = 0xa8    //168
    };
}
