/*
 * Orders build tree items by their SortAttribute text, using the culture-sensitive string.Compare;
 * a null SortAttribute sorts before any non-null one.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.build;
using com.ibm.team.build.data;

using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.build.util
{

    internal class BuildTreeItemsComparator : IComparer<BuildTreeViewItem>
    {
        public int Compare(BuildTreeViewItem x, BuildTreeViewItem y)
        {
            // A null item throws here; that is traced, and the pair is then reported as equal.
            try
            {
                return string.Compare(x.SortAttribute, y.SortAttribute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e);
            }
            return 0;
        }

    }
}
