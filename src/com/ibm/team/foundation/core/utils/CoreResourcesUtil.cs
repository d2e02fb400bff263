/*
 * Passes through the close, show-more and loading strings for rich hovers from CoreResources,
 * reading each one again on every get.
 */
using System;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.utils
{
    public static class CoreResourcesUtil
    {
        public static String RichHoverCloseStr { get { return CoreResources.RichHoverCloseStr; } }
        public static String RichHoverShowMoreStr { get { return CoreResources.RichHoverShowMoreStr; } }
        public static String RichHoverLoadingStr { get { return CoreResources.RichHoverLoadingStr; } }
    }
}
