using com.ibm.team.apt.rest;
using com.ibm.team.apt.rest.vsclient;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.vs.@internal.service.dto;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.plans.client
{
    /// <summary>
    /// This class is a client for Jazz Team Plans capabilities
    /// It uses the supplied team repository and related Plans REST services
    /// to provide high level methods to handle planning information
    /// </summary>
    public class PlansClient
    {
        /// <summary>
        /// One shared instance is built when the class is first used; it holds no per-repository
        /// state, so every call passes the repository explicitly.
        /// </summary>
        private static readonly PlansClient instance = new PlansClient();

        /// <summary>
        /// The constructor is private so that callers go through DefaultInstance rather than
        /// creating their own copies.
        /// </summary>
        private PlansClient()
        {
        }

        /// <summary>
        /// Get the default instance of this class
        /// </summary>
        public static PlansClient DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the IVSClientPlanRestService for this repository
        /// </summary>
        /// <param name="repository"> the repository</param>
        /// <returns>The supplied repository's IVSClientPlanRestService</returns>
        private static IVSClientPlanRestService GetPlansRestService(ITeamRepository repository)
        {
            // A fresh service interface is looked up on every call, so no connection state is
            // cached between requests.
            return RepositoryRestServiceProxy.
                DefaultInstance.GetServiceInterfaceManagerForRepository(repository)
                .GetModeledRestServiceInterface<IVSClientPlanRestService>();
        }

        /// <summary>
        /// Returns one wrapper per iteration in the project area, each with the matching current
        /// plans added as children; iterations with no plans are still returned, with no children.
        /// </summary>
        public ICollection<PlanWrapper> GetCurrentPlans(ITeamRepository repository,
            string projectAreaId, IProgressMonitor monitor)
        {
            // The 110 units cover 50 for the plan search and 50 for loading iterations; the
            // remaining 10 are never reported and are closed off by Done in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 110);
            IDictionary<string, PlanWrapper> iterationWrappers = new Dictionary<string, PlanWrapper>();
            try
            {
                // The search asks for at most 200 current plans, backlogs included; plans beyond
                // that limit are silently left out of the tree.
                PlanSearchResultDTO results = IterationPlanSearchResults(repository,
                        200, projectAreaId, null, null, null, true, true,
                        new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                if (null != results && null != results.Results)
                {
                    // Iterations are only loaded when the search returned something, so an empty
                    // or null result gives an empty collection without the second round trip.
                    iterationWrappers = GetAllIterations(repository, projectAreaId, new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);
                    string rUrl = repository.ConnectionInfo.RepositoryURI;
                    foreach (PlanDTO plan in results.Results)
                    {
                        // A plan whose iteration is not in the map is dropped, because it has no
                        // parent wrapper to hang from.
                        if (iterationWrappers.ContainsKey(plan.IterationItemId))
                        {
                            PlanWrapper wrapper = new PlanWrapper(rUrl, plan.Label, plan.ItemId,
                                PlanWrapper.GetPlanType(plan.PlanType), projectAreaId, plan.IterationItemId, plan.WebURL);
                            iterationWrappers[plan.IterationItemId].AddChild(wrapper);
                        }
                    }
                }
                // When the search returned nothing, this is the empty dictionary created above,
                // never null.
                return iterationWrappers.Values;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Same as GetCurrentPlans, but the search is restricted to plans related to the given
        /// contributor, and only the iterations those plans need are loaded.
        /// </summary>
        public ICollection<PlanWrapper> GetMyCurrentPlans(ITeamRepository repository, string contributorUUID,
            string projectAreaId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 110);
            try
            {
                IDictionary<string, PlanWrapper> iterationWrappers = new Dictionary<string, PlanWrapper>();
                PlanSearchResultDTO results = IterationPlanSearchResults(repository,
                        200, projectAreaId, "relatedToContributor", contributorUUID, null, true, true,
                        new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                if (null != results && null != results.Results)
                {
                    // Passing the search results lets GetIterations load iterations only for the
                    // owners of the returned plans, instead of for the whole project area.
                    iterationWrappers = GetIterations(repository, projectAreaId, results.Results,
                        new SubProgressMonitor(monitor, 50));
                    monitor.Worked(50);
                    string rUrl = repository.ConnectionInfo.RepositoryURI;
                    foreach (PlanDTO plan in results.Results)
                    {
                        if (iterationWrappers.ContainsKey(plan.IterationItemId))
                        {
                            PlanWrapper wrapper = new PlanWrapper(rUrl, plan.Label, plan.ItemId,
                                PlanWrapper.GetPlanType(plan.PlanType), projectAreaId, plan.IterationItemId, plan.WebURL);
                            iterationWrappers[plan.IterationItemId].AddChild(wrapper);
                        }
                    }
                }
                return iterationWrappers.Values;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This gets a map of iterations using by the supplied planDtos
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaId">the owning project id</param>
        /// <param name="planDtos">The plan rest DTOs</param>
        /// <param name="monitor">monitor to display progress</param>
        /// <returns>a map of PlanWrapper items keyed by their associated iteration item ID</returns>
        private IDictionary<string, PlanWrapper> GetIterations(ITeamRepository repository, string projectAreaId,
            IEnumerable<PlanDTO> planDtos, IProgressMonitor monitor)
        {
            // Only the first 50 of the 110 units are handed to a sub-monitor; the rest are left
            // for Done to close.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 110);
            try
            {
                IDictionary<string, PlanWrapper> iterationWrappers;
                List<String> teamAreaIds = new List<String>();
                // The scan stops at the first plan owned by the project area itself, because the
                // full project-area load already covers every team area, so the team list gathered
                // up to that point is no longer needed.
                bool isProjectArea = false; //not really nedded, but in case someone else uses this method, it is more robust
                
                foreach (PlanDTO plan in planDtos)
                {
                    if (String.Equals(projectAreaId, plan.Owner))
                    {
                        isProjectArea = true;
                        break;
                    }
                    // Duplicate owners are skipped so that each team area's iterations are fetched
                    // only once.
                    if (!teamAreaIds.Contains(plan.Owner))
                    {
                        teamAreaIds.Add(plan.Owner);
                    }
                }

                if (isProjectArea)
                {
                    // at least one plan was owned by a project area, so use the project area version of the method
                    iterationWrappers = GetAllIterations(repository, projectAreaId,
                        new SubProgressMonitor(monitor, 50));
                }
                else
                {
                    // If planDtos is empty, teamAreaIds is empty and the result is an empty map
                    // with no server calls.
                    iterationWrappers = GetTeamAreaIterations(repository, projectAreaId, teamAreaIds,
                        new SubProgressMonitor(monitor, 50));
                }
                return iterationWrappers;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This gets a map of ALL iterations (including all dev lines both active and archived)
        /// owned by the supplied project area
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaId">the owning project id</param>
        /// <param name="monitor">monitor to display progress</param>
        /// <returns>a map of PlanWrapper items keyed by their associated iteration item ID</returns>
        private IDictionary<string, PlanWrapper> GetAllIterations(ITeamRepository repository, string projectAreaId,
            IProgressMonitor monitor)
        {
            // Progress is 50 units for listing the development lines plus 100 units shared out
            // across the lines.
            const int numChunks = 100;
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, numChunks + 50);
            try
            {
                DevelopmentLineDTO[] lines = ProcessClient.DefaultInstance.GetProjectDevLines(repository, projectAreaId,
                    true, new SubProgressMonitor(monitor, 50));
                monitor.Worked(50);
                
                string rUrl = repository.ConnectionInfo.RepositoryURI;
                Dictionary<string, PlanWrapper> iterMap = new Dictionary<string, PlanWrapper>();
                if (lines != null && lines.Length > 0)
                {
                    // The 100 units are divided evenly across the lines, so 4 lines get 25 units
                    // each; with more than 100 lines the integer division gives 0, which is raised
                    // to 1 so each line still reports progress, even though the total then goes
                    // past 100.
                    int edge = numChunks/lines.Length;
                    if (edge <= 0)
                    {
                        edge = 1;
                    }
                    foreach (DevelopmentLineDTO line in lines)
                    {
                        // Archived iterations are included, so plans attached to old iterations
                        // still find their parent.
                        IterationDTO[] iters = ProcessClient.DefaultInstance.GetDevLineIterations(repository, line.ItemId,
                            true, new SubProgressMonitor(monitor, edge));
                        monitor.Worked(edge);
                        // All lines write into one map keyed by iteration ID, so an iteration that
                        // appears more than once keeps its first wrapper.
                        AddIterations(iters, rUrl, iterMap, projectAreaId);
                    }
                }
                return iterMap;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This gets a map of iterations (including all dev lines both active and archived)
        /// owned by the supplied team areas
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaId">the owning project id</param>
        /// <param name="teamAreaIds">List of team area item IDs to get iterations for</param>
        /// <param name="monitor">monitor to display progress</param>
        /// <returns>a map of PlanWrapper items keyed by their associated iteration item ID</returns>
        private IDictionary<string, PlanWrapper> GetTeamAreaIterations(ITeamRepository repository, string projectAreaId,
            List<String> teamAreaIds, IProgressMonitor monitor)
        {
            const int numChunks = 100;
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, numChunks + 50);
            try
            {
                string rUrl = repository.ConnectionInfo.RepositoryURI;
                Dictionary<string, PlanWrapper> iterMap = new Dictionary<string, PlanWrapper>();
                if (teamAreaIds != null && teamAreaIds.Count > 0)
                {
                    // The 100 units are shared evenly across the team areas, so 4 areas get 25
                    // units each; with more than 100 areas the integer division gives 0, and each
                    // area then reports no progress.
                    int edge = numChunks/teamAreaIds.Count;

                    foreach (String teamAreaId in teamAreaIds)
                    {
                        IterationDTO[] iters = ProcessClient.DefaultInstance.GetTeamAreaIterations(repository, teamAreaId,
                            true, new SubProgressMonitor(monitor, edge));
                        monitor.Worked(edge);
                        AddIterations(iters, rUrl, iterMap, projectAreaId);
                    }
                }
                return iterMap;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This method populates the provided map with PlanWrapper items from the supplied IterationDTO items
        /// </summary>
        /// <param name="iterations">array of iteration items</param>
        /// <param name="rURL">the repository URL</param>
        /// <param name="iterMap">the map to be populated</param>
        /// <param name="projectAreaId">The owning project areaId</param>
        private void AddIterations(IterationDTO[] iterations, string rURL,
            IDictionary<string, PlanWrapper> iterMap, string projectAreaId)
        {
            if (iterations != null)
            {
                foreach (IterationDTO iter in iterations)
                {
                    // Only the first wrapper seen for an ID is kept, so children already added to
                    // it are not lost to a later duplicate.
                    if (!iterMap.ContainsKey(iter.ItemId))
                    {
                        iterMap[iter.ItemId] = new PlanWrapper(rURL, iter.Label, iter.ItemId, PlanType.ITERATION,
                            projectAreaId);
                    }
                    // Nested iterations are flattened into the same map, so a plan on a
                    // sub-iteration can still be matched by its ID.
                    if (iter.Iterations != null)
                    {
                        AddIterations(iter.Iterations, rURL, iterMap, projectAreaId);
                    }
                }
            }
        }

        /// <summary>
        /// This gets the list of development lines, for the supplied project area
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaId">the owning project id</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>the list of development line wrappers available for plans</returns>
        public List<PlanWrapper> GetDevelopmentLines(ITeamRepository repository, string projectAreaId,
           IProgressMonitor monitor)
        {
            // Stays null when the server returns no array, so callers must tell "no data" apart
            // from an empty list.
            List<PlanWrapper> lines = null;

            // Normally you must use monitor.Begin() to start using a monitor, however
            // these processClient methods take care of that for us
            DevelopmentLineDTO[] devlineArray =
                ProcessClient.DefaultInstance.GetProjectDevLines(repository, projectAreaId, true, monitor);

            if (devlineArray != null)
            {
                lines = new List<PlanWrapper>(devlineArray.Length);
                string rURL = repository.ConnectionInfo.RepositoryURI;

                foreach (DevelopmentLineDTO devline in devlineArray)
                {
                    lines.Add(new PlanWrapper(rURL, devline.Label, devline.ItemId,
                        PlanType.DEVELOPMENT_LINE, projectAreaId));
                }
            }

            return lines;
        }

        /// <summary>
        /// This method gets the tree structure of iteration for a supplied development line
        /// with each iteration housed in a PlanWrapper object linked to its children
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaId">the owning project area ID</param>
        /// <param name="devLineLabel">the Development line label</param>
        /// <param name="devLineItemId">the Item ID of the dev Line to get iterations for</param>
        /// <param name="includeArchive">flag indicating whether or not the archived development
        /// iterations should also be returned</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>the tree structure of iteration for a supplied development line</returns>
        public PlanWrapper GetIterationTreeForDevLine(ITeamRepository repository, string projectAreaId,
            string devLineLabel, string devLineItemId, bool includeArchive, IProgressMonitor monitor)
        {
            PlanWrapper topWrap = null;

            // Only the top-level iterations go into the tree; nested iterations are not walked
            // here.
            IterationDTO[] iterations = ProcessClient.DefaultInstance.GetDevLineIterations(repository, devLineItemId,
                includeArchive, monitor);

            if (iterations != null)
            {
                string rURL = repository.ConnectionInfo.RepositoryURI;

                topWrap = new PlanWrapper(rURL, devLineLabel, devLineItemId,
                    PlanType.DEVELOPMENT_LINE, projectAreaId);

                foreach (IterationDTO iteration in iterations)
                {
                    topWrap.AddChild(new PlanWrapper(rURL, iteration.Label, iteration.ItemId,
                        PlanType.ITERATION, projectAreaId));
                }
            }

            return topWrap;
        }

        /// <summary>
        /// This method gets up to the supplied maximum number of default plans,
        /// for the supplied iteration
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="maxPlans">maximum number of plans per iteration to be returned</param>
        /// <param name="projectAreaId">the owning project area ID</param>
        /// <param name="devLineItemId">the dev line item ID</param>
        /// <param name="iterName">the name of the iteration being queried</param>
        /// <param name="iterItemId">the item ID of the iteration being queried</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>the iteration wrapper with its child plans</returns>
        public PlanWrapper GetIterationPlans(ITeamRepository repository, int maxPlans,
            string projectAreaId, string devLineItemId, string iterName, string iterItemId, IProgressMonitor monitor)
        {
            PlanSearchResultDTO results = IterationPlanSearchResults(repository, maxPlans, projectAreaId,
                "relatedToDevLine", devLineItemId, iterName, false, true, monitor);

            string rURL = repository.ConnectionInfo.RepositoryURI;
            PlanWrapper iter = new PlanWrapper(rURL, iterName, iterItemId, PlanType.ITERATION, projectAreaId);

            if (null != results && null != results.Results)
            {
                foreach (PlanDTO plan in results.Results)
                {
                    // The search matches on keyword and development line, so it can return plans
                    // from other iterations; only plans for this exact iteration are kept.
                    if (plan.IterationItemId.Equals(iterItemId))
                    {
                        PlanWrapper wrapper = new PlanWrapper(rURL, plan.Label, plan.ItemId,
                            PlanWrapper.GetPlanType(plan.PlanType), projectAreaId, 
                            iter.ItemID, plan.WebURL);
                        wrapper.OwningProcessAreaID = plan.Owner;
                        iter.AddChild(wrapper);
                    }
                }
            }

            // also get any child iterations for Timeline switching of Iteration Type
            this.GetChildIterations(repository, devLineItemId, iter);
            return iter;
        }

        private void GetChildIterations(ITeamRepository repository, string devLineItemId, PlanWrapper topIter)
        {
            // Archived iterations are included and no monitor is passed, so this fetch reports no
            // progress.
            IterationDTO[] iterations = ProcessClient.DefaultInstance.GetDevLineIterations(repository, devLineItemId,
                true, null);
            IterateIterations(iterations, repository.ConnectionInfo.RepositoryURI, topIter);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "topIter",
            Justification = "InternalParameterValidationIsDone")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "topIter.ItemID",
            Justification = "InternalParameterValidationIsDone")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "topIter.ProjectAreaID", Justification = "InternalParameterValidationIsDone")]
        private void IterateIterations(IterationDTO[] iterations, string rUrl, PlanWrapper topIter)
        {
            if (iterations != null)
            {
                foreach (IterationDTO iteration in iterations)
                {
                    // Depth-first search for the iteration whose ID matches topIter; its direct
                    // children are added and the loop stops at that level. Recursion into other
                    // branches still continues at outer levels, so a duplicate ID elsewhere could
                    // add the children again.
                    if (iteration.ItemId.Equals(topIter.ItemID))
                    {
                        if (iteration.Iterations != null)
                        {
                            foreach (IterationDTO devLineIter in iteration.Iterations)
                            {
                                topIter.AddChild(new PlanWrapper(rUrl, devLineIter.Label, devLineIter.ItemId, 
                                    PlanType.ITERATION, topIter.ProjectAreaID));
                            }
                        }
                        break;
                    }
                    if (iteration.Iterations != null)
                    {
                        IterateIterations(iteration.Iterations, rUrl, topIter);
                    }
                }
            }
        }

        /// <summary>
        /// This method gets up to the supplied maximum number of default plans,
        /// for the supplied iteration
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="maxPlans">maximum number of plans per iteration to be returned</param>
        /// <param name="projectAreaId">the owning project area ID</param>
        /// <param name="iterName">the name of the iteration being queried</param>
        /// <param name="iterItemId">the item ID of the iteration being queried</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>the iteration wrapper with its child plans</returns>
        public PlanWrapper GetCurrentIterationPlans(ITeamRepository repository, int maxPlans,
            string projectAreaId, string iterName, string iterItemId, IProgressMonitor monitor)
        {
            // maxPlans is not used; the search always asks for up to 200 current plans.
            PlanSearchResultDTO results = IterationPlanSearchResults(repository, 200, projectAreaId,
                null, null, iterName, true, true, monitor);

            string rURL = repository.ConnectionInfo.RepositoryURI;
            PlanWrapper iter = new PlanWrapper(rURL, iterName, iterItemId, PlanType.ITERATION, projectAreaId);

            if (null != results && null != results.Results)
            {
                foreach (PlanDTO plan in results.Results)
                {
                    // Every returned plan is attached, with no check on its iteration ID, so the
                    // result depends on keyword matching of the iteration name.
                    PlanWrapper wrapper = new PlanWrapper(rURL, plan.Label, plan.ItemId,
                        PlanWrapper.GetPlanType(plan.PlanType), projectAreaId, iter.ItemID, plan.WebURL);

                    iter.AddChild(wrapper);
                }
            }

            return iter;
        }

        /// <summary>
        /// This method gets up to the supplied maximum number of default plans,
        /// relative to the supplied parameters, for the supplied iteration
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="maxPlans">maximum number of plans per iteration to be returned</param>
        /// <param name="projectAreaId">the owning project area ID</param>
        /// <param name="relationshipType">the relationship type to filter on</param>
        /// <param name="relatedItemId">the related item to filter on</param>
        /// <param name="keywords">the keywords to filter on</param>
        /// <param name="currentPlansOnly">flag indicating whether or not the search should be restricted to current
        /// plans only - no archived plans</param>
        /// <param name="includeBackLog">flag indicating whether or not the search should include product backlogs or
        /// restricted only to iteration plans</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>results of a plan search</returns>
        public PlanSearchResultDTO IterationPlanSearchResults(ITeamRepository repository, int maxPlans, string projectAreaId,
            string relationshipType, string relatedItemId, string keywords, bool currentPlansOnly,
            bool includeBackLog, IProgressMonitor monitor)
        {
            // All 100 units go to the REST call, and Done in the finally block runs even when the
            // call throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                return GetPlansRestService(repository).getPlanSearchResults(
                    new SearchParams()
                    {
                        maxResults = maxPlans,
                        projectAreaId = projectAreaId,
                        relationshipType = relationshipType,
                        relatedItemId = relatedItemId,
                        keywords = keywords,
                        currentOnly = currentPlansOnly, includeBacklog = includeBackLog
                    },
                    new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Find all the plans that this work item belong to
        /// </summary>
        /// <param name="repository">repository that this wrapper belongs to</param>
        /// <param name="projectAreaItemId">the item id of the project area where the search should happen</param>
        /// <param name="searchString">the search string to be used to filter the workitems from.
        /// For example the summary of the work item to find or a part of it </param>
        /// <param name="teamAreaId"> the related team area for which to get the workitems, can be null</param>
        /// <param name="iterationId"> the related iteration for which to get the workitems, can be null</param>
        /// <param name="monitor">to show operation progress on the status bar</param>
        /// <returns>the plans for this work item</returns>
        public PlanWrapper GetWorkItemInPlan(ITeamRepository repository, string projectAreaItemId,
            string searchString, string teamAreaId, string iterationId, IProgressMonitor monitor)
        {
            // This is limited to 25 results and includes archived plans; the first plan in the
            // given iteration is returned, or null if there is none.
            PlanSearchResultDTO results = GetPlansRestService(repository).getPlanSearchResults(
                new SearchParams()
                {
                    projectAreaId = projectAreaItemId, keywords = searchString, relatedItemId = teamAreaId,
                    relationshipType = "relatedToTeam", currentOnly = false,
                    includeBacklog = true, maxResults = 25
                },
                monitor);

            if (null != results && null != results.Results)
            {
                foreach (PlanDTO planDto in results.Results)
                {
                    // String.Equals is used so that a null iterationId only matches plans whose
                    // iteration ID is also null, without throwing.
                    if (String.Equals(iterationId, planDto.IterationItemId))
                    {
                        PlanWrapper plan = new PlanWrapper(repository.ConnectionInfo.RepositoryURI, planDto.Label,
                          planDto.ItemId, PlanWrapper.GetPlanType(planDto.PlanType), projectAreaItemId, 
                          planDto.IterationItemId, planDto.WebURL);
                        return plan;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method gets the project configuration settings for the supplied project area
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="projectAreaItemId">the item ID of the owning project area</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>project configuration data</returns>
        public ProjectConfigurationDTO GetProjectConfiguration(ITeamRepository repository,
            string projectAreaItemId, IProgressMonitor monitor)
        {
            // Unlike the other methods, the monitor is never marked Done here.
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);

            return GetPlansRestService(repository).getProjectConfiguration(
                new GetProjectConfigurationParams() { projectAreaId = projectAreaItemId },
                new SubProgressMonitor(monitor, 100));
        }

        /// <summary>
        /// This method gets the planned items for the supplied plan and owner
        /// </summary>
        /// <param name="repo">the repository</param>
        /// <param name="planItemId">the item ID of the plan</param>
        /// <param name="projectAreaId">the owning project area ID</param>
        /// <param name="ownerItemId">the item ID of the owner</param>
        /// <param name="monitor">a progress monitor for tracking work</param>
        /// <returns>List of Work Item IDs that are in the planned items for the supplied plan and owner</returns>
        public List<String> GetPlannedItems(ITeamRepository repo, string planItemId, string projectAreaId,
            string ownerItemId, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, 100);
            try
            {
                PlanItemSearchResultDTO planItems = GetPlansRestService(repo).getPlanItems(
                        new GetPlanItemsParams() { owner = ownerItemId, planItemId = planItemId },
                        new SubProgressMonitor(monitor, 100));
                List<String> ids = new List<String>();
                if (planItems != null)
                {
                    // planItems.Results is not checked for null, unlike the plan searches above.
                    foreach (WorkItemInfoDTO wiInfo in planItems.Results)
                    {
                        // Numeric work item IDs are turned into strings for callers.
                        ids.Add(wiInfo.Id.ToString());
                    }
                }
                return ids;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
