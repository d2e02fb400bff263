namespace com.ibm.team.workitem.client.internalimpl
{
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.service.rest.internalimpl;
    using com.ibm.team.workitem.query.rest.dto;
    using com.ibm.team.workitem.rest;

    /// <summary>Runs saved work item queries on the repository's work item service.</summary>
    public class QueryClient
    {
        private static readonly QueryClient instance = new QueryClient();

        public static QueryClient DefaultInstance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The rows from startIndex on, at most maxResults of them, that the saved query with this
        /// item id finds.
        /// </summary>
        public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, ITeamRepository repository, IProgressMonitor monitor)
        {
            IWorkItemRestService service = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetWorkItemRestServiceInterface<IWorkItemRestService>();
            ParmsGetResultSetByQueryItemId parms = new ParmsGetResultSetByQueryItemId();
            parms.queryItemId = queryItemId;
            parms.startIndex = startIndex;
            parms.maxResults = maxResults;
            return service.postGetResultSetByQueryItemId(parms, monitor);
        }
    }
}
