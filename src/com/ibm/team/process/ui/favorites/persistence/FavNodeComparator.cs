/*
 * Orders favorites tree items by their SortAttribute strings; a null item compares as equal to
 * anything, and an exception is logged as a warning and also treated as equal.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.ibm.team.process.ui.favorites.persistence
{
    class FavNodeComparator : IComparer<FavoritesTreeViewItem>
    {
        public int Compare(FavoritesTreeViewItem x, FavoritesTreeViewItem y)
        {
            try
            {
                if (x != null && y != null)
                {
                    return String.Compare(x.SortAttribute, y.SortAttribute);
                }
            }
            catch (Exception t)
            {
                RTCTrace.Msg(TraceLevel.Warning, t);
                return 0;
            }
            return 0;
        }
    }
}
