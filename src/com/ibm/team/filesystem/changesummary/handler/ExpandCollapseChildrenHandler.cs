/*
 * Expands or collapses a fixed set of change summary tree nodes when Cmd_ExpandCollapseChildren
 * runs, and supplies the context menu item that triggers it. The constructor fixes the nodes, the
 * direction flag and the menu text. PerformExecute applies ChangeSummaryUtil.ExpandCollapseNodes
 * to each node with that flag. EvaluateCanExecute allows the command only when the view's data
 * model has a nonzero LoadedPage. GetContributedMenuItem attaches this handler's own Binding to
 * the menu item, so the item and the handler are used as a pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.changesummary.handler
{
    /// <summary>
    /// Custom handler for handling Expand/Collapse
    /// based on the boolean flag bToExpand
    /// </summary>
    public class ExpandCollapseChildrenHandler : CommandHandler, IMenuItemProvider
    {
        private readonly ICollection<ChangeSummaryTreeItem> m_changeSummaryTreeNodes = null;

        private readonly ChangeSummaryView m_csView = null;

        /// <summary>
        /// True expands and false collapses; the same direction is used for every node in the
        /// collection.
        /// </summary>
        private readonly bool m_bToExpand = true;

        private readonly String m_menuText = String.Empty;

        public ExpandCollapseChildrenHandler(DependencyObject parentControl,
                                             ChangeSummaryView csView,
                                             ICollection<ChangeSummaryTreeItem> treeNodes,
                                             bool bToExpand, String menuText)
            : base(parentControl, ChangeSummaryViewCommands.Cmd_ExpandCollapseChildren)
        {
            m_csView = csView;
            m_changeSummaryTreeNodes = treeNodes;
            m_bToExpand = bToExpand;
            m_menuText = menuText;
        }

        public override string ActionTitle
        {
            get
            {
                return m_menuText;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return String.Empty;
            }
        }
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // A null collection is traced and ignored, and an empty collection changes nothing.
            if (m_changeSummaryTreeNodes == null)
            {
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error,
                                                "ExpandCollapseChildrenHandler.PerformExecute(): Null collection of tree nodes");
                return;
            }
            
            foreach(ChangeSummaryTreeItem treeNode in m_changeSummaryTreeNodes)
            {
                ChangeSummaryUtil.ExpandCollapseNodes(treeNode, m_bToExpand);
            }
        }

        /// <summary>
        /// Reads m_csView on each evaluation, so the view given to the constructor must be
        /// non-null.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The handler may be invoked even when there are no items in th viewer - like a folder
            //      which is empty, hence we double check if we have any viewer nodes
            return (m_csView.DataModel.LoadedPage != 0);
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            // A null or empty menu text falls back to the ExpandChildren resource for the header,
            // even when the handler collapses. ActionTitle still returns the raw text.
            return new ContributedMenuItem()
            {
                Header = String.IsNullOrEmpty(m_menuText) ? ChangeSummaryViewResources.ExpandChildren : m_menuText,

                Icon = null,
                CommandParameter = null,
                MenuGroup = (MenuGroup)MenuGroupsForMenu.TREE_ACTIONS,
                Relevance = 9,
                CommandBindings = { Binding },
                Command = ChangeSummaryViewCommands.Cmd_ExpandCollapseChildren,
                IsEnabled = true
            };
        }


    }
}
