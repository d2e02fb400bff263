/*
 * Holds the state that the remote file selection wizard pages share: the identity of the source
 * item, the resolved repository, the collections the pages fill with baselines and snapshots, and
 * the user's current choices. The pages bind to it as their DataContext and write their selections
 * back into it. The controller reads it when the wizard completes. TargetStateId derives the state
 * id of the remote item from RemoteItemData.
 */
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui;


namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    public class RemoteFileSelectionData
    {

        /// <summary>
        /// Resolved once in the constructor from the repository URL and exposed read-only through
        /// Repository.
        /// </summary>
        private ITeamRepository repository;

        


        /// <summary>
        /// These three ids are set only by the constructor; ComponentId is the key used to fetch
        /// baselines and to pick a baseline out of a snapshot.
        /// </summary>
        public string ComponentId { get; private set; }
        public string SourceVersionableItemId { get; private set; }
        public string SourceStateId { get; private set; }

        public ScmVersionablePathList RemoteItemData { get; set; }

        // this is the target repo
        public string TargetRepoURL { get; set; }

        

        


        

        /// <summary>
        /// The collections are created once and never reassigned in this class, so pages clear and
        /// refill them in place and bindings to them stay valid.
        /// </summary>
        private WorkerThreadObservableCollection<ListBox_BaselineItem> allBaselinesForComponent =
            new WorkerThreadObservableCollection<ListBox_BaselineItem>();
        private WorkerThreadObservableCollection<ListBox_BaselineSetItem> allSnapshotsFromWS =
            new WorkerThreadObservableCollection<ListBox_BaselineSetItem>();

        public RemoteFileSelectionData(string repoUrl, string componentId,
            string sourceVersionableItemId,
            string sourceStateId)
        {
            this.ComponentId = componentId;
            this.SourceVersionableItemId = sourceVersionableItemId;
            this.SourceStateId = sourceStateId;


            repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoUrl);

            // The picker context is created against the same repository with a true flag; the
            // snapshot page reads the selected workspace and the search repository from it.
            WorkspaceStreamPickerData = new WorkspaceStreamPickerDataContext(repository, true);

            // TargetStateId stays null until a caller sets RemoteItemData.
            this.RemoteItemData = null;
        }

        /// <summary>
        /// SelectBaselineAsSource and SelectBaselineSetAsSource together encode the chosen source,
        /// and both false means workspace or stream.
        /// </summary>
        public bool SelectBaselineAsSource {get; set;}
        public bool SelectBaselineSetAsSource { get; set; }
        public ListBox_ComponentWithOwnerItem SelectedComponentForBaseline { get; set; }

        public ListBox_BaselineItem SelectedBaseline { get; set; }

        public ListBox_BaselineSetItem SelectedBaselineSet { get; set; }

        public WorkerThreadObservableCollection<ListBox_BaselineItem> AllBaselinesForComponent
        {
            get
            {
                return allBaselinesForComponent;
            }
        }


        public WorkerThreadObservableCollection<ListBox_BaselineSetItem> AllSnapshotsFromWS
        {
            get
            {
                return allSnapshotsFromWS;
            }
        }

        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
        }

        
        public BasicWorkspaceDetails SelectedWorkspace
        {
            get;
            set;
        }

        public WorkspaceStreamPickerDataContext WorkspaceStreamPickerData
        {
            get;
            set;
        }


        public string TargetStateId
        {
            get
            {
                // Each link of the chain is checked, so a missing list, an empty Paths array or a
                // null first path yields null instead of an exception. For example, Paths of
                // length 0 returns null. Only the first path is ever read.
                if ((RemoteItemData != null) &&
                    (RemoteItemData.Paths != null) &&
                    (RemoteItemData.Paths.Length > 0) &&
                    (RemoteItemData.Paths[0] != null) &&
                    (RemoteItemData.Paths[0].Versionable != null))
                {
                    return RemoteItemData.Paths[0].Versionable.StateId;
                }
                else
                {
                    return null;
                }

            }
        }


    }
}
