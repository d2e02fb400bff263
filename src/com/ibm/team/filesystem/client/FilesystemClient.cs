/*
 * Finds which sandbox (copy file area) holds a local path, converts between OS paths and
 * sandbox-relative paths, and reports a resource's sync state. Most lookups go through the
 * filesystem REST client from FSServiceInterfaceManager. The path lookups fall back to walking up
 * parent directories for a .jazz3, .jazz4 or .jazz5 marker folder when the service gives no
 * answer. The detailed sync queries fetch the resource's share properties and then search a join
 * sync view: unresolved local changes and conflicts first, then outgoing, then incoming changes,
 * so the first match in that order wins. SyncCache supplies the cached sync view and the loaded
 * workspaces, and the static helpers classify a sync DTO by its item type string.
 */
namespace com.ibm.team.filesystem.client {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.core;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.filesystem.rest.client.load;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.repository;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.scm.common.wrappers;

  
    public partial class FilesystemClient
{
        /// <summary>
        /// Created eagerly when the type is first used; because the constructor is private,
        /// DefaultInstance is the only way callers reach an instance.
        /// </summary>
        private static readonly FilesystemClient instance = new FilesystemClient();

        public static String PROJECT_AREA = "ProjectArea";
        public static String TEAM_AREA = "TeamArea";
        public static String CONTRIBUTOR = "Contributor";
        public static String ACCESS_GROUP = "AccessGroup";
        public static String COMPONENT = "Component";
        public static String CHANGEHISTORY = "ChangeHistory";

        private const String ADD_COMPONENT = "addComponent";
        private const String REPLACE_COMPONENT = "replaceComponent";
        private const String REMOVE_COMPONENT = "removeComponent";
        public const String WORKSPACE = "workspace";
        public const String BASELINE = "baseline";
        public static String CHANGE_SET_SOURCE_TYPE_CHANGE_SET = "changeset";
        public static String CHANGE_SET_SOURCE_TYPE_PATCH = "patch";

        public static FilesystemClient DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Backing field for CurrentSandbox; nothing shown here writes it except that property's
        /// setter.
        /// </summary>
        private String currentSandbox;

        private FilesystemClient()
        { }

        /// <summary>
        /// The monitor budget is 15 units: 1 up front, 5 for the client lookup, 5 for the listening
        /// toggle and 1 in finally, with Done closing out the rest. Exceptions from the lookup or
        /// the toggle propagate, but the finally block still finishes the monitor.
        /// </summary>
        public void SetSandboxPath(String copyFileArea, IProgressMonitor monitor)
        {	
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(FilesystemClientResources.FilesystemClient_operation_set_file_system_path, copyFileArea), 15);
            try
            {
                monitor.Worked(1);
                // The returned client is not kept; only the call's effect of obtaining a client
                // for copyFileArea is used here.
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));
                // Exactly one of the two branches runs, so the listening state always follows the
                // current SCM preference after this call.
                if (FilesystemClientEnvironment.CurrentScmPreferences.ShouldEnableSandboxListening())
                {
                    EnableSandboxListening(new SubProgressMonitor(monitor, 5));
                } else {
                    DisableSandboxListening(new SubProgressMonitor(monitor, 5));
                }

            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    
        /// <summary>
        /// Convenience overload that throws away the path segments the private overload also
        /// produces.
        /// </summary>
        public String GetSandboxPath(String copyFileArea, String osPath, IProgressMonitor monitor)
        {	
            String[] segments;
            return GetSandboxPath(copyFileArea, osPath, out segments, monitor);
        }
		
        /// <summary>
        /// Sends a one-element request and reads only the first result entry. Any missing link in
        /// the chain (null result, empty array, null entry or null RelativePath) yields null.
        /// Monitor budget 10 = 1 + 5 for the client lookup + 3 for the server call + 1 in finally.
        /// </summary>
        private String GetSandboxPath(String copyFileArea, String osPath, out String[] segments, IProgressMonitor monitor)
        {	
            // Assigned first so the null-result branch, which never touches segments, still leaves
            // the out parameter set to null.
            segments = null;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_eval_relative_path, 10);	

            try
            {
                monitor.Worked(1);

                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 5));

                ParmsSandboxPaths parms = new ParmsSandboxPaths();
                parms.pathsToResolve = new String[] { osPath };

                SandboxPathsResultDTO paths = client.getSandboxPaths(parms, new SubProgressMonitor(monitor, 3));
                if (paths != null && paths.Paths != null && paths.Paths.Length > 0 && paths.Paths[0] != null && paths.Paths[0].RelativePath != null)
                {

                    PathDTO relativePath = paths.Paths[0].RelativePath;

                    // Callers of this private overload get the raw Segments array of the DTO
                    // alongside the joined path string.
                    segments = relativePath.Segments;
                    return PathUtil.GetResourcePath(relativePath);

                } else {	
                    return null;
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    
        /// <summary>
        /// On Windows the alternate separator is '/' and the primary is '\', so a workspace path
        /// such as proj/src/a.cs becomes proj\src\a.cs before ResilientPath.Combine joins it to
        /// copyFileArea. A null workspacePath throws NullReferenceException on Replace. The 1-unit
        /// monitor is never worked; Done completes it.
        /// </summary>
        public String GetOSPath(String copyFileArea, String workspacePath, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_eval_file_system_path, 1);

            try
            {

                workspacePath = workspacePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

                return ResilientPath.Combine(copyFileArea, workspacePath);
            }
            finally
            {
                monitor.Done();
            }
        }

        public String CurrentSandbox
        {
            get
            {
                return currentSandbox;
            }
            set
            {
                currentSandbox = value;
            }
        }

        /// <summary>
        /// Asks the service for the sandbox that contains filePath, including sandboxes that are
        /// not registered. When the service returns no sandbox path, or when anything throws, the
        /// answer comes from the directory walk in GetCopyFileAreaLocally instead.
        /// NullProgressMonitor is passed, so no progress is reported.
        /// </summary>
        public String GetCopyFileArea(String filePath)
        {
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new NullProgressMonitor());
                ParmsSandboxPaths parms = new ParmsSandboxPaths();
                parms.pathsToResolve = new String[] { filePath };
                // enable search non registered sandboxes option
                parms.includeNonRegisteredSandboxes = true;
                SandboxPathsResultDTO pathsDTO = client.getSandboxPaths(parms, new NullProgressMonitor());
                if (pathsDTO != null && pathsDTO.Paths != null && pathsDTO.Paths.Length > 0 && pathsDTO.Paths[0] != null && pathsDTO.Paths[0].SandboxPath != null)
                {
                    return pathsDTO.Paths[0].SandboxPath;
                } else {
                    return GetCopyFileAreaLocally(filePath);
                }
            }
            catch (Exception)
            {
                return GetCopyFileAreaLocally(filePath);
            }
        }
    
        /// <summary>
        /// Starts at the parent of filePath and checks each ancestor for a subdirectory named
        /// .jazz3, .jazz4 or .jazz5. For C:\sb\proj\a.txt where only C:\sb holds a .jazz3 folder,
        /// it checks C:\sb\proj, then C:\sb, and returns C:\sb. Directory.GetDirectories throws on
        /// a directory that does not exist; such exceptions are logged and null is returned.
        /// </summary>
        public String GetCopyFileAreaLocally(String filePath) {

            try
            {
                String cfa = ResilientPath.GetDirectoryName(filePath);
                // The loop ends either at a directory containing a marker (non-empty) or when
                // GetDirectoryName yields null or empty.
                while (!String.IsNullOrEmpty(cfa))
                {
                    if (Directory.GetDirectories(cfa, ".jazz3").Length > 0 || Directory.GetDirectories(cfa, ".jazz4").Length > 0 || Directory.GetDirectories(cfa, ".jazz5").Length > 0)
                        break;
                    else
                        cfa = ResilientPath.GetDirectoryName(cfa);
                }

                // After a marker is found this returns that directory; if the loop ended on an
                // empty string that empty string is returned, and only null falls through to
                // return null.
                if (cfa != null) return cfa;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Path is invalid, there is no opened solution under Jazz Source Control.");
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;

        }

        /// <summary>
        /// Unlike GetCopyFileAreaLocally, this starts from filePath itself and first climbs to the
        /// nearest path that actually exists. For C:\sb\proj\new\b.txt where new does not exist
        /// yet, it climbs to C:\sb\proj, sees a directory, and then runs the same marker walk from
        /// there.
        /// </summary>
        public String GetMsscciCopyFileAreaLocally(String filePath)
        {

            try
            {
                String cfa = filePath;
                // Exists is tested before emptiness; if the climb runs out to null or empty,
                // File.GetAttributes below throws, and the catch logs and returns null.
                while (!ResilientPath.Exists(cfa) && !String.IsNullOrEmpty(cfa))
                {
                    cfa = ResilientPath.GetDirectoryName(cfa);
                }
                
                // Bit test of the Directory attribute: an existing file is replaced by its
                // containing folder so the marker search starts in a directory.
                if ((File.GetAttributes(cfa) & FileAttributes.Directory)
                       != FileAttributes.Directory)
                    cfa = ResilientPath.GetDirectoryName(cfa);

                while (!String.IsNullOrEmpty(cfa))
                {
                    if (Directory.GetDirectories(cfa, ".jazz3").Length > 0 || Directory.GetDirectories(cfa, ".jazz4").Length > 0 || Directory.GetDirectories(cfa, ".jazz5").Length > 0)
                        break;
                    else
                        cfa = ResilientPath.GetDirectoryName(cfa);
                }

                // As in GetCopyFileAreaLocally, an empty string that ends the loop is returned as
                // is; only null reaches return null.
                if (cfa != null) return cfa;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Path is invalid, there is no opened solution under Jazz Source Control.");
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
            return null;

        }
    
        /// <summary>
        /// Note the order: path first, then the base it is made relative to. Separators are turned
        /// into '/', so if ResilientPath.GetRelativePath yields proj\a.txt for path
        /// C:\sb\proj\a.txt and base C:\sb, the result is proj/a.txt.
        /// </summary>
        public String GetRelativePath(String path, String assumedCFA)
        {
            return ResilientPath.GetRelativePath(path, assumedCFA).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// The base comes from GetCopyFileArea, which can return null when neither the service nor
        /// the directory walk finds a sandbox; that null is passed on as the base.
        /// </summary>
        public String GetRelativePath(String path)
        {
            return GetRelativePath(path, GetCopyFileArea(path));
        }


        /// <summary>
        /// Wrapper that drops the matched DTO; budget 10 = 1 + 8 for the inner call + 1 in finally.
        /// </summary>
        public SyncStatus? GetSyncStatus(String copyFileArea, String resourcePath, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 10);
            try{
                monitor.Worked(1);
                object syncDTO;
                return GetSyncStatus(copyFileArea, resourcePath, out syncDTO, new SubProgressMonitor(monitor,8));
            }finally{
                monitor.Worked(1);
                monitor.Done();
            }
        }
    
        /// <summary>
        /// Returns Unresolved, Conflict, Outgoing or Incoming for the first entry whose path equals
        /// the resource's sandbox-relative path, and hands back that entry in syncDTO. Null is
        /// returned when the resource is not shared, when nothing matches, or when a
        /// TeamRepositoryException is thrown while reading the sync view; other exceptions
        /// propagate.
        /// </summary>
        public SyncStatus? GetSyncStatus(String copyFileArea, String resourcePath, out object syncDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 10);
            try
            {
                // Set before any other step so every return path, including the unshared and
                // no-match cases, leaves syncDTO null unless a match is found.
                syncDTO = null;

                // Relative input is anchored at copyFileArea; rooted input is passed through
                // ResilientPath.GetResilientPath instead.
                if (ResilientPath.IsPathRooted(resourcePath) == false)
                    resourcePath = ResilientPath.Combine(copyFileArea, resourcePath);
                else
                    resourcePath = ResilientPath.GetResilientPath(resourcePath);

                ResourcePropertiesDTO props = GetResourceProperties(copyFileArea,resourcePath, new SubProgressMonitor(monitor, 5));

                // Only shared resources can appear in the sync view, so unshared ones skip the
                // search entirely.
                if (props.Shared)
                {
                    try
                    {		
                        //Path of resoruce relative to sandbox
                        String targetPath = (ResilientPath.IsPathRooted(resourcePath) == true) ? GetRelativePath(resourcePath, copyFileArea) : (resourcePath);

                        // The workspace is matched on the share's ContextItemId and the component
                        // on its ComponentItemId; all other workspaces and components are ignored.
                        SyncViewDTO syncView = GetJoinSyncView(copyFileArea, new SubProgressMonitor(monitor, 5));
                        if (syncView.Workspaces != null) {
                            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces) {
                                if (workspace.WorkspaceItemId == props.Share.ContextItemId) {
                                    if (workspace.Components != null) {
                                        foreach (ComponentSyncDTO component in workspace.Components) {
                                            if (component.ComponentItemId == props.Share.ComponentItemId) {
                                            
                                                // Within each unresolved folder, local changes are
                                                // checked before conflicts, so a path with both
                                                // reports Unresolved.
                                                if(component.Unresolved!= null){
                                                    foreach (UnresolvedFolderSyncDTO unresolvedFolderSync in component.Unresolved) {
                                                        if (unresolvedFolderSync.LocalChanges != null) {
                                                            foreach (LocalChangeSyncDTO localDTO in unresolvedFolderSync.LocalChanges) {
                                                                if (localDTO.Path == targetPath) {
                                                                    syncDTO = localDTO;
                                                                    return SyncStatus.Unresolved;
                                                                }
                                                            }
                                                        }
                                                        if (unresolvedFolderSync.Conflicts != null) {
                                                            foreach (ConflictSyncDTO conflictDTO in unresolvedFolderSync.Conflicts) {
                                                                if (conflictDTO.PathHint == targetPath) {
                                                                    syncDTO = conflictDTO;
                                                                    return SyncStatus.Conflict;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                               
                                                // Outgoing changes are reached only when no
                                                // unresolved entry matched, so they rank below
                                                // unresolved changes and conflicts.
                                                if(component.OutgoingChangeSetsAfterBasis!= null){
                                                   foreach (ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis) {
                                                        if (changeSet.Changes != null) {
                                                            foreach (ChangeFolderSyncDTO changeFolder in changeSet.Changes) {
                                                                if (changeFolder.Changes != null) {
                                                                    foreach (ChangeSyncDTO changeDTO in changeFolder.Changes) {
                                                                        if (changeDTO.PathHint == targetPath) {
                                                                            syncDTO = changeDTO; 
                                                                            return SyncStatus.Outgoing;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                               
                                                // Incoming changes have the lowest precedence: a
                                                // path changed both ways reports Outgoing.
                                                if (component.IncomingChangeSetsAfterBasis != null) {
                                                    foreach (ChangeSetSyncDTO changeSet in component.IncomingChangeSetsAfterBasis) {
                                                        if (changeSet.Changes != null) {
                                                            foreach (ChangeFolderSyncDTO changeFolder in changeSet.Changes) {
                                                                if (changeFolder.Changes != null) {
                                                                    foreach (ChangeSyncDTO changeDTO in changeFolder.Changes) {
                                                                        if (changeDTO.PathHint == targetPath) {
                                                                            syncDTO = changeDTO;
                                                                            return SyncStatus.Incoming;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        }
                    catch (TeamRepositoryException e)
                    {
                        // The failure is logged at warning level and the method falls through to
                        // return null, so callers cannot tell it apart from no match.
                        RTCTrace.Msg(TraceLevel.Warning, "Exception occured while getting syncview: \n");
                        RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                    }
                }
                else
                {
                    // Stands in for the 5 units the sync-view sub-monitor would have used, keeping
                    // the total at 10.
                    monitor.Worked(5);
                }
                return null;
            
            }
            finally
            {
                monitor.Done();
            }
        }

        
        /// <summary>
        /// All 10 units go to the client lookup, and the outer monitor itself, not a sub-monitor,
        /// is then handed to getChangeLogString, so that call reports against the same monitor.
        /// </summary>
        public String getChangeLogString(ParmsChangeLogCE parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeLog, 10);
            try
            {
                IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
                return client.getChangeLogString(parms, monitor);
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same search and precedence as the two-out overload, but it also returns the enclosing
        /// folder, change set, component and workspace DTOs of the match. For Unresolved and
        /// Conflict matches changeSetSyncDTO stays null, because those entries come from unresolved
        /// folders rather than change sets.
        /// </summary>
        public SyncStatus? GetSyncStatus(String copyFileArea, String resourcePath, out object syncDTO, out object folderSyncDTO, out object changeSetSyncDTO, out object componentSyncDTO, out object workspaceSyncDTO, IProgressMonitor monitor)
        {
            // All five out parameters start as null so the unshared, no-match and exception paths
            // leave them set.
            syncDTO = workspaceSyncDTO = folderSyncDTO = changeSetSyncDTO = componentSyncDTO = null;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.GET_LATEST_STATUS, 10);
            try
            {
                if (ResilientPath.IsPathRooted(resourcePath) == false)
                    resourcePath = ResilientPath.Combine(copyFileArea, resourcePath);
                else
                    resourcePath = ResilientPath.GetResilientPath(resourcePath);

                // Unlike the other overload there is no initial Worked(1); the two 5-unit
                // sub-monitors make up the whole budget of 10.
                ResourcePropertiesDTO props = GetResourceProperties(copyFileArea,resourcePath, new SubProgressMonitor(monitor, 5));

                if (props.Shared)
                {
                    try
                    {		
                        //Path of resoruce relative to sandbox
                        String targetPath = (ResilientPath.IsPathRooted(resourcePath) == true) ? GetRelativePath(resourcePath, copyFileArea) : (resourcePath);

                        SyncViewDTO syncView = GetJoinSyncView(copyFileArea, new SubProgressMonitor(monitor, 5));
                        if (syncView.Workspaces != null) {
                            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces) {
                                if (workspace.WorkspaceItemId == props.Share.ContextItemId) {
                                    if (workspace.Components != null) {
                                        foreach (ComponentSyncDTO component in workspace.Components) {
                                            if (component.ComponentItemId == props.Share.ComponentItemId) {

                                                if (component.Unresolved != null) {
                                                    foreach (UnresolvedFolderSyncDTO unresolvedFolder in component.Unresolved) {
                                                        if (unresolvedFolder.LocalChanges != null){
                                                            foreach (LocalChangeSyncDTO localDTO in unresolvedFolder.LocalChanges)
                                                            {
                                                                if (localDTO.Path == targetPath)
                                                                {
                                                                    syncDTO = localDTO;
                                                                    // folderSyncDTO holds an UnresolvedFolderSyncDTO
                                                                    // here, but a ChangeFolderSyncDTO for outgoing and
                                                                    // incoming matches, so callers must check its type.
                                                                    folderSyncDTO = unresolvedFolder;
                                                                    changeSetSyncDTO = null;
                                                                    componentSyncDTO = component;
                                                                    workspaceSyncDTO = workspace;
                                                                    return SyncStatus.Unresolved;
                                                                }
                                                            }
                                                        }
                                                        if (unresolvedFolder.Conflicts != null) {
                                                            foreach (ConflictSyncDTO conflictDTO in unresolvedFolder.Conflicts){
                                                                if (conflictDTO.PathHint == targetPath){
                                                                    syncDTO = conflictDTO;
                                                                    folderSyncDTO = unresolvedFolder;
                                                                    changeSetSyncDTO = null;
                                                                    componentSyncDTO = component;
                                                                    workspaceSyncDTO = workspace;
                                                                    return SyncStatus.Conflict;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (component.OutgoingChangeSetsAfterBasis != null) {
                                                    foreach (ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis) {
                                                        if (changeSet.Changes != null) {
                                                            foreach (ChangeFolderSyncDTO changeFolder in changeSet.Changes) {
                                                                if (changeFolder.Changes != null) {
                                                                    foreach (ChangeSyncDTO changeDTO in changeFolder.Changes) {
                                                                        if (changeDTO.PathHint == targetPath) {
                                                                            syncDTO = changeDTO;
                                                                            folderSyncDTO = changeFolder;
                                                                            changeSetSyncDTO = changeSet;
                                                                            componentSyncDTO = component;
                                                                            workspaceSyncDTO = workspace;
                                                                            return SyncStatus.Outgoing;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (component.IncomingChangeSetsAfterBasis != null) {
                                                    foreach (ChangeSetSyncDTO changeSet in component.IncomingChangeSetsAfterBasis) {
                                                        if (changeSet.Changes != null) {
                                                            foreach (ChangeFolderSyncDTO changeFolder in changeSet.Changes) {
                                                                if (changeFolder.Changes != null) {
                                                                    foreach (ChangeSyncDTO changeDTO in changeFolder.Changes) {
                                                                        if (changeDTO.PathHint == targetPath) {
                                                                            syncDTO = changeDTO;
                                                                            folderSyncDTO = changeFolder;
                                                                            changeSetSyncDTO = changeSet;
                                                                            componentSyncDTO = component;
                                                                            workspaceSyncDTO = workspace;
                                                                            return SyncStatus.Incoming;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (TeamRepositoryException e)
                    {
                        // Logged and swallowed; the method then returns null with all out
                        // parameters still null.
                        RTCTrace.Msg(TraceLevel.Warning, "Exception occured while getting syncview: \n");
                        RTCTrace.Msg(TraceLevel.Warning, e.ToString());
                    }
                }
                else
                {
                    monitor.Worked(5);
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /*
        Asks the server for status of all repository workspaces in the sandbox
        */
        public SyncStatusDTO GetSyncStatusForSandbox(String copyFileArea)
        {
            // The client's result is returned directly, with no monitor set-up or exception
            // handling, so failures reach the caller.
            return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, null).getSyncStatus(null);
        }

        /// <summary>
        /// Checks every workspace SyncCache reports as loaded and collects the component name of
        /// each out-of-sync share. Names are not deduplicated: three workspaces with 2, 0 and 1
        /// out-of-sync shares give a list of three names and return true. Budget 15 = 2 + one unit
        /// per workspace + 1 in finally.
        /// </summary>
        public bool AreThereOutofSyncWorkspaces(out List<String> outOfSyncComponentNames, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_checking_outofsync_workspaces, 15);
            try
            {
                // Created inside try but before any call that could fail, so the out parameter is
                // assigned on every normal return.
                outOfSyncComponentNames = new List<String>();
                List<WorkspaceWrapper> loadedWorkspaces = SyncCache.Instance.GetLoadedWorkspaces();
                monitor.Worked(2);
                // Sub-monitor sized to the workspace count so each workspace consumes exactly one
                // of its units.
                IProgressMonitor newMonitor = new SubProgressMonitor(monitor, loadedWorkspaces.Count);
                bool hasOutOfSyncShares = false;
                foreach(WorkspaceWrapper wrapper in loadedWorkspaces) {
                    VerifyInSyncResultDTO result =
                       DefaultInstance.GetOutOfSyncItems(wrapper.RepositoryURL, wrapper.ItemId, null, false, new SubProgressMonitor(newMonitor, 1));
                    
                    // A null or empty share list leaves hasOutOfSyncShares unchanged, so the
                    // result is true if at least one workspace had out-of-sync shares.
                    if (result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0){
                        foreach (ShareDTO share in result.OutOfSyncShares) {
                            outOfSyncComponentNames.Add(share.ComponentName);
                        }
                        
                        hasOutOfSyncShares = true;
                    }
                }
                return hasOutOfSyncShares;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Searches the cached sync view, not the server, in two separate passes over loaded
        /// components only. The first pass looks for an unresolved local change whose target item
        /// is itemId; only if none exists anywhere does the second pass look at outgoing changes.
        /// Incoming changes are never consulted. Returns false with stateId null when neither pass
        /// matches.
        /// </summary>
        public bool GetPreviousStateId(String itemId, out String stateId)
        {
            stateId = null;
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView.Workspaces != null) {
                foreach (WorkspaceSyncDTO workspace in syncView.Workspaces) {
                    if (workspace.Components != null) {
                        foreach (ComponentSyncDTO component in workspace.Components) {
                            if (component.Loaded == true) {
                                if(component.Unresolved != null){
                                    foreach (UnresolvedFolderSyncDTO unresolvedFolder in component.Unresolved) {
                                        if (unresolvedFolder.LocalChanges != null) {
                                            foreach (LocalChangeSyncDTO localDTO in unresolvedFolder.LocalChanges) {
                                                if (localDTO.TargetVersionableItemId == itemId) {
                                                    // For an unresolved local change the state of its
                                                    // target versionable is taken.
                                                    stateId = localDTO.TargetVersionableStateId;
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
            }


            if (syncView.Workspaces != null) {
                foreach (WorkspaceSyncDTO workspace in syncView.Workspaces) {
                    if (workspace.Components != null) {
                        foreach (ComponentSyncDTO component in workspace.Components) {
                            if (component.Loaded == true) {
                                if (component.OutgoingChangeSetsAfterBasis != null) {
                                    foreach (ChangeSetSyncDTO changeSet in component.OutgoingChangeSetsAfterBasis) {
                                        if (changeSet.Changes != null) {
                                            foreach (ChangeFolderSyncDTO changeFolder in changeSet.Changes) {
                                                if (changeFolder.Changes != null) {
                                                    foreach (ChangeSyncDTO changeDTO in changeFolder.Changes) {
                                                        if (changeDTO.VersionableItemId == itemId) {
                                                            // The last merge state wins when present; for
                                                            // example a change with LastMergeState set returns
                                                            // that value, and one with it null returns
                                                            // BeforeStateId.
                                                            stateId = (changeDTO.LastMergeState != null) ? changeDTO.LastMergeState : (changeDTO.BeforeStateId);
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
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Types are compared exactly with GetType, so a subclass of these DTOs matches none of the
        /// branches and returns false. A null syncDTO throws NullReferenceException.
        /// VersionableItemType is compared ordinally and case-sensitively to "file".
        /// </summary>
        public static Boolean IsFile(object syncDTO) {


            if (syncDTO.GetType() == typeof(ChangeSyncDTO))
            {
                return (String.Equals((syncDTO as ChangeSyncDTO).VersionableItemType, "file"));
            }
            else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO))
            {
                return (String.Equals((syncDTO as LocalChangeSyncDTO).VersionableItemType, "file"));
            }
            else if (syncDTO.GetType() == typeof(ConflictSyncDTO))
            {
                return (String.Equals((syncDTO as ConflictSyncDTO).VersionableItemType, "file"));
            }
            else if (syncDTO.GetType() == typeof(LocalConflictSyncDTO))
            {
                return (String.Equals((syncDTO as LocalConflictSyncDTO).VersionableItemType, "file"));
            }
            return false;
        }

        /// <summary>
        /// Same exact-type dispatch as IsFile, comparing the item type to "symbolic_link"; unknown
        /// DTO types return false.
        /// </summary>
        public static Boolean IsSymLink(object syncDTO) {


            if (syncDTO.GetType() == typeof(ChangeSyncDTO))
            {
                return (String.Equals((syncDTO as ChangeSyncDTO).VersionableItemType, "symbolic_link"));
            }
            else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO))
            {
                return (String.Equals((syncDTO as LocalChangeSyncDTO).VersionableItemType, "symbolic_link"));
            }
            else if (syncDTO.GetType() == typeof(ConflictSyncDTO))
            {
                return (String.Equals((syncDTO as ConflictSyncDTO).VersionableItemType, "symbolic_link"));
            }
            else if (syncDTO.GetType() == typeof(LocalConflictSyncDTO))
            {
                return (String.Equals((syncDTO as LocalConflictSyncDTO).VersionableItemType, "symbolic_link"));
            }
            return false;
        }

        /// <summary>
        /// Same exact-type dispatch as IsFile, comparing the item type to "folder".
        /// </summary>
        public static Boolean IsFolder(object syncDTO) 
        {
            if (syncDTO.GetType() == typeof(ChangeSyncDTO))
            {
                return (String.Equals((syncDTO as ChangeSyncDTO).VersionableItemType, "folder"));
            }
            else if (syncDTO.GetType() == typeof(LocalChangeSyncDTO))
            {
                return (String.Equals((syncDTO as LocalChangeSyncDTO).VersionableItemType, "folder"));
            }
            else if (syncDTO.GetType() == typeof(ConflictSyncDTO))
            {
                return (String.Equals((syncDTO as ConflictSyncDTO).VersionableItemType, "folder"));
            }
            else if (syncDTO.GetType() == typeof(LocalConflictSyncDTO))
            {
                return (String.Equals((syncDTO as LocalConflictSyncDTO).VersionableItemType, "folder"));
            }
            return false;
        }

        /// <summary>
        /// Symbolic links satisfy neither check, so they return false here.
        /// </summary>
        public static Boolean IsFileOrFolder(object syncDTO)
        {
            return FilesystemClient.IsFile(syncDTO) || FilesystemClient.IsFolder(syncDTO);
        }
    }
}
