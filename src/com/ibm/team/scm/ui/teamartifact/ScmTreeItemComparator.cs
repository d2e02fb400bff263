/*
 * Orders ScmTreeItem nodes by their SortAttribute strings using culture-sensitive String.Compare,
 * and traces any exception raised while comparing as a warning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.foundation.common;
using com.ibm.team.foundation.ui;

using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.teamartifact
{
    public class ScmTreeItemComparator : IComparer<ScmTreeItem>
    {
        public int Compare(ScmTreeItem x, ScmTreeItem y)
        {
            try
            {
                // A null SortAttribute sorts before any non-null one.
                return String.Compare(x.SortAttribute, y.SortAttribute);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex);
                // A failing pair, such as a null item, counts as equal so that sorting carries on.
                return 0;
            }
        }
    }
}
