/*
 * Exposes work-item operations on change sets through one shared instance, each a thin wrapper
 * around the work-item REST client from FSServiceInterfaceManager.DefaultInstance. Every method
 * opens a 10-tick monitor labelled OperationIsInProgress, spends 2 ticks getting the client and 8
 * on the request, and calls Done in finally. Some methods build their parameter object from plain
 * arguments. DeliverAndResolve, CombineChangeSets, DuplicateChangeSet and SubmitForReview pass a
 * caller-built object straight through. AddWorkItem alone serializes its calls, with a lock on an
 * instance field.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.filesystem.client.workitems;
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.filesystem.workitems.rest;

namespace com.ibm.team.filesystem.client {

    public class FilesystemWorkItemClient {
	    /// <summary>
	    /// Assigned once by the static constructor and never reassigned, so every caller of
	    /// DefaultInstance shares the same object and therefore the same lock.
	    /// </summary>
	    private static  FilesystemWorkItemClient instance;
	    /// <summary>
	    /// Only AddWorkItem takes this lock; because there is a single instance, it serializes
	    /// AddWorkItem calls from all callers.
	    /// </summary>
	    private object workItemLock = new Object();
	    /// <summary>
	    /// Private, so outside code cannot create a second instance with a separate lock.
	    /// </summary>
	    private FilesystemWorkItemClient(){}
	    
	    /// <summary>
	    /// The runtime runs a static constructor once, before the type is first used, so instance
	    /// is set before DefaultInstance can be read.
	    /// </summary>
	    static FilesystemWorkItemClient()
	    {
		    instance = new FilesystemWorkItemClient();
	    }

	    public static FilesystemWorkItemClient DefaultInstance
        {
           get
		    {
			    return instance;
		    }
        }

        /// <summary>
        /// Links a work item to a change set by posting a ParmsPostChangeSetWorkItem. A null
        /// workspaceId is simply not copied, leaving that field at whatever a new parameter object
        /// holds.
        /// </summary>
        public void AddWorkItem( String repositoryURL, String workspaceId, String changeSetId, String workItemItemId, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        FilesystemClientResourceUtil.OperationIsInProgress,
                                                                        10 );
            try
            {
                // The lock spans both fetching the client and the post, so a second AddWorkItem
                // waits for the whole request; the monitor is completed in finally after the lock
                // is released.
                lock (workItemLock){
	              IFileSystemWorkItemRestClient client =  FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) );
		            ParmsPostChangeSetWorkItem rhp = new ParmsPostChangeSetWorkItem();
					rhp.repositoryUrl = repositoryURL;
					if (workspaceId!=null) {
							rhp.workspaceId = workspaceId;
					}
					rhp.changeSetId = changeSetId;
 		          rhp.workItemItemId = workItemItemId;
                  client.postAddWorkItem( rhp, new SubProgressMonitor( monitor, 8 ) );
				}
            }
            finally {
                monitor.Done();
            }
   	    }

        /// <summary>
        /// Builds the same ParmsPostChangeSetWorkItem as AddWorkItem, with the same null handling
        /// for workspaceId. It posts to postRemoveWorkItem and does not take workItemLock.
        /// </summary>
        public void RemoveWorkItem( String repositoryURL, String workspaceId, String changeSetId, String workItemItemId, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        FilesystemClientResourceUtil.OperationIsInProgress,
                                                                        10 );
            try
            {
              IFileSystemWorkItemRestClient client =  FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) );
	            ParmsPostChangeSetWorkItem rhp = new ParmsPostChangeSetWorkItem();
                rhp.repositoryUrl = repositoryURL;
                if (workspaceId!=null) {
                    rhp.workspaceId = workspaceId;
                }
                rhp.changeSetId = changeSetId;
            		rhp.workItemItemId = workItemItemId;
            	client.postRemoveWorkItem( rhp, new SubProgressMonitor( monitor, 8 ) );
            }
            finally {
                monitor.Done();
            }
   	    }
        
        /// <summary>
        /// Hands the caller's fully built parameters to postDeliverAndResolve and returns its DTO;
        /// nothing is checked or defaulted in this method.
        /// </summary>
        public DeliverAndResolveResultDTO DeliverAndResolve( ParmsPostDeliverAndResolve parms, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                                                   FilesystemClientResourceUtil.OperationIsInProgress,
                                                                                                   10 );
            try
            {
                return FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) ).postDeliverAndResolve( parms, new SubProgressMonitor( monitor, 8));
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Passes parms through to postCombineChangeSets unchanged and returns the server's result
        /// DTO.
        /// </summary>
        public CombineChangeSetsResultDTO CombineChangeSets( ParmsCombineChangeSets parms, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                                                   FilesystemClientResourceUtil.OperationIsInProgress,
                                                                                                   10 );
            try
            {
                return FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) ).postCombineChangeSets( parms, new SubProgressMonitor( monitor, 8));
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Passes parms through to postDuplicateChangeSet. Its result uses
        /// CombineChangeSetsResultDTO, the same type CombineChangeSets returns.
        /// </summary>
        public CombineChangeSetsResultDTO DuplicateChangeSet( ParmsDuplicateChangeSet parms, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                                                   FilesystemClientResourceUtil.OperationIsInProgress,
                                                                                                   10 );
            try
            {
                return FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) ).postDuplicateChangeSet( parms, new SubProgressMonitor( monitor, 8));
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Passes the caller's ParmsPostSubmitForReview through to postSubmitForReview and returns
        /// the SubmitForReviewResultDTO it produces.
        /// </summary>
        public SubmitForReviewResultDTO SubmitForReview( ParmsPostSubmitForReview parms, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                                                   FilesystemClientResourceUtil.OperationIsInProgress,
                                                                                                   10 );
            try
            {
                return FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) ).postSubmitForReview( parms, new SubProgressMonitor( monitor, 8));
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Requests a work-item hierarchy for the given work items and change sets. Either list may
        /// be null or empty, which leaves that part of the request unset. Each id is paired with
        /// repositoryURL, so all items are addressed in that one repository.
        /// </summary>
        public WorkItemHierarchyRootDTO ChangesetsforWorkItem( String repositoryURL, List<String> workItemIds, List<String> changesetids, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor, 
                                                                        FilesystemClientResourceUtil.OperationIsInProgress,
                                                                        10 );
            try{
                IFileSystemWorkItemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient (new SubProgressMonitor (monitor, 2));
                ParmsWorkItemHierarchy parms = new ParmsWorkItemHierarchy();
                parms.repositoryUrl = repositoryURL;
                // searchDepth is fixed at -1 for every request, whatever the inputs.
                parms.searchDepth = -1;
                
                if(workItemIds != null && workItemIds.Count > 0)
                {
                    parms.workItems = new ParmsWorkItem[workItemIds.Count];
                    List<ParmsWorkItem> pws = new List<ParmsWorkItem>();
                    // Each id becomes one ParmsWorkItem in list order, with repositoryUri set to
                    // repositoryURL, so ids ["a","b"] yield two entries, a then b; duplicate ids
                    // are kept as separate entries.
                    foreach (String id in workItemIds)
                    {
                        ParmsWorkItem pw = new ParmsWorkItem();
                        pw.repositoryUri = repositoryURL;
                        pw.workItemId = id;
                        pws.Add(pw);
                    }
                    parms.workItems = pws.ToArray();
                    
                }
                if(changesetids != null && changesetids.Count > 0)
                {
                    parms.changeSets = new ParmsChangeSet[changesetids.Count];
                    List<ParmsChangeSet> pcs = new List<ParmsChangeSet>();
                    // Change set ids are wrapped the same way, but ParmsChangeSet names its fields
                    // repositoryUrl and changeSetItemId.
                    foreach (String id in changesetids)
                    {
                        ParmsChangeSet pc = new ParmsChangeSet();
                        pc.repositoryUrl = repositoryURL;
                        pc.changeSetItemId = id;
                        pcs.Add(pc);
                    }
                    parms.changeSets = pcs.ToArray();
                }
                // The remaining 8 ticks go to this call, and its DTO is returned as received.
                WorkItemHierarchyRootDTO x = client.getWorkItemHierarchy(parms, new SubProgressMonitor( monitor, 8 ));
                
                return x;
            }
            finally{
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Posts the repository URL and work-item ids so the server refreshes those items in its
        /// sync cache; the array is passed as is, with no null or empty check here.
        /// </summary>
        public void RefreshWorkitemInSyncCache( String repositoryUrl, string[] workitemIds, IProgressMonitor monitor )
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor,
                FilesystemClientResourceUtil.OperationIsInProgress,
                10 );
            try
            {
                IFileSystemWorkItemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) );
                ParmsRefreshItems parms = new ParmsRefreshItems();
                parms.repositoryUrl = repositoryUrl;
                parms.workItemIds = workitemIds;
                client.postRefreshWorkItems( parms, new SubProgressMonitor( monitor, 8 ) );
            }
            finally {
                monitor.Done();
            }
        }
        
        /// <summary>
        /// Looks up the code-review target stream for one work item and returns the ScmWorkspace
        /// the REST client gives back, using the same 2-and-8 tick split.
        /// </summary>
        public ScmWorkspace getCodeReviewTargetStream (String repositoryUrl, String workItemId, IProgressMonitor monitor)
        {
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork( monitor,
                FilesystemClientResourceUtil.OperationIsInProgress,
                10 );
            
            try
            {
                IFileSystemWorkItemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFileSystemWorkItemRestClient( new SubProgressMonitor( monitor, 2 ) );
                ParmsGetCodeReviewTargetStream parms = new ParmsGetCodeReviewTargetStream();
                parms.repositoryUrl = repositoryUrl;
                parms.workItemId = workItemId;
                return client.getCodeReviewTargetStream (parms, new SubProgressMonitor( monitor, 8 ));
            }
            finally {
                monitor.Done();
            }
        }
    }

}
