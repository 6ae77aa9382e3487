/*
 * Analytics back ends as single-bit flags, so several can be OR-ed together; unknown is 0.
 */
using UnityEngine;

namespace Fun.ADSDK
{
    public enum AnalyticsType
    {
        AT_UNKNOWN      = 0,
        AT_FLURRY       = 1<<0,
        AT_NATIVE       = 1<<1,
        AT_GOOGLE       = 1<<2,
        AT_QUANTCAST    = 1<<3,
    };
}
