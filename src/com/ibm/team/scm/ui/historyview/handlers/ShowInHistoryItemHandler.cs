using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.filesystem.ui;
using System.Windows.Input;
using com.ibm.team.scm.ui.historyview.commands;
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Command handler class for showing change set's history using the history viewer
    /// </summary>
    public class ShowInHistoryItemHandler : CommandHandler, IMenuItemProvider
    {
        private readonly ChangeSetWrapper m_changeSetWrapper;
        private readonly IHistoryViewPackage m_historyViewPackage;

        public ContributedMenuItem ContributedMenuItem
        {
            get { return GetContributedMenuItem(); }
        }

        /// <summary>
        /// Constructs the command handler class for showing change set's history using the history viewer
        /// </summary>
        /// <param name="parentControl">Framework parent control for error dialog</param>
        /// <param name="changeSetWrapper">The change set whose history is requested</param>
        public ShowInHistoryItemHandler(DependencyObject parentControl, IHistoryViewPackage historyViewPackage, ChangeSetWrapper changeSetWrapper)
            : base(parentControl, HistoryCommands.ShowInHistory)
        {
            m_historyViewPackage = historyViewPackage;
            m_changeSetWrapper = changeSetWrapper;
        }

        /// <summary>
        /// Returns the contributed menu item for this command
        /// </summary>
        /// <returns>Contributed menu item to the context menu</returns>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem contributedMenuItem = new ContributedMenuItem();
            contributedMenuItem.Header = ScmUIHistoryViewResources.HistoryCommands_show_in_history_label;
            contributedMenuItem.CommandParameter = null;
            contributedMenuItem.MenuGroup = MenuGroup.TOP_LEVEL;
            contributedMenuItem.Relevance = 7;

            // A change set without a workspace id has no component history to show, so the menu
            // item stays visible but disabled.
            if (m_changeSetWrapper.WorkspaceId != null)
            {
                contributedMenuItem.CommandBindings.Add(Binding);
                contributedMenuItem.Command = HistoryCommands.ShowInHistory;
                contributedMenuItem.IsEnabled = true;
            }
            else
            {
                contributedMenuItem.IsEnabled = false;
            }

            return contributedMenuItem;
        }

        /// <summary>
        /// <see cref="Handler"/>
        /// </summary>
        public override string ActionTitle
        {
            get { return ScmUIHistoryViewResources.HistoryCommands_show_in_history_label; }
        }
		
		protected override string ErrorMessage
        {
            get { return ScmUIHistoryViewResources.ShowInHistoryBinding_error_message; }
        }
        
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args) {
            // Without a package there is no history view to use. The problem is only traced, and
            // the user sees nothing.
            if (m_historyViewPackage == null)
            {
				RTCTrace.Msg(TraceLevel.Error, "ShowInHistoryItemHandler.PerformExecute(): Invalid event argument or type");
                return;
            }

            IHistoryInput historyInput = new ChangeSetsFromComponent(m_changeSetWrapper.ComponentWrapper);
            HistoryView view = m_historyViewPackage.GetHistoryView(historyInput);
            if (view == null)
            {
				RTCTrace.Msg(TraceLevel.Error, "ShowInHistoryItemHandler.PerformExecute(): Error finding the history view");
                return;
            }
            view.ShowHistory(historyInput);

            // For selecting the corresponding row of the given change set
            view.EntriesPopulated += view_EntriesPopulated;
        }


        void view_EntriesPopulated(object sender, EventArgs e)
        {
            // Ignores events from any sender that is not a history view.
            if (!(sender is HistoryView)) return;
            HistoryView view = sender as HistoryView;

            if (ShouldHandle(view))
            {
                List<HistoryViewItem> allItems = view.GetAllItems();
                foreach (HistoryViewItem item in allItems)
                {
                    var historyViewItemWrapper = item.Wrapper as ChangeSetWrapper;
                    // The change set is matched by id, and only the first matching row is
                    // selected.
                    if ((historyViewItemWrapper != null)
                            && (m_changeSetWrapper.ChangeSetId.Equals(historyViewItemWrapper.ChangeSetId)))
                    {
                        view.SelectSingleRow(item);
                        return;
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Check the eligibility for handling the following event
        /// 
        /// Conditions:
        /// 1. Active view page ID is list -> As filter is not currently supported in other views
        /// 2. Input type is ChangeSetsFromComponent and wrapper is component wrapper and the component ids are equal
        /// </summary>
        /// <param name="historyView"></param>
        /// <returns></returns>
        private bool ShouldHandle(HistoryView historyView)
        {
            if (historyView == null) return false;
            
            // Rows are selected only on the list page, because filtering is not supported on other
            // pages.
            if (!historyView.GetActiveViewPageId().Equals("com.ibm.team.scm.ui.historyview.list")) return false;
            
            IHistoryInput historyInput = historyView.GetCurrentInput();
            if (historyInput is ChangeSetsFromComponent)
            {
                ChangeSetsFromComponent changeSetsFromComponent = historyInput as ChangeSetsFromComponent;
                if (changeSetsFromComponent.Wrapper == null ||
                    !(changeSetsFromComponent.Wrapper is ComponentWrapper)) return false;
                // Selection applies only while the view still shows this change set's component in
                // the same workspace. If the input changes later, the handler does nothing.
                return AreEqual(m_changeSetWrapper.ComponentWrapper, changeSetsFromComponent.Wrapper as ComponentWrapper);
            }
            return false;
        }

        /// <summary>
        /// compares the two component wrappers
        /// </summary>
        /// <param name="file1"></param>
        /// <param name="file2"></param>
        /// <returns>true if both components are same; false otherwise</returns>
        private bool AreEqual(ComponentWrapper file1, ComponentWrapper file2)
        {
            // Two components count as equal only when both the component id and the workspace id
            // match. A null workspace id on the first wrapper throws.
            return (file1 != null) && (file2 != null) && file1.ComponentId.Equals(file2.ComponentId) && file1.WorkspaceId.Equals(file2.WorkspaceId);
        }

    }

}
