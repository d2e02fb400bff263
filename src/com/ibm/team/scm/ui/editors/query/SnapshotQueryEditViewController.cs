using com.ibm.team.foundation.ui.editors;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using System.Linq;
using com.ibm.team.scm.rich.rest.dto;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// This controller handles the inital process of running the operation to fetch the details of the selected
    /// snapshot query and then creating the main window controls to create and populate the editor window.
    /// The controller also listens to events in the fields and sets the dirty bit of the editor if any changes
    /// are made.  There is one instance of this controller for each view that remains open from when it is opened
    /// until the operation has completed.   Close the view will destroy the controller.
    /// </summary>
    public class SnapshotQueryEditViewController : QueryItemEditViewController
    {
        private SnapshotQueryEditCriteriaTab criteriaTab;

        public SnapshotQueryEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        protected override void InitializeBeforeLoad()
        {
        }

        /// <summary>
        /// The base data setup runs first so EditorData is ready before the criteria tab binds to
        /// it.
        /// </summary>
        protected override void InitializeTabData()
        {
            base.InitializeTabData();
            criteriaTab.InitializeData(this.EditorData);
        }

        /// <summary>
        /// The created tab is kept because the startup, enable and disable overrides all route to
        /// it.
        /// </summary>
        protected override UserControl CreateCriteriaTab()
        {
            criteriaTab = new SnapshotQueryEditCriteriaTab(this);

            return criteriaTab;
        }

        protected override void DisableCriteriaTabAtStartup()
        {
            criteriaTab.DisableControlsAtStartup();
        }

        protected override void EnableEditorTabs()
        {
            criteriaTab.EnableEditorTab();
        }

        protected override void DisableEditorTabs()
        {
            criteriaTab.DisableEditorTab();
        }

        protected override string GetNewQueryName()
        {
            return ScmUILibrary_VSResources.NEW_SNAPSHOT_QUERY_WINDOW_CAPTION;
        }

        /// <summary>
        /// Builds snapshot criteria from the saved DTO, or empty criteria for a new query or one
        /// whose stored criteria is not a snapshot kind.
        /// </summary>
        protected override void InitializeSearchCriteria(QueryItemWorkingCopy workingCopy, IProgressMonitor monitor)
        {
            SnapshotSearchCriteria criteria = new SnapshotSearchCriteria();
            if (workingCopy.QueryItemDto == null || !(workingCopy.QueryItemDto.Criteria is ScmSnapshotQueryCriteria))
            {
                criteria = new SnapshotSearchCriteria();
            }
            else
            {
                ScmSnapshotQueryCriteria dto = workingCopy.QueryItemDto.Criteria as ScmSnapshotQueryCriteria;
                criteria = new SnapshotSearchCriteria(dto);
                // Only the first owner filter is used; any further entries are ignored.
                if (dto.OwnerFilters != null && dto.OwnerFilters.Length > 0)
                {
                    ScmHandle owner = dto.OwnerFilters[0];
                    // The stored owner is only a handle, so its details are fetched from the
                    // repository through the progress monitor.
                    criteria.Owner = FetchOwnerDetails(workingCopy.Repository, owner, monitor);
                }
            }
            workingCopy.SearchCriteria = criteria;
        }

        private OwnerFilter FetchOwnerDetails(ITeamRepository repository, ScmHandle owner, IProgressMonitor monitor)
        {
            return FetchOwner(repository, owner, monitor).asOwnerFilter();
        }
    }
}
