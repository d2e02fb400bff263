/*
 * Declares client REST operations that tie change sets to work items: delivering and resolving,
 * combining or duplicating change sets, submitting for review, adding or removing work items,
 * reading a work item hierarchy and refreshing items. Each call takes a parameter object and a
 * progress monitor.
 */
using com.ibm.team.filesystem.client.workitems.rest.parameters;
using com.ibm.team.filesystem.workitems.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.dtos;
using com.ibm.team.filesystem.workitems.hierarchy;

namespace com.ibm.team.filesystem.client.workitems
{
    /// <summary>
    /// The attribute associates the interface with the given service name string.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.workitems.IFileSystemWorkItemRestClient")]
    public interface IFileSystemWorkItemRestClient
    {
        DeliverAndResolveResultDTO postDeliverAndResolve(ParmsPostDeliverAndResolve parms,
                                                         IProgressMonitor monitor);

        CombineChangeSetsResultDTO postCombineChangeSets(ParmsCombineChangeSets parms,
                                                         IProgressMonitor monitor);

        /// <summary>
        /// Duplicating returns the same result type as combining change sets.
        /// </summary>
        CombineChangeSetsResultDTO postDuplicateChangeSet(ParmsDuplicateChangeSet parms,
                                                          IProgressMonitor progress);

        SubmitForReviewResultDTO postSubmitForReview(ParmsPostSubmitForReview parms,
                                                     IProgressMonitor monitor);

        /// <summary>
        /// Adding and removing a work item share one parameter type, so only the method chosen
        /// decides the operation.
        /// </summary>
        void postAddWorkItem(ParmsPostChangeSetWorkItem parms,
                                      IProgressMonitor monitor);

        void postRemoveWorkItem(ParmsPostChangeSetWorkItem parms,
                                         IProgressMonitor monitor);
    
        WorkItemHierarchyRootDTO getWorkItemHierarchy(ParmsWorkItemHierarchy parms,
                                                      IProgressMonitor monitor);

        void postRefreshWorkItems(ParmsRefreshItems parms,
                                  IProgressMonitor monitor);

        /// <summary>
        /// Determine the Stream that was used for baseline set the last time this child stream's changes
        /// were referenced in a code reivew.
        /// </summary>
        ScmWorkspace getCodeReviewTargetStream(ParmsGetCodeReviewTargetStream parm,
                                               IProgressMonitor monitor);
    }
}
