/*
 * Forwards process queries about project areas, team areas, process areas, contributors,
 * development lines and iterations to a repository's REST client service. Each public method gets
 * the service interface manager for the given repository from
 * RepositoryRestServiceProxy.DefaultInstance and asks it for the modeled IVSClientService. It then
 * copies its arguments into a Parms object and returns the DTO or array from the service call as
 * it comes. Apart from the lazily created singleton, no state is kept between calls.
 */
using System;

using com.ibm.team.repository.common;
using com.ibm.team.vs.service;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.rest.@internal;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.client;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Singleton reached through DefaultInstance; its methods hold no fields, so one shared
    /// instance serves every repository passed in.
    /// </summary>
    class ProcessClientProxy
    {
        /// <summary>
        /// The default instance object for this singles implementation
        /// </summary>
        static private ProcessClientProxy instance = null;

        /// <summary>
        /// lock object to lock on when accessing singleton to make thread safe
        /// </summary>
        static private object lockInstance = new object();

        /// <summary>
        /// Private so that the only instance is the one DefaultInstance creates.
        /// </summary>
        private ProcessClientProxy()
        {
        }

#region Properties
        #region DefaultInstance
        public static ProcessClientProxy DefaultInstance
        {
            get
            {
                // The lock covers both the null check and the creation, so two threads reading
                // DefaultInstance at the same time cannot each build their own instance.
                lock(ProcessClientProxy.lockInstance)
                {
                    if (ProcessClientProxy.instance == null)
                    {
                        ProcessClientProxy.instance = new ProcessClientProxy();
                    }
                }
                // Nothing shown ever resets the field to null, so after the first call this
                // returns the same object every time.
                return ProcessClientProxy.instance;
            }
        }
        #endregion
#endregion

#region Publics
        /// <summary>
        /// Takes no progress monitor and passes null for the service's monitor argument; the user
        /// id is the only value sent.
        /// </summary>
        public com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO[] GetProcessAreasForUser(com.ibm.team.repository.common.ITeamRepository repository, String userID)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.vs.service.IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<com.ibm.team.vs.service.IVSClientService>();

            ParmsGetProcessAreasForUser getProcessAreaForUserParam = new ParmsGetProcessAreasForUser();
            getProcessAreaForUserParam.userId = userID;
            
            com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO[] processAreasForUser = iVSClientService.getProcessAreasForUser(getProcessAreaForUserParam, null);
            return processAreasForUser;
        }

        public com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO[] GetAllProjectAreas(com.ibm.team.repository.common.ITeamRepository repository, bool hideArchivedProjects, bool onlyArchivedProjects, IProgressMonitor monitor)
        {
            // The caller's monitor is replaced by the one BeginWork returns, and 100 units are
            // opened on it. Of these, 20 are counted once the service is resolved and 80 go to the
            // service call, so a full run reaches 100.
            monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.process.client.resources.ProcessClientResources.FETCHING_PROJECT_AREAS_MESSAGE, 100);
            try
            {

                IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                com.ibm.team.vs.service.IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<com.ibm.team.vs.service.IVSClientService>();
                // Reports the first 20 of the 100 units once the service interface has been found,
                // before any request is made.
                monitor.Worked(20);

                ParmsGetAllProjectAreas getAllProjectAreaParam = new ParmsGetAllProjectAreas();
                getAllProjectAreaParam.hideArchivedProjects = hideArchivedProjects;
                // Both flags are sent as given; this method does not check whether hiding archived
                // projects and asking only for archived ones contradict each other.
                getAllProjectAreaParam.onlyArchivedProjects = onlyArchivedProjects;

                // The SubProgressMonitor gives the remote call its 80-unit share of the parent's
                // work, so its own progress maps into that range.
                com.ibm.team.vs.@internal.service.dto.ProjectAreaDTO[] getAllProjectAreasResult = iVSClientService.getAllProjectAreas(getAllProjectAreaParam, new SubProgressMonitor(monitor, 80));
                return getAllProjectAreasResult;
            }
            finally
            {
                // Done runs in finally, so the monitor is closed whether the lookup or the call
                // returns or throws.
                monitor.Done();
            }
        }

        /// <summary>
        /// Sends the single UUID in a ParmsUUID. The DTO is returned without any check, so any
        /// result the service gives for an unknown id reaches the caller unchanged.
        /// </summary>
        public ProjectAreaDTO GetProjectAreaByUUID(ITeamRepository repository, string uuid)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsUUID param = new ParmsUUID();
            param.uuid = uuid;

            ProjectAreaDTO projectAreaDTO = iVSClientService.getProjectAreaByUUID(param, null);
            return projectAreaDTO;
        }

        /// <summary>
        /// Same steps as GetProjectAreaByUUID, but the UUID goes to getTeamAreaByUUID and a
        /// TeamAreaDTO comes back.
        /// </summary>
        public TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, string uuid)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsUUID param = new ParmsUUID();
            param.uuid = uuid;

            TeamAreaDTO teamAreaDTO = iVSClientService.getTeamAreaByUUID(param, null);
            return teamAreaDTO;
        }

        /// <summary>
        /// Both id arrays are copied as they are into one request, so project and team areas are
        /// fetched in a single postGetProcessAreas call. Unlike the other calls here, the caller's
        /// monitor is passed straight on.
        /// </summary>
        public com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO[] GetProcessAreasByUUID(com.ibm.team.repository.common.ITeamRepository repository, string[] projectAreaItemIds, string[] teamAreaItemIds, IProgressMonitor monitor)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.vs.service.IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<com.ibm.team.vs.service.IVSClientService>();

            ParmsGetProcessAreas processAreaParam = new ParmsGetProcessAreas();
            processAreaParam.projectAreaIds = projectAreaItemIds;
            processAreaParam.teamAreaIds = teamAreaItemIds;

            com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO[] processAreasResult = iVSClientService.postGetProcessAreas(processAreaParam, monitor);
            return processAreasResult;
        }

        /// <summary>
        /// Returns the hierarchy of the given project area as one ProcessAreaDTO, built from a
        /// ParmsUUID that carries the project area id.
        /// </summary>
        public ProcessAreaDTO GetProjectHierarchy(ITeamRepository repository, string projectAreaId)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.vs.service.IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<com.ibm.team.vs.service.IVSClientService>();

            ParmsUUID parmsForProject = new ParmsUUID();
            parmsForProject.uuid = projectAreaId;
            com.ibm.team.vs.@internal.service.dto.ProcessAreaDTO projectHierarchyForProjectAreaDTO = iVSClientService.getProjectHierarchy(parmsForProject, null);

            return projectHierarchyForProjectAreaDTO;
        }

        /// <summary>
        /// Here the ParmsUUID carries a team area id, and getHierarchyForTeamArea returns that
        /// team's hierarchy as a ProcessAreaDTO.
        /// </summary>
        public ProcessAreaDTO GetHierarchyForTeamArea(ITeamRepository repository, string teamAreaId)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.vs.service.IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<com.ibm.team.vs.service.IVSClientService>();

            ParmsUUID parmsForProject = new ParmsUUID();
            parmsForProject.uuid = teamAreaId;
            ProcessAreaDTO hierarchyForTeamAreaDTO = iVSClientService.getHierarchyForTeamArea(parmsForProject, null);

            return hierarchyForTeamAreaDTO;
        }

        /// <summary>
        /// Every argument is copied one to one into ParmsGetContributors. searchField is a plain
        /// string at this level, and a null pageNum or pageSize is passed on unchanged.
        /// </summary>
        public com.ibm.team.vs.@internal.service.dto.ResultSetDTO getContributors(
            String searchTerm,
            String searchField,
            Int32? pageNum,
            Int32? pageSize,
            bool hideAdminGuest,
            bool hideUnassigned,
            bool hideArchivedUsers,
            String filterOutUsers,
            com.ibm.team.repository.common.ITeamRepository repository)
        {

            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsGetContributors parmsForContributors = new ParmsGetContributors();
            parmsForContributors.searchTerm = searchTerm;
            parmsForContributors.searchField = searchField;
            parmsForContributors.pageNum = pageNum;
            parmsForContributors.pageSize = pageSize;
            parmsForContributors.hideAdminGuest = hideAdminGuest;
            parmsForContributors.hideArchivedUsers = hideArchivedUsers;
            parmsForContributors.hideUnassigned = hideUnassigned;
            parmsForContributors.filterOutUsers = filterOutUsers;

            // No monitor is passed, and the ResultSetDTO is returned as the service built it,
            // without further filtering here.
            com.ibm.team.vs.@internal.service.dto.ResultSetDTO getContributorsResultSet = iVSClientService.getContributors(parmsForContributors, null);

            return getContributorsResultSet;
        }

        public com.ibm.team.vs.@internal.service.dto.DevelopmentLineDTO[] GetDevLinesForProjectArea(com.ibm.team.repository.common.ITeamRepository repository, string paUUID, bool includeArchive)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<IVSClientService>();

            // The object initializer maps includeArchive onto the request's includeArchived field
            // and the project area UUID onto uuid.
            ParmsGetDevelopmentLines parms = new ParmsGetDevelopmentLines(){
                    uuid = paUUID,
                    includeArchived = includeArchive
            };

            com.ibm.team.vs.@internal.service.dto.DevelopmentLineDTO[] devLineArray = iVSClientService.getProjectDevelopmentLines(parms, null);
            return devLineArray;
        }

        /// <summary>
        /// Lists the iterations of one development line, whose UUID goes to getIterations.
        /// </summary>
        public com.ibm.team.vs.@internal.service.dto.IterationDTO[] GetIterationsForDevLines(com.ibm.team.repository.common.ITeamRepository repository, string devLineUUID, bool includeArchive)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<IVSClientService>();

            // Uses the same ParmsGetIterations shape as GetIterationsForTeamArea; the two methods
            // differ only in which service call receives it.
            ParmsGetIterations parms = new ParmsGetIterations()
            {
                uuid = devLineUUID,
                includeArchived = includeArchive
            };

            com.ibm.team.vs.@internal.service.dto.IterationDTO[] iterations = iVSClientService.getIterations(parms, null);
            return iterations;
        }

        /// <summary>
        /// The uuid here is a team area id, and getTeamAreaIterations is called instead of
        /// getIterations, so the same parameter type is read against a different kind of item.
        /// </summary>
        public com.ibm.team.vs.@internal.service.dto.IterationDTO[] GetIterationsForTeamArea(com.ibm.team.repository.common.ITeamRepository repository, string teamAreaUuid, bool includeArchive)
        {
            IRepositoryRestServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            IVSClientService iVSClientService = manager.GetModeledRestServiceInterface<IVSClientService>();

            ParmsGetIterations parms = new ParmsGetIterations()
            {
                uuid = teamAreaUuid,
                includeArchived = includeArchive
            };

            com.ibm.team.vs.@internal.service.dto.IterationDTO[] iterations = iVSClientService.getTeamAreaIterations(parms, null);
            return iterations;
        }

#endregion
    }
}
