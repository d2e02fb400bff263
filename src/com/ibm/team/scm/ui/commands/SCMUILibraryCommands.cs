using System.Windows.Input;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.commands
{
    /// <summary>
    /// Holds one shared RoutedUICommand instance per menu or toolbar action. WPF matches command
    /// bindings by reference, so handlers and menu items must use these exact instances; a new
    /// RoutedUICommand with the same name would not trigger the same bindings.
    /// </summary>
    public class SCMUILibraryCommands
    {

        /// <summary>
        /// The command to switch the access control for a stream
        /// </summary>
        private static RoutedUICommand changeAccessControl = new RoutedUICommand(SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION, "ChangeAccessControl", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to create a new workspace from root
        /// </summary>
        private static RoutedUICommand newRepositoryWorkspace = new RoutedUICommand(SCMUIConstants.MWROOT_NEWREPOSITORY_WORKSPACE_ACTION, "NewRepositoryWorkspace", typeof(SCMUILibraryCommands));

        /// <summary>
        /// The command to rename a workspace
        /// </summary>
        private static RoutedUICommand renameWorkspace = new RoutedUICommand(SCMUIConstants.RENAME_WORKSPACE_ACTION, SCMUIConstants.RENAME_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// The command to rename a stream
        /// </summary>
        private static RoutedUICommand renameStream = new RoutedUICommand(
            SCMUIConstants.RENAME_STREAM_ACTION,
            SCMUIConstants.RENAME_STREAM_ACTION_NAME,
            typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to delete a stream
		/// </summary>
		private static RoutedUICommand deleteStream = new RoutedUICommand(SCMUIConstants.DELETE_STREAM_ACTION, SCMUIConstants.DELETE_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to lock a stream
        /// </summary>
        private static RoutedUICommand lockStream = new RoutedUICommand(SCMUIConstants.LOCK_STREAM_ACTION, SCMUIConstants.LOCK_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to unlock a stream
        /// </summary>
        private static RoutedUICommand unlockStream = new RoutedUICommand(SCMUIConstants.UNLOCK_STREAM_ACTION, SCMUIConstants.UNLOCK_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to lock a component
        /// </summary>
        private static RoutedUICommand lockComponent = new RoutedUICommand(SCMUIConstants.LOCK_COMPONENT_ACTION, SCMUIConstants.LOCK_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to unlock a component
        /// </summary>
        private static RoutedUICommand unlockComponent = new RoutedUICommand(SCMUIConstants.UNLOCK_COMPONENT_ACTION, SCMUIConstants.UNLOCK_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to lock a component and its subcomponent hierarchy
        /// </summary>
        private static RoutedUICommand lockComponentHierarchy = new RoutedUICommand(SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION, SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to unlock a component and its subcomponent hierarchy
        /// </summary>
        private static RoutedUICommand unlockComponentHierarchy = new RoutedUICommand(SCMUIConstants.UNLOCK_COMPONENT_HIERARCHY_ACTION, SCMUIConstants.UNLOCK_COMPONENT_HIERARCHY_ACTION_NAME, typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to track a Stream
		/// </summary>
		private static RoutedUICommand trackStream = new RoutedUICommand(SCMUIConstants.TRACK_STREAM_ACTION, SCMUIConstants.TRACK_STREAM_ACTION_NAME, typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to track a workspace
		/// </summary>
		private static RoutedUICommand trackWorkspace = new RoutedUICommand(SCMUIConstants.TRACK_WORKSPACE_ACTION, SCMUIConstants.TRACK_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to track in the pending changes view
        /// </summary>
        private static RoutedUICommand trackInPendingChanges = new RoutedUICommand(SCMUIConstants.TRACK_IN_PENDING_CHANGES_ACTION, SCMUIConstants.TRACK_IN_PENDING_CHANGES_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to open a workspace
        /// </summary>
        private static RoutedUICommand openWorkspace = new RoutedUICommand(SCMUIConstants.OPEN_WORKSPACE_ACTION, SCMUIConstants.OPEN_WORKSPACE_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to open a snapshot
        /// </summary>
        private static RoutedUICommand openSnapshot = new RoutedUICommand(SCMUIConstants.OPEN_SNAPSHOT_ACTION, SCMUIConstants.OPEN_SNAPSHOT_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to copy an item's url.
        /// </summary>
        private static RoutedUICommand copyUrl = new RoutedUICommand(SCMUIConstants.COPY_URL_ACTION, SCMUIConstants.COPY_URL_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to launch new component wizard
        /// </summary>
        private static RoutedUICommand newComponent = new RoutedUICommand(SCMUIConstants.NEW_COMPONENT_ACTION, "NewComponent", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to duplicate a Stream
        /// </summary>
        private static RoutedUICommand duplicateStream = new RoutedUICommand(SCMUIConstants.DUPLICATE_STREAM_ACTION, "DuplicateStream", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to duplicate a Workspace
        /// </summary>
        private static RoutedUICommand duplicateWorkspace = new RoutedUICommand(SCMUIConstants.DUPLICATE_WORKSPACE_ACTION, "DuplicateWorkspace", typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to Refresh a Stream
		/// </summary>
		private static RoutedUICommand refreshStream = new RoutedUICommand(SCMUIConstants.REFRESH_STREAM_ACTION, "RefreshStream", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh a Workspace
        /// </summary>
        private static RoutedUICommand refreshWorkspace = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACE_ACTION, "RefreshWorkspace", typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to delete a Workspace
		/// </summary>
		private static RoutedUICommand deleteWorkspace = new RoutedUICommand(SCMUIConstants.DELETE_WORKSPACE_ACTION, "DeleteWorkspace", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh a Stream subtree
        /// </summary>
        private static RoutedUICommand refreshStreams = new RoutedUICommand(SCMUIConstants.REFRESH_STREAMS_ACTION, "RefreshStreams", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh a Workspace subtree
        /// </summary>
        private static RoutedUICommand refreshWorkspaces = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACES_ACTION, "RefreshWorkspaces", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh the workspace groups
        /// </summary>
        private static RoutedUICommand refreshWorkspaceGroups = new RoutedUICommand(SCMUIConstants.REFRESH_WORKSPACE_GROUPS_ACTION, "RefreshWorkspaceGroups", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh all repository workspaces
        /// </summary>
        private static RoutedUICommand refreshAllRepoWorkspaces = new RoutedUICommand(SCMUIConstants.REFRESH_ALL_REPO_WORKSPACES_ACTION, "RefreshAllWorkspaces", typeof(SCMUILibraryCommands));

		/// <summary>
        /// Command to Refresh the My Suspended Changesets folder
        /// </summary>
        private static RoutedUICommand refreshMySuspendedChangesets = new RoutedUICommand(SCMUIConstants.REFRESH_MY_SUSPENDED_CS_FOLDER_ACTION, "RefreshMySuspendedChangesetsFolder", typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to Delete a Component
		/// </summary>
		private static RoutedUICommand deleteComponent = new RoutedUICommand(SCMUIConstants.DELETE_COMPONENT_ACTION, "DeleteComponent", typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to Rename a Component
		/// </summary>
		private static RoutedUICommand renameComponent = new RoutedUICommand(SCMUIConstants.RENAME_COMPONENT_ACTION, "RenameComponent", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Open a Graphical Baseline for the component
        /// </summary>
        private static RoutedUICommand GraphicalBaseline = new RoutedUICommand(SCMUIConstants.GRAPHICAL_BASELINE_ACTION, "BaselineDiagram", typeof(SCMUILibraryCommands));

		/// <summary>
		/// Command to Change Owner
		/// </summary>
		private static RoutedUICommand changeComponentOwner = new RoutedUICommand(SCMUIConstants.CHANGE_COMPONENT_OWNER_ACTION, "ChangeComponentOwner", typeof(SCMUILibraryCommands));

		/// <summary>
        /// Command to Change AccessControl
        /// </summary>
        private static RoutedUICommand changeComponentAccessControl = new RoutedUICommand(SCMUIConstants.CHANGE_COMPONENT_ACCESS_CONTROL_ACTION, "ChangeComponentAccessControl", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to annotate file
        /// </summary>
        private static RoutedUICommand annotateFile = new RoutedUICommand(SCMUIConstants.ANNOTATE_FILE_ACTION, SCMUIConstants.ANNOTATE_FILE_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// Command to create a new baseline
        /// </summary>
        private static RoutedUICommand newComponentBaseline = new RoutedUICommand(SCMUIConstants.NEW_BASELINE_ACTION, SCMUIConstants.NEW_BASELINE_ACTION_NAME, typeof(SCMUILibraryCommands));
        /// <summary>
        /// Command to open a baseline
        /// </summary>
        private static RoutedUICommand openBaseline = new RoutedUICommand(SCMUIConstants.OPEN_BASELINE_ACTION, SCMUIConstants.OPEN_BASELINE_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to ignore an item
        /// </summary>
        private static RoutedUICommand ignore = new RoutedUICommand(SCMUILibraryResources.Ignore_Menu, "Ignore", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to ignore more items
        /// </summary>
        private static RoutedUICommand addToIgnore = new RoutedUICommand(SCMUILibraryResources.AddToIgnore_Menu, "AddToIgnore", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to remove an item from the ignored items list
        /// </summary>
        private static RoutedUICommand removeFromIgnore = new RoutedUICommand(SCMUILibraryResources.RemoveFromIgnore_Menu, "RemoveFromIgnore", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to open a component
        /// </summary>
        private static RoutedUICommand openComponent = new RoutedUICommand(SCMUIConstants.OPEN_COMPONENT_ACTION, SCMUIConstants.OPEN_COMPONENT_ACTION_NAME, typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to open baseline properties
        /// </summary>
        private static RoutedUICommand baselineProperties = new RoutedUICommand(SCMUILibraryResources.BaselineProperties_Menu, "BaselineProperties", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to add subcomponent
        /// </summary>
        private static RoutedUICommand addSubcomponent = new RoutedUICommand(SCMUILibraryResources.ADD_SUBCOMPONENT_ACTION, "AddSubcomponent", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to remove subcomponent
        /// </summary>
        private static RoutedUICommand removeAsSubcomponent = new RoutedUICommand(SCMUILibraryResources.REMOVE_AS_SUBCOMPONENT_ACTION, "RemoveAsSubcomponent", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh a Container
        /// </summary>
        private static RoutedUICommand refreshContainer = new RoutedUICommand(SCMUIConstants.REFRESH_CONTAINER_ACTION, "Refresh", typeof (SCMUILibraryCommands));

        /// <summary>
        /// Command to AddToContainer
        /// </summary>
        private static RoutedUICommand addToContainer = new RoutedUICommand(SCMUIConstants.ADD_TO_CONTAINER_ACTION, "AddToFolder", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to MoveToContainer
        /// </summary>
        private static RoutedUICommand moveToContainer = new RoutedUICommand(SCMUIConstants.MOVE_TO_CONTAINER_ACTION, "MoveToFolder", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to RemoveFromContainer
        /// </summary>
        private static RoutedUICommand removeFromContainer = new RoutedUICommand(SCMUIConstants.REMOVE_FROM_CONTAINER_ACTION, "RemoveFromFolder", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to CreateContainer
        /// </summary>
        private static RoutedUICommand newContainer = new RoutedUICommand(SCMUIConstants.NEW_CONTAINER_ACTION, "NewFolder", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Rename Container
        /// </summary>
        private static RoutedUICommand renameContainer = new RoutedUICommand(SCMUIConstants.RENAME_CONTAINER_ACTION, "RenameFolder", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Run an SCM Query
        /// </summary>
        private static RoutedUICommand runScmQuery = new RoutedUICommand(SCMUIConstants.RUN_SCM_QUERY_ACTION, "RunScmQuery", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Edit an SCM Query
        /// </summary>
        private static RoutedUICommand editScmQuery = new RoutedUICommand(SCMUIConstants.EDIT_SCM_QUERY_ACTION, "EditScmQuery", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Delete an SCM Query
        /// </summary>
        private static RoutedUICommand deleteScmQuery = new RoutedUICommand(SCMUIConstants.DELETE_SCM_QUERY_ACTION, "DeleteScmQuery", typeof(SCMUILibraryCommands));
        
        /// <summary>
        /// Command to Create a Stream
        /// </summary>
        private static RoutedUICommand newStream = new RoutedUICommand(SCMUIConstants.NEW_STREAM_ACTION, "NewStream", typeof(SCMUILibraryCommands));

        
        /// <summary>
        /// Command to Create a Workspace Query
        /// </summary>
        private static RoutedUICommand newWorkspaceQuery = new RoutedUICommand(SCMUIConstants.NEW_WORKSPACE_QUERY_ACTION, "NewWorkspaceQuery", typeof(SCMUILibraryCommands));
        
        /// <summary>
        /// Command to Create a Snapshot Query
        /// </summary>
        private static RoutedUICommand newSnapshotQuery = new RoutedUICommand(SCMUIConstants.NEW_SNAPSHOT_QUERY_ACTION, "NewSnapshotQuery", typeof(SCMUILibraryCommands));
        
        /// <summary>
        /// Command to Create newBaselineQuery
        /// </summary>
        private static RoutedUICommand newBaselineQuery = new RoutedUICommand(SCMUIConstants.NEW_BASELINE_QUERY_ACTION, "NewBaselineQuery", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh an Scm Query
        /// </summary>
        private static RoutedUICommand refreshScmQuery = new RoutedUICommand(SCMUIConstants.REFRESH_SCM_QUERY_ACTION, "RefreshScmQuery", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to rename an Scm Query
        /// </summary>
        private static RoutedUICommand renameScmQuery = new RoutedUICommand(SCMUIConstants.RENAME_SCM_QUERY_ACTION, "RenameScmQuery", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Command to Refresh All SCM Queries
        /// </summary>
        private static RoutedUICommand refreshAllScmQueries = new RoutedUICommand(SCMUIConstants.REFRESH_ALL_SCM_QUERIES_ACTION, "RefreshScmAllQueries", typeof(SCMUILibraryCommands));

        /// <summary>
        /// Each property returns the static instance created once when the class initialises. Every
        /// caller gets the same object, which is what lets a CommandBinding in one place answer a
        /// menu item declared in another.
        /// </summary>
        public static RoutedUICommand RefreshMySuspendedChangesets
        {
            get { return refreshMySuspendedChangesets; }
        }

        /// <summary>
        /// This is the stream access-control command. Components have a separate
        /// ChangeComponentAccessControl, so binding the wrong one routes to a different handler.
        /// </summary>
        public static RoutedUICommand ChangeAccessControl
        {
            get { return changeAccessControl; }
        }

        /// <summary>
        /// The constructor's second argument is the command's Name, kept as a literal here while
        /// most siblings take it from SCMUIConstants. Changing either string changes what code that
        /// looks up or logs commands by name will see.
        /// </summary>
        public static RoutedUICommand NewRepositoryWorkspace
        {
            get { return newRepositoryWorkspace; }
        }

        public static RoutedUICommand RenameWorkspace
        {
            get { return renameWorkspace; }
        }

        public static RoutedUICommand RenameStream
        {
            get { return renameStream; }
        }

        /// <summary>
        /// Returning through the qualified class name reads the same static field as the
        /// unqualified getters above; the two styles behave the same.
        /// </summary>
        public static RoutedUICommand OpenWorkspace
        {
            get { return SCMUILibraryCommands.openWorkspace; }
        }

        public static RoutedUICommand OpenSnapshot
        {
            get { return SCMUILibraryCommands.openSnapshot; }
        }

        public static RoutedUICommand CopyUrl
        {
            get { return SCMUILibraryCommands.copyUrl; }
        }

		/// <summary>
		/// Gets Delete Stream RoutedUICommand
		/// </summary>
		public static RoutedUICommand DeleteStream 
		{ 
			get { return deleteStream; }
		}

        /// <summary>
        /// Gets Lock Stream RoutedUICommand
        /// </summary>
        public static RoutedUICommand LockStream
        {
            get { return lockStream; }
        }

        /// <summary>
        /// Gets Unlock Stream RoutedUICommand
        /// </summary>
        public static RoutedUICommand UnlockStream 
        { 
            get { return unlockStream; }
        }

        /// <summary>
        /// Gets Lock Component RoutedUICommand
        /// </summary>
        public static RoutedUICommand LockComponent
        {
            get { return lockComponent; }
        }

        /// <summary>
        /// Gets Unlock Component RoutedUICommand
        /// </summary>
        public static RoutedUICommand UnlockComponent 
        {
            get { return unlockComponent; }
        }

        /// <summary>
        /// Gets Lock Component Hierarchy RoutedUICommand
        /// </summary>
        public static RoutedUICommand LockComponentHierarchy
        {
            // Lock and unlock each come in single-component and hierarchy forms as separate
            // commands. A handler bound to LockComponent will not fire for LockComponentHierarchy.
            get { return lockComponentHierarchy; }

        }

        /// <summary>
        /// Gets Unlock Component Hierarchy RoutedUICommand
        /// </summary>
        public static RoutedUICommand UnlockComponentHierarchy
        {
            get { return unlockComponentHierarchy; }
        }

        public static RoutedUICommand NewComponent
        {
            get { return SCMUILibraryCommands.newComponent; }
        }

		/// <summary>
		/// Gets Delete Component RoutedUICommand
		/// </summary>
		public static RoutedUICommand DeleteComponent
		{
			get { return deleteComponent; }
		}

		/// <summary>
		/// Gets Rename Component RoutedUICommand
		/// </summary>
		public static RoutedUICommand RenameComponent
		{
			get { return renameComponent; }
		}

        /// <summary>
        /// Gets Graphical Baseline RoutedUICommand
        /// </summary>
        public static RoutedUICommand ComponentHistory
		{
            get { return GraphicalBaseline; }
		}

		/// <summary>
		/// Gets Change Component Owner RoutedUICommand
		/// </summary>
		public static RoutedUICommand ChangeComponentOwner
		{
			get { return changeComponentOwner; }
		}

		/// <summary>
		/// Gets Change Component Access Control RoutedUICommand
		/// </summary>
		public static RoutedUICommand ChangeComponentAccessControl   
		{
			get { return changeComponentAccessControl; }
		}

        /// <summary>
        /// The display text comes from SCMUIConstants.NEW_BASELINE_ACTION, the same constant source
        /// used by most commands.
        /// </summary>
        public static RoutedUICommand NewComponentBaseline
        {
            get { return SCMUILibraryCommands.newComponentBaseline; }
        }

        public static RoutedUICommand OpenBaseline
        {
            get { return SCMUILibraryCommands.openBaseline; }
        }

        public static RoutedUICommand NewStream
        {
            get { return SCMUILibraryCommands.newStream; }
        }

        public static RoutedUICommand DuplicateStream
        {
            get { return SCMUILibraryCommands.duplicateStream; }
        }

		/// <summary>
		/// Gets RefreshStream RoutedUICommand
		/// </summary>
		public static RoutedUICommand RefreshStream
		{
			get { return SCMUILibraryCommands.refreshStream; }
		}

        /// <summary>
        /// Gets RefreshStreams RoutedUICommand
        /// </summary>
        public static RoutedUICommand RefreshStreams
        {
            // RefreshStream and RefreshStreams are distinct commands, the latter for a stream
            // subtree; they are not interchangeable in bindings.
            get { return SCMUILibraryCommands.refreshStreams; }
        }

        /// <summary>
        /// Gets RefreshWorkspace RoutedUICommand
        /// </summary>
        public static RoutedUICommand RefreshWorkspace
        {
            get { return SCMUILibraryCommands.refreshWorkspace; }
        }

        public static RoutedUICommand RunScmQuery
        {
            get { return SCMUILibraryCommands.runScmQuery; }
        }

        public static RoutedUICommand EditScmQuery
        {
            get { return SCMUILibraryCommands.editScmQuery; }
        }

        public static RoutedUICommand DeleteScmQuery
        {
            get { return SCMUILibraryCommands.deleteScmQuery; }
        }

        public static RoutedUICommand RefreshScmQuery
        {
            get { return SCMUILibraryCommands.refreshScmQuery; }
        }

        /// <summary>
        /// The Container commands use names that say "Folder", such as "NewFolder" and
        /// "AddToFolder", while the properties say "Container". Lookups by name must use the Folder
        /// spelling.
        /// </summary>
        public static RoutedUICommand NewContainer
        {
            get
            {
                return SCMUILibraryCommands.newContainer;
            }
        }
        public static RoutedUICommand AddToContainer
        {
            get
            {
                return SCMUILibraryCommands.addToContainer;
            }
        }
        public static RoutedUICommand MoveToContainer
        {
            get
            {
                return SCMUILibraryCommands.moveToContainer;
            }
        }
        public static RoutedUICommand RemoveFromContainer
        {
            get
            {
                return SCMUILibraryCommands.removeFromContainer;
            }
        }
        /// <summary>
        /// The name of this command is just "Refresh", the most generic name in the class, so a
        /// search by name can also match other refresh commands.
        /// </summary>
        public static RoutedUICommand RefreshContainer
        {
            get
            {
                return SCMUILibraryCommands.refreshContainer;
            }
        }
        public static RoutedUICommand RenameContainer
        {
            get
            {
                return SCMUILibraryCommands.renameContainer;
            }
        }

		/// <summary>
		/// Gets DuplicateWorkspace RoutedUICommand
		/// </summary>
		public static RoutedUICommand DuplicateWorkspace 
		{ 
			get { return SCMUILibraryCommands.duplicateWorkspace; }
		}
        /// <summary>
        /// Gets DeleteWorkspace RoutedUICommand
        /// </summary>
        public static RoutedUICommand DeleteWorkspace
        {
            get { return deleteWorkspace; }
        }

        /// <summary>
        /// Gets RefreshWorkspaces RoutedUICommand
        /// </summary>
        public static RoutedUICommand RefreshWorkspaces
        {
            get { return refreshWorkspaces; }
        }

        /// <summary>
        /// Gets RefreshWorkspaceGroups RoutedUICommand
        /// </summary>
        public static RoutedUICommand RefreshWorkspaceGroups
        {
            get { return refreshWorkspaceGroups; }
        }

        /// <summary>
        /// Gets RefreshAllRepoWorkspaces RoutedUICommand
        /// </summary>
        public static RoutedUICommand RefreshAllRepoWorkspaces
        {
            // The field behind this property is named RefreshAllRepoWorkspaces, but its command
            // name is "RefreshAllWorkspaces".
            get { return refreshAllRepoWorkspaces; }
        }

        /// <summary>
        /// The property is called Annotate, while the field and constants describe annotating a
        /// file.
        /// </summary>
        public static RoutedUICommand Annotate
        {
            get { return SCMUILibraryCommands.annotateFile; }
        }

        /// <summary>
        /// Gets TrackStream RoutedUICommand
        /// </summary>
        public static RoutedUICommand TrackStream
        {
            get { return SCMUILibraryCommands.trackStream; }
        }

        /// <summary>
        /// Gets TrackWorkspace RoutedUICommand
        /// </summary>
        public static RoutedUICommand TrackWorkspace
        {
            get { return SCMUILibraryCommands.trackWorkspace; }
        }

        /// <summary>
        /// The Ignore commands take their display text from SCMUILibraryResources rather than
        /// SCMUIConstants, so their labels follow the resource localisation.
        /// </summary>
        public static RoutedUICommand AddToIgnore
        {
            get { return SCMUILibraryCommands.addToIgnore; }
        }

        public static RoutedUICommand Ignore
        {
            get { return SCMUILibraryCommands.ignore; }
        }

        public static RoutedUICommand RemoveFromIgnore
        {
            get { return SCMUILibraryCommands.removeFromIgnore; }
        }

        /// <summary>
        /// Gets TrackInPendingChanges RoutedUICommand
        /// </summary>
        public static RoutedUICommand TrackInPendingChanges
        {
            get { return SCMUILibraryCommands.trackInPendingChanges; }
        }

        /// <summary>
        /// Gets OpenComponent RoutedUICommand
        /// </summary>
        public static RoutedUICommand OpenComponent
        {
            get { return SCMUILibraryCommands.openComponent; }
        }

        public static RoutedUICommand BaselineProperties
        {
            get { return SCMUILibraryCommands.baselineProperties; }
        }

        public static RoutedUICommand AddSubcomponent
        {
            get { return SCMUILibraryCommands.addSubcomponent; }
        }

        public static RoutedUICommand RemoveAsSubcomponent
        {
            get { return SCMUILibraryCommands.removeAsSubcomponent; }
        }

        public static RoutedUICommand NewWorkspaceQuery
        {
            get { return SCMUILibraryCommands.newWorkspaceQuery; }
        }

        public static RoutedUICommand NewSnapshotQuery
        {
            get { return SCMUILibraryCommands.newSnapshotQuery; }
        }

        public static RoutedUICommand NewBaselineQuery
        {
            get { return SCMUILibraryCommands.newBaselineQuery; }
        }

        public static RoutedUICommand RenameScmQuery
        {
            get { return SCMUILibraryCommands.renameScmQuery; }
        }

        /// <summary>
        /// The command name here is "RefreshScmAllQueries", with the word order differing from the
        /// property name.
        /// </summary>
        public static RoutedUICommand RefreshAllScmQueries
        {
            get { return SCMUILibraryCommands.refreshAllScmQueries; }
        }
    }
}
