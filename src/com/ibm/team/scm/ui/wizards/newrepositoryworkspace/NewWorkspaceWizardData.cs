/*
 * Holds the state that the new workspace wizard's pages share: repositories, the seed stream,
 * workspace or baseline set, the selected components, page visibility flags, the load choice, and
 * the name and description. A few setters keep related fields in step: setting the target
 * repository also sets MyRepository, a non-null seed stream turns on the components page, and
 * setting the configuration data builds the visibility data from its read scope. Because that
 * visibility data copies MyRepository when it is built, the repository must be set before the
 * configuration data.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public class NewWorkspaceWizardData
    {
        public NewWorkspaceWizardData()
        {
        }
        public string ComponentsVisibility
        {
            get { return componentsVisibility; }
            set { this.componentsVisibility = value; }
        }

        public ITeamRepository MyRepository
        {
            get { return myRepository; }
            set { myRepository = value; }
        }

        /// <summary>
        /// Setting the target also replaces MyRepository, so the two match until MyRepository is
        /// set on its own.
        /// </summary>
        public ITeamRepository TargetRepository
        {
            get { return targetRepository; }
            set { targetRepository = value; MyRepository = value; }
        }

        public StreamWorkingCopy SeedStream
        {
            get { return seedStream; }
            // A non-null stream turns on the components page; setting null later leaves the flag
            // as it was.
            set { seedStream = value;
                if(seedStream != null)
                {
                    showComponentsPage = true;
                }
            }
        }

        public WorkspaceWorkingCopy SeedWorkspace
        {
            get { return seedWorkspace; }
            set { this.seedWorkspace = value; }
        }

        public BaselineSet SeedBaselineSet
        {
            get { return seedBaselineSet; }
            set { this.seedBaselineSet = value; }
        }

        /// <summary>
        /// No setter: callers change this list in place, as the components page does on each
        /// selection change.
        /// </summary>
        public List<Component> Components
        {
            get { return components; }
        }

        public List<string> SeedBaselineIds { get { return seedBaselineIds; } }

        public bool ShowWorkspaceSourcePage
        {
            get { return showWorkspaceSourcePage; }
            set { this.showWorkspaceSourcePage = value; }
        }

        public bool ShowComponentsPage
        {
            get { return showComponentsPage; }
            set { this.showComponentsPage = value; }
        }

        public bool ShowSnapshotSearchPage { get; set; }

        public bool IsDuplicating
        {
            get { return isDuplicating; }
            set { this.isDuplicating = value; }
        }

        public bool Load
        {   
            get { return load; }
            set {load = value; }
        }

        public ScmNewWorkspaceConfigurationData ConfigurationData
        {
            get { return configData; }
            set
            {
                // When the data is null or has no read scope, the stored value changes but any
                // earlier visibility data is kept.
                configData = value;
                if (configData == null || configData.ReadScope == null)
                    return;
                visibility = new VisibilityData()
                                  {
                                      Visibility = configData.ReadScope,                                      
                                      OwnerType = FilesystemClient.CONTRIBUTOR
                                  };
                // Copies MyRepository as it is now; a repository set afterwards does not reach
                // this visibility data.
                visibility.Repository = myRepository;
                if(configData.ReadDefersTo != null)
                {
                    // The defers-to item id is set only when the configuration names one;
                    // otherwise it keeps its default.
                    visibility.DefersToItemId = configData.ReadDefersTo.ItemId;
                }
                
            }
        }

        public VisibilityData Visibility
        {
            get { return visibility; }
            set { this.visibility = value; }
        }

        public string WorkspaceName { get; set; }
        public string WorkspaceDescription { get; set; }

        private List<Component> components = new List<Component>();
        private bool showWorkspaceSourcePage;
        private bool showComponentsPage;
        /// <summary>
        /// New workspaces start with private component visibility unless a page changes it.
        /// </summary>
        private string componentsVisibility = VisibilityData.PRIVATE_SCOPE;

        private ITeamRepository myRepository;
        private ITeamRepository targetRepository;
        private StreamWorkingCopy seedStream;
        private WorkspaceWorkingCopy seedWorkspace;
        private BaselineSet seedBaselineSet;
        private List<string> seedBaselineIds = new List<string>();

        private bool isDuplicating;
        private bool load;
        private ScmNewWorkspaceConfigurationData configData;
        private VisibilityData visibility;

    }
}
