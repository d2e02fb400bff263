/*
 * Hosts a change-summary view for an array of change sets and switches between a message page and
 * a results page produced by a ChangeSummaryContentControl. A request goes through
 * ShowChangeSummary, which checks the size of the input, and then SetContent, which passes the
 * array to the content control and shows a "computing" message. The control reports back through
 * ConsolidatedChangesComputationComplete, and only then is the input remembered, the results
 * brought to the front and the toolbar enabled. A refresh, whether from the button or a
 * read-access permission change, resubmits that remembered input with the refresh flag set. The
 * change-log menu runs a blocking background operation that prepares the change sets and then
 * saves a change log.
 */
using System;
using System.ComponentModel;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Resources;

using com.ibm.team.RTC.NET.diagnostic;

using System.Diagnostics.CodeAnalysis;


using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;

using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.client;

namespace com.ibm.team.filesystem.changesummary.view
{
    /// <summary>
    /// Interaction logic for ChangeSummaryView.xaml
    /// </summary>
    public partial class ChangeSummaryView : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Raised through OnCaptionSet with the text the host should show as this view's caption.
        /// </summary>
        public event EventHandler<CaptionArgs> CaptionSet;
        
        private ChangeSummaryContentControl m_contentControl;

        /// <summary>
        /// The change sets of the last request that completed. It stays null until the first
        /// completion, so refresh and the change log have nothing to work on before that.
        /// </summary>
        private ChangeSetWrapper[] m_inputChangeSets;

        private ChangeSummaryViewModel m_dataModel;

        public ChangeSummaryViewModel DataModel
        {
            get
            {
                return m_dataModel;
            }
        }

        public ChangeSetWrapper[] Input
        {
            get
            {
                return m_inputChangeSets;
            }
        }

        public bool IsButtonEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The model is created before it becomes the menu item's DataContext. The completion
        /// handler is subscribed before any request can start. The closing SetContent call shows
        /// the default message and disables the toolbar.
        /// </summary>
        public ChangeSummaryView()
        {
            InitializeComponent();
            m_dataModel = new ChangeSummaryViewModel();
            m_helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;
            m_detailsPaneMenuItem.DataContext = DataModel;
            m_contentControl = new ChangeSummaryContentControl(this);
            m_contentControl.ConsolidatedChangesComputationComplete += ConsolidatedChangesComputationCompletedCb;
            DataModel.LoadedPage = ChangeSummaryPage.InitialPage;
            this.SetContent(ChangeSummaryViewResources.DefaultMessageText, false);

            ReadAccessEventsMediator.DefaultInstance.OnReadAccessPermissionChanged += RefreshOnReadAccessPermissionChanged;
        }

        public void ShowChangeSummary(ChangeSetWrapper[] csWrappers)
        {
            this.ShowChangeSummary(csWrappers, false);
        }
        internal void EnableSaveChangeLogMenu()
        {   
            m_showChangeLog.IsEnabled = true;
        }
        public void DisableSaveChangeLogMenu()
        {         
            m_showChangeLog.IsEnabled = false;
        }
        
        /// <summary>
        /// Input that is empty or over ChangeSummaryUtil.MAX_CHANGE_SETS_ALLOWED is rejected before
        /// the content control sees it. With a limit of 50 and 60 change sets, for example, the
        /// dialog reports both numbers and nothing is computed.
        /// </summary>
        public void ShowChangeSummary(ChangeSetWrapper[] csWrappers, bool bRefresh)
        {
            if (csWrappers == null || csWrappers.Length == 0)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryView.ShowChangeSummary(): Invalid or Null input");
                return;
            }
            if (csWrappers.Length > ChangeSummaryUtil.MAX_CHANGE_SETS_ALLOWED)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryView.ShowChangeSummary(): Number of change-sets beyond maximum limit");
                WPFUtil.ShowModalDialog(new BasicMessageDialog(this, 
                                                          ChangeSummaryViewResources.TooManyChangeSets_Title,
                                                          string.Format(ChangeSummaryViewResources.TooManyChangesets_Message, ChangeSummaryUtil.MAX_CHANGE_SETS_ALLOWED, csWrappers.Length), 
                                                          System.Drawing.SystemIcons.Error, 
                                                          new MessageBoxResult[]{MessageBoxResult.OK}, 
                                                          MessageBoxResult.OK));
                return;
            }
            SetContent(csWrappers, bRefresh);
        }

        /// <summary>
        /// Shows a plain string on the initial page. Hands a ChangeSetWrapper[] to the content
        /// control. Any other type of content is ignored.
        /// </summary>
        private void SetContent(object content, bool bRefresh)
        {
            if (content == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryView.SetContent(): Content object is null");
                return;
            }
            if (content is string)
            {
                this.ShowMessage(content as string);
            }
            else if (content is ChangeSetWrapper[])
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "========================================= CHANGE SUMMARY REQUEST - BEGIN =========================================");
                ChangeSetWrapper[] csWrappers = content as ChangeSetWrapper[];
                // These two branches only log. The request is still passed to the content control
                // in every case.
                if (csWrappers == null || csWrappers.Length == 0)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryView.SetContent(): Null or zero change-sets given...");
                }
                else if (m_inputChangeSets == csWrappers)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryView.SetContent(): Identical input given; Refreshing...");
                }
               
                bool bStatus = m_contentControl.ShowChangeSummary(csWrappers, bRefresh);
                // If the content control refuses the request, the current page and toolbar are
                // left as they are.
                if (bStatus == false)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Change Summary Request not accepted. Status = false");
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "========================================= CHANGE SUMMARY REQUEST - END =========================================");
                    return;
                }
                this.ShowMessage(ChangeSummaryViewResources.ComputingChangeSummary);
            }
        }

       
        /// <summary>
        /// Puts the initial page in row 1 with a z-index of 1 so it covers the content control. It
        /// also disables the toolbar and resets the caption and LoadedPage, so every message state
        /// looks the same.
        /// </summary>
        private void ShowMessage(string message)
        {
            if (message == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryView.ShowMessage(): Empty / null message given");
                message = string.Empty;
            }
            m_initialPage.SetMessage(message);

            this.UpdateToolbarButtonStatus(false);

            Grid.SetRow(m_initialPage, 1);
            Panel.SetZIndex(m_initialPage, 1);
            OnCaptionSet(ChangeSummaryViewResources.Caption);

            DataModel.LoadedPage = ChangeSummaryPage.InitialPage;
        }

        private void UpdateToolbarButtonStatus(bool bEnable)
        {
            // The chained assignment gives all six controls the same enabled state. This also
            // covers the change-log menu, which is enabled only here or in
            // EnableSaveChangeLogMenu.
            this.m_refreshButton.IsEnabled = this.m_changeWorkspaceButton.IsEnabled = m_expandAllButton.IsEnabled = m_collapseAllButton.IsEnabled = m_detailsPaneMenuItem.IsEnabled = this.m_showChangeLog.IsEnabled = bEnable;
            // Makes command bindings check CanExecute again, so command-driven controls notice the
            // new state.
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged("IsButtonEnabled");
        }

        /// <summary>
        /// A null Status means the change sets affect no items, so a message is shown instead of
        /// results. Any non-null status, true or false, goes on to the results page.
        /// </summary>
        private void ConsolidatedChangesComputationCompletedCb(Object sender, ConsolidatedChangesComputationCompleteArgs args)
        {
            if (args != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("Change Summary Request Complete. Status = {0}", (args.Status.HasValue ? args.Status.ToString() : "null")));
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "========================================= CHANGE SUMMARY REQUEST - END =========================================");
                if (!args.Status.HasValue)
                {
                    this.ShowMessage(ChangeSummaryViewResources.ChangeSetsNoAffectedItems);
                    return;
                }
                // The content control is added to the grid on the first completion only. Later
                // completions reuse it rather than adding it again.
                if (!this.m_changeSummaryViewGrid.Children.Contains(this.m_contentControl))
                {
                    this.m_changeSummaryViewGrid.Children.Add(this.m_contentControl);
                }
                this.UpdateToolbarButtonStatus(true);
                Grid.SetRow(this.m_contentControl, 1);
                // A z-index of -1 sends the initial page behind the content control, which now
                // shares row 1 with it.
                Panel.SetZIndex(this.m_initialPage, -1);

                // The input is remembered only here, on success, so a later refresh resubmits the
                // set that actually produced the displayed results.
                this.m_inputChangeSets = args.ChangeSetWrappers;
                DataModel.LoadedPage = ChangeSummaryPage.ResultPage;
            }
        }

        internal void OnCaptionSet(string caption)
        {
            if (this.CaptionSet != null)
            {
                this.CaptionSet.Invoke(this, new CaptionArgs(caption));
            }
        }

        #region events

        private void HelpButtonClickCb(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.COMPARING_CHANGESETSANDSNAPSHOTS_2); 
        }

        private void CollapseAllButtonClickCb(object sender, RoutedEventArgs e)
        {
            if (this.m_contentControl != null)
            {
                this.m_contentControl.CollapseAll();
            }
        }

        private void ExpandAllButtonClickCb(object sender, RoutedEventArgs e)
        {
            if (this.m_contentControl != null)
            {
                this.m_contentControl.ExpandAll();
            }
        }

        private void RefreshButtonClickCb(object sender, RoutedEventArgs e)
        {
            this.RefreshPage();
        }

        private void ShowDetailsPaneClickCb(object sender, RoutedEventArgs e)
        {
            if (this.m_contentControl != null)
            {
                this.m_contentControl.ToggleDetailsPaneVisibility();
            }
        }

        private void ChangeWorkspaceButtonClickCb(object sender, RoutedEventArgs e)
        {
            if (this.m_contentControl != null)
            {
                this.m_contentControl.ChangeWorkspace(sender, e);
            }
        }

        #endregion

        private void RefreshPage()
        {
            // Without a completed request there is nothing to resubmit, so this does nothing.
            if(m_inputChangeSets == null || m_inputChangeSets.Length ==0)
                return;
        
            // To force a reset of the computed changes
            this.ShowChangeSummary(m_inputChangeSets, true);
        }

        #region ReadAccessEventsMediator handling

        /// <summary>
        /// Any change in read-access permission reruns the current summary, so it reflects what the
        /// user can now see.
        /// </summary>
        private void RefreshOnReadAccessPermissionChanged(object sender, EventArgs e)
        {
            RefreshPage();
        } 

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void m_showChangeLog_Click(object sender, RoutedEventArgs e)
        {
            // With IsBlocking set, WorkerRun runs under a progress dialog, and WorkerCompleted
            // receives the same input along with its result, a cancellation flag or an error.
            OperationRunner<ChangeSetWrapper[], string> operation
                = new OperationRunner<ChangeSetWrapper[], string>(new ProgressMonitorDialog(null, ChangeSummaryViewResources.OpenInCompareEditor_Title));
            operation.IsBlocking = true;
            operation.Run(this.WorkerRun, m_inputChangeSets, this.WorkerCompleted);
            e.Handled = true;
        }

        /// <summary>
        /// Gathers the change-set ids and passes them, along with the repository URL of the first
        /// change set, to ChangeSetExplorerUtil.SetupForOpen. All the change sets are treated as
        /// coming from that one repository. Null input skips the setup and returns null.
        /// </summary>
        private string WorkerRun(ChangeSetWrapper[] csWrappers, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.ComputingChangeSummary, 10);
            string changeLogUUID = null;
            if (csWrappers != null)
            {
                string[] changeSetIds = new string[csWrappers.Length];
                for (int i = 0; i < csWrappers.Length; i++)
                {
                    changeSetIds[i] = csWrappers[i].ChangeSetId;
                }
                changeLogUUID = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(new SubProgressMonitor(monitor, 50)), csWrappers[0].RepositoryURL,
                   changeSetIds, monitor);
            }
            return changeLogUUID;
        }

        /// <summary>
        /// A cancelled operation ends silently and errors go to ExceptionHandler. The change log is
        /// saved only when a non-null id came back.
        /// </summary>
        private void WorkerCompleted(ChangeSetWrapper[] csWrappers, string inputUUID, bool isCanceled, Exception error)
        {
            if (isCanceled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.HandleException(ChangeSummaryViewResources.FetchingCompareId,
                    ChangeSummaryViewResources.ErrorFetchingCompareId,
                    error);
            }
            else
            {
                if (inputUUID != null)
                {
                    ChangeLogUtils.SaveChangeLog(new VsStatusbarProgressViewer(this, ChangeSummaryViewResources.FetchingChangeLog), inputUUID);
                }
            }
        }
    }

    /// <summary>
    /// Carries the caption text for CaptionSet, exposed as Input.
    /// </summary>
    public class CaptionArgs : EventArgs
    {
        private string input;

        public CaptionArgs(string input)
        {
            this.input = input;
        }

        public string Input
        {
            get
            {
                return this.input;
            }
        }
    }
}
