/*
 * Fetches contributor records from a repository's modeled contributor REST service and keeps a
 * per-repository cache of the logged-in contributor in step with login and logout. The static
 * lookups resolve the service through RepositoryRestServiceProxy on each call. A constructed
 * instance subscribes to the shared event mediator. On login it fetches the current contributor,
 * may record that user id as the connection's login display name and persist it, then caches the
 * contributor on TeamRepositoryClient; just before logout it drops that cache entry.
 */
using System;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl
{
    public class ContributorClient
    {
        public static Contributor GetCurrentContributor(ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            IContributorRestService svc = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IContributorRestService>();
            Contributor current = svc.getCurrentContributor(monitor);

            return current;
        }

        /// <summary>
        /// Queries by user id and returns only the first element of the result; a null or empty
        /// array gives null.
        /// </summary>
        public static Contributor GetContributorById(ITeamRepository repository, String useId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            IContributorRestService svc = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IContributorRestService>();
            ParmsGetContributors q = new ParmsGetContributors() { userId = useId };
            Contributor[] current = svc.getContributors(q, monitor);
            if (null != current && current.Length > 0)
                return current[0];

            return null;
        }

        /// <summary>
        /// Each instance attaches its own pair of handlers to the singleton mediator, so a second
        /// instance would make every login and logout run twice.
        /// </summary>
        internal ContributorClient()
        {
            TeamRepositoryEventMediator m = TeamRepositoryEventMediator.DefaultInstance;
            m.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryLoggedIn);
            m.RepositoryAboutToLogout += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryAboutToLogout);
        }

        void mediator_RepositoryAboutToLogout(object sender, RepositoryOperationEventArgs e)
        {
            // remove cached contributor
            TeamRepositoryClient tclient = TeamRepositoryClient.DefaultInstance;
            tclient.RemoveContributorForRepository(e.repository);
        }

        void mediator_RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "ContributorClient: Entering mediator_RepositoryLoggedIn event handler");
            // Any exception from the fetch or the update is wrapped, traced as a warning and not
            // rethrown. A failed lookup therefore leaves the repository without a cached
            // contributor, and the exception does not reach the code raising the event.
            try
            {
                // get the current contributor
                Contributor c = ContributorClient.GetCurrentContributor(e.repository, null);

                // Check if the connection info contains a displayName, if not we are
                // prompted for a 'known' repository, update it.
                ConnectionInformation ci = e.repository.ConnectionInfo;
                
                // Update 'last known user' ONLY if we have a general login.
                if (string.IsNullOrEmpty(ci.LoginDisplayName) || // never had a login
                    (ci.AuthType != ConnectionInformation.AuthenticationType.SCRIPTED && (!c.UserId.Equals(ci.LoginDisplayName)))) // or this is the first regular login
                {
                    // For example, a stored name "alice" with a non-scripted login returning "bob"
                    // becomes "bob", while a scripted login keeps an existing name. Listeners are
                    // told of the change before the preferences are stored.
                    ci.LoginDisplayName = c.UserId; // update and store
                    TeamRepositoryEventMediator.DefaultInstance.OnRepositoryConnectionPropertiesChanged(e.repository);
                    TeamRepositoryClient.DefaultInstance.StoreTeamRepositoryPreferences(e.repository);
                }

                // cache the contributor
                TeamRepositoryClient.DefaultInstance.AddContributorForRepository(c, e.repository);
            }
            catch (Exception ex)
            {
                TeamRepositoryException te = new TeamRepositoryException(RepositoryClientResources.ERROR_FETCHING_CONTRIBUTOR, ex);
                RTCTrace.Msg(TraceLevel.Warning, te);
            }

            RTCTrace.Msg(TraceLevel.Info, "ContributorClient: Exiting mediator_RepositoryLoggedIn event handler");
        }
    }
}
