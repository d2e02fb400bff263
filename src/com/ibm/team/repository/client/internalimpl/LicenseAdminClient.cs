/*
 * Wraps the license-admin REST service for one repository: fetching license information, fetching
 * the licenses assigned to the logged-in user, and terminating leases. Each call starts a ten-unit
 * progress task, reports one unit before the request, and reports the last unit and calls Done in
 * finally, so the monitor finishes even when the request throws. The first two methods give the
 * remaining eight units to a SubProgressMonitor for the request.
 */
using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.internalrest;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl
{
    class LicenseAdminClient
    {
        public LicensesInfo2DTO GetLicenseInfo(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.FETCHING_LICENSES, 10);
            try
            {
                monitor.Worked(1);
                return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<ILicenseAdminRestService>().getLicenseInfo(new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.FETCHING_ASSIGNED_LICENSES, 10);
            try
            {
                monitor.Worked(1);
                //View needs to know the currently login 
                ILicenseAdminRestService loginService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<ILicenseAdminRestService>();
                // The assigned-license query is scoped to the user id of the contributor the
                // client reports as currently logged in.
                Contributor csc = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository);
                ParamUserId p = new ParamUserId();
                p.userId = csc.UserId;
                return loginService.getAssignedLicenses(p, new SubProgressMonitor(monitor, 8));
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public void TerminateLeases(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.TERMINATING_LEASE, 10);
            try
            {
                monitor.Worked(1);
                // The monitor itself is passed here, not a sub-monitor, so this method gives no
                // fixed share of the eight middle units to the request.
                RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<ILicenseAdminRestService>().postTerminateLeases(monitor);
            }
            catch (Exception ex)
            {
                // Unlike the other two methods, failures here are traced at error level and not
                // rethrown, so the caller gets no sign that termination failed.
                RTCTrace.Msg(TraceLevel.Error,ex);
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
