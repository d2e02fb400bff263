/*
 * Adds four read-only queries against the filesystem REST service to the partial FilesystemClient,
 * plus small data holders for the rest of the class. The queries share one shape. BeginWork opens
 * a 10-tick monitor, and 2 ticks go to fetching the REST client from
 * FSServiceInterfaceManager.DefaultInstance. A parameter object is then filled from the arguments,
 * the remaining 8 ticks go to the request, and Done runs in a finally block. FoldersInComponent,
 * VersionableSearchTuple and VersionableFullPath carry only strings, and SyncStatus is a plain
 * enum.
 */
using System;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.filesystem.client {
    public partial class FilesystemClient {

        /// <summary>
        /// Returns the baselines in the hierarchy of the given baseline set, as the REST client
        /// reports them. Like the other methods here, it calls BeginWork on the monitor and then
        /// splits it into sub-monitors of 2 and 8 ticks.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.core.BaselineDTO[ ] GetBaselineSetHierarchyResult( string repositoryURI, 
                                                                                       string baselineSetItemId,
                                                                                       com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor )
        {
            // The returned monitor replaces the argument, so the SubProgressMonitors below draw
            // their ticks from the 10 started here; the task name is empty, unlike the
            // custom-attribute queries, which pass a resource string.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        String.Empty,
                                                                        10 );
            try{
                com.ibm.team.filesystem.service.rest.IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 
                                                                                                                                                                         2 ) );
                com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselineSetHierarchyResult rhp = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselineSetHierarchyResult();
                rhp.repositoryUrl = repositoryURI;
                rhp.baselineSetItemId = baselineSetItemId;
                // The DTO array returned by postGetBaselineSetHierarchyResult is handed back as
                // is, with no filtering or copying in this method.
                return client.postGetBaselineSetHierarchyResult( rhp, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 
                                                                                                                                           8 ) );
            }
            finally{
                // Done sits in finally, so the monitor is completed even when fetching the client
                // or the request throws, and on success it runs after the return value is
                // computed.
                monitor.Done();
            } 
        }
	      
        /// <summary>
        /// Reads a workspace's custom attributes. A ParmsWorkspace carries the repository's
        /// ConnectionInfo.ConnectURI and the workspace id, and the DTO from
        /// getWorkspaceCustomAttributes is returned unchanged. The repository is read inside the
        /// try, so a null repository throws there, and the monitor is still completed.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.workspace.WorkspaceCustomAttributesDTO GetWorkspaceCustomAttributes( com.ibm.team.repository.common.ITeamRepository repository, 
                                                                                                                       string workspaceId, 
                                                                                                                       com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Same 10-tick budget as the hierarchy query, labelled with the custom-attributes
            // resource string that all three attribute queries share.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_get_custom_attributes,
                                                                        10 );
            try{                                                                     
                    com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace rhp = new com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace();
                    rhp.repositoryUrl = repository.ConnectionInfo.ConnectURI;
                    rhp.workspaceItemId = workspaceId;
                    // The client is fetched and used in one expression; C# evaluates the receiver
                    // first, so the 2-tick SubProgressMonitor is created and spent before the
                    // 8-tick one for the request.
                    return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 
                                                                                                                                    2 ) ).getWorkspaceCustomAttributes( rhp, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 
                                                                                                                                                                                                                                               8 ) );
                
            }finally{
                monitor.Done();
            }
          }
          
        /// <summary>
        /// Reads a baseline set's custom attributes. Unlike the workspace query, the id and URL go
        /// into a nested ParmsBaselineSet inside the request object, and the URL comes from
        /// ConnectionInfo.RepositoryURI rather than ConnectURI.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.workspace.BaselineCustomAttributesDTO GetBaselineSetCustomAttributes( com.ibm.team.repository.common.ITeamRepository repository, 
                                                                                                                         string baselineSetItemId, 
                                                                                                                         com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_get_custom_attributes,
                                                                        10 );
            try{
                    com.ibm.team.filesystem.service.rest.IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 
                                                                                                                                    2));
                      
                    com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSetGetCustomAttributes rhp = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSetGetCustomAttributes();
                    // The nested ParmsBaselineSet is created explicitly before its two fields are
                    // assigned through rhp.baselineSet.
                    rhp.baselineSet = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineSet();
                    rhp.baselineSet.baselineSetItemId = baselineSetItemId;
                    rhp.baselineSet.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    return client.getBaselineSetCustomAttributes( rhp, 
                                         new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 8 ) );
                
            }finally{
                monitor.Done();
            }
        }

        /// <summary>
        /// Mirrors GetBaselineSetCustomAttributes step for step and returns the same
        /// BaselineCustomAttributesDTO type. Here a ParmsBaseline is nested in
        /// ParmsBaselineCustomAttributes and carries the baseline id and RepositoryURI.
        /// </summary>
        public com.ibm.team.filesystem.rest.client.workspace.BaselineCustomAttributesDTO GetBaselineCustomAttributes(com.ibm.team.repository.common.ITeamRepository repository, 
                                                                                                                      string baselineItemId, 
                                                                                                                      com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor )
        {
             monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_get_custom_attributes,
                                                                        10 );
            try{
                    com.ibm.team.filesystem.service.rest.IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 
                                                                                                                                    2));
            
                    com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineCustomAttributes rhp = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaselineCustomAttributes();
                    rhp.baseline = new com.ibm.team.filesystem.client.rest.parameters.ParmsBaseline();
                    rhp.baseline.baselineItemId = baselineItemId;
                    rhp.baseline.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    return client.getBaselineCustomAttributes( rhp, 
                                         new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor( monitor, 8 ) );
                
            }finally{
                monitor.Done();
            }
        }


        /// <summary>
        /// Names folders within one component in one of three ways: a list of folder item ids, a
        /// root folder plus a relative path, or a versionable of any type plus a relative path.
        /// Every constructor chains to the one-argument form, and private setters keep the values
        /// as built.
        /// </summary>
        public class FoldersInComponent
        {
            public FoldersInComponent( string componentItemId )
            {
                ComponentItemId = componentItemId;
            }

            public FoldersInComponent( string componentItemId, string[] folderItemIds )
                : this( componentItemId )
            {
                // Stores the caller's array reference as given, so later changes the caller makes
                // to that array show through FolderItemIds.
                FolderItemIds = folderItemIds;
            }
 
            /// <summary>
            /// Delegates with the fixed type string "folder", so rootFolderId is stored as
            /// VersionableItemId and the path is split as in the general form.
            /// </summary>
            public FoldersInComponent( string componentItemId, string rootFolderId, string relativePath )
                : this( componentItemId, rootFolderId, "folder", relativePath )
            {
            }

            public FoldersInComponent( string componentItemId, string versionableItemId, string versionableItemType, string relativePath )
                : this( componentItemId )
            {
                VersionableItemId = versionableItemId;
                VersionableItemType = versionableItemType;
                // A null or empty relativePath leaves both RelativePath and AlternativeName null.
                // Otherwise ResilientPath.GetDirectoryName and GetFileName split it into those two
                // properties.
                if ( !String.IsNullOrEmpty( relativePath ) )
                {
                    RelativePath = ResilientPath.GetDirectoryName( relativePath );
                    AlternativeName = ResilientPath.GetFileName( relativePath );
                }
            }

            /// <summary>
            /// Only ComponentItemId is set by every constructor; the others stay null unless the
            /// chosen constructor assigns them, so FolderItemIds and the versionable fields are
            /// never both set.
            /// </summary>
            public string ComponentItemId { get; private set; }
            public string[] FolderItemIds { get; private set; }
            public string RelativePath { get; private set; }
            public string VersionableItemId { get; private set;}
            public string VersionableItemType { get; private set;}
            public string AlternativeName { get; private set; }
        }

        /// <summary>
        /// Bundles the five strings that locate one versionable by repository, workspace and
        /// component. Unlike FoldersInComponent, its setters are public, so any field may be
        /// changed after construction.
        /// </summary>
        public class VersionableSearchTuple
        {
            public string RepositoryUri { get; set; }
            public string WorkspaceId { get; set; }
            public string ComponentId { get; set; }
            public string VersionableId { get; set; }
            public string VersionableType { get; set; }
            public VersionableSearchTuple( string repositoryUri, 
                                           string workspaceId, 
                                           string componentId, 
                                           string versionableId, 
                                           string versionableType )
            {
                RepositoryUri = repositoryUri;
                WorkspaceId = workspaceId;
                ComponentId = componentId;
                VersionableId = versionableId;
                VersionableType = versionableType;
            }
        }

        /// <summary>
        /// Pairs a versionable id with its full path; it has no constructor, so both properties
        /// start null until assigned.
        /// </summary>
        public class VersionableFullPath
        {
            public string VersionableId { get; set; }
            public string FullPath { get; set; }
        }

        /// <summary>
        /// No explicit values are given, so the members take 0 through 4 in declaration order
        /// (Unresolved is 0, Suspended is 4). Reordering them changes any numeric value that is
        /// stored or compared.
        /// </summary>
        public enum SyncStatus
        {
            Unresolved,
            Conflict,
            Outgoing,
            Incoming,
            Suspended
        }
    }
}
