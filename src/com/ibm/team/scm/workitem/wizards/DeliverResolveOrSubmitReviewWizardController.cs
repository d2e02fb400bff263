/*
 * Runs a wizard that delivers, resolves or submits change sets for review, and keeps every input
 * and choice in one data object that the pages share. Either constructor builds that data object
 * and publishes it as WizardData. When the change sets have no work item, the wizard opens on
 * Page1 and then moves to Page2; otherwise it opens directly on Page2. Each page the controller
 * creates is recorded, so Cleanup can clean up all of them before the base cleanup runs.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.workitem.wizards
{
    public class DeliverResolveOrSubmitReviewWizardController : WizardController
    {
        private DeliverResolveOrSubmitReviewWizardData data;
        /// <summary>
        /// Every page returned by CreateFirstPage or CreateNextPage is added here. Cleanup relies
        /// on this list to reach each page.
        /// </summary>
        private List<RTCPage> _createdPages = new List<RTCPage>();

        public DeliverResolveOrSubmitReviewWizardController(bool forDeliver, DependencyObject control, string title,
            string repositoryUrl, string targetWorkspaceItemId, string[] changeSetItemIds, bool changeSetWithNoWorkItem)
            : base(control, title)
        {
            // This constructor takes change set ids directly, so the data object's
            // changeSetWrappers stays null.
            data = new DeliverResolveOrSubmitReviewWizardData(forDeliver, repositoryUrl, targetWorkspaceItemId,
                changeSetItemIds, changeSetWithNoWorkItem);
            WizardData = data;
        }

        public DeliverResolveOrSubmitReviewWizardController(bool forDeliver, DependencyObject control, string title,
            string repositoryUrl, string targetWorkspaceItemId,
            List<ChangeSetWrapper> changeSetWrappers, bool changeSetWithNoWorkItem)
            : base(control, title)
        {
            // This constructor takes wrappers; the data object takes the ids from them and also
            // keeps the list.
            data = new DeliverResolveOrSubmitReviewWizardData(forDeliver, repositoryUrl, targetWorkspaceItemId,
                        changeSetWrappers, changeSetWithNoWorkItem);
            WizardData = data;
        }

        override public Page CreateFirstPage()
        {
            RTCPage createdPage;
            // The data flag chooses the starting page. Only Page1 gets the extra true argument.
            if (data.ChangeSetWithNoWorkItem)
            {
                createdPage = new DeliverResolveOrSubmitReviewWizard_Page1(Parent, DialogTitle, this, true);
            }
            else
            {
                createdPage = new DeliverResolveOrSubmitReviewWizard_Page2(Parent, DialogTitle, this);
            }
            _createdPages.Add(createdPage);
            return createdPage;
        }

        public override Page CreateNextPage(Page currentPage)
        {
            // Only Page1 has a successor. For Page2 or any other page, the current page is
            // returned unchanged, and nothing is added to _createdPages.
            if (currentPage is DeliverResolveOrSubmitReviewWizard_Page1)
            {
                var createdPage = new DeliverResolveOrSubmitReviewWizard_Page2(Parent, DialogTitle, this);
                _createdPages.Add(createdPage);
                return createdPage;
            }
            return currentPage;
        }

        override protected void Cleanup()
        {
            foreach (RTCPage createdPage in _createdPages)
            {
                // Pages are cleaned up in the order they were created, and before base.Cleanup
                // runs.
                createdPage.Cleanup();
            }
            base.Cleanup();
        }
    }

    /// <summary>
    /// Shared state for the wizard. The constructor arguments are fixed through private setters.
    /// The public setters in the regions below are values that pages fill in; they keep their type
    /// defaults (null, false, 0) until something sets them.
    /// </summary>
    public class DeliverResolveOrSubmitReviewWizardData
    {
        public bool ForDeliver { get; private set; }
        public string RepositoryUrl { get; private set; }
        public string TargetWorkspaceItemId { get; private set; }
        /// <summary>
        /// ChangeSet ids.
        /// </summary>
        public string[] ChangeSetItemIds { get; private set; }
        public bool ChangeSetWithNoWorkItem { get; private set; }

#region Data for work item update
        public string WorkItemComment { get; set; }
#endregion

#region Data for resolve or suspend
        /// <summary>
        /// Initialize sets the starting value from ForDeliver. For example, forDeliver true gives
        /// true (resolve), and false gives false (suspend).
        /// </summary>
        public bool ShouldResolveDeliveredOrSuspendReviewed { get; set; }
#endregion

#region Data for review
        public string[] ReviewerItemIds { get; set; }
        public string ApprovalSubject{ get; set; }
        public bool IsDueDateSet { get; set; }
        public long DueDate { get; set; }
        public string CodeReviewTargetStreamId { get; set; }
#endregion

#region Other internal wizard data
        /// <summary>
        /// Set only by the wrapper constructor; after the id constructor it is null.
        /// </summary>
        public List<ChangeSetWrapper> changeSetWrappers { get; set; }
        public List<com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary> WorkItems { get; set; }
        /// <summary>
        /// False until something sets it; nothing shown here changes it.
        /// </summary>
        public bool IsFinished { get; set; }
#endregion

        public DeliverResolveOrSubmitReviewWizardData(bool forDeliver, string repositoryUrl, string targetWorkspaceItemId,
            string[] changeSetItemIds, bool changeSetWithNoWorkItem)
        {
            Initialize(forDeliver, repositoryUrl, targetWorkspaceItemId, changeSetItemIds, changeSetWithNoWorkItem);
        }

        /// <summary>
        /// Both constructors end up here, so the resolve-or-suspend default is applied the same way
        /// whichever input form was used.
        /// </summary>
        private void Initialize(bool forDeliver, string repositoryUrl, string targetWorkspaceItemId,
            string[] changeSetItemIds, bool changeSetWithNoWorkItem)
        {
            ForDeliver = forDeliver;
            RepositoryUrl = repositoryUrl;
            TargetWorkspaceItemId = targetWorkspaceItemId;
            ChangeSetItemIds = changeSetItemIds;
            ChangeSetWithNoWorkItem = changeSetWithNoWorkItem;

            //=====================================================================
            // the resolve/suspend choice has different default values
            // for deliver and for resolve.
            //=====================================================================
            if (forDeliver)
            {
                ShouldResolveDeliveredOrSuspendReviewed = true;
            }
            else /* when it's not to deliver, then it's to resolve. */
            {
                ShouldResolveDeliveredOrSuspendReviewed = false; /* for resolve, the default is suspend. */
            }
        }

        public DeliverResolveOrSubmitReviewWizardData(bool forDeliver, string repositoryUrl, string targetWorkspaceItemId,
            List<ChangeSetWrapper> changeSetWrappers, bool changeSetWithNoWorkItem)
        {
            // The array is sized to the wrapper count and filled in list order, so ids[i] belongs
            // to changeSetWrappers[i]. For example, three wrappers give ids at positions 0, 1 and
            // 2. A null list would throw at Count.
            var changesetsInfo = new string[changeSetWrappers.Count];
            int count = 0;
            foreach (var changeSetWrapper in changeSetWrappers)
            {
                changesetsInfo[count++] = changeSetWrapper.ChangeSetId;
            }

            //=====================================================================
            // Keep the changesetwrappers as well as the changeset ids taken
            // from them.
            //=====================================================================
            this.changeSetWrappers = changeSetWrappers;

            // Initialize does not touch changeSetWrappers, so the assignment above survives it.
            Initialize(forDeliver, repositoryUrl, targetWorkspaceItemId, changesetsInfo, changeSetWithNoWorkItem);
        }
    }
}
