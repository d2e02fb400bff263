/*
 * Declares a REST service contract and a constants holder that sit side by side. Each interface
 * method takes one parameter object plus an IProgressMonitor and returns a DTO or an array of
 * results. The RestServiceName attribute ties the interface to the service name string given in
 * it.
 */
using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.dto;

using com.ibm.team.scm.rest.dto;

using com.ibm.team.repository.common.transport;


namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// @noimplement This interface is not intended to be implemented by clients.
	/// @noextend This interface is not intended to be extended by clients.
    /// @noinstantiate This class is not intended to be instantiated by clients.
    /// </summary>
    [RestServiceName("com.ibm.team.scm.common.internal.rest.IScmRestService")]
	public interface IScmRestService : ITeamModelledRestService {

        WorkspaceListDTO getWorkspaces(
           ParmsGetWorkspaces parms,
           IProgressMonitor monitor
        );

        /// <summary>
        /// Takes the same ParmsGetWorkspaces and returns the same WorkspaceListDTO as
        /// getWorkspaces, so callers can switch between the two without changing their data types.
        /// </summary>
        WorkspaceListDTO postFetchWorkspaces(
                ParmsGetWorkspaces parms,
                IProgressMonitor monitor);

        ComponentListDTO getComponents(
            ParmsGetComponents parms,
            IProgressMonitor monitor
        );

        BaselineSet[] getBaselineSets(
            ParmsGetBaselineSets parms,
            IProgressMonitor monitor
        );

        VersionableDTO getVersionable
        (
            ParmsGetVersionable parms,
            IProgressMonitor monitor
         );

        WorkspaceDTO getWorkspace
        (   ParmsGetWorkspace parms,
            IProgressMonitor monitor
         );

        WorkspaceListDTO getWorkspacesByName
        (   ParmsGetWorkspacesByName parms,
            IProgressMonitor monitor);

        /// <summary>
        /// The return type is written with its full namespace because com.ibm.team.scm.dto is
        /// imported too; the qualification pins it to the rest.dto WorkspaceDTO.
        /// </summary>
        com.ibm.team.scm.rest.dto.WorkspaceDTO postWorkspace
        (   ParmsPostWorkspace parms,
            IProgressMonitor monitor);

        com.ibm.team.scm.rest.dto.WorkspaceDTO postPutWorkspace
        (   ParmsPutWorkspace parms,
            IProgressMonitor monitor
        );

        HistoryDTO getHistory
        (
            ParmsGetHistory parms,
            IProgressMonitor monitor
        );

        ChangeSetDTO[] getTeamChanges(
            ParmsGetTeamChanges parms,
            IProgressMonitor monitor
        );

        ComponentizedFolderEntryReport[] getBatchChildEntriesForRoot(
            ParmsGetBatchChildEntriesForRoot parms,
            IProgressMonitor monitor
        );

        ItemQueryPageDTO getFindChangeSets(
            ParmsChangeSetSearchCriteria searchCriteria,
            IProgressMonitor monitor);

        /// <summary>
        /// The parameter type is qualified because com.ibm.team.scm.common.rest is not among this
        /// file's using directives.
        /// </summary>
        WorkspaceLocks[] getFindLocks(
            com.ibm.team.scm.common.rest.ParmsLockSearchCriteria searchCriteria,
            IProgressMonitor monitor);
    }

    public static class IScmRestServiceConsts
    {
        public const System.String PUBLIC = "public"; //$NON-NLS-1$
        public const System.String PROJECT = "project"; //$NON-NLS-1$
        public const System.String PRIVATE = "private"; //$NON-NLS-1$

        /// <summary>
        /// These context strings are plain values with no checks here, so callers must match their
        /// spelling exactly.
        /// </summary>
        public const System.String CONTEXT_WORKSPACE = "workspace"; //$NON-NLS-1$
        public const System.String CONTEXT_BASELINE = "baseline"; //$NON-NLS-1$
        public const System.String CONTEXT_BASELINE_SET = "baselineset"; //$NON-NLS-1$
        public const System.String CONTEXT_CHANGEHISTORY = "changehistory"; //$NON-NLS-1$

        // from enum IConflictDetectionMetadata.ChangeType
        public const int CHANGE_NONE = 0;
        /// <summary>
        /// The nonzero change values are distinct powers of two, so they can be ORed into one mask,
        /// for example CHANGE_ADD | CHANGE_RENAME = 5. CHANGE_NONE is 0 and sets no bits.
        /// </summary>
        public const int CHANGE_ADD = 1;
        public const int CHANGE_MODIFY = 2;
        public const int CHANGE_RENAME = 4;
        public const int CHANGE_REPARENT = 8;
        public const int CHANGE_DELETE = 16;
    }
}
