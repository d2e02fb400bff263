/*
 * Drives a three-page wizard for combining or duplicating change sets, with all pages sharing one
 * CombineOrDuplicateChangeSetsWizardData. The controller builds that data from its constructor
 * arguments. It then creates Page1, followed by Page2 and Page3 as the user moves forward. Every
 * page it creates is recorded so Cleanup can call Cleanup on each page before the base wizard
 * cleans up.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.workitem.resources;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.wizards
{
    public class CombineOrDuplicateChangeSetsWizardController : WizardController
    {
        /// <summary>
        /// Keeps pages in creation order. Cleanup relies on this list, so any page returned without
        /// being added here is never cleaned up.
        /// </summary>
        private List<RTCPage> _createdPages = new List<RTCPage>();

        public CombineOrDuplicateChangeSetsWizardController(DependencyObject control, string title, string repositoryUrl, List<PCTreeItem> changeSetTreeItems, bool hasCurrentWorkItem, int currentWorkItemDisplayId, bool forCombineChangeSets) : base(control, title)
        {
            WizardData = new CombineOrDuplicateChangeSetsWizardData(repositoryUrl, changeSetTreeItems, hasCurrentWorkItem, currentWorkItemDisplayId, forCombineChangeSets);
        }

        public override Page CreateFirstPage()
        {
            var page = new CombineOrDuplicateChangeSetsWizard_Page1(DialogTitle, this);
            _createdPages.Add(page);
            return page;
        }

        /// <summary>
        /// Chooses the next page from the type of the current page: Page1 leads to Page2 and Page2
        /// leads to Page3. Any other page, such as Page3, is returned unchanged, so moving forward
        /// past the last page stays on it.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            RTCPage nextPage = null;

            // modify size to content if exists
            if (m_wizardDialog != null)
            {
                m_wizardDialog.SizeToContent = SizeToContent.WidthAndHeight;
            }

            if (currentPage is CombineOrDuplicateChangeSetsWizard_Page1)
            {
                nextPage = new CombineOrDuplicateChangeSetsWizard_Page2(DialogTitle, this);
            }
            else if (currentPage is CombineOrDuplicateChangeSetsWizard_Page2)
            {
                nextPage = new CombineOrDuplicateChangeSetsWizard_Page3(Parent, DialogTitle, this, false);
            }

            if (nextPage != null)
            {
                this._createdPages.Add(nextPage);
                return nextPage;
            }
            else
            {
                return currentPage;
            }
        }

        /// <summary>
        /// Page cleanup runs before the base cleanup.
        /// </summary>
        protected override void Cleanup()
        {
            foreach (var page in this._createdPages)
            {
                page.Cleanup();
            }
            base.Cleanup();
        }
    }

    /// <summary>
    /// Holds the values the wizard was started with, which are set once by the constructor. The
    /// settable properties below are written while the wizard runs.
    /// </summary>
    public class CombineOrDuplicateChangeSetsWizardData
    {
        public string RepositoryUrl { get; private set; }
        public bool HasCurrentWorkItem { get; private set; }
        public int CurrentWorkItemDisplayId { get; private set; }
        public bool ForCombineChangeSets { get; private set; }
        public List<PCTreeItem> ChangeSetTreeItems { get; private set; }

        public bool IsFinished { get; set; }
        public string ChangeSetComment { get; set; }
        public bool IsRemoveOldChangeSets { get; set; }
        public bool IsDiscardOldChangeSets { get; set; }
        public bool IsCurrentOrNoWorkItemMode { get; set; }
        public List<WorkItemSummary> WorkItems { get; set; }

        public CombineOrDuplicateChangeSetsWizardData(string repositoryUrl, List<PCTreeItem> changeSetTreeItems, bool hasCurrentWorkItem, int currentWorkItemDisplayId, bool forCombineChangeSets)
        {
            Initialize(repositoryUrl, changeSetTreeItems, hasCurrentWorkItem, currentWorkItemDisplayId, forCombineChangeSets);
        }

        private void Initialize(string repositoryUrl, List<PCTreeItem> changeSetTreeItems, bool hasCurrentWorkItem, int currentWorkItemDisplayId, bool forCombineChangeSets)
        {
            RepositoryUrl = repositoryUrl;
            ChangeSetTreeItems = changeSetTreeItems;
            HasCurrentWorkItem = hasCurrentWorkItem;
            CurrentWorkItemDisplayId = currentWorkItemDisplayId;
            ForCombineChangeSets = forCombineChangeSets;

            // Starts as not finished whatever the arguments are.
            IsFinished = false;
        }
    }
}
