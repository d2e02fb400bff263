/*
 * Runs a two-page wizard for choosing a baseline to replace a component with. The chosen baseline
 * is kept in one data object that both pages read and write. The controller builds that object
 * from the component wrapper and publishes it as WizardData, and each page casts it back to reach
 * the repository, workspace and component identifiers. The first page is built on request, and the
 * second is built only when moving on from the first. Running the operation only marks the return
 * as successful, so callers read SelectedBaseline and IsHierarchyOperation afterwards to learn
 * what the user chose.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.baselinepicker;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.replacebaseline
{
    public class ReplaceWithBaselineWizardController : WizardControllerWithOperationRunner
    {

        private readonly ReplaceWithBaselineWizardData data;
        public ComponentWrapper Wrapper { get; private set; }
        public bool IsSuccessfulReturn { get; private set; }
        public BaselineListDialogData SelectedBaseline { get { return data.SelectedBaseline; } }
        /// <summary>
        /// Every page built by CreateFirstPage or CreateNextPage is appended here, in the order it
        /// was created.
        /// </summary>
        private List<RTCPage> createdPages = new List<RTCPage>();

        /// <summary>
        /// Same as the four-argument constructor with isBlocking set to true.
        /// </summary>
        public ReplaceWithBaselineWizardController(DependencyObject parent, ComponentWrapper wrapper, string dialogTitle) : this(parent, wrapper, dialogTitle, true)
        {
        }

        public ReplaceWithBaselineWizardController(DependencyObject parent, ComponentWrapper wrapper, string dialogTitle, bool isBlocking) : base(parent, dialogTitle,isBlocking)
        {

            data = new ReplaceWithBaselineWizardData(wrapper);
            
            // Pages get their data by casting controller.WizardData to
            // ReplaceWithBaselineWizardData, so without this assignment their data field would be
            // null.
            WizardData = data;
        }

        public override Page CreateFirstPage()
        {
             ReplaceWithBaselineWizard_Page1 firstPage = new ReplaceWithBaselineWizard_Page1(this);
             // Initialize starts fetching the component's baselines from the identifiers held in
             // data, so the first page opens already populated.
             firstPage.Initialize();

             createdPages.Add(firstPage);
             return firstPage;
        }

        public override Page CreateNextPage(Page currentPage)
        {
            RTCPage result = null;
            
            // Only the first page has a successor, and a new second page is built on each call.
            // Any other page yields null.
            if (currentPage is ReplaceWithBaselineWizard_Page1) {
                result = new ReplaceWithBaselineWizard_Page2(this);
                createdPages.Add(result);
            }

            return result;
        }

        public bool IsHierarchyOperation()
        {
            return data.ReplaceWithHierarchy;
        }

        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
           // No replace work is done here; whenever the operation runs, the return is flagged as
           // successful.
           IsSuccessfulReturn = true;
           return null;
        }
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
        }
    }

    class ReplaceWithBaselineWizardData
    {
        private readonly ComponentWrapper wrapper;
        /// <summary>
        /// Starts from the stored preference, so the hierarchy choice carries over from the
        /// previous session.
        /// </summary>
        private bool replaceWithHierarchy = ScmPreferences.Instance.ReplaceBaselineWithHierarchy;

        public ReplaceWithBaselineWizardData(ComponentWrapper wrapper)
        {
            this.wrapper = wrapper;
        }

        /// <summary>
        /// These pass-through properties read the wrapper on every access instead of caching its
        /// values.
        /// </summary>
        public String RepositoryUrl
        {
            get
            {
                return wrapper.RepositoryURL;
            }
        }

        public String WorkspaceId
        {
            get
            {
                return wrapper.WorkspaceId;
            }
        }

        public String WorkspaceName
        {
            get
            {
                return wrapper.WorkspaceWrapper.Name;
            }
        }

        public Boolean IsStreamContext
        {
            get
            {
                return wrapper.WorkspaceWrapper.IsStream;
            }
        }

        public String ComponentId
        {
            get
            {
                return wrapper.ComponentId;
            }
        }

        /// <summary>
        /// Null until a page copies the picker's selection into it on Next, Finish or double-click.
        /// </summary>
        public BaselineListDialogData SelectedBaseline {get; set; }

        public bool ReplaceWithHierarchy { get { return replaceWithHierarchy; } 
                                           set { replaceWithHierarchy = value; } }


    }
}
