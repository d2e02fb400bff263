using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.scm.common;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.common.rest;
using com.ibm.team.foundation.json;
// Both contracts declare a ParmsGetWorkspaces; the owner/project area/item id filters set here are the service one's.
using ParmsGetWorkspaces = com.ibm.team.scm.service.rest.ParmsGetWorkspaces;

using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.scm.client
{
    /// <summary>
    /// Wrapper to the source control web APIs.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ScmClient
    {
        #region RTC_OWNERS

	/// <summary>
	/// Owner type for a project area that indicates it is a project area type
	/// </summary>
	public static string PROJECT_AREA 			= "ProjectArea";
	
	/// <summary>
	/// Owner type for a project area that indicates it is a team area type
	/// </summary>
	public static string TEAM_AREA 				= "TeamArea";
	
	/// <summary>
	/// Name space that categorizes both the team area and project area types
	/// </summary>
	public static string PROCESS_AREA_NAME_SPACE 	= "com.ibm.team.process";
	
	#endregion
	
	#region FETCH_DEFAULTS
		/// <summary>
		/// Maximum thread throttle for workspace connections to the repository
		/// </summary>
		public const int MAX_THREADS_DEFAULT = 10;
		/// <summary>
		/// Default Maximum changes to fetch when viewing change sets in a stream
		/// </summary>
    		public const int MAX_CHANGES_DEFAULT = 1000;
    		/// <summary>
    		/// Default History Entries to fetch on a single REST request
    		/// </summary>
    		public const int HISTORY_ENTRIES_DEFAULT = 100;
    		/// <summary>
    		/// The Maximum History Entries to fetch on a single REST request
    		/// </summary>
    		public const int HISTORY_ENTRIES_MAXIMUM = 1024;
    		/// <summary>
    		/// Default Maximum search items allowed on search REST Service request 
    		/// </summary>
    		public const int SEARCH_ENTRIES_DEFAULT = 100;
    		/// <summary>
    		/// Maximum search items allowed on search REST Service request 
    		/// </summary>
    		public const int SEARCH_ENTRIES_MAXIMUM = 1024;
    		/// <summary>
    		/// Fixed Maximum number of ProcessAreas allow on process area REST service requests
    		/// </summary>
    		public const int PROCESSAREAS_MAXIMUM = 60;
	#endregion

        /// <summary>
        /// singleton reference to this class
        /// </summary>
        private static readonly ScmClient instance;

        #region SCMCLIENTCONSTANTS
        /// <summary>
        /// Keys and values of the JSON commands sent in ParmsPutWorkspace.components. Each entry is
        /// one serialized object, such as {cmd: addComponent, componentItemId: id, seed: Workspace,
        /// seedItemId: id}.
        /// </summary>
        private const string CMD = "cmd";
        private const string ADD_COMPONENT = "addComponent";
        private const string REMOVE_COMPONENT = "removeComponent";
        private const string COMPONENT_ITEM_ID = "componentItemId";
        private const string WORKSPACE = "Workspace";
        /// <summary>
        /// Seed type for a snapshot source. It is sent as the "seed" value next to "seedItemId"
        /// when a stream is created from a snapshot.
        /// </summary>
        private const string SNAPSHOT = "Snapshot";
        private const string SEED = "seed";
        private const string SEED_ITEM_ID = "seedItemId";
        private const string NAME = "name";
        #endregion

        /// <summary>
        /// Qualified item type of a folder
        /// </summary>
        public const string COM_IBM_TEAM_SCM_FOLDER = "com.ibm.team.scm.Folder";

        /// <summary>
        /// Qualified item type of a file
        /// </summary>
        public const string COM_IBM_TEAM_FILESYSTEM_FILEITEM = "com.ibm.team.filesystem.FileItem";

        /// <summary>
        /// Options For SCC Provider
        /// </summary>
        /// <value>Collection of Provider Options</value>
        public ISccProviderOptions ScmOptions { get; set; }

        /// <summary>
        /// Option list on Checkin calls
        /// </summary>
        public ICheckinOptions CheckinOptions { get; set; }

        /// <summary>
        /// Option list for version identifier support
        /// </summary>
        public IVersionIdentifierOptions VersionIdentifierOptions { get; set; }

        /// <summary>
        /// Option list for customizing history support
        /// </summary>
        public IHistoryOptions HistoryOptions { get; set; }

        /// <summary>
        /// Option list for customizing autolock support
        /// </summary>
        public IAutoLockOptions AutoLockOptions { get; set; }

        /// <summary>
        /// Option list for Search support
        /// </summary>
        public ISearchOptions SearchOptions { get; set; }

        /// <summary>
        /// The single shared instance of this class
        /// </summary>
        public static ScmClient DefaultInstance
        {
            // There is no setter, so every caller shares the one instance and the option
            // properties set on it.
            get { return instance; }
        }

        /// <summary>
        /// Static constructor call used to satisfy need for lazy initialization and threading requirement
        /// </summary>
        static ScmClient()
        {
            // The CLR runs a static constructor once, under its own type-initialization lock. That
            // makes this assignment thread-safe with no extra locking.
            instance = new ScmClient();
        }

        /// <summary>
        /// Common constructor for SCM Client.  This constructor guards against any construction outside 
        /// of this instance and satisfies the requrement for singletone pattern
        /// </summary>
        private ScmClient()
        {
           
        }

        /// <summary>
        /// Fetches the workspaces owned by the current logged in user.
        /// </summary>
        /// <param name="repository">the team repository</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>list of the workspaces</returns>
        public Workspace[] GetCurrentContributorWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            // The budget of 100 units is spent as 10 up front, 80 on the sub-monitor for the query
            // and 10 in the finally block. The same 10/80/10 split is used in the other 100-unit
            // methods here.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GET_CURRENT_CONTRIBUTOR_WORSKPACES, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                ParmsGetWorkspaces parms = new ParmsGetWorkspaces();
                Contributor contributorItem = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                // With no logged-in contributor this returns null, not an empty array. That
                // differs from GetWorkspaces, which returns an empty array when there are no
                // items.
                if (contributorItem == null)
                {
                    // The finally block still runs on this early return, so the monitor is always
                    // closed.
                    return null;
                }
                // Restricting the query by owner id is what limits the result to the current
                // user's workspaces.
                parms.ownerItemId = contributorItem.ItemId;
                return this.GetWorkspaces(repository, parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetch workspaces by name, results return workspace and/or streams depending on the status of 
        /// both matchStreams and matchWorkspaces input arguments.
        /// </summary>
        /// <param name="repository">Team Repository</param>
        /// <param name="searchCriteria">partial string to match workspaces on</param>
        /// <param name="maxResults">maximum resulting workspaces to return</param>
        /// <param name="monitor">provide status monitor for UX</param>
        /// <returns>an xml array of workspaces</returns>
	public WorkspaceListDTO GetWorkspacesAndStreamsBasedOnCriteria(ITeamRepository repository, string searchCriteria, int? maxResults, IProgressMonitor monitor) 
	{
		// Both flags are true, so the name filter matches workspaces and streams alike.
		return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, true, true, maxResults, monitor);
	}
		
        /// <summary>
        /// Fetch just workspaces by name
        /// </summary>
        /// <param name="repository">Team Repository</param>
        /// <param name="searchCriteria">partial string to match workspaces on</param>
        /// <param name="maxResults">maximum resulting workspaces to return</param>
        /// <param name="monitor">provide status monitor for UX</param>
        /// <returns>an xml array of workspaces</returns>
	public WorkspaceListDTO GetWorkspacesBasedOnCriteria(ITeamRepository repository, string searchCriteria, int? maxResults, IProgressMonitor monitor) 
	{
		return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, true, false, maxResults, monitor);
	}

        /// <summary>
        /// Fetch just streams by name
        /// </summary>
        /// <param name="repository">Team Repository</param>
        /// <param name="searchCriteria">partial string to match workspaces on</param>
        /// <param name="maxResults">maximum resulting workspaces to return</param>
        /// <param name="monitor">provide status monitor for UX</param>
        /// <returns>an xml array of workspaces</returns>
	public WorkspaceListDTO GetStreamsBasedOnCriteria(ITeamRepository repository, string searchCriteria, int? maxResults, IProgressMonitor monitor) 
	{
		return GetWorkspacesAndStreamsBasedOnCriteria(repository, searchCriteria, false, true, maxResults, monitor);
	}
		
        /// <summary>
        /// Fetch workspaces and/or streams by name
        /// </summary>
        /// <param name="repository">Team Repository</param>
        /// <param name="searchCriteria">partial string to match workspaces on</param>
        /// <param name="maxResults">maximum resulting workspaces to return</param>
        /// <param name="monitor">provide status monitor for UX</param>
        /// <returns>an xml array of workspaces</returns>
	private WorkspaceListDTO GetWorkspacesAndStreamsBasedOnCriteria(ITeamRepository repository, string searchCriteria, bool matchWorkspaces, bool matchStreams, int? maxResults, IProgressMonitor monitor)
	{
		// 100 units: 10 up front, 80 for the query and 10 in the finally block.
		monitor = ProgressMonitorUtil.BeginWork(
				monitor, 
				ScmClientResources.GET_WORKSPACE_BY_CRITERIA, 
				100);
			
		try{
			monitor.Worked(MAX_THREADS_DEFAULT);

			// An empty or null filter becomes the wildcard "*", so the call lists everything
			// visible up to maxResults instead of sending an empty name.
			if (string.IsNullOrEmpty(searchCriteria)) 
			{
				searchCriteria = "*";
			}
			ParmsGetWorkspacesByName parms = new ParmsGetWorkspacesByName();
			parms.nameFilter = searchCriteria;
			parms.matchStreams = matchStreams;
			parms.matchWorkspaces = matchWorkspaces;
			//SCM by default matches both workspace and stream by owner
			parms.matchOwners = true;
			// A null maxResults is passed through as is. The server then applies its own limit.
			parms.count = maxResults;
			return GetScmRestService(repository).getWorkspacesByName(parms, new SubProgressMonitor(monitor, 80));

		}
		finally
			{
				monitor.Worked(MAX_THREADS_DEFAULT);
				monitor.Done();
			}
	}

        /// <summary>
        /// Visible workspaces based on the repository argument.  The results are determined by the
        /// ACL list for the given users.  If the user hold EXECUTE on the workspace instance it is visible
        /// to users.
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        public Workspace[] GetWorkspaces(ITeamRepository repository, IProgressMonitor monitor)
        {
            return GetWorkspaces(repository, new ParmsGetWorkspaces(), monitor);
        }

        /// <summary>
        /// All the streams in the repository for the given project area
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="projectArea">The project area</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an array of workspaces</returns>
        public Workspace[] GetStreamsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            // Only the project area id is set on the query parms. The repository comes from
            // projectArea.Parent, so the project area must already belong to a repository.
            ParmsGetWorkspaces parms = new ParmsGetWorkspaces();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            return GetWorkspaces(projectArea.Parent, parms, monitor);
        }

        /// <summary>
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="parms">search parameters to refine return result</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an array of workspaces</returns>
        public Workspace[] GetWorkspaces(ITeamRepository repository, ParmsGetWorkspaces parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_WORKSPACES, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
				
                WorkspaceListDTO dto = GetScmRestService(repository).getWorkspaces(parms,  new SubProgressMonitor(monitor, 80));
                WorkspaceListItemDTO[] items = dto.Items;
                // A response with no item array is turned into an empty array, so callers never
                // receive null from this method.
                if (dto.Items == null)
                {
                    return new Workspace[]{};
                }
                // The result is a positional copy: workspaces[i] is the Workspace of items[i], and
                // the server's order is kept.
                Workspace[] workspaces = new Workspace[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    workspaces[i] = items[i].Workspace;
                }
                return workspaces;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Query the logged in user &apos;s accessible workspaces using search predicates
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="parms">search parameters to use on query    </param>
        /// <param name="monitor">progress monitor</param>
        /// <returns></returns>
        public Workspace[] FetchWorkspaces(ITeamRepository repository, ParmsGetWorkspaces parms, IProgressMonitor monitor)
        {
            // Same result shape as GetWorkspaces, but the parms go in a POST body through
            // postFetchWorkspaces rather than as query parameters.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_WORKSPACES, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);

                WorkspaceListDTO dto = GetScmRestService(repository).postFetchWorkspaces(parms, new SubProgressMonitor(monitor, 80));
                WorkspaceListItemDTO[] items = dto.Items;
                // A missing item array again yields an empty array, never null.
                if (dto.Items == null)
                {
                    return new Workspace[] { };
                }
                Workspace[] workspaces = new Workspace[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    workspaces[i] = items[i].Workspace;
                }
                return workspaces;
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns a workspace DTO based on the given workspace item id argument.  Although ITracked Resources should be based on 
        /// Workspace Connection instance ids, they do no.  The item ids are cached in the workspace file 
        /// and such a good way see rich hover operation in the IDE for reference.
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="workspaceItemId">item id to fetch.  This value is transient and could cause problem if hardcoded</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns>Workspace data transfer object xml</returns>
        public WorkspaceDTO GetWorkspace(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_WORKSPACE, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                IScmRestService restService = GetScmRestService(repository);
                ParmsGetWorkspace parms = new ParmsGetWorkspace();
                parms.workspaceItemId = workspaceItemId;
                // The item id is sent unchanged. An unknown id fails in the REST call, not here.
                return restService.getWorkspace(parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Retrieves all the batch child folder entries.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="workspaceItemId">The workspace item id.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns></returns>
        public ComponentizedFolderEntryReport[] GetBatchChildEntriesForRoot(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GET_CHILD_FOLDERS, 100);
            try
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                IScmRestService restService = GetScmRestService(repository);
                ParmsGetBatchChildEntriesForRoot parms = new ParmsGetBatchChildEntriesForRoot();
                parms.workspaceItemId = workspaceItemId;
                return restService.getBatchChildEntriesForRoot(parms, new SubProgressMonitor(monitor, 80));
            }
            finally
            {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Create a new named workspace on the logged in-server user &apos;s behalf.  Auto generates json input which is
        /// require to make the call since the API does not take standard query parameters.
        /// </summary>
        /// <param name="repository">repository to create and get the workspace from</param>
        /// <param name="workspaceName">workspace name to use on newly created workspace</param>
        /// <param name="workspaceDescription">optional description, can be null</param>
        /// <param name="seedWorkspace">value to use as a source.  Used for to be used as &apos;Load Rules / File Versions&apos; can be null</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>Workspace data transfer object xml</returns>
        public WorkspaceDTO CreateWorkspace(ITeamRepository repository, string workspaceName,
                                            string workspaceDescription, Workspace seedWorkspace, List<string> componentIds, IProgressMonitor monitor)
        {
            // Ten units in total: 1 at the start, 4 for creating the workspace, 4 for adding
            // components and 1 in the finally block. When no components are added, those 4 units
            // are never reported.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmClientResources.CREATE_WORKSPACE_MESSAGE, workspaceName), 10);
            try
            {
                monitor.Worked(1);

                IScmRestService restService = GetScmRestService(repository);

                //Setup the REST parameters and create the workspace
                //Workspace description is an optional parameter, only add if it is not null
                ParmsPostWorkspace parms = new ParmsPostWorkspace();
                // Creation takes two calls. The POST makes an empty workspace, and any components
                // are added afterwards by a PUT against that new workspace.
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.name = workspaceName;
                if (workspaceDescription != null)
                {
                    parms.description = workspaceDescription;
                }
                // isStream false is what makes the server create a workspace rather than a stream.
                parms.isStream = false;
                WorkspaceDTO wksp = restService.postWorkspace(parms, new SubProgressMonitor(monitor, 4));

                //Setup parameters to add "Components" to the workspace
                if (componentIds != null && componentIds.Count >0)
                {
                    // The PUT must name the item id and state id of the workspace just returned by
                    // the POST. A stale state id would describe a different version of the item.
                    ParmsPutWorkspace parmsPW = new ParmsPutWorkspace();
                    parmsPW.itemId = wksp.Workspace.ItemId;
                    parmsPW.stateId = wksp.Workspace.StateId;
                    parmsPW.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                    //for each component to add, add the JSON data to add it:
                    // { cmd : addComponent, componentItemId : componentId} and
                    // create a string array from them
                    List<string> components = new List<string>();
                    foreach (string componentId in componentIds)
                    {
                        JSONObject cmd = new JSONObject();
                        cmd.Put(CMD, ADD_COMPONENT);
                        cmd.Put(COMPONENT_ITEM_ID, componentId);
                        // Without a seed workspace each component is added with no seed, so only
                        // the component itself is added.
                        if (seedWorkspace != null)
                        {
                            cmd.Put(SEED, WORKSPACE);
                            cmd.Put(SEED_ITEM_ID, seedWorkspace.ItemId);
                        }
                        // Each command is serialized on its own; the server takes an array of JSON
                        // strings, one per component.
                        components.Add(cmd.ToString(false));

                    }
                    parmsPW.components = components.ToArray();

                    //Create the workspace now
                    wksp = restService.postPutWorkspace(parmsPW, new SubProgressMonitor(monitor, 4)); 
                }
                
                // Returns the PUT result when components were added, otherwise the workspace as
                // the POST created it.
                return wksp;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Create a new named stream on the logged in server user's behalf.  
        /// Auto generates json input which is required to make the call since the API does not take standard query parameters.
        /// Only a private stream will be created!
        /// </summary>
        /// <param name="repository">Repository in which to create the Stream.</param>
        /// <param name="ownerId">Item id of the process area which will own the stream.</param>
        /// <param name="ownerType">Type of the process area which will own the stream.</param>
        /// <param name="streamName">Stream name to use on newly created Stream.</param>
        /// <param name="streamDescription">Optional description, can be <c>null</c>.</param>
        /// <param name="componentIds">List of Component Item IDs to add to the Stream.</param>
        /// <param name="seed">Value to use as a source.  Used for to be used as &apos;Load Rules / File Versions&apos;, can be <c>null</c>.</param>
        /// <param name="monitor">Progress monitor.</param>
        /// <returns>Workspace data transfer object xml</returns>
        public WorkspaceDTO CreateStream(ITeamRepository repository, string ownerId, string ownerType,
                                         string streamName, string streamDescription, List<string> componentIds, Workspace seed, IProgressMonitor monitor)
        {
	   // When there is no seed, null is passed on, so no seed is sent.
	   string seedItemId = null;
	   if (seed != null)
		seedItemId = seed.ItemId;
            // The seed type is fixed to Workspace here. CreateStreamFromSnapshot passes Snapshot
            // instead.
            return CreateStream(repository, ownerId, ownerType, streamName, streamDescription, componentIds, seedItemId, WORKSPACE, monitor);
        }

       
        /// <summary>
        /// Create a new named stream from a snapshot on the logged in server user's behalf.  
        /// Auto generates json input which is required to make the call since the API does not take standard query parameters.
        /// Only a private stream will be created!
        /// </summary>
        /// <param name="repository">Repository in which to create the Stream.</param>
        /// <param name="ownerId">Item id of the process area which will own the stream.</param>
        /// <param name="ownerType">Type of the process area which will own the stream.</param>
        /// <param name="streamName">Stream name to use on newly created Stream.</param>
        /// <param name="streamDescription">Optional description, can be <c>null</c>.</param>
        /// <param name="componentIds">List of Component Item IDs to add to the Stream.</param>
        /// <param name="seedItemId">Snapshot to use as a source.  Used for to be used as &apos;Load Rules / File Versions&apos;, can be <c>null</c>.</param>
        /// <param name="monitor">Progress monitor.</param>
        /// <returns>Workspace data transfer object xml</returns>
        public WorkspaceDTO CreateStreamFromSnapshot(ITeamRepository repository, string ownerId, string ownerType,
                                                     string streamName, string streamDescription, List<string> componentIds, string seedItemId, IProgressMonitor monitor)
        {            
	   return CreateStream(repository, ownerId, ownerType, streamName, streamDescription, 
                           componentIds, seedItemId, SNAPSHOT, monitor);
        }

        /// <summary>
        /// Shared body of both stream-creating overloads. seedType names the kind of item that
        /// seedId refers to, Workspace or Snapshot, and is only sent when seedId is not null.
        /// </summary>
        private WorkspaceDTO CreateStream(ITeamRepository repository, string ownerId, string ownerType, string streamName,
                                         string streamDescription, List<string> componentIds, string seedId, string seedType, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmClientResources.CREATE_NEW_STREAM_MESSAGE, streamName), 10);
            try
            {
                monitor.Worked(1);

                IScmRestService restService = GetScmRestService(repository);

                //Setup the REST parameters and create the workspace
                //Workspace description is an optional parameter, only add if it is not null
                ParmsPostWorkspace parms = new ParmsPostWorkspace();
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                parms.name = streamName;
                if (streamDescription != null)
                {
                    parms.description = streamDescription;
                }
                // isStream true, together with the owning process area id and type, makes the
                // server create a stream owned by that area.
                parms.isStream = true;
                parms.processAreaId = ownerId;
                parms.processAreaType = ownerType;
                WorkspaceDTO wksp = restService.postWorkspace(parms, new SubProgressMonitor(monitor, 4));

                //Setup parameters to add "Components" to the workspace
                if (componentIds != null && componentIds.Count >0)
                {
                    ParmsPutWorkspace parmsPW = new ParmsPutWorkspace();
                    // As in CreateWorkspace, the PUT reuses the item id and state id returned by
                    // the POST that created the stream.
                    parmsPW.itemId = wksp.Workspace.ItemId;
                    parmsPW.stateId = wksp.Workspace.StateId;
                    parmsPW.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                    //for each component to add, add the JSON data to add it:
                    // { cmd : addComponent, componentItemId : componentId} and
                    // create a string array from them
                    List<string> components = new List<string>();
                    foreach (string componentId in componentIds)
                    {
                        JSONObject cmd = new JSONObject();
                        cmd.Put(CMD, ADD_COMPONENT);
                        cmd.Put(COMPONENT_ITEM_ID, componentId);
	                // A null seedId leaves out both seed keys. Any other value, including an empty
	                // string, is sent along with seedType.
	                if (seedId != null) {
                            cmd.Put(SEED, seedType);
                            cmd.Put(SEED_ITEM_ID, seedId);
	                }
                        components.Add(cmd.ToString(false));

                    }
                    parmsPW.components = components.ToArray();

                    //Create the workspace now
                    wksp = restService.postPutWorkspace(parmsPW, new SubProgressMonitor(monitor, 4)); 
                }

                return wksp;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

	/// <summary>
	/// Returns the servicablity of a versionable that exists inside the context of the workspace connection.
	/// </summary>
	/// <param name="repository">The team repository</param>
	/// <param name="workspaceItem">The workspace item</param>
	/// <param name="componentItemId">The parent Component Item Id</param>
	/// <param name="itemTypeId">TypeId of the Versionable to query</param>
	/// <param name="itemId">Item Id of the Versionable to query</param>
	/// <param name="stateId">The stateId of the object being queried or null.</param>
	/// <param name="monitor">The progress monitor</param>
	/// <returns>The state of that versionable.</returns>
	public VersionableDTO GetVersionable(ITeamRepository repository, string workspaceItem, string componentItemId, string itemTypeId,  string itemId, string stateId, IProgressMonitor monitor) 
	{
		IScmRestService restService = GetScmRestService(repository);
		com.ibm.team.scm.service.rest.ParmsGetVersionable p = new com.ibm.team.scm.service.rest.ParmsGetVersionable();
		p.componentItemId = componentItemId;
		p.workspaceItemId = workspaceItem;
		// The oid path joins type and id with "/". It becomes type/id/state when a state id is
		// given; for example "FileItem/abc" or "FileItem/abc/s1".
		p.oid = itemTypeId + "/" + itemId;
		// A null or empty state id leaves the third segment off, rather than sending "type/id/".
		if (!string.IsNullOrEmpty(stateId))
		{
			p.oid = p.oid + "/" + stateId;
		}
		return restService.getVersionable(p, monitor);
	}

	/// <summary>
	/// Returns the versionables.
	/// </summary>
	/// <param name="repository">The team repository</param>
	/// <param name="workspaceItemId">The workspace item id</param>
	/// <param name="componentItemId">The parent Component Item Id</param>
	/// <param name="contextItemType">The context item type id</param>
	/// <param name="contextItemNamespace">The context handler namespace</param>
	/// <param name="remotePaths">The remote paths</param>
	/// <param name="monitor">The progress monitor</param>
	/// <returns>The state of that versionable.</returns>
	public ScmVersionablePathList GetVersionables(ITeamRepository repository, string workspaceItemId, string componentItemId, string contextItemType,  string contextItemNamespace, string[] remotePaths, IProgressMonitor monitor) 
	{
		IScmRichClientRestService restService = GetScmRichRestService(repository);
		ParmsGetVersionables p = new ParmsGetVersionables();
		p.contextItemNamespace = contextItemNamespace;
		p.contextItemType = contextItemType;
		p.contextItemId = workspaceItemId;
		p.componentItemId = componentItemId;
		p.paths = remotePaths;
		return restService.getVersionables(p, monitor);
	}

        /// <summary>
        /// Private overload that looks up a versionable by item id, type and namespace within a
        /// workspace or snapshot context. The context namespace is always com.ibm.team.scm.
        /// </summary>
        private ScmVersionable GetVersionable(ITeamRepository repository, string contextType, string contextItemId, string componentItemId,
                                               string itemType, string itemNamespace, string itemId, string stateId, bool includeVersionIdentifiers,  IProgressMonitor monitor) 
        {
            IScmRichClientRestService restService = GetScmRichRestService(repository);
            com.ibm.team.scm.common.rest.ParmsGetVersionable p = new com.ibm.team.scm.common.rest.ParmsGetVersionable();
            p.contextItemNamespace = "com.ibm.team.scm";
            p.componentItemId = componentItemId;
            p.contextItemType = contextType;
            p.contextItemId = contextItemId;
            p.itemId = itemId;
            p.itemType = itemType;
            p.itemNamespace = itemNamespace;
            p.stateId = stateId;
            // Version identifiers are only included on request, to keep the reply small otherwise.
            p.includeVersionIdentifier = includeVersionIdentifiers;
            return restService.getVersionable(p, monitor);
        }

        /// <summary>
        /// Fetch the data needed for the workspace browser tree.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="parms">The parms.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>Workspace browser information.</returns>
        public ScmFolderEntryReportList GetVersionableChildren(ITeamRepository repository, ParmsGetVersionableChildren parms, IProgressMonitor monitor) 
        {
            return GetScmRichRestService(repository).getVersionableChildren(parms, monitor);
        }

	/// <summary>
	/// Fetches the versionable identifier for the list of argument of inputs
	/// </summary>
	/// <param name="repository">The team repository.</param>
	/// <param name="parms">The parms.</param>
	/// <param name="monitor">The monitor.</param>
	/// <returns>XML array of matching items on the query</returns>
	public ScmVersionableIdentifierList postGetVersionableIdentifiers(ITeamRepository repository, ParmsGetVersionableIdentifiers parms, IProgressMonitor monitor) 
	{
		return GetScmRichRestService(repository).postGetVersionableIdentifiers(parms, monitor);
	}

        /// <summary>
        /// Returns the versionables by the name pattern passed in to the method  and based on sorting parameters 
        /// </summary>
        /// <param name="repository">The team repository</param>        
        /// <param name="parms">The parms</param>
        /// <param name="monitor">The monitor</param>
        /// <returns>Workspace browser information</returns>
        public ScmComponentFolderEntryReportList getWorkspaceFindVersionablesByNamePattern(ITeamRepository repository, ParmsGetWorkspaceFindVersionablesByNamePattern parms, IProgressMonitor monitor)
        {
            return GetScmRichRestService(repository).getWorkspaceFindVersionablesByNamePattern(parms, monitor);
        }

        /// <summary>
        /// Returns a given file/folder from its path.
        /// </summary>
        /// <param name="repository">The team repository</param>
        /// <param name="contextType">The context type</param>
        /// <param name="contextItemId">The workspace or snapshot id</param>
        /// <param name="componentItemId">The component item id</param>
        /// <param name="path">The folder/file path</param>
        /// <param name="includeVersionIdentifiers">If true returns also the version identifier.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>Component queried.</returns>
        public ScmVersionable GetVersionableForPath(ITeamRepository repository, string contextType, string contextItemId, string componentItemId, string path, bool includeVersionIdentifiers, IProgressMonitor monitor) 
        {
            IScmRichClientRestService restService = GetScmRichRestService(repository);
            com.ibm.team.scm.common.rest.ParmsGetVersionable p = new com.ibm.team.scm.common.rest.ParmsGetVersionable();
            // The item is looked up by path rather than by id. itemId and itemType are left unset.
            p.contextItemNamespace = "com.ibm.team.scm";
            p.componentItemId = componentItemId;
            p.contextItemType = contextType;
            p.contextItemId = contextItemId;
            p.path = path;
            p.includeVersionIdentifier = includeVersionIdentifiers;
            return restService.getVersionable(p, monitor);
        }
        /// <summary>
        /// Returns a given folder from its uuid.
        /// </summary>
        /// <param name="repository">The team repository</param>
        /// <param name="contextType">The context type</param>
        /// <param name="contextItemId">The workspace or snapshot id</param>
        /// <param name="componentItemId">The component item id</param>
        /// <param name="folderId">The uuid of the folder</param>
        /// <param name="includeVersionIdentifiers">If true returns also the version identifier</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>Component queried</returns>
        public ScmVersionable GetFolderVersionableForId(ITeamRepository repository, string contextType, string contextItemId, string componentItemId, string folderId, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
        	// A null state id asks for the folder in its current state within the context.
        	return GetFolderVersionableForId(repository, contextType, contextItemId, componentItemId, folderId, null, includeVersionIdentifiers, monitor);
        }
        /// <summary>
        /// Returns a given folder from its uuid.
        /// </summary>
        /// <param name="repository">The team repository</param>
        /// <param name="contextType">The context type</param>
        /// <param name="contextItemId">The workspace or snapshot id</param>
        /// <param name="componentItemId">The component item id</param>
        /// <param name="folderId">The uuid of the folder</param>
        /// <param name="stateId">The state id of the folder</param>
        /// <param name="includeVersionIdentifiers">If true returns also the version identifier</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>Component queried</returns>
        public ScmVersionable GetFolderVersionableForId(ITeamRepository repository, string contextType, string contextItemId, string componentItemId, string folderId, string stateId, bool includeVersionIdentifiers, IProgressMonitor monitor) {
            // The type "Folder" lives in the com.ibm.team.scm namespace, while files use
            // "FileItem" in com.ibm.team.filesystem. A mismatched pair will not name a real type.
            return GetVersionable(repository, contextType, contextItemId, componentItemId, "Folder", "com.ibm.team.scm", folderId, stateId, includeVersionIdentifiers, monitor);
        }
        /// <summary>
        /// Returns a given file from its uuid.
        /// </summary>
        /// <param name="repository">The team repository</param>
        /// <param name="contextType">The context type</param>
        /// <param name="contextItemId">The workspace or snapshot id</param>
        /// <param name="componentItemId">The component item id</param>
        /// <param name="fileItemId">The uuid of the file</param>
        /// <param name="includeVersionIdentifiers">If true returns also the version identifier</param>
        /// <param name="monitor">The monitor </param>
        /// <returns>Component queried</returns>
        public ScmVersionable GetFileVersionableForId(ITeamRepository repository, string contextType, string contextItemId, string componentItemId, string fileItemId, bool includeVersionIdentifiers, IProgressMonitor monitor)
        {
        	return GetFileVersionableForId(repository, contextType, contextItemId, componentItemId, fileItemId, null, includeVersionIdentifiers, monitor);
        }
        /// <summary>
        /// Returns a given file from its uuid.
        /// </summary>
        /// <param name="repository">The team repository</param>
        /// <param name="contextType">The context type</param>
        /// <param name="contextItemId">The workspace or snapshot id</param>
        /// <param name="componentItemId">The component item id</param>
        /// <param name="fileItemId">The uuid of the file</param>
        /// <param name="stateId">The state id of the file</param>
        /// <param name="includeVersionIdentifiers">If true returns also the version identifier</param>
        /// <param name="monitor">The monitor </param>
        /// <returns>Component queried</returns>
        public ScmVersionable GetFileVersionableForId(ITeamRepository repository, string contextType, string contextItemId, string componentItemId, string fileItemId, string stateId, bool includeVersionIdentifiers,  IProgressMonitor monitor) {
            // File items use the filesystem namespace, unlike folders.
            return GetVersionable(repository, contextType, contextItemId, componentItemId, "FileItem", "com.ibm.team.filesystem", fileItemId, stateId, includeVersionIdentifiers, monitor);
        }

        /// <summary>
        /// Returns a tool RESTService.
        /// </summary>
        /// <param name="repository">the team repository</param>
        /// <returns>The source control tool rest service modeled interface.</returns>
        private IScmRestService GetScmRestService(ITeamRepository repository) {
            // Each call looks up the service interface through the repository proxy again; no
            // interface is cached in this class.
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRestService>();
        }

        /// <summary>
        /// Returns a tool RESTService.
        /// </summary>
        /// <param name="repository">the team repository</param>
        /// <returns>The source control tool rest service modeled interface.</returns>
        private IScmRichClientRestService GetScmRichRestService(ITeamRepository repository) {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
        }

        /// <summary>
        /// Fetches the change set location for the given changes sets arguments. 
        /// The location is defined as the components that the parent baselines are contained
        /// within.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="parms">The parms.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>ChangeSetLocationsResult</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification="Keep math compact")] 
        public ScmChangeSetLocationsResult GetChangeSetLocations(ITeamRepository repository, ParmsGetChangeSetLocations parms, IProgressMonitor monitor) {
            // Splits the change set ids into requests of at most 256 each and joins the returned
            // entries into one result.
            IScmRichClientRestService restService = GetScmRichRestService(repository);
            // The largest number of ids sent in one request.
            int desiredPageSize = 256;
            string[] ids = parms.changeSetItemIds;
            // Progress is measured as a share of all ids. For example, 600 ids go out as 256 + 256
            // + 88.
            int totalWork = System.Linq.Enumerable.Count(ids);
            List<ScmChangeSetLocationsEntry> entries = new List<ScmChangeSetLocationsEntry>(); 
            int workSizeLeft = totalWork;
            bool done = false;
            int currIndex = 0;
            while (!done) {
                int requestSize = workSizeLeft;
                if (workSizeLeft > desiredPageSize) {
                    requestSize = desiredPageSize;
                    // Only a full page is subtracted here; the final partial page sets the
                    // remainder to 0 in the else branch.
                    workSizeLeft -= desiredPageSize;
                } else {
                    workSizeLeft = 0;
                }
                // Each request gets a fresh array. The full id array is copied from `ids` at
                // currIndex on every pass.
                string[] currIdentifiers = new string[requestSize];
                Array.Copy(System.Linq.Enumerable.ToArray(ids), currIndex, currIdentifiers, 0, requestSize);
                // The caller's parms object is overwritten with each page. When the method
                // returns, it holds only the ids of the last page.
                parms.changeSetItemIds = currIdentifiers;
                // Work units are the page's share of the ids, rounded to two decimals and scaled
                // to 100. For 600 ids, 256/600 = 0.4267 gives 43 units and 88/600 = 0.1467 gives
                // 15.
                int currWorkUnit = Convert.ToInt32(Math.Round(Convert.ToDouble(requestSize) / Convert.ToDouble(totalWork), 2) * 100);
                ScmChangeSetLocationsResult result = restService.postGetChangeSetLocations(parms, new SubProgressMonitor(monitor, currWorkUnit));
                // A null result or a null entry array from one page is skipped; that page adds
                // nothing and paging goes on.
                if (result != null && result.Entries != null) {
                    entries.AddRange(result.Entries);
                }
                currIndex += requestSize;
                // The loop ends after the page that used up the remaining ids, so at least one
                // request is always made.
                if (workSizeLeft <= 0) {
                    done = true;
                }
            }
            // The merged result holds only Entries. Other fields of the page results are not
            // carried over.
            return new ScmChangeSetLocationsResult() {
                                Entries = entries.ToArray()
                            };
        }

        /// <summary>
        /// Fetches the versionable permission for the list of arguments. 
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="parms">The parms.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>Versioanble Permission Result</returns>
        public ScmVersionablePermissionsResult GetVersionablePermissions(ITeamRepository repository, ParmsGetVersionablePermissions parms, IProgressMonitor monitor) 
        {
            return GetScmRichRestService(repository).postGetVersionablePermissions(parms, monitor);
        }

        /// <summary>
        /// Add the component to the specified workspace.  The component can be new or
        /// an existing resource.  Because this API takes componentId and componentName in the Json
        /// input, it cannot be called through a standard REST style call.
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="workspace">current workspace to add component</param>
        /// <param name="componentName">component to add to the workspace</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>A work units indicating the new component name is accessible to the workspace</returns>
        public WorkspaceDTO AddNewComponentToWorkspace(ITeamRepository repository, Workspace workspace,
                                                 string componentName, IProgressMonitor monitor)
        {
            // Ten units in total: 1 at the start, 8 for the PUT and 1 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(ScmClientResources.CREATE_NEW_COMPONENT_MESSAGE, componentName), 10);
            try
            {
                monitor.Worked(1);

                IScmRestService restService = GetScmRestService(repository);

                //Setup parameters to add a new "Component" to the workspace
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                // The workspace's current state id is sent with the change. A Workspace object
                // that is out of date names an older state.
                parms.itemId = workspace.ItemId;
                parms.stateId = workspace.StateId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                //for each component to add, add the JSON data to add it:
                // { cmd : addComponent, name : componentName} and
                // create a string array from them
                List<string> components = new List<string>();
                JSONObject cmd = new JSONObject();
                cmd.Put(CMD, ADD_COMPONENT);
                // The component is given by name, not by item id, which is how this call can name
                // a component that does not exist yet.
                cmd.Put(NAME, componentName);
                components.Add(cmd.ToString(false));
                parms.components = components.ToArray();

                //Create the workspace now
                return restService.postPutWorkspace(parms, new SubProgressMonitor(monitor, 8));                
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Delete a given component from the specified workspace.  The component will still be visible
        /// by other users, but no longer consumable by this workspace.
        /// </summary>
        /// <param name="repository">repository to modify workspace on</param>
        /// <param name="workspace">current workspace to add component</param>
        /// <param name="componentId">component to be removed from the workspace</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>the revised workspace after the client API has been applied</returns>
        public WorkspaceDTO DeleteComponentFromWorkspace(ITeamRepository repository, Workspace workspace,
                                                  string componentId, IProgressMonitor monitor)
        {
            // Five units in total: 1 at the start, 3 for the PUT and 1 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.DELETE_COMPONENT_MESSAGE, 5);
            try
            {
                monitor.Worked(1);
                
                IScmRestService restService = GetScmRestService(repository);
                
                //Setup parameters to remove "Component" from the workspace
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.itemId = workspace.ItemId;
                parms.stateId = workspace.StateId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                //for each component to remove, add the JSON data to remove it:
                // { cmd : removeComponent, componentItemId : componentId} and
                // create a string array from them
                List<string> components = new List<string>();
                JSONObject cmd = new JSONObject();
                // One removeComponent command in the same command-array format used for adding.
                cmd.Put(CMD, REMOVE_COMPONENT);
                cmd.Put(COMPONENT_ITEM_ID, componentId);
                components.Add(cmd.ToString(false));
                parms.components = components.ToArray();

                //Update the workspace now
                return restService.postPutWorkspace(parms, new SubProgressMonitor(monitor, 3));                
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Add the array of Components to the specified workspace.  
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="workspace">current workspace to add component</param>
        /// <param name="seedWorkspace">seed workspace</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>Workspaces with the Components added</returns>
        public WorkspaceDTO AddComponentsToWorkspace(ITeamRepository repository, Workspace workspace, 
        							Workspace seedWorkspace, List<ComponentWorkingCopy> components, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.ADD_COMPONENTS_MESSAGE, 5);
            try
            {
                monitor.Worked(1);

                IScmRestService restService = GetScmRestService(repository);
                WorkspaceDTO wksp = null;
                
                // With a null or empty list no request is sent, and the method returns null.
                if (components != null && components.Count >0)
                {
                    //Setup parameters to add "Components" to the workspace
                    ParmsPutWorkspace parmsPW = new ParmsPutWorkspace();
                    parmsPW.itemId = workspace.ItemId;
                    parmsPW.stateId = workspace.StateId;
                    parmsPW.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                    //for each component to add, add the JSON data to add it:
                    // { cmd : addComponent, componentItemId : componentId} and
                    // create a string array from them
                    List<string> components_json = new List<string>();
                    foreach (ComponentWorkingCopy cwc in components)
                    {
                        JSONObject cmd = new JSONObject();
                        // Every command carries the seed workspace, so seedWorkspace must not be
                        // null once components are given.
                        cmd.Put(SEED, WORKSPACE);
                        cmd.Put(SEED_ITEM_ID, seedWorkspace.ItemId);
                        cmd.Put(CMD, ADD_COMPONENT);
                        cmd.Put(COMPONENT_ITEM_ID, cwc.ItemId);
                        components_json.Add(cmd.ToString(false));

                    }
                    parmsPW.components = components_json.ToArray();

                    //Create the workspace now
                    wksp = restService.postPutWorkspace(parmsPW, new SubProgressMonitor(monitor, 3)); 
                }
                
                return wksp;                
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Add the baselined component to the specified workspace.  
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="workspace">current workspace to add component</param>
        /// <param name="baselineId">seed workspace</param>
        /// <param name="componentId">component id</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>Workspaces with the Components added</returns>
        public WorkspaceDTO AddBaselinedComponentToWorkspace(ITeamRepository repository, Workspace workspace,
                                                 string baselineId, string componentId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.ADD_COMPONENTS_MESSAGE, 5);
            try
            {
                monitor.Worked(1);

                IScmRestService restService = GetScmRestService(repository);

                //Setup parameters to add a new "Component" to the workspace
                ParmsPutWorkspace parms = new ParmsPutWorkspace();
                parms.itemId = workspace.ItemId;
                parms.stateId = workspace.StateId;
                parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;

                //for each component to add, add the JSON data to add it:
                // { cmd : addComponent, componentItemId : componentId} and
                // create a string array from them
                List<string> components = new List<string>();
                JSONObject cmd = new JSONObject();
                cmd.Put(CMD, ADD_COMPONENT);
                cmd.Put(COMPONENT_ITEM_ID, componentId);
                // The seed type "Baseline" adds the component as it is in that baseline.
                cmd.Put(SEED, "Baseline");
                cmd.Put(SEED_ITEM_ID, baselineId);
                components.Add(cmd.ToString(false));
                parms.components = components.ToArray();

                //Create the workspace now
                return restService.postPutWorkspace(parms, new SubProgressMonitor(monitor, 3));                
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the components owned by the given processOwner.
        /// Queries the repository for all the components in the repository.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetAllComponentsInRepository(ITeamRepository repository,  IProgressMonitor monitor) {

            // A null owner id makes GetComponentsByOwner drop all owner filters, so every
            // component in the repository is listed.
            return GetComponentsByOwner(repository, null, null, null, null, false, monitor);
        }
        
        /// <summary>
        /// Fetches the components owned by the given processOwner :Contributor .
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemId">The Owner of the component </param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetComponentsOwnedByContributor(ITeamRepository repository, string ownerItemId, IProgressMonitor monitor) {
            // Contributors live in the com.ibm.team.repository namespace, while project and team
            // areas live in com.ibm.team.process.
            return GetComponentsByOwner(repository, "com.ibm.team.repository", ownerItemId,  "Contributor", null, false, monitor);
        }

        /// <summary>
        /// Fetches the components owned by the given processOwner :ProjectArea .
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemId">The Owner of the component </param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetComponentsOwnedByProjectArea(ITeamRepository repository, string ownerItemId, IProgressMonitor monitor) {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId,  "ProjectArea", null, false, monitor);
        }

        /// <summary>
        /// Fetches the components owned by the given processOwner :TeamArea .
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemId">The Owner of the component </param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetComponentsOwnedByTeamArea(ITeamRepository repository, string ownerItemId, IProgressMonitor monitor) {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId,  "TeamArea", null, false, monitor);
        }

        /// <summary>
        /// Fetches the Components based upon the search text passed.
        /// Queries the repository for all the components in the repository.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="searchText">The string input</param>
        /// <param name="ignoreCase">if true, ignores the case</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetAllComponentsInRepository(ITeamRepository repository, string searchText, bool ignoreCase, IProgressMonitor monitor) {
            return GetComponentsByOwner(repository, null, null, null, searchText, ignoreCase, monitor);
        }

        /// <summary>
        /// Fetches the Components owned by current contributor. based upon the search text passed.
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemId">The Owner of the component </param>
        /// <param name="searchText">The string input</param>
        /// <param name="ignoreCase">if true, ignores the case</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetComponentsOwnedByContributor(ITeamRepository repository, string ownerItemId, string searchText, bool ignoreCase, IProgressMonitor monitor) {
            return GetComponentsByOwner(repository, "com.ibm.team.repository", ownerItemId, "Contributor", searchText, ignoreCase, monitor);
        }
        
        /// <summary>
        /// Fetches the Components owned by a project area. based upon the search text passed.
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemId">The Owner of the component </param>
        /// <param name="searchText">The string input</param>
        /// <param name="ignoreCase">if true, ignores the case</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns>an list of components</returns>
        public List<ScmComponent> GetComponentsOwnedByProjectArea(ITeamRepository repository, string ownerItemId, string searchText, bool ignoreCase, IProgressMonitor monitor) {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "ProjectArea", searchText, ignoreCase, monitor);
        }

        /// <summary>
        /// Fetches the Components owned by a team area. based upon the search text passed.
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemId">The Owner of the component </param>
        /// <param name="searchText">The string input</param>
        /// <param name="ignoreCase">if true, ignores the case</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        public List<ScmComponent> GetComponentsOwnedByTeamArea(ITeamRepository repository, string ownerItemId, string searchText, bool ignoreCase, IProgressMonitor monitor) {
            return GetComponentsByOwner(repository, "com.ibm.team.process", ownerItemId, "TeamArea", searchText, ignoreCase, monitor);
        }

        /// <summary>
        /// Fetches the components owned by the given processOwner.
        /// Queries the repository for the given parms.
        /// </summary>
        /// <param name="repository">input repository to fetch components from</param>
        /// <param name="ownerItemNamespace">The namespace of the owner </param>
        /// <param name="ownerItemType">type of the owner</param>
        /// <param name="ownerItemId">the item id of the owner</param>
        /// <param name="searchText">The search text</param>
        /// <param name="ignoreCase">to indicate if case is significant or not</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]        
        private List<ScmComponent> GetComponentsByOwner(ITeamRepository repository, string ownerItemNamespace, string ownerItemId, string ownerItemType,
                                               string searchText, bool ignoreCase, IProgressMonitor monitor) {

            // Without an owner id, namespace and type are cleared as well. The server then gets no
            // partial owner filter and the query covers the whole repository.
            if (String.IsNullOrEmpty(ownerItemId)) {
                    ownerItemNamespace = null;
                    ownerItemId = null;
                    ownerItemType = null;                
            }

            // 301 units: 1 at the start plus 10 for each page request and 10 between pages. Only
            // the finally block's Done closes the monitor, so any units left unused are simply not
            // reported.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, 301);

            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                ParmsGetComponentsByOwner parms = new ParmsGetComponentsByOwner();
                parms.ownerItemNamespace = ownerItemNamespace;
                parms.ownerItemId = ownerItemId;
                parms.ownerItemType = ownerItemType;                
                // Pages hold 512 components. The same 512 is the short-page test below, so both
                // numbers must change together.
                parms.pageSize = 512;
                // The name pattern is only sent when there is search text. exact is false, so the
                // server matches partial names.
                if (!String.IsNullOrEmpty(searchText)) {
                    parms.namePattern = searchText;
                    parms.exact = false;
                    parms.ignoreCase = ignoreCase;
                }
                
                List<ScmComponent> comps = new List<ScmComponent>();
                
                while (true) {
                    
                    ScmComponent2List listDTO = null;
                    listDTO = restService.getSearchComponents2(parms,  new SubProgressMonitor(monitor, 10));
                    // An empty or missing page ends the loop; whatever was gathered so far is
                    // returned.
                    if (listDTO == null || listDTO.Components == null || listDTO.Components.Length < 1) {
                        break;
                    }
                    comps.AddRange(listDTO.Components);
                    // A page with fewer than 512 entries is taken as the last page, which avoids
                    // one more request that would come back empty.
                    if (listDTO.Components.Length < 512) {
                        break;
                    }
                    monitor.Worked(10);
                    // The next page starts after the last component's modification date, in
                    // milliseconds. That relies on the server returning components ordered by
                    // modification date.
                    parms.lastComponentModifiedDate = DateUtils.GetTotalMilliseconds(listDTO.Components[listDTO.Components.Length - 1].DateModified);
                }

                return comps;
            }
            finally {
                monitor.Done();
            }
        }

	/// <summary>
        /// Fetches the components for the provided item id arguments
	/// </summary>
	/// <param name="repository">input repository to fetch components from</param>
	/// <param name="compItemIds">component identifier array</param>
	/// <param name="monitor">monitor for P2P background workers</param>
	/// <returns> verbose list of components</returns>
        public ScmComponent2List GetComponentsByIds(ITeamRepository repository, string[] compItemIds, IProgressMonitor monitor) {
        	// Both skip flags are false, so an inaccessible or missing id is left to the server to
        	// report.
        	return GetComponentsByIds(repository, compItemIds, false, false, monitor);
        }

	/// <summary>
        /// Fetches the components for the provided item id arguments
	/// </summary>
	/// <param name="repository">input repository to fetch components from</param>
	/// <param name="compItemIds">component identifier array</param>
	/// <param name="skipInaccessibleComponents">Skip components that the user doesn't have access to.  No errors produced</param>
	/// <param name="skipComponentsNotFound">Skip components that aren't found</param>
	/// <param name="monitor">monitor for P2P background workers</param>
	/// <returns> verbose list of components</returns>
        public ScmComponent2List GetComponentsByIds(ITeamRepository repository, string[] compItemIds, bool skipInaccessibleComponents, bool skipComponentsNotFound, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                com.ibm.team.scm.common.rest.ParmsGetComponents parms = new com.ibm.team.scm.common.rest.ParmsGetComponents();
                parms.componentItemIds = compItemIds;
                parms.skipInaccessibleComponents = skipInaccessibleComponents;
                parms.skipComponentsNotFound = skipComponentsNotFound;
                ScmComponent2List comp2List = restService.postGetComponents2(parms, new SubProgressMonitor(monitor, 8));
                return comp2List;
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

	/// <summary>
        /// Fetches the components for the provided component item id 
	/// </summary>
	/// <param name="repository">input repository to fetch components from</param>
	/// <param name="compItemId">component identifier.  This must be an valid compnent.</param>
	/// <param name="monitor">monitor for P2P background workers</param>
	/// <returns> Component or null</returns>
        public ScmComponent2 GetComponent2ById(ITeamRepository repository, string compItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                // Wraps the single id in a one-element array and uses the batch call.
                com.ibm.team.scm.common.rest.ParmsGetComponents parms = new com.ibm.team.scm.common.rest.ParmsGetComponents() { componentItemIds = new string[] {compItemId}};
                ScmComponent2List comp2List = restService.postGetComponents2(parms, new SubProgressMonitor(monitor, 8));
                // Returns the first component of the reply. The id must name a component the
                // server returns, or the array access fails.
                return comp2List.Components[0];
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Look ups components owned by the owner.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="ownerItemId">ItemId of the team repository owner.</param>
        /// <param name="componentName">The component name used to match the components</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>Component with the given name, else null.</returns>
        public com.ibm.team.scm.rest.dto.ComponentDTO getComponentDTOById(ITeamRepository repository, string ownerItemId, string componentName, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try {
                monitor.Worked(1);
                IScmRestService restService = GetScmRestService(repository);
                com.ibm.team.scm.service.rest.ParmsGetComponents parms = new com.ibm.team.scm.service.rest.ParmsGetComponents();
                parms.ownerItemId = ownerItemId;
                ComponentListDTO complistDTO = restService.getComponents(parms, new SubProgressMonitor(monitor, 8));
  
                // Fetches all components of the owner and matches the name on the client. The
                // comparison is exact and case-sensitive, and the first match wins.
                foreach (com.ibm.team.scm.rest.dto.ComponentDTO comp in complistDTO.Items) {
                    if (comp.Component.Name == componentName) {
                        return comp;
                    }
                }
                // Null means no component of that owner has exactly this name.
                return null;
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Look ups components owned by the owner.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="componentId">The component id used to match the components</param>
        /// <param name="ownerItemId">ItemId of the team repository owner.</param>
        /// <param name="monitor">The progress indicator.</param>
        /// <returns>Component with the given id, else null.</returns>
        public com.ibm.team.scm.rest.dto.ComponentDTO getComponentDTOByComparingComponentId(ITeamRepository repository, string componentId, string ownerItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);

            try {
                monitor.Worked(1);
                IScmRestService restService = GetScmRestService(repository);
                com.ibm.team.scm.service.rest.ParmsGetComponents parms = new com.ibm.team.scm.service.rest.ParmsGetComponents();
                parms.ownerItemId = ownerItemId;

                ComponentListDTO complistDTO = restService.getComponents(parms, new SubProgressMonitor(monitor, 8));

                // Same client-side scan as the name lookup, but it matches the item id with exact
                // string equality.
                foreach (com.ibm.team.scm.rest.dto.ComponentDTO comp in complistDTO.Items) {
                    if (comp.Component.ItemId == componentId) {
                        return comp;
                    }
                }
                return null;
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Return all components associated with the given workspace.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="workspace">The workspace.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Components in the set.</returns>
        public Component[] GetComponentsByWorkspace(ITeamRepository repository, Workspace workspace, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);

                return GetComponentsByWorkspace(repository, workspace.ItemId, new SubProgressMonitor(monitor, 8));
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Return all components associated with the given workspace.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="workspaceItemId">The workspace item id.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Components in the set.</returns>
        public Component[] GetComponentsByWorkspace(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                // Components come from the workspace DTO, so one GetWorkspace call serves the
                // whole lookup.
                WorkspaceDTO workspace = this.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspace.Components != null) {
                    return workspace.Components;
                }
                // A workspace with no component array yields an empty array, not null.
                return new Component[0];
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns all of the components in the workspace.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="workspaceItemId">The workspace item id.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>Component item ids.</returns>
        public List<string> GetComponentIdsByWorkspace(ITeamRepository repository, string workspaceItemId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                WorkspaceDTO workspace = this.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                // A null or empty component array yields an empty list.
                if (workspace.Components != null && workspace.Components.Length != 0) {
                    List<string> itemIds = new List<string>();
                    foreach (Component component in workspace.Components) {
                        itemIds.Add(component.ItemId);
                    }
                    return itemIds;
                }
                return new List<string>();
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Return the components by the given workspace and the matching ids.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="workspaceItemId">The workspace item id.</param>
        /// <param name="componentIds">The component item ids.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The components that match the ids.</returns>
        public Component[] GetComponentsByIdsFromWorkspace(ITeamRepository repository, string workspaceItemId, string[] componentIds, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);
            List<Component> compList = new List<Component>();
            try {
                monitor.Worked(1);
                WorkspaceDTO workspace = this.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                // A workspace without a component array returns null, while a workspace where none
                // of the ids match returns an empty array.
                if (workspace.Components != null) {
                    // The outer loop follows the order of componentIds, so results come in the
                    // caller's order. An id given twice appears twice.
                    foreach (string componentId in componentIds) {
                        foreach (Component component in workspace.Components) {
                            if (string.Equals(componentId, component.ItemId)) {
                                compList.Add(component);
                            }
                        }
                    }
                    return compList.ToArray();
                }
                return null;
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Return the component by the given workspace and the matching id.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="workspaceItemId">The workspace item id.</param>
        /// <param name="componentId">The component item id.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The component that match the id. Return null if the component is not found in the workspace.</returns>
        public Component GetComponentByIdFromWorkspace(ITeamRepository repository, string workspaceItemId, string componentId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                WorkspaceDTO workspace = this.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 8));
                if (workspace.Components != null) {
                    foreach (Component component in workspace.Components) {
                        // string.Equals compares ordinally and also handles a null componentId.
                        if (string.Equals(component.ItemId, componentId)) {
                            return component;
                        }
                    }
                }
                return null;
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetch a single snapshot's information
        /// </summary>
        /// <param name="repository">The repository that holds the snapshot</param>
        /// <param name="snapshotItemId">The item ID that represents the snapshot</param>
        /// <param name="monitor">The progress monitor for tracking nice UI</param>
        /// <returns>Information about the snapshot in question</returns>
        public ScmSnapshot GetSnapshot(ITeamRepository repository, string snapshotItemId, IProgressMonitor monitor) {
            List<string> ids = new List<string>();
            ids.Add(snapshotItemId);
            ScmSnapshotList snapshotsList = GetSnapshots(ids, repository, monitor);
            // Returns the first snapshot of a one-id request. If the server returns none, the
            // array access fails.
            return snapshotsList.Snapshots[0];
        }

        /// <summary>
        /// Get information for a list of snapshots given their Item IDs
        /// </summary>
        /// <param name="snapshotItemIds">The item IDs of the snapshots in question</param>
        /// <param name="repository">The repository where the snaposts are stored</param>
        /// <param name="monitor">The progress indicator for tracking nice UI.</param>
        /// <returns>A set of information about the snapshots in question.</returns>
        public ScmSnapshotList GetSnapshots(List<String> snapshotItemIds, ITeamRepository repository, IProgressMonitor monitor) {
            return GetScmRichRestService(repository).getSnapshots(new ParmsGetSnapshot() { snapshotItemIds = snapshotItemIds.ToArray() }, monitor);
        }

        /// <summary>
        /// Get snapshot information based on provided searching criteria.
        /// </summary>
        /// <param name="criteria">An array of query strings</param>
        /// <param name="maxResults">The maximum number of matches.</param>
        /// <param name="repository">The repository that holds that snapshots.</param>
        /// <param name="monitor">The progress monitor to track nice UI</param>
        /// <returns>A list of results for the query.  Returns empty list when there are no matches.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public List<ScmSnapshot> GetSnapshots(String[] criteria, int maxResults, ITeamRepository repository, IProgressMonitor monitor) {

            List<ScmSnapshot> results = new List<ScmSnapshot>();
            ParmsRunQuery parms = new ParmsRunQuery();
            parms.criteria = criteria;
            // The query asks for snapshots, which the server stores as BaselineSet items.
            parms.resultType = "com.ibm.team.scm.BaselineSet";
            // A maxResults of 0 or less sets no client-side stop; paging then ends only as the
            // loop condition allows.
            parms.maxResultSize = maxResults;
            ScmItemQueryResult qResult = null;
            int lastCount = 0;
            // Each pass runs the query, keeps items not seen before, and moves the page timestamp
            // forward for the next pass.
            do {
                qResult = this.RunQuery(repository, parms, monitor);
                lastCount = results.Count;
                if (qResult.Items != null) {
                    foreach (ScmSnapshot item in qResult.Items) {
                        // Duplicates are filtered with List.Contains, which uses ScmSnapshot's
                        // equality. Each check scans the list, so the cost grows with the square
                        // of the result count.
                        if (!results.Contains(item)) {
                            results.Add(item);
                        }
                    }
                    // The list may end up a little longer than maxResults, because a whole page is
                    // added before this check.
                    if (parms.maxResultSize > 0 && results.Count >= parms.maxResultSize) {
                        break; // done
                    }
                    // The next page is given by the timestamp of the last item returned.
                    if (qResult.NextPage != null && qResult.NextPage.LastTimestamp != null) {
                        parms.pageTimestamp = DateUtils.GetTotalMilliseconds(qResult.NextPage.LastTimestamp);
                    }
                }
            } while (qResult.NextPage != null && (results.Count > lastCount && results.Count != 0));
            return results;
        }

	/// <summary>
	/// Get snapshot information based on provided searching criteria.
	/// </summary>
	/// <param name="repository">The repository that holds that snapshots.</param>
        /// <param name="searchPattern">The pattern for which snapshot names are matched against</param>
        /// <param name="workspaceID">The workspace ID string</param>
	/// <param name="monitor">The progress monitor to track nice UI</param>
	/// <returns>A list of results for the query.  Returns empty list when there are no matches.</returns>
        public ScmSnapshotList GetSnapshots(ITeamRepository repository, string searchPattern, string workspaceID, IProgressMonitor monitor) {
            IScmRichClientRestService restService = GetScmRichRestService(repository);
	    // Partial name matching within one workspace, capped at SEARCH_ENTRIES_MAXIMUM (1024)
	    // results in a single request.
	    var ssParms = new ParmsSearchSnapshots(){
		baselineSetName = searchPattern,
		baselineSetNameKind = "partial",
		maxResultSize = SEARCH_ENTRIES_MAXIMUM,
		workspaceItemId = workspaceID};		   
            return restService.getSearchSnapshots(ssParms, monitor);
        }

        /// <summary>
        /// Get the data needed to run &quot;Create a new Workspace (in a new project area...)&quot;.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="streamItemId">The stream item id.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>The result object.</returns>
        public ScmNewWorkspaceConfigurationData GetNewWorkspaceConfigurationData(ITeamRepository repository, string streamItemId, IProgressMonitor monitor) {
            IScmRichClientRestService restService = GetScmRichRestService(repository);
            ParmsNewWorkspaceConfigurationData parms = new ParmsNewWorkspaceConfigurationData();
            parms.streamItemId = streamItemId;
            return restService.getNewWorkspaceConfigurationData(parms, monitor);
        }

	/// <summary>
	/// Returns a list of the summarized contributors.  If processAreaOwners is 
	/// empty, the function returns an empty list and does not call the server.
	/// </summary>
	/// <param name="repository">The repository.</param>
	/// <param name="processAreaOwners">The list of processAreaOwners</param>
	/// <param name="monitor">The monitor.</param>
	/// <returns>Summarized information for the Contributors.</returns>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	[SuppressMessage("Microsoft.Usage", "CA1806")]        
	public List<ComponentOwnerWorkingCopy> GetProcessAreaDetailsForComponentOwners(ITeamRepository repository, List<ProcessAreaWorkingCopy> processAreaOwners, IProgressMonitor monitor) {
        	
           // The monitor is begun with 10 units but receives 1, a sub-monitor per batch sized to
           // that batch, 60 for the project area lookup and 10 in the finally block.
           monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTING_PROCESS_AREA_DETAILS, MAX_THREADS_DEFAULT);
           List<ComponentOwnerWorkingCopy> ownerDisplayStrings = new List<ComponentOwnerWorkingCopy>();
           try {
               monitor.Worked(1);

               // Chances are somebody is calling this in error, but just in case the server returns
               // a back ton of stuff when no input is on the parms
               if (processAreaOwners.Count == 0) {
	   		// The finally block still closes the monitor on this early return.
	   		return ownerDisplayStrings;
               }

               IScmRichClientRestService restService = GetScmRichRestService(repository);
               
               // the server is limited to 60 processarea item ids per call:
               ParmsGetProcessAreas parms = new ParmsGetProcessAreas();
		// Collects the details of every owner over all batches, before project area names are
		// looked up.
		List<ScmProcessArea> processAreaDetails = new List<ScmProcessArea>();

		// The first batch holds min(count, 60) owners. For example, 130 owners give batches of 60,
		// 60 and 10.
		int subArraySize;
		if (processAreaOwners.Count < PROCESSAREAS_MAXIMUM) {
			subArraySize = processAreaOwners.Count;
		} else {
			subArraySize = PROCESSAREAS_MAXIMUM;
		}
		parms.processAreaItemIds = new string [subArraySize];
		parms.processAreaItemNamespace = new string [subArraySize];
		parms.processAreaItemName = new string [subArraySize];
		// iCompStop is the list index of the last owner in the current batch. A request is sent
		// when the loop reaches that index.
		int iCompStop = (subArraySize - 1);
		int iComponents = 0;
           // Each owner fills slot iComponents of the three parallel arrays. An owner known to be
           // a project area is sent as ProjectArea; everything else is sent as TeamArea.
           foreach (ProcessAreaWorkingCopy proc in processAreaOwners) {
				parms.processAreaItemIds[iComponents] = proc.ItemId;
				if (proc.HasTypeInformation && ProcessAreaWorkingCopy.PROJECT_AREA.Equals(proc.Type)) {
					parms.processAreaItemName[iComponents] = PROJECT_AREA;
				} else {
					parms.processAreaItemName[iComponents] = TEAM_AREA;
				}
				parms.processAreaItemNamespace[iComponents] = PROCESS_AREA_NAME_SPACE;
				iComponents++;
				// The batch position is found with IndexOf, which returns the first match, so each
				// owner must appear once in the list for the batches to line up.
				if (processAreaOwners.IndexOf(proc) == iCompStop) {
					ScmProcessAreaResult paResult = restService.postGetProcessAreas2(parms, new SubProgressMonitor(monitor, subArraySize));
					if (paResult != null) {
						processAreaDetails.AddRange(paResult.ProcessAreas);
					}
					// With 130 owners the stops are 59, then 119. At 119, 119 + 60 is not below
					// 130, so the last batch size becomes 130 - 119 - 1 = 10 and the stop becomes
					// 129.
					if (iCompStop + PROCESSAREAS_MAXIMUM < processAreaOwners.Count) {
						iCompStop += PROCESSAREAS_MAXIMUM;
					} else {
						// Full-size batches reuse the same arrays and simply overwrite them. Only
						// the smaller final batch gets new arrays, so no stale slots from an
						// earlier batch are sent.
						subArraySize = processAreaOwners.Count - iCompStop - 1;
						if (subArraySize > 0) {
							iCompStop = processAreaOwners.Count - 1;
							parms.processAreaItemIds = new string [subArraySize];
							parms.processAreaItemNamespace = new string [subArraySize];
							parms.processAreaItemName = new string [subArraySize];
						}
					}
					iComponents = 0;
				}
           }
           // Second pass: gather the distinct project area ids of the owners found, and look up
           // their names in one request.
           List<string> projectAreaIds = new List<string>();
           
           // run api for the projectAreaIds given in the architecture
	   if (processAreaDetails != null && processAreaDetails.Count > 0) {
	   	foreach (ScmProcessArea pArea in processAreaDetails) {
	   		if (!projectAreaIds.Contains(pArea.ProjectAreaId)) {
	   			projectAreaIds.Add(pArea.ProjectAreaId);
	   		}
	   	}
		   
                Dictionary<string, string> processAreaToProjectAreaName = new Dictionary<string, string>();
		   
                if (projectAreaIds.Count > 0) {
                    parms = new ParmsGetProcessAreas();
                    parms.processAreaItemIds = new string[projectAreaIds.Count];
                    parms.processAreaItemNamespace = new string[projectAreaIds.Count];
                    parms.processAreaItemName = new string[projectAreaIds.Count];
		    iComponents = 0;
                    foreach (string projectAreaId in projectAreaIds) {
                        parms.processAreaItemIds[iComponents] = projectAreaId;
                        parms.processAreaItemName[iComponents] = PROJECT_AREA;
                        parms.processAreaItemNamespace[iComponents] = PROCESS_AREA_NAME_SPACE;
                        iComponents++;
                    }

                    // This request is not split into batches of 60; it sends every distinct
                    // project area id at once.
                    ScmProcessAreaResult paResult = restService.postGetProcessAreas2(parms, new SubProgressMonitor(monitor, PROCESSAREAS_MAXIMUM));
                    if (paResult  != null && paResult.ProcessAreas != null && paResult.ProcessAreas.Length != 0) {
                        foreach (ScmProcessArea ap in paResult.ProcessAreas) {
                        	
                            // A project area id returned more than once keeps the first name seen.
                            if (!processAreaToProjectAreaName.ContainsKey(ap.ItemId)) {
                                // add few important details
                                processAreaToProjectAreaName.Add(ap.ItemId, ap.Name);
                            }

                        }
                    }

                }
		   
                // poll it back out into the architecture
                foreach (ScmProcessArea paDTO in processAreaDetails) {
                    // Every owner found becomes a display entry. The project area name is attached
                    // only when the second lookup returned it.
                    ComponentOwnerWorkingCopy ownerDisplay = new ComponentOwnerWorkingCopy(paDTO.ItemId, paDTO.Name, paDTO.ItemType);
                    if (processAreaToProjectAreaName.ContainsKey(paDTO.ProjectAreaId)) {
                        ownerDisplay.OptionalProjectAreaName = processAreaToProjectAreaName[paDTO.ProjectAreaId];
                    }
                    ownerDisplayStrings.Add(ownerDisplay);
                }
            }
            	return ownerDisplayStrings;
           }
            finally {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
           
        }

        /// <summary>
        /// Call to the server to get the userid details for the given UUIDs.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="userOwnerIds">The UUIDs used to match the User name. </param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The User name matching the UUID.</returns>
        public List<ComponentOwnerWorkingCopy> GetUserDetailsForComponentOwners(ITeamRepository repository, List<string> userOwnerIds, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTTING_USER_DETAILS, 100);
            List<ComponentOwnerWorkingCopy> ownerContributorDisplayStrings = new List<ComponentOwnerWorkingCopy>(); 
            try {
                monitor.Worked(MAX_THREADS_DEFAULT);
                    
                // An empty id list skips the server call and returns an empty list. A null list is
                // not checked here and fails on Count.
                if (userOwnerIds.Count > 0) {
				ScmContributorList contributorDTOs = GetUserDetails(repository, userOwnerIds, new SubProgressMonitor(monitor, 80));
					if (contributorDTOs != null) {
						ScmContributor[] contributors = contributorDTOs.Contributors;
						if (contributors != null && contributors.Length > 0) {
                        		foreach (ScmContributor cont in contributorDTOs.Contributors) {
                            			ComponentOwnerWorkingCopy ownerDisplay = new ComponentOwnerWorkingCopy(cont.ItemId, cont.Name);
                            			ownerContributorDisplayStrings.Add(ownerDisplay);
                        		}
						}
					}
				}
				return ownerContributorDisplayStrings;
			}
			finally {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
		}
        
                public ScmContributorList GetUserDetails(ITeamRepository repository, List<string> userOwnerIds, IProgressMonitor monitor)  {
            	monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTTING_USER_DETAILS, 100);
		try {
			monitor.Worked(MAX_THREADS_DEFAULT);
                    
			// Null or empty input returns null, not an empty list. Callers must check for null
			// before using Contributors.
			if (userOwnerIds == null || userOwnerIds.Count == 0) {
				return null;
			}
                    
			IScmRichClientRestService restService = GetScmRichRestService(repository);
                    
                    //the server does not cap the call for limits, maybe client should
                    ParmsGetContributors parms = new ParmsGetContributors();
                    // All ids go in one request, with no batching.
                    parms.contributorItemIds = userOwnerIds.ToArray();
                    return restService.getContributors(parms, new SubProgressMonitor(monitor, 80));
                }
                finally {
                    monitor.Worked(MAX_THREADS_DEFAULT);
                    monitor.Done();
            	}
        }
        
        /// <summary>
        /// Call to the server to get the project Area name for the given itemID.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="itemIds">The uuids of the project areas.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>The project area name.</returns>
        public ScmProcessAreaResult GetProjectAreaDetails(ITeamRepository repository, List<string> itemIds, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTING_PROCESS_AREA_DETAILS, 100);
            // The early return below still runs Done in the finally block, which closes the
            // monitor.
            monitor.Worked(MAX_THREADS_DEFAULT);
            try {
                if (itemIds == null || itemIds.Count == 0) {
                    return null;
                }
                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();

                // build the array of things to match here:
                parms.processAreaItemIds = new string[itemIds.Count];
                parms.processAreaItemNamespace = new string[itemIds.Count];
                parms.processAreaItemName = new string[itemIds.Count];
                int count = 0;
                foreach (string itemId in itemIds) {
                    parms.processAreaItemIds[count] = itemId;
                    // Every id is sent as a ProjectArea in the process namespace. A team area id
                    // passed here would be described with the wrong type.
                    parms.processAreaItemName[count] = PROJECT_AREA;
                    parms.processAreaItemNamespace[count] = PROCESS_AREA_NAME_SPACE;
                    count++;
                }
                return GetScmRichRestService(repository).postGetProcessAreas2(parms, new SubProgressMonitor(monitor, 80));
            
            } finally {
                monitor.Done();
            }
        }

	/// <summary>
	/// Fetches the access groups that match the criteria 
	/// </summary>
	/// <param name="repository">The repository.</param>
	/// <param name="groupContextIds">The group context IDs.</param>
	/// <param name="nameFilter">The name filter.</param>
	/// <param name="monitor">The monitor.</param>
	/// <returns></returns>
    public ScmAccessGroupList GetAccessGroups(ITeamRepository repository, List<string> groupContextIds, string nameFilter, IProgressMonitor monitor)
    {
        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_ACCESS_GROUPS, 100);
        monitor.Worked(MAX_THREADS_DEFAULT);
        try
        {
            ParmsGetAccessGroups parms = new ParmsGetAccessGroups();
            // A null or empty context list leaves groupContextIds null, so only the name filter is
            // sent.
            parms.groupContextIds = null;
            parms.nameFilter = nameFilter;
            if (groupContextIds != null && groupContextIds.Count > 0)
            {
                parms.groupContextIds = new string[groupContextIds.Count];
                int count = 0;
                foreach (string context in groupContextIds)
                {
                    parms.groupContextIds[count] = context;
                    count++;
                }
            }
            return GetScmRichRestService(repository).getAccessGroups(parms, new SubProgressMonitor(monitor, 80));
        }
        finally
        {
            monitor.Done();
        }
    }

        /// <summary>
        /// Call to the server to get the Team area Name for the given itemID.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="itemIds">The uuids of the Team areas.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>The Team area name.</returns>
        public ScmProcessAreaResult GetTeamAreaDetails(ITeamRepository repository, List<string> itemIds, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTING_PROCESS_AREA_DETAILS, 100);
            monitor.Worked(MAX_THREADS_DEFAULT);
            try {
                if (itemIds == null || itemIds.Count == 0) {
                    return null;
                    }
                ParmsGetProcessAreas parms = new ParmsGetProcessAreas();

                parms.processAreaItemIds = new string[itemIds.Count];
                parms.processAreaItemNamespace = new string[itemIds.Count];
                parms.processAreaItemName = new string[itemIds.Count];
                int count = 0;
                foreach (string itemId in itemIds) {
                    parms.processAreaItemIds[count] = itemId;
                    // Every id is sent as a TeamArea. Use GetProjectAreaDetails for project areas.
                    parms.processAreaItemName[count] = TEAM_AREA;
                    parms.processAreaItemNamespace[count] = PROCESS_AREA_NAME_SPACE;
                    count++;
                }
                
                return GetScmRichRestService(repository).postGetProcessAreas2(parms, new SubProgressMonitor(monitor, 80));
            
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Fetches the components for the given user.
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="user">The user for which the components have to be fetched</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components owned by the given user</returns>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public List<ComponentWorkingCopy> GetComponentsForContributor(ITeamRepository repository, Contributor user, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, 100);
			List<ComponentWorkingCopy> uc = new List<ComponentWorkingCopy>();
			try {
                monitor.Worked(MAX_THREADS_DEFAULT);

                // Get all of the components owned by the user
                List<ScmComponent> ownedComponents = GetComponentsOwnedByContributor(repository, user.ItemId, new SubProgressMonitor(monitor, 40));
				
				List<string> projectAreaOwners = new List<string>();
				List<string> accessGroupOwners = new List<string>();
				
				// retrieve unique list of owner
				foreach (ScmComponent scmComponent in ownedComponents) {
					// Only ScmComponent2 entries carry read-scope data. Other component types are
					// left out of the owner name lookup.
					ScmComponent2 comp = scmComponent as ScmComponent2;
					if (comp != null) {
						string readScope = comp.ReadScope;
						ScmHandle readDefersTo = comp.ReadDefersTo;
						if (readDefersTo != null) {
							// Deferred read scopes are split by kind, because project area names
							// and access group names come from different calls.
							if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) && !projectAreaOwners.Contains(readDefersTo.ItemId)) {
								projectAreaOwners.Add(readDefersTo.ItemId);
							} else if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) && !accessGroupOwners.Contains(readDefersTo.ItemId)) {
								accessGroupOwners.Add(readDefersTo.ItemId);
							}
						}
					}
				}
				
				// One map holds both kinds of name, keyed by item id. It relies on project area
				// ids and access group context ids never colliding.
				Dictionary<string, string> nameMap = new Dictionary<string, string>();
				// project areas only
				if (projectAreaOwners.Count > 0) {
					ScmProcessAreaResult result = GetProjectAreaDetails(repository, projectAreaOwners, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
					if (result != null && result.ProcessAreas != null && result.ProcessAreas.Length > 0) {
						foreach (ScmProcessArea pa in result.ProcessAreas) {
							if (!nameMap.ContainsKey(pa.ItemId)) {
								nameMap.Add(pa.ItemId, pa.Name);
							}
						}
					}
				}
				
				if (accessGroupOwners.Count > 0) {
					ScmAccessGroupList list = GetAccessGroups(repository, accessGroupOwners, null, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
					if (list != null && list.AccessGroups != null && list.AccessGroups.Length > 0) {
						foreach (ScmAccessGroup group in list.AccessGroups) {
							if (!nameMap.ContainsKey(group.GroupContextId)) {
								nameMap.Add(group.GroupContextId, group.Name);
							}
						}
					}
				}
				
				
				// Package them all up for display in the client.
				foreach (ScmComponent comp in ownedComponents) {
					ComponentOwnerWorkingCopy owner = new ComponentOwnerWorkingCopy(user.ItemId, user.Name);
					ScmComponent2 comp2 = comp as ScmComponent2;
					// This loop treats every component as an ScmComponent2, unlike the first loop,
					// which checks the cast.
					string readScope = comp2.ReadScope;
					string readDefersTo = null;
					SourceArtifactVisibility readVisibility = new SourceArtifactVisibility(readScope, comp2.ReadDefersTo == null ? null : comp2.ReadDefersTo.ItemId);
					ScmHandle readDefersToHandler = comp2.ReadDefersTo;
					if (readDefersToHandler != null) {
						readDefersTo = readDefersToHandler.ItemId;
						// A name is looked up only when the server returned one for that id; an
						// area or group it left out (e.g. unreadable) gets no name.
						if (readScope.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) && projectAreaOwners.Contains(readDefersTo) && nameMap.ContainsKey(readDefersTo)) {
							owner.OptionalProjectAreaName = nameMap[readDefersTo];
							readVisibility.OptionalDeferToName = nameMap[readDefersTo];
						} else if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) && accessGroupOwners.Contains(readDefersTo) && nameMap.ContainsKey(readDefersTo)) {
							readVisibility.OptionalDeferToName = nameMap[readDefersTo];
						}
					}
					// The owner is always the contributor passed in, with the project area name
					// added when the read scope defers to a project area.
					ComponentWorkingCopy cwc = new ComponentWorkingCopy(repository, comp.ItemId, comp.Name, readVisibility, owner);
					uc.Add(cwc);
				}
				return uc;
			}
			finally {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the components for the given project area
        /// </summary>
        /// <param name="repository">input repository to fetch workspaces from</param>
        /// <param name="projectArea">the project area for which the components have to be fetched</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of components owned by the given projectarea</returns>
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public List<ComponentWorkingCopy> GetComponentsForProjectArea(ITeamRepository repository, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_COMPONENTS, 100);
			List<ComponentWorkingCopy> uc = new List<ComponentWorkingCopy>();
            try {
                monitor.Worked(MAX_THREADS_DEFAULT);

                // Get all of the components owned by the project area
                List<ScmComponent> comps = GetComponentsOwnedByProjectArea(repository, projectArea.DTO.ItemId, new SubProgressMonitor(monitor, 40));
                Dictionary<string, string> pAreaId2Name = new Dictionary<string, string>();
                List<TeamAreaWorkingCopy> teamAreas = projectArea.teamAreas;
                // Team area ids map to their names. The same map's keys drive the per-team
                // component queries below.
                foreach (TeamAreaWorkingCopy tac in teamAreas) {
                    pAreaId2Name.Add(tac.ItemId, tac.Name);
                }
					
				SubProgressMonitor teamMonitor = new SubProgressMonitor(monitor, 40);
				// The team share of progress is split into one unit per team area plus one spare
				// unit.
				teamMonitor.BeginWork(ScmClientResources.FETCHING_COMPONENTS, teamAreas.Count + 1);
                foreach (string key in pAreaId2Name.Keys) {
					List<ScmComponent> teamComps = GetComponentsOwnedByTeamArea(repository, key, new SubProgressMonitor(teamMonitor, 1));
					comps.AddRange(teamComps);
                }
				
				List<string> accessGroupOwners = new List<string>();
				Dictionary<string, string> nameMap = new Dictionary<string, string>();
				// retrieve unique list of access groups
				foreach (ScmComponent scmComponent in comps) {
					ScmComponent2 comp = scmComponent as ScmComponent2;
					if (comp != null) {
						string readScope = comp.ReadScope;
						ScmHandle readDefersTo = comp.ReadDefersTo;
						// Only access group names are needed here; project area names come from
						// the projectArea argument.
						if (readDefersTo != null && readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) && !accessGroupOwners.Contains(readDefersTo.ItemId)) {
							accessGroupOwners.Add(readDefersTo.ItemId);
						}
					}
				}
				
                if (accessGroupOwners.Count > 0) {
                    ScmAccessGroupList list = GetAccessGroups(repository, accessGroupOwners, null, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                    if (list != null && list.AccessGroups != null && list.AccessGroups.Length > 0) {
                        foreach (ScmAccessGroup group in list.AccessGroups) {
                            if (!nameMap.ContainsKey(group.GroupContextId)) {
                                nameMap.Add(group.GroupContextId, group.Name);
						    }
						}
					}
				}


				ComponentOwnerWorkingCopy ownerDisplay;
				ComponentWorkingCopy cwc;
				// Package them all up for display in the client.
				foreach (ScmComponent comp in comps) {
					// A component not owned by the project area must be owned by one of its team
					// areas. The name lookup assumes exactly that.
					if (comp.Owner.ItemId.Equals(projectArea.DTO.ItemId)) {
						ownerDisplay = new ComponentOwnerWorkingCopy(comp.Owner.ItemId, projectArea.DTO.Name, PROJECT_AREA);
					} else {
						ownerDisplay = new ComponentOwnerWorkingCopy(comp.Owner.ItemId, pAreaId2Name[comp.Owner.ItemId], TEAM_AREA);
                    }
                    // Every entry, including team-owned components, is labelled with this project
                    // area's name.
                    ownerDisplay.OptionalProjectAreaName = projectArea.DTO.Name;
                    // Non-ScmComponent2 entries get an empty read scope and no defer-to target.
                    string readScope = string.Empty;
                    string defersToItemId = null;
                    string defersToItemName = null;
                    ScmComponent2 comp2 = comp as ScmComponent2;
                    if (comp2 != null) {
                        readScope = comp2.ReadScope;
                        ScmHandle readDefersTo = comp2.ReadDefersTo;
						if (readDefersTo != null) {
							defersToItemId = readDefersTo.ItemId;
                            if (readScope.Equals(VisibilityData.ACCESS_GROUP_SCOPE) && accessGroupOwners.Contains(defersToItemId) && nameMap.ContainsKey(defersToItemId)) {
                                defersToItemName = nameMap[defersToItemId];
						    }
                        }
                    }
                    cwc = new ComponentWorkingCopy(repository, comp.ItemId, comp.Name, new SourceArtifactVisibility(readScope, defersToItemId, defersToItemName) , ownerDisplay);
                    uc.Add(cwc);
				}
				return uc;
			}
			finally {
                monitor.Worked(MAX_THREADS_DEFAULT);
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Fetches the component History for the given componentId and workspaceId.
        /// </summary>
        /// <param name="repository">input repository to fetch component history from</param>
        /// <param name="workspaceId">The workspace Item Id for which the component history is requested</param>
        /// <param name="componentId">The component Item Id for which the component history is requested</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of changeset Ids</returns>
        public ScmComponentHistory GetComponentHistory(ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GET_COMPONENT_HISTORY, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetComponentHistory parms = new ParmsGetComponentHistory();
                parms.contextItemType = WORKSPACE;
                parms.contextItemNamespace = "com.ibm.team.scm";
                parms.contextItemId = workspaceId;
                parms.componentItemId = componentId;
                // The page size comes from HistoryOptions, which must be set before any history
                // call.
                parms.desiredPageSize = this.HistoryOptions.EntriesToShow;                
                
                return restService.getComponentHistory(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns a list of ScmChangeSetWithDetails.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="entries">The history entries.</param>
        /// <param name="monitor">The monitor.</param>
        /// <returns>List of ScmChangeSetWithDetails.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1806")]
        public List<ScmChangeSetWithDetails> GetHistoryDetails(ITeamRepository repository, ScmHistoryEntry[] entries, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_CHANGE_SETS, MAX_THREADS_DEFAULT);
            try {
                // Keying by change set id removes duplicate entries; when an id repeats, the last
                // entry wins.
                Dictionary<string, ScmHistoryEntry> changeSetIdToHistoryEntryMap = new Dictionary<string, ScmHistoryEntry>();
                foreach (ScmHistoryEntry entry in entries) {
                    changeSetIdToHistoryEntryMap[entry.ChangeSetItemId] = entry;
                }
                // Asks for planned-for data too, so the details carry work item and plan
                // information.
                ScmChangeSetList changeSets = GetChangeSets(repository, changeSetIdToHistoryEntryMap.Keys.ToArray(), true, new SubProgressMonitor(monitor, 5));
                // have the DTOs, make the Working Copies.
                List<string> contributorIds = new List<string>();
                foreach (ScmChangeSet ch in changeSets.ChangeSets) {
                    if (ch.AuthorId != null && !contributorIds.Contains(ch.AuthorId)) {
                        contributorIds.Add(ch.AuthorId);
                    }
                }

                // People who added a change set are looked up in the same contributor request as
                // the authors.
                foreach (ScmHistoryEntry h in changeSetIdToHistoryEntryMap.Values) {
                    if (h.AddedById != null && !contributorIds.Contains(h.AddedById)) {
                        contributorIds.Add(h.AddedById);
                    }
                }

                Dictionary<string, ScmContributor> contributorIdToContributorMap = new Dictionary<string, ScmContributor>();
                if (contributorIds.Count > 0) {
                    // A single user-details call covers every author and adder.
                    foreach (ScmContributor c in GetUserDetails(repository, contributorIds, new SubProgressMonitor(monitor, 4)).Contributors) {
                        contributorIdToContributorMap[c.ItemId] = c;
                    }
               }

                List<ScmChangeSetWithDetails> changeSetDetails = new List<ScmChangeSetWithDetails>();
                foreach (ScmChangeSet cs in changeSets.ChangeSets) {
                    ScmChangeSetWithDetails details = new ScmChangeSetWithDetails();
                    details.ScmChangeSet = cs;
                    // An author that is null or that the server did not return leaves the creator null.
                    details.Creator = cs.AuthorId != null && contributorIdToContributorMap.ContainsKey(cs.AuthorId) ? contributorIdToContributorMap[cs.AuthorId] : null;
                    ScmHistoryEntry h = changeSetIdToHistoryEntryMap[cs.ItemId];
                    // The entry always exists here, since the change sets were requested by this
                    // map's keys.
                    if(h != null) {
                        if (h.AddedById!=null && contributorIdToContributorMap.ContainsKey(h.AddedById)) {
                            details.AddedBy = contributorIdToContributorMap[h.AddedById];
                        }
                        details.DateAdded = h.DateAdded;
                    }
                    changeSetDetails.Add(details);
                }
                return changeSetDetails;
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the item History based on the input arguments.
        /// </summary>
        /// <param name="repository">input repository to fetch item history from</param>
        /// <param name="workspaceId">The workspace ItemId for which the history is requested</param>
        /// <param name="componentId">The component Item Id for which the item history is requested</param>
        /// <param name="fileItemId">The file ItemId for which the item history is requested fetched(may be null for a non file request)</param>
        /// <param name="fetchVersionableIdentifiers">true to fetch the Versionable identifiers; false otherwise.</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of changeset Ids</returns>
        public ScmItemHistory GetItemHistory(ITeamRepository repository, string workspaceId, string componentId, 
			string fileItemId, bool fetchVersionableIdentifiers, IProgressMonitor monitor) {
			// Defaults the context to a workspace. The overload below accepts a snapshot context
			// instead.
			string contextItemType = WORKSPACE;
            return GetItemHistory(repository, workspaceId, componentId, fileItemId, fetchVersionableIdentifiers, 
				contextItemType, monitor);
        }

        /// <summary>
        /// Fetches the item History based on the input arguments.
        /// </summary>
        /// <param name="repository">input repository to fetch item history from</param>
        /// <param name="workspaceId">The workspace ItemId for which the history is requested</param>
        /// <param name="componentId">The component Item Id for which the item history is requested</param>
        /// <param name="fileItemId">The file ItemId for which the item history is requested fetched(may be null for a non file request)</param>
        /// <param name="fetchVersionableIdentifiers">true to fetch the Versionable identifiers; false otherwise.</param>
        /// <param name="contextItemType">The context type of the itemId <c>WORKSPACE</c> or <c>SNAPSHOT</c></param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of changeset Ids</returns>
        public ScmItemHistory GetItemHistory(ITeamRepository repository, string workspaceId, string componentId, 
			string fileItemId, bool fetchVersionableIdentifiers, string contextItemType, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GET_FILE_HISTORY, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetItemHistory parms = new ParmsGetItemHistory();
                parms.contextItemType = contextItemType;
                parms.contextItemNamespace = "com.ibm.team.scm";
                parms.contextItemId = workspaceId;
                parms.componentItemId = componentId;
                // With no file id, only the component's history is asked for. The merge graph,
                // state ids and version identifiers are requested only for a file.
                if (fileItemId != null) {
                    parms.versionableItemType = "FileItem";
                    parms.versionableItemNamespace = "com.ibm.team.filesystem";
                    parms.versionableItemId = fileItemId;
                    parms.requireMergeGraph = true;
                    parms.includeVersionableStateIds = true;
                    parms.includeVersionableIdentifiers = fetchVersionableIdentifiers;
                }
                parms.desiredPageSize = this.HistoryOptions.EntriesToShow;
                
                return restService.getItemHistory(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

	/// <summary>
        /// Fetches the folder History based on the input arguments.
	/// </summary>
	/// <param name="repository">input repository to fetch item history from</param>
	/// <param name="componentId">The component Item Id for which the item history is requested</param>
	/// <param name="folderId">The folder ItemId for which the item history is requested fetched</param>
	/// <param name="contextItemType">The context type of the itemId <c>WORKSPACE</c> <c>SNAPSHOT</c> or <c>STREAM</c></param>
	/// <param name="contextId">The context item Id</param>
	/// <param name="monitor">monitor for P2P background workers</param>
	/// <returns> an list of changeset Ids</returns>
	public ScmItemHistory GetFolderHistory(ITeamRepository repository, string componentId, string folderId, string contextItemType, string contextId, IProgressMonitor monitor) 
	{
		monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GET_FILE_HISTORY, MAX_THREADS_DEFAULT);
		try {
			monitor.Worked(1);
			IScmRichClientRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
			ParmsGetItemHistory parms = new ParmsGetItemHistory();
			parms.contextItemType = contextItemType;
			parms.contextItemNamespace = "com.ibm.team.scm";
			parms.contextItemId = contextId;
			parms.componentItemId = componentId;
			// Folders use the scm namespace and the "Folder" type, unlike file items.
			parms.versionableItemType = "Folder";
			parms.versionableItemNamespace = "com.ibm.team.scm";
			parms.versionableItemId = folderId;
			parms.desiredPageSize = this.HistoryOptions.EntriesToShow;
			
			return restService.getFolderHistory(parms, new SubProgressMonitor(monitor, 8));
		} finally {
			monitor.Worked(1);
			monitor.Done();
		}
	}
		
        /// <summary>
        /// Fetches just the item History of all the repository based on the input arguments.
        /// </summary>
        /// <param name="repository">input repository to fetch item history from</param>
        /// <param name="componentId">The component Item Id for which the item history is requested</param>
        /// <param name="fileItemId">The file ItemId for which the item history is requested fetched(may be null for a non file request)</param>
        /// <param name="fetchVersionableIdentifiers">true to fetch the Versionable identifiers; false otherwise.</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns> an list of changeset Ids</returns>
        public ScmItemHistory GetAllInRepositoryItemHistory(ITeamRepository repository, string componentId, string fileItemId, bool fetchVersionableIdentifiers, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GET_FILE_HISTORY, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetAllInRepositoryItemHistory parms = new ParmsGetAllInRepositoryItemHistory();
                parms.componentItemId = componentId;
                // Without a file id the query covers the component across the whole repository.
                // The file-only settings, including showing undone changes, are skipped.
                if (fileItemId != null) {
                    parms.versionableItemType = "FileItem";
                    parms.versionableItemNamespace = "com.ibm.team.filesystem";
                    parms.versionableItemId = fileItemId;
                    parms.requireMergeGraph = true;
                    parms.includeVersionableStateIds = true;
                    parms.showUndoneChanges = this.HistoryOptions.ShowUndoneChanges;
                    parms.includeVersionableIdentifiers = fetchVersionableIdentifiers;
                }
                parms.desiredPageSize = this.HistoryOptions.EntriesToShow;
                
                return restService.getAllInRepositoryItemHistory(parms, new SubProgressMonitor(monitor, 8));
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the component History down to the changeset by the changeset item id and versionable item id.
        /// </summary>
        /// <param name="repository">The team repository.</param>
        /// <param name="changeSetItemId">The changeset item id.</param>
		/// <param name="versionableItemId">The versionable item id.</param>
		/// <param name="versionableItemNamespace">The versionable namespace.</param>
		/// <param name="versionableType">Type of the versionable, either &apos;FileItem&apos; or &apos;Folder&apos;.</param>
		/// <param name="includeVersionIdentifiers">If true, returns the version identifiers for the changesets.</param>
        /// <param name="monitor">The progress monitor.</param>
        /// <returns>The component history.</returns>
		public ScmIntermediateHistory GetChangeSetHistory(ITeamRepository repository, string changeSetItemId, 
			string versionableItemId, String versionableItemNamespace, String versionableType,
			bool includeVersionIdentifiers, IProgressMonitor monitor) 
		{
			// No BeginWork is called, so the units go to whatever task the caller began. The
			// caller's monitor must be non-null, because it is used directly.
			monitor.Worked(1);
			try {
				IScmRichClientRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
				ParmsGetIntermediateHistory parms = new ParmsGetIntermediateHistory() 
				{
					changeSetItemId = changeSetItemId,
					versionableItemId = versionableItemId,
					versionableItemNamespace = versionableItemNamespace,
					versionableItemType = versionableType,
					includeVersionableIdentifiers = includeVersionIdentifiers
				};

				return restService.getChangeSetHistory(parms, new SubProgressMonitor(monitor, 8));
			} finally {
				monitor.Worked(1);
				monitor.Done();
			}
		}
		
        /// <summary>
        /// Returns the OSLC links of the changesets given their id of the input.
        /// Queries the repository to get the change set links.
        /// </summary>
        /// <param name="repository">input repository to fetch changesets from</param>
        /// <param name="progressMessage">The progress Message</param>
        /// <param name="changeSetIDs">The OSLC link matching changesets</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        [SuppressMessage("Microsoft.Usage", "CA2201")]
        public IDictionary<string, ScmOslcLink[]> GetOSLCLinks(ITeamRepository repository, string progressMessage, string[] changeSetIDs, string repositoryURL, IProgressMonitor monitor) {

            Dictionary<string, ScmOslcLink[]> linkMap = new Dictionary<string, ScmOslcLink[]>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, progressMessage, 20);
            try {
                // GetChangeSets requests OSLC links by default, so one fetch supplies every link.
                ScmChangeSetList changeSets = this.GetChangeSets(repository, changeSetIDs, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
                if (changeSets != null && changeSets.ChangeSets != null) {
                    foreach (ScmChangeSet cs in changeSets.ChangeSets) {
                        // Change sets without links are left out, so callers see no entry for
                        // them, not an empty array.
                        if (cs.OslcLinks != null && !linkMap.ContainsKey(cs.ItemId)) {
                            linkMap.Add(cs.ItemId, cs.OslcLinks );
			}
                    }
                }
                monitor.Worked(MAX_THREADS_DEFAULT);
            } finally {
                monitor.Done();
            }
            return linkMap;
        }

	/// <summary>
	/// Fetches visible baselines from the repository given a criteria
	/// </summary>
	/// <param name="criteria">The criteria</param>
	/// <param name="maxResults">Maximum number of results to return</param>
	/// <param name="repository">The team repository</param>
	/// <param name="monitor">The SCM monitor object</param>
	/// <returns>Array of visible baselines</returns>
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
	public List<ScmBaseline> GetBaselines(string[] criteria, int maxResults, ITeamRepository repository, IProgressMonitor monitor)
	{
		List<ScmBaseline> results = new List<ScmBaseline>();
		ParmsRunQuery parms = new ParmsRunQuery();
		parms.criteria = criteria;
		// Same paging and de-duplication as the snapshot query, with Baseline items as the result
		// type.
		parms.resultType = "com.ibm.team.scm.Baseline";
		parms.maxResultSize = maxResults;
		ScmItemQueryResult qResult = null;
		int lastCount = 0;
		do {
			qResult = this.RunQuery(repository, parms, monitor);
			lastCount = results.Count;
			if (qResult.Items != null) {
				foreach (ScmBaseline item in qResult.Items) {
					if (!results.Contains(item)) {
						results.Add(item);
					}
				}
				// The page that reaches the limit is added whole, so the count can exceed
				// maxResults.
				if (parms.maxResultSize > 0 && results.Count >= parms.maxResultSize) {
					break; // done
				}
				if (qResult.NextPage !=null && qResult.NextPage.LastTimestamp != null) {
					parms.pageTimestamp = DateUtils.GetTotalMilliseconds(qResult.NextPage.LastTimestamp);
				}
			}
		} while (qResult.NextPage != null && (results.Count > lastCount && results.Count != 0));
		return results;
	}

	/// <summary>
	/// Fetches visible baselines from the repository.
        /// This API was left mainly for backwards compatiblity reason
	/// </summary>
	/// <param name="repository">The team repository</param>
	/// <param name="workspaceId">The workspace item id</param>
	/// <param name="monitor">The SCM monitor object</param>
	/// <returns>Array of visible baselines</returns>
        public BaselineSet[] GetBaselines(ITeamRepository repository, string workspaceId, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTING_BASELINES, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                IScmRestService restService = GetScmRestService(repository);
                ParmsGetBaselineSets parms = new ParmsGetBaselineSets();
                parms.workspaceItemId = workspaceId;
                return restService.getBaselineSets(parms, new SubProgressMonitor(monitor, 8));
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Fetches the consolidated changes of the input changesets
        /// </summary>
        /// <param name="repository">input repository to get the changesets from</param>
        /// <param name="changeSetIds">The changeset ids to examine</param>
        /// <param name="nextPageDescriptor">A number indicating where in the list of visible changes where the fetch should start at</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns>Consolidated changeset details</returns>
        [SuppressMessage("Microsoft.Design", "CA1031")]
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public ScmConsolidatedChangesReport GetConsolidatedChangesReport(ITeamRepository repository, string[] changeSetIds, int nextPageDescriptor, IProgressMonitor monitor) {
            // Invalid input is traced and answered with null, before any monitor is begun.
            if (repository == null || changeSetIds == null || changeSetIds.Length == 0 || nextPageDescriptor < 0) {
                RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetConsolidatedChangesReport(): Invalid input");
                return null;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTING_CONSOLIDATED_CHANGES, 20);
            ScmConsolidatedChangesReport report = null;
            try {
                monitor.Worked(5);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                if (restService == null) {
                    RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetConsolidatedChangeSetReport(): Error getting ScmRichClientService");
                    return null;
                }
                ParmsGetConsolidatedChanges parms = new ParmsGetConsolidatedChanges();
                parms.changeSetIds = changeSetIds;
                parms.nextPageDescriptor = nextPageDescriptor;
                // Extra merge information is always requested in the report.
                parms.includeExtraMergeInfo = true;
                report = restService.postGetConsolidatedChanges(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));                         
            }
            catch (Exception ex) {
                // The report reset is not seen by the caller, because the exception is thrown
                // again.
                report = null;
                RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetConsolidateChangeSetsReport(): Error while getting consolidated changes; Re-Throwing...");
                RTCTrace.Exception(ex);
                // "throw ex" restarts the exception's stack trace at this line.
                throw ex;
            }
            finally {
                monitor.Done();
            }
            return report;
        }

        /// <summary>
        /// Fetches the consolidated changes of the input changesets
        /// </summary>
        /// <param name="repository">input repository to get the changesets from</param>
        /// <param name="changeSetIds">The changeset ids to examine</param>
        /// <param name="parentIds">The ids of the parent folders to examine</param>
        /// <param name="changedParentIds">The ids of the parent folders changed</param>
        /// <param name="contextItemId">The context item id</param>
        /// <param name="contextIdType">The context id type(optional) may be "Workspace" or "Snapshot" or "BaselineSet" or "Workspace Connection". Default Value is "Workspace".</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns>Consolidated changeset details path report</returns>
        [SuppressMessage("Microsoft.Design", "CA1031")]
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public ScmConsolidatedChangeSetsPathReport GetConsolidatedParentPaths(ITeamRepository repository, string[] changeSetIds, string[] parentIds, string[] changedParentIds, string contextItemId, IProgressMonitor monitor, string contextIdType) {
            if (repository == null || changeSetIds == null || changeSetIds.Length == 0 || parentIds == null || changedParentIds == null) {
                RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetConsolidatedParentPaths(): Invalid input");
                return null;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.GETTING_CONSOLIDATED_CHANGES, 20);
            ScmConsolidatedChangeSetsPathReport report = null;
            try {
                monitor.Worked(5);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                if (restService == null) {
                    RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetConsolidatedParentPaths(): Error getting ScmRichClientService");
                    return null;
                }
                // A null context type means a workspace. Any other value is mapped through
                // ScmCommonConstants, so the display names listed above are accepted.
                if (contextIdType == null) {
			contextIdType = WORKSPACE;
		} else {
			contextIdType = ScmCommonConstants.MapContextTypeId(contextIdType);
		}
                ParmsConsolidatedParentPaths parms = new ParmsConsolidatedParentPaths();
                parms.contextItemNamespace = "com.ibm.team.scm";
                parms.contextItemType = contextIdType;
                parms.contextItemId = contextItemId;
                parms.changeSetIds = changeSetIds;
                parms.parentIds = parentIds;
                parms.changedParentIds = changedParentIds;
                report = restService.postGetConsolidatedParentPaths(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));                        

            }
            catch (Exception ex) {
                report = null;
                RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetConsolidateParentPaths(): Error while getting consolidated parent paths; Re-Throwing...");
                RTCTrace.Exception(ex);
                throw ex;
            }
            finally {
                monitor.Done();
            }
            return report;
        }

        /// <summary>
        /// Fetches the change sets from the input arguments.
        /// </summary>
        /// <param name="repository">input repository to get the changesets from</param>
        /// <param name="changeSetIds">The change set ids</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns>The change set list</returns>
        public ScmChangeSetList GetChangeSets(ITeamRepository repository, string[] changeSetIds, IProgressMonitor monitor) {
        	return GetChangeSets(repository, changeSetIds, false, monitor);
        }
        
        /// <summary>
        /// Fetches the change set from the input arguments.
        /// </summary>
        /// <param name="repository">input repository to get the changesets from</param>
        /// <param name="changeSetIds">The change set ids</param>
        /// <param name="includePlannedFor">if true include the work item and plan information</param>
        /// <param name="monitor">monitor for P2P background workers</param>
        /// <returns></returns>
        public ScmChangeSetList GetChangeSets(ITeamRepository repository, String[] changeSetIds, bool includePlannedFor, IProgressMonitor monitor) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_CHANGE_SETS, MAX_THREADS_DEFAULT);
            try {
                IScmRichClientRestService restService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSetIds;
                parms.includeOslcLinks = true;
                parms.includeReasons = true;
                parms.excludeChanges = false;
                parms.includePlannedFor = includePlannedFor;
                return restService.postGetChangeSets(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
            }
            finally {
                monitor.Done();
            }
        }
        
	/// <summary>
	/// Fetches the change sets that fill the gap from the input arguments.
	/// </summary>
	/// <param name="repository">input repository to get the changesets from</param>
	/// <param name="workspaceItemId">The workspace item id</param>
	/// <param name="changeSetIds">The change set ids</param>
	/// <param name="monitor">monitor for P2P background workers</param>
	/// <returns>The change set list</returns>
	[SuppressMessage("Microsoft.Design", "CA1031")]
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public ScmGapFillingChangeSetsReportList GetChangeSetsFillingGap(ITeamRepository repository, string workspaceItemId, string[] changeSetIds, IProgressMonitor monitor) {
            // A null argument or an empty id list is traced and answered with null, without
            // calling the server.
            if (repository == null || workspaceItemId == null || changeSetIds == null || changeSetIds.Length == 0) {
                RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetChangeSetsFillingGap(): Invalid input");
                return null;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FETCHING_CHANGE_SETS_FILLING_GAP, 100);
            ScmGapFillingChangeSetsReportList report = null;
            try {
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                if (restService == null) {
                    RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetChangeSetsFillingGap(): Error getting ScmRichClientService");
                    return null;
                }
                ParmsFillGapChangeSets parms = new ParmsFillGapChangeSets();
                parms.workspaceItemId = workspaceItemId;
                parms.changeSetItemIds = changeSetIds;
                report = restService.getChangeSetsFillingGap(parms, new SubProgressMonitor(monitor, 100));                         
            }
            catch (Exception ex) {
                report = null;
                RTCTrace.Msg(TraceLevel.Error, "ScmClient.GetChangeSetsFillingGap(): Error while getting change sets filling the gap; Re-Throwing...");
                RTCTrace.Exception(ex);
                throw ex;
            }
            finally {
                monitor.Done();
            }
            return report;
        }

	/// <summary>
	/// Fetches the scm server information from input the repository.
	/// </summary>
	/// <param name="repository">Repository to get the server information from.</param>
	/// <param name="monitor">Monitor for P2P background workers.</param>
	/// <returns>The scm server information.</returns>
        public ScmServerInfo GetScmServerInformation(ITeamRepository repository, IProgressMonitor monitor) {
            // Ten units: 1 at the start, 8 for the call and 1 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FetchingServerInfo, MAX_THREADS_DEFAULT);
            try {
                monitor.Worked(1);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                return restService.getServerInfo(new SubProgressMonitor(monitor, 8));
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

	/// <summary>
        /// Fetches the locked items corresponding to stream and component items identifiers that are passed as parameters.
	/// </summary>
	/// <param name="repository">The team repository.</param>
	/// <param name="streamId">The stream item id</param>
        /// <param name="componentId">The component item id(optional, may be null).</param>
	/// <param name="monitor">The progress monitor.</param>
        /// <returns>The workspaces and locks related to the given stream and component.</returns>
        public ScmWorkspaceLocksResult FindLocksInComponent(ITeamRepository repository, string streamId, string componentId, IProgressMonitor monitor) {
            try {
                // BeginWork is inside the try block. If it throws, the finally block uses the
                // monitor as it was passed in.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FetchingLocks, MAX_THREADS_DEFAULT);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                ParmsLockSearchCriteria parms = new ParmsLockSearchCriteria();
                parms.streamItemIds = new string[] { streamId };
				// A null component id sends null rather than an array holding null, so no
				// component filter is applied.
				parms.componentItemIds = componentId != null ? new string[] { componentId } : null;
                return restService.postFindLocks(parms, new SubProgressMonitor(monitor, 8));
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }

	/// <summary>
	/// Fetches the locked items corresponding to stream and component items identifiers that are passed as parameters.
	/// </summary>
	/// <param name="repository">The team repository.</param>
	/// <param name="streamId">The stream item id</param>
        /// <param name="componentId">The component item id(optional, may be null).</param>
        /// <param name="versionableId">The lockable versionable item id that is being searched for</param>
        /// <param name="versionableItemType">The type of the lockable versionable that is being searched for</param>
        /// <param name="versionableItemTypeNamespace">The namespace for the lockable versionable that is being searched for</param>        
	/// <param name="monitor">The progress monitor.</param>
        /// <returns>The workspaces and locks related to the given stream and component.</returns>
        public ScmWorkspaceLocksResult FindLockForVersionable(ITeamRepository repository, string streamId, string componentId, string versionableId, 
								string versionableItemType, string versionableItemTypeNamespace, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FetchingLocks, MAX_THREADS_DEFAULT);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                ParmsLockSearchCriteria parms = new ParmsLockSearchCriteria();
                parms.streamItemIds = new string[] { streamId };
				parms.componentItemIds = componentId != null ? new string[] { componentId } : null;
                // The three versionable arrays are parallel, with one entry each describing the
                // single item searched for.
                parms.versionableItemId = new string[] { versionableId };
                parms.versionableItemType = new string[] { versionableItemType };
                parms.versionableItemTypeNamespace = new string[] { versionableItemTypeNamespace };
                return restService.postFindLocks(parms, new SubProgressMonitor(monitor, 8));
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }
        
	/// <summary>
        /// Fetches the query items corresponding to identifiers that are passed as parameters.
	/// </summary>
	/// <param name="repository">The team repository.</param>
	/// <param name="queryItemIds">The query item ids</param>
	/// <param name="monitor">The progress monitor.</param>
        /// <returns>The query items related to the given identifiers.</returns>
        public ScmQueryItem[] FetchQueryItems(ITeamRepository repository, string[] queryItemIds, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.FetchingQueryItems, MAX_THREADS_DEFAULT);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                ParmsQueryItemIds parms = new ParmsQueryItemIds();
                parms.queryItemIds = queryItemIds;
                // Only snapshot, workspace and baseline queries are accepted as results.
                parms.allowedResultTypes = new string[] {"com.ibm.team.scm.BaselineSet", "com.ibm.team.scm.Workspace", "com.ibm.team.scm.Baseline"};
                // Returns only the QueryItems of the reply. A null reply fails on this access.
                return restService.postGetQueryItems(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT)).QueryItems;
            }
            finally {
                monitor.Done();
            }
        }
        
	/// <summary>
        /// Saves the query parameters as a query item resource.
	/// </summary>
	/// <param name="repository">The team repository.</param>
	/// <param name="parms">The parameter information to save</param>
	/// <param name="monitor">The progress monitor.</param>
        /// <returns>The saved query item copy.</returns>
        public ScmQueryItem SaveQuery(ITeamRepository repository, ParmsSaveQuery parms, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.SavingQueryItem, MAX_THREADS_DEFAULT);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                return restService.postSaveQuery(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
            }
            finally {
                monitor.Done();
            }
        }
        
	/// <summary>
        /// Executes the query parameters and returns the result.
	/// </summary>
	/// <param name="repository">The team repository.</param>
	/// <param name="parms">The parameter information to use for running the query.</param>
	/// <param name="monitor">The progress monitor.</param>
        /// <returns>The query result.</returns>
        public ScmItemQueryResult RunQuery(ITeamRepository repository, ParmsRunQuery parms, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmClientResources.RunningQuery, MAX_THREADS_DEFAULT);
                IScmRichClientRestService restService = GetScmRichRestService(repository);
                // Both paging loops above call this once per page with the same parms object. The
                // page timestamp they set on it carries into the next request.
                return restService.postRunQuery(parms, new SubProgressMonitor(monitor, MAX_THREADS_DEFAULT));
            }finally {
                monitor.Done();
            }
        }
    }
}
