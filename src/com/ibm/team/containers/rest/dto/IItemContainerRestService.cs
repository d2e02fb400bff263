/*
 * Declares the remote service for item containers and the constants that go with it. Each
 * operation takes a Params object and an IProgressMonitor. getChildren and postFindContainers
 * return an ItemContainerQueryResultDTO, create and fetch return an ItemContainerListDTO, and
 * getRootContainerItemId returns an item ID string. The add, remove, move and rename operations
 * return nothing. The RestServiceName attribute gives the service a fixed name string.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    [RestServiceName("com.ibm.team.containers.common.rest.IItemContainerRestService")]
    public interface IItemContainerRestService: ITeamModelledRestService
    {
        ItemContainerQueryResultDTO getChildren(ParamsGetChildren parameters, IProgressMonitor monitor);
        ItemContainerQueryResultDTO postFindContainers(ParamsFindContainers parameters, IProgressMonitor monitor);
        ItemContainerListDTO postCreateContainers(ParamsCreateContainers parameters, IProgressMonitor monitor);
        void postAddChildren(ParamsAddChildren parameters, IProgressMonitor monitor);
        void postRemoveChildren(ParamsRemoveChildren parameters, IProgressMonitor monitor);
        void postMoveChildren(ParamsMoveChildren parameters, IProgressMonitor monitor);
        string getRootContainerItemId(ParamsGetRootContainerItemId parameters, IProgressMonitor monitor);
        void postRenameContainer(ParamsRenameContainer parameters, IProgressMonitor monitor);
        ItemContainerListDTO postFetchContainers(ParamsFetchContainers parameters, IProgressMonitor monitor);
    }

    public static class IItemContainerRestServiceConsts
    {

        /// <summary>
        /// The FLAG_ values are distinct single bits, so they can be ORed together: FLAG_DEEP |
        /// FLAG_IGNORE_DUPLICATES is 3, and FLAG_NONE (0) sets no bit.
        /// </summary>
        public const int FLAG_NONE = 0;

        
        public const int FLAG_DEEP = 1;

        
        public const int FLAG_IGNORE_DUPLICATES = 2;

        
        public const int FLAG_DO_NOT_CREATE = 4;

        
        public const int MAX_FETCH = 512;

        
        public const int MAX_RESULTS = 1024;

        
        public const int QUERY_INCLUDE_ALL = 0;

        
        public const int QUERY_CHECK_ACCESSIBLE = 1;
    }
}
