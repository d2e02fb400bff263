/*
 * Fetches one contributor's record from the repository's admin REST service by UUID and turns it
 * into a ContributorWorkingCopy, reporting progress along the way; one shared AdminClient instance
 * serves all callers.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client.resources;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.process.client {
    public class AdminClient {

        private static object lockClass = new object();
        private static AdminClient instance;

        /// <summary>
        /// Created lazily on first access; the lock makes concurrent first callers share one
        /// instance.
        /// </summary>
        public static AdminClient DefaultInstance {
            get {
                lock (lockClass) {
                    if (instance == null)
                        instance = new AdminClient();
                    return instance;
                }
            }
        }


        public ContributorWorkingCopy GetContributorByUUID(ITeamRepository repository, string itemId, IProgressMonitor monitor) {
            // The monitor is given 120 units: 10 here, 80 handed to the REST call's sub-monitor
            // and 10 in the finally block, so 20 are never reported before Done.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 120);
            try {
                monitor.Worked(10);
                com.ibm.team.repository.service.rest.admin.IAdminRestService restService =
                    RepositoryRestServiceProxy.DefaultInstance.
                    GetServiceInterfaceManagerForRepository(repository).
                    GetModeledRestServiceInterface<com.ibm.team.repository.service.rest.admin.IAdminRestService>();

                com.ibm.team.repository.service.rest.admin.ParmsUUID parms = new com.ibm.team.repository.service.rest.admin.ParmsUUID();
                parms.uuid = itemId;
                com.ibm.team.repository.service.@internal.dto.ContributorDTO adminClientCon = restService.getContributorByUUID(
                    parms, new SubProgressMonitor(monitor, 80));
                // The copy carries the requested itemId and repository; only the archived flag,
                // email address and name come from the returned DTO.
                ContributorWorkingCopy con = new ContributorWorkingCopy(itemId, repository) {
                    Archived = adminClientCon.Archived,
                    EmailAddress = adminClientCon.EmailAddress,
                    Name = adminClientCon.Name
                };
                return con;
            } finally {
                // Runs even when the REST call throws, so the monitor is closed on every path.
                monitor.Worked(10);
                monitor.Done();
            }
        }
    }
}
