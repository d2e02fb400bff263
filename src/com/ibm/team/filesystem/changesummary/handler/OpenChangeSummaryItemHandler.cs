/*
 * Supplies the menu item and command handling that open the change summary view for a fixed set of
 * change sets given at construction. One validation of those change sets controls the menu item's
 * enablement, the command's can-execute check and execution itself. On execute, the handler gets
 * the view from the provider, enables the save-change-log menu and then shows the summary for the
 * change sets. Any failed check is only traced, and execution stops.
 */
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.ui;
using System.Diagnostics;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary.handler
{
    public class OpenChangeSummaryItemHandler : CommandHandler, IMenuItemProvider
    {
        private readonly ChangeSetWrapper[] m_changeSetWrappers;
        private readonly IChangeSummaryViewProvider m_csViewProvider;

        /// <summary>
        /// Each read builds a new menu item, so its enablement reflects the change sets' validity
        /// at that moment.
        /// </summary>
        public ContributedMenuItem ContributedMenuItem
        {
            get { return GetContributedMenuItem(); }
        }

        public OpenChangeSummaryItemHandler(DependencyObject parentControl,
            IChangeSummaryViewProvider csViewProvider,
            ChangeSetWrapper[] changeSetWrapper)
            : base(parentControl, ChangeSummaryViewCommands.Cmd_ShowChangeSummary)
        {
            m_csViewProvider = csViewProvider;
            // The array is kept as passed, and every later validation and the final display use
            // this same array.
            m_changeSetWrappers = changeSetWrapper;
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem mi = new ContributedMenuItem();
            mi.Header = ChangeSummaryViewResources.OpenInChangeSummaryView_Menu;
            mi.Icon = ImagePool.GetImage("change_summary.gif");
            mi.CommandParameter = null;
            mi.MenuGroup = MenuGroup.OPEN;
            mi.Relevance = 9; // relevance is based on alphabetic ordering of the show open handler titles

            // The command binding and the command are attached only when the input is valid. An
            // invalid item is shown disabled with no command.
            if (ChangeSummaryUtil.ValidateInputChangeSets(m_changeSetWrappers))
            {
                mi.CommandBindings.Add(Binding);
                mi.Command = ChangeSummaryViewCommands.Cmd_ShowChangeSummary;
                mi.IsEnabled = true;
            }
            else
            {
                mi.IsEnabled = false;
            }

            return mi;
        }

        public override string ActionTitle
        {
            get { return ChangeSummaryViewResources.OpenInChangeSummaryView_Menu; }
        }

        protected override string ErrorMessage
        {
            get { return ChangeSummaryViewResources.ErrorFetchingConsolidatedChangesReport; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            if (m_csViewProvider == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OpenChangeSummaryItemHandler.PerformExecute(): Invalid event argument or type");
                return;
            }
            ChangeSummaryView csView = m_csViewProvider.GetChangeSummaryView();
            if (csView == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OpenChangeSummaryItemHandler.PerformExecute(): Error finding the change summary view");
                return;
            }
            // Checked again at execution, after the view is found. Invalid input is logged, and
            // the method returns without touching the view.
            if (!ChangeSummaryUtil.ValidateInputChangeSets(m_changeSetWrappers))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OpenChangeSummaryItemHandler.PerformExecute(): One or more data is invalid");
                return;
            }

            csView.EnableSaveChangeLogMenu();
            csView.ShowChangeSummary(m_changeSetWrappers);

        }

        /// <summary>
        /// Gives the same result as the menu item's enablement check.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return ChangeSummaryUtil.ValidateInputChangeSets(m_changeSetWrappers);
        }
    }
}
