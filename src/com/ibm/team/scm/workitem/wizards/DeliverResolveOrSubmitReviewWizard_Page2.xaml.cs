/*
 * Collects the reviewers, review subject, due date, comment and code-review target stream for the
 * second page of a wizard that either delivers and resolves work items or submits them for review,
 * and writes the choices into the shared wizard data on Finish. In review mode the constructor
 * starts a chain of three background operations: it fetches work item owners, then checks whether
 * any work item's editor presentation has the code-review section, then looks up the target
 * streams of existing code reviews. Each operation's completion handler starts the next one or
 * updates the UI. The reviewer handlers, the stream picker and these completions all call
 * updateFinishButtonEnablement. It reads the owner set and the CodeReviewTargetStream state that
 * the background steps fill in.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.workitem.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui;

namespace com.ibm.team.scm.workitem.wizards
{
    /// <summary>
    /// Interaction logic for DeliverResolveOrSubmitReviewWizard_Page2.xaml
    /// </summary>
    public partial class DeliverResolveOrSubmitReviewWizard_Page2 : RTCPage
    {
        /// <summary>
        /// Owner used to obtain the status viewer that each background OperationRunner reports
        /// progress to.
        /// </summary>
        private readonly DependencyObject parentControl;
        /// <summary>
        /// Shared wizard state, read for mode and inputs and written by Finish and GoBack.
        /// </summary>
        private DeliverResolveOrSubmitReviewWizardData data;
        private com.ibm.team.repository.common.ITeamRepository repository;
        /// <summary>
        /// Reviewers shown in the list box, in the order they were added; Finish copies their item
        /// ids in that order.
        /// </summary>
        private WorkerThreadObservableCollection<Reviewer> reviewers;
        /// <summary>
        /// Item ids of the reviewers in the list, kept alongside it so that adding the same
        /// contributor twice is skipped.
        /// </summary>
        private HashSet<string> reviewersSet;
        /// <summary>
        /// Item ids of the owners of the selected work items, filled on a worker thread by
        /// fetchWorkItemOwners; duplicate owners collapse to one entry.
        /// </summary>
        private HashSet<string> wiOwnersSet = new HashSet<string>();
        /// <summary>
        /// Holds the default, picked and per-work-item target streams that decide which stream a
        /// code review targets.
        /// </summary>
        private CodeReviewTargetStream codeReviewTargetStream = new CodeReviewTargetStream();
        /// <summary>
        /// Epoch reference used by GetDueDate to turn the due date into milliseconds.
        /// </summary>
        private readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public DeliverResolveOrSubmitReviewWizard_Page2(DependencyObject parent, String title, WizardController wizardController)
            : base(title, wizardController)
        {
            InitializeComponent();
            
            this.parentControl = parent;
            // Cast with as, so a controller holding other wizard data leaves this null and the
            // later member accesses throw.
            this.data = this.Controller.WizardData as DeliverResolveOrSubmitReviewWizardData;

            this.reviewers = new WorkerThreadObservableCollection<Reviewer>();
            this.reviewersSet = new HashSet<string>();
            this.ListBox_Reviewers.DataContext = this.reviewers;

            this.dueDatePicker.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Left;

            // The repository is resolved from the URL in the wizard data and used by every later
            // server call and dialog.
            this.repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(this.data.RepositoryUrl);

            SetResourceStrings();

            // Starts from the value already stored in the wizard data, so going back and forward
            // keeps the checkbox state.
            this.CheckBox_ResolveOrSuspend.IsChecked = this.data.ShouldResolveDeliveredOrSuspendReviewed;
            this.ButtonPanel.SetNavigationHandler(this);

            // The asynchronous code-review lookups run only in review mode; deliver mode never
            // fills the owner set or the target streams.
            if (!data.ForDeliver)
            {
                InitializeCodeReview();
            }

            Loaded += OnLoaded;
        }

        /// <summary>
        /// Sets the header, checkbox and default subject texts according to the deliver or review
        /// mode, then the labels both modes share.
        /// </summary>
        private void SetResourceStrings()
        {
            if (this.data.ForDeliver)
            {
                this.TopStackPanel.PanelName = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_PannelName;
                this.TopStackPanel.PanelSummary = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_PannelSummary;
                this.CheckBox_ResolveOrSuspend.Content = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_CheckBox_ResolveWorkItems;
                this.TextBox_ReviewSubject.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBox_ReviewSubject;
            }
            else
            {
                this.TopStackPanel.PanelName = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_PannelName;
                this.TopStackPanel.PanelSummary = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_PannelSummary;
                this.CheckBox_ResolveOrSuspend.Content = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_CheckBox_SuspendChangeSets;
                this.TextBox_ReviewSubject.Text = WorkItemUIResourceUtil.SubmitForReviewWizardPage2_TextBox_ReviewSubject;
            }
            this.TextBlock_AddComment.Text = WorkItemUIResourceUtil.SubmitForCodeReview_CommonReviewPage_2;
            this.GroupBox_Review.Header = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_GroupBox_Review;
            this.TextBlock_ReviewMessage.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBlock_ReviewMessage;
            this.Button_AddReviewer.Content = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_Button_AddReviewer;
            this.Button_RemoveReviewer.Content = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_Button_RemoveReviewer;
            this.TextBlock_ReviewSubject.Text = WorkItemUIResourceUtil.DeliverAndResolveWizardPage2_TextBlock_ReviewSubject;
        }
        /// <summary>
        /// Starts the first of the chained background operations; the work item ids are computed
        /// once here and passed along the whole chain.
        /// </summary>
        private void InitializeCodeReview()
	    {
		    HashSet<string> workItemIds = getWorkItemIdsSet();

		    OperationRunner<HashSet<string>, object> fetchWorkItemOwnersRunner = new OperationRunner<HashSet<string>, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this.parentControl, WorkItemUIResourceUtil.SubmitForCodeReview_GroupName));

			// The lambda ignores its own argument and uses the captured workItemIds, which is the
			// same set passed as input.
			fetchWorkItemOwnersRunner.Run((workitemIds, monitor) => 
			{ 
				try 
				{
					this.fetchWorkItemOwners(this.repository, workItemIds, new SubProgressMonitor(monitor, 100));
					return null;
				} 
				finally 
				{
					monitor.Done();
				} 
			}, workItemIds, this.fetchWorkItemOwnersCompleted); 
		}
        /// <summary>
        /// Runs when the owner fetch ends; a failure is only traced, so the chain still continues
        /// with an empty or partial owner set, and the owner check later fails.
        /// </summary>
        void fetchWorkItemOwnersCompleted(HashSet<string> workItemIds, object result, bool isCanceled, Exception exception)
	    {
		    if (isCanceled) { return;}

		    if (exception != null)
		    {
                RTCTrace.Msg(TraceLevel.Warning, exception);
		    }

		    // Second step of the chain: asks whether any work item's editor shows the code-review
		    // presentation, producing a bool.
		    OperationRunner<HashSet<string>, bool> runner = new OperationRunner<HashSet<string>, bool>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this.parentControl, WorkItemUIResourceUtil.SubmitForCodeReview_GroupName)); 

            
		    runner.Run((workitemIds,  monitor)  =>
			{
				try 
				{
					return this.checkCodeReviewInPresentation(workItemIds,  new SubProgressMonitor(monitor, 100));
				} 
				finally 
				{
					monitor.Done();
				}
			}, workItemIds,  this.checkCodeReviewInPresentationCompleted);
	    }
        /// <summary>
        /// A failure here is reported to the user and stops the chain, so the page keeps its plain
        /// reviewer layout.
        /// </summary>
        void checkCodeReviewInPresentationCompleted(HashSet<string> workItemIds, bool isCodeReviewPresentationPresent, bool isCanceled, Exception exception)
	    {
		    if (isCanceled) { return;}

		    if (exception != null)
		    {
			    ExceptionHandler.HandleException (WorkItemUIResourceUtil.SubmitForCodeReview_FetchingCodeReviewOption, 
										        WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingCodeReviewOption,
										        exception);
			    return;
		    }
		    this.SetCodeReviewGroup(workItemIds, isCodeReviewPresentationPresent);
	    }
        /// <summary>
        /// When the code-review presentation exists, switches the page to the code-review layout:
        /// it shows the stream group, hides the subject and due date grid, and starts the target
        /// stream lookup. Otherwise nothing changes.
        /// </summary>
        private void SetCodeReviewGroup(HashSet<string> workItemIds, bool isCodeReviewPresentationPresent)
	    {
		    if (isCodeReviewPresentationPresent)
		    {
			    this.TopStackPanel.PanelSummary = WorkItemUIResourceUtil.SubmitForCodeReview_WizardDescription;
			    this.GroupBox_Review.Header = WorkItemUIResourceUtil.SubmitForCodeReview_ReviewersGroup;
			    this.TextBlock_ReviewMessage.Text = WorkItemUIResourceUtil.SubmitForCodeReview_ApprovalDescription;

			    this.GroupBox_SelectStream.Header = WorkItemUIResourceUtil.SubmitForCodeReview_GroupName;
			    this.TextBlock_TargetStreamLabel.Text = WorkItemUIResourceUtil.SubmitForCodeReview_TargetStreamLabel;
			    this.Button_SelectStream.Content = WorkItemUIResourceUtil.SubmitForCodeReview_SelectStreamButton;

			    this.GroupBox_SelectStream.Visibility = Visibility.Visible;
			    ((Window)this.Parent).MinHeight = 550; 
			    this.Grid_Subject_DueDate.Visibility = Visibility.Collapsed;

			    // Third step of the chain; its input is null because the lambda uses the captured
			    // work item ids.
			    OperationRunner<object, Object> runner = new OperationRunner<object, Object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this.parentControl, WorkItemUIResourceUtil.SubmitForCodeReview_GroupName)); 

			    runner.Run((opInput, monitor)  =>
				    {
					    try 
					    { 
						    this.getCodeReviewTargetStream(workItemIds,  new SubProgressMonitor(monitor, 100));
						    return null;
					    } 
					    finally 
					    { 
						    monitor.Done(); 
					    }
				    }, null, this.getCodeReviewTargetStreamCompleted);
		    }
	    }
        /// <summary>
        /// Finish enablement is refreshed before the cancel and error checks, so it reflects
        /// whatever target streams were gathered even if the operation failed.
        /// </summary>
        void getCodeReviewTargetStreamCompleted(object argument, object result, bool isCanceled, Exception exception)
	    {
		    updateFinishButtonEnablement();
		    if (isCanceled) { return; }

		    if (exception != null)
		    {
			    ExceptionHandler.HandleException (WorkItemUIResourceUtil.SubmitForCodeReview_FetchingCodeReviewOption, 
										        WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingCodeReviewOption,
										        exception);
			    return;
		    }
		    this.SetCodeReviewTargetStreamGroup();
	    }
        /// <summary>
        /// Shows at most one warning, in priority order: the user does not own every work item;
        /// exactly one work item already has a code review; several code reviews exist. If none of
        /// these applies, it clears the error. It then shows the resolved target stream name.
        /// </summary>
        void SetCodeReviewTargetStreamGroup()
        {
            String wiIdWithCodeReview = this.codeReviewTargetStream.getWiWithCodeReviewActive();
            // Also true when no owners were fetched, since the owner check returns false on an
            // empty set.
            if (!this.isLoggedInUserWorkItemOwner())
            {
                this.TopStackPanel.OnError(WorkItemUIResourceUtil.SubmitForCodeReviewAction_NotAuthorWarningDescription);
            }
            else if (wiIdWithCodeReview != null)
            {
                // If the item id matches no work item in the wizard data, no message is shown and
                // the previous error is not cleared.
                int? wiId = this.getWorkitemId(wiIdWithCodeReview);
                if (wiId.HasValue)
                {
                    this.TopStackPanel.OnError(String.Format(WorkItemUIResourceUtil.SubmitForCodeReviewAction_CodeReviewExistsWarningDescription, wiId.Value));
                }
            }
            else if (this.codeReviewTargetStream.hasMultipleTargetStreams())
            {
                this.TopStackPanel.OnError(WorkItemUIResourceUtil.SubmitForCodeReviewAction_CodeReviewsExistWarningDescription);
            }
            else
            {
                this.TopStackPanel.ClearError();
            }

            // Uses the same resolution as Finish, so the label matches the stream that will be
            // submitted.
            TargetStream targetStream = this.codeReviewTargetStream.getTargetStream();
            if (targetStream != null)
            {
                this.TextBlock_TargetStream.Text = targetStream.streamName;
            }
            else
            {
                this.TextBlock_TargetStream.Text = WorkItemUIResourceUtil.SubmitForCodeReview_TargetStreamNoneLabel;
            }
        }
        /// <summary>
        /// Work items listed directly in the wizard data take precedence; change set wrappers are
        /// read only when that list is null. An empty, non-null list therefore yields an empty set.
        /// </summary>
        private HashSet<string> getWorkItemIdsSet()
        {
            HashSet<string> itemIds = new HashSet<string>();

            if (data.WorkItems != null)
            {
                foreach (var workItem in data.WorkItems)
                {
			        itemIds.Add(workItem.ItemId);
                }
            }
            else if (data.changeSetWrappers != null)
            {
                foreach (var changeSetWrapper in data.changeSetWrappers)
                {
                    foreach (WorkItemDataInChangeset workitem in changeSetWrapper.WorkItems)
                    {
                        itemIds.Add(workitem.WorkItemItemId);
                    }
                }
            }
            return itemIds;
        }
        /// <summary>
        /// Maps a work item item id back to its numeric id, searching the same source
        /// getWorkItemIdsSet used; returns null when nothing matches.
        /// </summary>
        private int? getWorkitemId(String itemId)
        {
            if (data.WorkItems != null)
            {
	            var workitem = data.WorkItems.Find (x => x.ItemId.Equals (itemId));
	            if (workitem != null)
	            {
		            return workitem.Id;
	            }
            }
            else if (data.changeSetWrappers != null)
            {
                foreach (var changeSetWrapper in data.changeSetWrappers)
                {
                    var workItemData = changeSetWrapper.WorkItems.Find (x => x.WorkItemItemId.Equals (itemId));
                    if (workItemData != null)
                    {
                        return workItemData.Id;
                    }
                }
            }
            
            return null;
        }
        /// <summary>
        /// Runs on a worker thread. It spends 10 of 100 units loading the target workspace and
        /// splits the remaining 90 among the work items, e.g. 4 items get 22 each.
        /// </summary>
        void getCodeReviewTargetStream(HashSet<string> workItemIds, IProgressMonitor topMonitor)
	    {
		    IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, WorkItemUIResourceUtil.SubmitForCodeReview_FetchingTargetStream, 100); 

            // set default Target to current Workspace
		    var targetWorkspaceId = this.data.TargetWorkspaceItemId; 
            var targetworkspace = this.getWorkspace(targetWorkspaceId, new SubProgressMonitor(monitor, 10));
            // Only a stream becomes the default target; a plain workspace leaves the default null.
            if (targetworkspace.Stream)
            {
	            this.codeReviewTargetStream.setDefaultTargetStream(targetworkspace.ItemId, targetworkspace.Name);
            }

            if (workItemIds != null && workItemIds.Count > 0)
            {
                foreach (var workItemId in workItemIds)
                {
                    // Each work item is queried separately and a failure is traced and skipped, so
                    // one bad item does not stop the others.
                    try
                    {
                        ScmWorkspace workspace = FilesystemWorkItemClient.DefaultInstance.getCodeReviewTargetStream(this.data.RepositoryUrl, workItemId, new SubProgressMonitor(monitor, 90 / workItemIds.Count));
                        // A null result means the work item has no code review yet; only reviewed
                        // items are recorded.
                        if (workspace != null)
			            {
				            // this work item has code review
				            this.codeReviewTargetStream.addTargetStream(workItemId, new TargetStream(workspace.ItemId, workspace.Name));
			            }
			
                    }
                    catch (Exception e)
                    {
			            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingTargetStream + e);
                    }
                }
            }
	    }
        /// <summary>
        /// True only when at least one owner was found and every owner equals the logged-in
        /// contributor's item id. For example, owners {A} with user A gives true, and owners {A, B}
        /// gives false.
        /// </summary>
        bool isLoggedInUserWorkItemOwner()
	    {
		    if (wiOwnersSet == null || wiOwnersSet.Count < 1)
			    return false;

		    // user should be the only owner of the all the selected workitems
		    var loggedInContributor = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetCurrentLoggedInContributor(repository);
            return wiOwnersSet.All(x => x.Equals(loggedInContributor.ItemId));
	    }
        /// <summary>
        /// Runs on a worker thread. It fetches each work item, reads its owner attribute and adds
        /// it to wiOwnersSet, giving each item an equal share of 100 progress units, e.g. 3 items
        /// get 33 each.
        /// </summary>
        void fetchWorkItemOwners(com.ibm.team.repository.common.ITeamRepository repo, HashSet<string> workItemItemIds, IProgressMonitor monitor)
	    {
		    if (workItemItemIds != null && workItemItemIds.Count > 0)
		    {
			    try
			    {
				    foreach (String workItemItemId in workItemItemIds)
				    {
					    // get each work item and its owner
					    com.ibm.team.workitem.rest.dto.ContributorDTO ownerContributor = 
						    com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance.GetWorkItem(workItemItemId, repo, true, false, false, false, 
							    new SubProgressMonitor(monitor, 100/workItemItemIds.Count)).Attributes.ToList().Find(x => x.Key.Equals("owner")).Value as com.ibm.team.workitem.rest.dto.ContributorDTO;
                        // Work items whose owner value is not a contributor are left out of the
                        // set and do not count against the user.
                        if (ownerContributor != null)
					    {
						    wiOwnersSet.Add(ownerContributor.ItemId);
					    }
				    }
			    }
			    finally
			    {
				    monitor.Done();
			    }
		    }
	    }
        Workspace getWorkspace(String itemId, IProgressMonitor monitor)
	    {
            Workspace ws = FilesystemClient.DefaultInstance.GetWorkspace(repository, itemId, monitor);
            return ws;
	    }
        /// <summary>
        /// The Back button stays enabled only when the wizard added work items to change sets that
        /// had none; review mode starts with Finish disabled until the checks below allow it.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!this.data.ChangeSetWithNoWorkItem)
            {
                ButtonPanel.EnableBackButton = false;
            }
            if (!this.data.ForDeliver)
            {
                ButtonPanel.EnableFinishButton = false;
            }
            this.dueDatePicker.Enabled = reviewers.Count > 0;
            updateFinishButtonEnablement();
        }
        /// <summary>
        /// Opens a contributor picker whose texts depend on the mode, and appends each newly
        /// selected contributor once.
        /// </summary>
        void OnAddReviewer(object sender, RoutedEventArgs e)
        {

            String dialogTitle = data.ForDeliver ? ScmWorkItemLibraryResources.OpenUsers
                                                                : WorkItemUIResourceUtil.SubmitForCodeReview_SelectReviewerTitle;

            String headerDescription = data.ForDeliver? String.Empty
                                                                : WorkItemUIResourceUtil.SubmitForCodeReview_SelectReviewerTitle;

            String dialogDescription = data.ForDeliver? ScmWorkItemLibraryResources.ChooseUsersAsReviewers
                                                                   : WorkItemUIResourceUtil.SubmitForCodeReview_SelectReviewerDescription;

            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, repository, true, dialogTitle, dialogDescription, headerDescription);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult == true)
            {
                foreach (com.ibm.team.process.common.ContributorWorkingCopy selectedContributor in dialog.GetSelectedContributors())
                {
                    // A contributor already in the list is skipped, so repeated selections never
                    // duplicate a reviewer.
                    if (!reviewersSet.Contains(selectedContributor.ItemId))
                    {
                        reviewers.Add(new Reviewer(selectedContributor.ItemId, selectedContributor.Name));
                        reviewersSet.Add(selectedContributor.ItemId);
                    }
                }
            }

            // A due date only makes sense with reviewers, so the picker is enabled only while the
            // list is non-empty.
            this.dueDatePicker.Enabled = reviewers.Count > 0;
            updateFinishButtonEnablement();
        }

        /// <summary>
        /// Only review mode is handled; in deliver mode the Finish state is left unchanged. With at
        /// least one reviewer, Finish is enabled in the code-review layout only if the user owns
        /// every work item, no work item already has a review, and a target stream resolves. In the
        /// plain layout, one reviewer is enough.
        /// </summary>
        void updateFinishButtonEnablement()
	    {
		    if (!this.data.ForDeliver) // submit for code review
		    {
			    this.ButtonPanel.EnableFinishButton = false;
			    if (this.reviewers.Count > 0)
			    {
				    if (GroupBox_SelectStream.Visibility == Visibility.Visible)
				    {
					    if (isLoggedInUserWorkItemOwner() &&
							    !this.codeReviewTargetStream.isCodeReviewAlreadyActive() &&
							    codeReviewTargetStream.getTargetStream() != null)
					    {
						    ButtonPanel.EnableFinishButton = true;
					    }
				    }
				    else if (this.Grid_Subject_DueDate.Visibility == Visibility.Visible)
				    {
					    ButtonPanel.EnableFinishButton = true;
				    }
			    }
		    }
	    }
        /// <summary>
        /// A stream chosen here becomes the current target and overrides the default and any stream
        /// found from existing reviews.
        /// </summary>
        void OnSelectStream(object sender, RoutedEventArgs e)
        {
            WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(this.repository, false, true, false);
            com.ibm.team.scm.ui.dialogs.WorkspaceStreamPickerDialog dialog = new com.ibm.team.scm.ui.dialogs.WorkspaceStreamPickerDialog(this, dataContext);
            WPFUtil.ShowModalDialog(dialog);

            if ((true == dialog.DialogResult) && (null != dialog.SelectedWorkspace))
            {
                com.ibm.team.scm.common.BasicWorkspaceDetails selectedStream = dialog.SelectedWorkspace;
                this.TextBlock_TargetStream.Text = selectedStream.Name;
                this.codeReviewTargetStream.setCurrentTargetStream(selectedStream.ItemId, selectedStream.Name);
            }

            updateFinishButtonEnablement();
        }
        /// <summary>
        /// Runs on a worker thread and walks pages, sections and presentations of each work item's
        /// editor presentation. It returns true on the first presentation whose id is the
        /// code-review kind. A failure for one work item is traced and the next one is checked.
        /// </summary>
        private bool checkCodeReviewInPresentation(HashSet<string> workItemIds, IProgressMonitor topMonitor)
	    {
            if (workItemIds != null && workItemIds.Count > 0)
            {
			    IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor,  WorkItemUIResourceUtil.SubmitForCodeReview_FetchingCodeReviewOption, 100); 
                foreach (var workItemId in workItemIds) 
			    {
				    try
				    {
					    com.ibm.team.workitem.rest.dto.EditorPresentationDTO editorPresentation = com.ibm.team.workitem.client.internalimpl.WorkItemClient.DefaultInstance.GetEditorPresentation(workItemId, this.repository, new SubProgressMonitor(monitor, 100/workItemIds.Count)); 
					    if ( editorPresentation != null) 
					    {
						    if (editorPresentation.Pages != null)
						    {
							    foreach (com.ibm.team.workitem.rest.dto.PagePresentationDTO page in editorPresentation.Pages) 
							    {
								    if (page.Sections != null)
								    {
									    foreach (com.ibm.team.workitem.rest.dto.SectionPresentationDTO section in page.Sections) 
									    {
										    // Get section  PresentationDTO of this presentation
										    if (section.Presentations != null)
										    {
											    foreach (com.ibm.team.workitem.rest.dto.PresentationDTO presentation in section.Presentations) 
											    { 
												    // Assumes every presentation has a non-null id; a
												    // null id throws, is traced, and the rest of that
												    // work item is skipped.
												    if (presentation.PresentationId.Equals("com.ibm.team.filesystem.kind.codeReview"))
                                                    {
													    return true;
                                                    }
											    }
										    }
									    }
								    }
							    }
						    }
					    }
				    }
				    catch (Exception e)
				    {
					    RTCTrace.Msg(TraceLevel.Warning, WorkItemUIResourceUtil.SubmitForCodeReview_ErrorFetchingCodeReviewOption + e);
				    }
			    }
            }
		    return false;
	    }
        /// <summary>
        /// Removes every selected reviewer from both the list and the id set so they stay in step.
        /// </summary>
        void OnRemoveReviewer(object sender, RoutedEventArgs e)
        {
            if (ListBox_Reviewers.SelectedItems != null)
            {
                // The selection is copied first because removing items from the bound collection
                // also changes SelectedItems while it would be enumerated.
                List<Reviewer> selectedReviewers = new List<Reviewer>(ListBox_Reviewers.SelectedItems.Count);
                foreach (object o in ListBox_Reviewers.SelectedItems)
                {
                    selectedReviewers.Add(o as Reviewer);
                }
                for (int i = 0; i < selectedReviewers.Count; i++)
                {
                    reviewers.Remove(selectedReviewers[i]);
                    reviewersSet.Remove(selectedReviewers[i].ItemId);
                }
            }
            this.dueDatePicker.Enabled = reviewers.Count > 0;
            updateFinishButtonEnablement();
        }

        /// <summary>
        /// Replaces the work item list with an empty one rather than null, which also makes
        /// getWorkItemIdsSet ignore the change set wrappers.
        /// </summary>
        public override void GoBack()
        {
            // clear the attached workitem for change sets whose workitems were added by the wizard
            this.data.WorkItems = new List<com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary>();
            base.GoBack();
        }

        /// <summary>
        /// Copies the page's choices into the wizard data and returns it to the controller as a
        /// finished result.
        /// </summary>
        public override void Finish()
        {
            this.data.IsFinished = true;
            this.data.ShouldResolveDeliveredOrSuspendReviewed = this.CheckBox_ResolveOrSuspend.IsChecked == true;
            this.data.WorkItemComment = this.TextBox_WorkItemComment.Text;

            // Subject and due date are stored only with at least one reviewer; otherwise the
            // reviewer ids, subject and due date in the data keep their previous values.
            if (reviewers != null && reviewers.Count > 0)
            {
                data.ReviewerItemIds = new String[this.reviewers.Count];
                int index = 0;
                foreach (Reviewer reviewer in this.reviewers)
                {
                    data.ReviewerItemIds[index++] = reviewer.ItemId;
                }

                this.data.ApprovalSubject = this.TextBox_ReviewSubject.Text;
                if (this.dueDatePicker.Checked)
                {
                    this.data.IsDueDateSet = true;
                    this.data.DueDate = GetDueDate();
                }
                else
                {
                    this.data.IsDueDateSet = false;
                }

            }
            // code review
		    var targetStream = codeReviewTargetStream.getTargetStream();
		    if (targetStream != null)
		    {
			    this.data.CodeReviewTargetStreamId =  targetStream.streamId;
		    }

            Controller.OnReturn(this, new WizardReturnEventArgs(com.ibm.team.foundation.ui.wizards.WizardResult.Finished, data));
        }

        /// <summary>
        /// Takes the picked day at 12:00 local time, converts it to UTC and returns the
        /// milliseconds since the epoch. For example, with a UTC+2 offset, noon becomes 10:00 UTC
        /// on the same day. Using noon keeps the calendar day unchanged for offsets of up to twelve
        /// hours.
        /// </summary>
        private long GetDueDate()
        {
            DateTime date = this.dueDatePicker.Value.Date;
            DateTime dueDate = new DateTime(date.Year, date.Month, date.Day, 12, 0, 0);
            dueDate = dueDate.ToUniversalTime();
            long secs = (long)dueDate.Subtract(date1970).TotalMilliseconds;
            return secs;
        }

        /// <summary>
        /// List item bound to the reviewers list box, holding the contributor item id and display
        /// name.
        /// </summary>
        private class Reviewer
        {
            public Reviewer(String itemId, String name)
            {
                this.ItemId = itemId;
                this.Name = name;
            }
            /// <summary>
            /// Creates a new image on every read.
            /// </summary>
            public static BitmapImage UserIcon { get { return new BitmapImage(WorkItemImagePool.GetImageUri("user_obj.gif", "Navigator/")); } }
            public String ItemId { get; set; }
            public String Name { get; set; }
        }
        /// <summary>
        /// Pairs a stream's item id with its display name.
        /// </summary>
        private class TargetStream
        {
            public String streamId;
            public String streamName;

            public TargetStream(String streamId, String streamName)
            {
                this.streamId = streamId;
                this.streamName = streamName;
            }
        }
        /// <summary>
        /// Holds the streams a code review can target: the default from the target workspace, the
        /// one picked by the user, and the streams of existing reviews keyed by work item item id.
        /// </summary>
        private class CodeReviewTargetStream
        {

            private Dictionary<String, TargetStream> wiIdToStream = new Dictionary<String, TargetStream>();
            public TargetStream currentTargetStream { get; set; }
            public TargetStream defaultTargetStream { get; set; }

            /// <summary>
            /// Counts distinct stream ids, so two work items reviewed against the same stream do
            /// not count as multiple.
            /// </summary>
            public bool hasMultipleTargetStreams()
            {
                return this.wiIdToStream.Values.Select(x => x.streamId).Distinct().Count() > 1;
            }
            /// <summary>
            /// Returns the work item key only when exactly one work item has an existing review;
            /// with none or several it returns null.
            /// </summary>
            public String getWiWithCodeReviewActive()
            {
                if (wiIdToStream.Count == 1)
                    return wiIdToStream.First().Key;
                return null;
            }
            /// <summary>
            /// Despite its name it returns the first non-null stream among the recorded reviews, or
            /// null.
            /// </summary>
            public TargetStream hasTargetStream()
            {
                foreach (TargetStream stream in wiIdToStream.Values)
                {
                    if (stream != null)
                        return stream;
                }
                return null;
            }
            /// <summary>
            /// Resolution order: the user's pick; the default if existing reviews use two or more
            /// distinct streams; the single stream shared by the existing reviews; and finally the
            /// default. For example, reviews on streams A and B give the default, and two reviews
            /// both on A give A.
            /// </summary>
            public TargetStream getTargetStream()
            {
                if (currentTargetStream != null)
                    return currentTargetStream;
                if (hasMultipleTargetStreams())
                    return this.defaultTargetStream;
                TargetStream targetStream = this.hasTargetStream();
                if (targetStream == null)
                    return this.defaultTargetStream;
                return targetStream;
            }


            /// <summary>
            /// Dictionary.Add throws on a key already present; the caller adds each work item id
            /// once from a set.
            /// </summary>
            public void addTargetStream(String workItemId, TargetStream stream)
            {
                wiIdToStream.Add(workItemId, stream);
            }
            /// <summary>
            /// True as soon as any work item has an existing review, which keeps Finish disabled in
            /// the code-review layout.
            /// </summary>
            public bool isCodeReviewAlreadyActive()
            {
                return this.wiIdToStream.Count > 0;
            }
            public void setDefaultTargetStream(String streamItemId, String streamName)
            {
                this.defaultTargetStream = new TargetStream(streamItemId, streamName);

            }
            public void setCurrentTargetStream(String streamItemId, String streamName)
            {
                this.currentTargetStream = new TargetStream(streamItemId, streamName);

            }
        }
    }
}
