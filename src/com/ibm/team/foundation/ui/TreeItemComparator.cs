/*
 * Orders tree items by SortAttribute using String.Compare. Any exception, for example from a null
 * item, is traced at Warning level and reported as 0 (equal).
 */
using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui
{
    public class TreeItemComparator : IComparer<TreeItem>
    {
        public int Compare(TreeItem x, TreeItem y)
        {
            try
            {
                return String.Compare(x.SortAttribute, y.SortAttribute);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e);
                return 0;
            }
        }
    }
}
