using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.process.client
{
    //
    // Summary:
    //     ProcessClient interface.
    public interface IProcessClient
    {
        //
        // Summary:
        //     Get all the project areas that are connected via this client.
        //
        // Returns:
        //     A read-only list of project areas that are connected.
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas();

        //
        // Summary:
        //     Get all the project areas that are connected via this client.
        //
        // Parameters:
        //   hideArchived:
        //     Set to true to hide archived projects. Set to false to show archived projects.
        //
        // Returns:
        //     A read-only list of project areas that are connected.
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(bool hideArchived);

        //
        // Summary:
        //     Get the connected project areas for a repository.
        //
        // Parameters:
        //   selectedRepository:
        //     The repository.
        //
        // Returns:
        //     Returns a read-only list of connected project areas for the given repository.
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository);

        //
        // Summary:
        //     Get the connected project areas for a repository.
        //
        // Parameters:
        //   selectedRepository:
        //     The repository.
        //
        //   hideArchived:
        //     Set to true to hide archived projects. Set to false to show archived projects.
        //
        // Returns:
        //     Returns a read-only list of connected project areas for the given repository.
        List<ProjectAreaWorkingCopy> GetConnectedProjectAreas(ITeamRepository selectedRepository, bool hideArchived);

        //
        // Summary:
        //     Get the specified project area if connected on the client.
        //
        // Parameters:
        //   selectedRepository:
        //     The selected repository.
        //
        //   projectAreaUuid:
        //     The project area UUID.
        //
        // Returns:
        //     Returns the project area if connected on the client, or if the project area
        //     found, or if no 0connection is present, it will return null.
        ProjectAreaWorkingCopy GetConnectedProjectArea(ITeamRepository selectedRepository, string projectAreaUuid);

        //
        // Summary:
        //     Get the project areas that the repository client is logged into. Unlike the
        //     GetConnectedProjectAreas method, connected here does not mean that the process
        //     client has a connection to the client, but just that the repository client
        //     is logged in. An the user logged in the repository client for all active repositories
        //     will be part of this return.
        //
        // Returns:
        //     A list of project areas accessable in the repository client.
        List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas();

        //
        // Summary:
        //     Get the project areas that the repository client is logged into. Unlike the
        //     GetConnectedProjectAreas method, connected here does not mean that the process
        //     client has a connection to the client, but just that the repository client
        //     is logged in. An the user logged in the repository client for all active repositories
        //     will be part of this return.
        //
        // Parameters:
        //   hideArchived:
        //     Set to true to hide archived projects. Set to false to show archived projects.
        //
        // Returns:
        //     A list of project areas accessable in the repository client.
        List<ProjectAreaWorkingCopy> GetLoggedInProjectAreas(bool hideArchived);

        //
        // Summary:
        //     This methods connects a project-area. If the repository client is logged into
        //     the repositories of the project areas, the user will be logged in into the
        //     repository client as well as the process client.
        //
        // Parameters:
        //   projectAreas:
        //     A read-only list of project areas that should be connected.
        void ConnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas);

        //
        // Summary:
        //     This method disconnects project areas in an asynchronous job.
        //
        // Parameters:
        //   projectAreas:
        //     A read-only list of project areas that should be disconnected.
        void DisconnectProjectAreas(List<ProjectAreaWorkingCopy> projectAreas);

        //
        // Summary:
        //     This methods disconnects a project-area. If the repository client is logged into
        //     the repository of the project area, the user will be logged out of the repository
        //     client as well as the process client.
        //
        // Parameters:
        //   repositoryURI:
        //     Repository URI of the project that should be disconnected.
        //
        //   projectAreaId:
        //     The project ID that should be disconnected. This expects that this ID has
        //     7 characters.
        void DisconnectProjectArea(string repositoryURI, string projectAreaId);

        //
        // Summary:
        //     Returns true if the project area is connected.
        //
        // Parameters:
        //   projectArea:
        //     Project area whose connection has to be checked.
        //
        // Returns:
        //     True to indicate that the project is connected or false to indicate that
        //     the project is not connected.
        bool IsProjectAreaConnected(ProjectAreaWorkingCopy projectArea);

        //
        // Summary:
        //     Returns true if the project area is connected.
        //
        // Parameters:
        //   repositoryUri:
        //     The repository URI.
        //
        //   projectAreaId:
        //     The project ID that should be disconnected. This expects that this ID has
        //     7 characters.
        //
        // Returns:
        //     True to indicate that the project is connected or false to indicate that
        //     the project is not connected.
        bool IsProjectAreaConnected(string repositoryUri, string projectAreaId);

        //
        // Summary:
        //     This method returns a cached list of project areas for the given repository.
        //
        // Parameters:
        //   repository:
        //     The repository for which you want to get the project areas.
        //
        // Returns:
        //     Returns a list of project areas that can be accessed in the repository.
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns a a list of project areas in the repository.
        //
        // Parameters:
        //   repository:
        //     The repository for which you want to get the cached project areas.
        //
        //   hideArchived:
        //     Set to true to hide archived projects. Set to false to show archived projects.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     Returns a list of project areas that can be accessed in the repository.
        //     The list is affected by the filters that are applied on the team artifact
        //     navigator.
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns a a list of project areas in the repository.
        //
        // Parameters:
        //   repository:
        //     The repository for which you want to get the project areas.
        //
        //   hideArchived:
        //     Set to true to hide archived projects. Set to false to show archived projects.
        //
        //   onlyArchivedProjects:
        //     Set to true to show archived projects only. Set to false to show both active
        //     and archived projects.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     Returns a list of project areas that can be accessed in the repository.
        List<ProjectAreaWorkingCopy> GetAllProjectAreas(ITeamRepository repository, bool hideArchived, bool onlyArchivedProjects, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns a project area based on the project UUID and repository
        //     URI.
        //
        // Parameters:
        //   repository:
        //     The repository that is obtained from the process client.
        //
        //   strUUID:
        //     The UUID of the Project Area that is being requested.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     A ProjectAreaWorkingCopy of the Project Area, or null if not found.
        ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, string strUUID, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns a project area based on the project UUID and repository
        //     URI.
        //
        // Parameters:
        //   repository:
        //     The repository that is obtained from the process client.
        //
        //   strUUID:
        //     The UUID of the Project Area that is being requested.
        //
        //   refresh:
        //     True if the project area should be refreshed from the repository.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     A ProjectAreaWorkingCopy of the Project Area, or null if not found.
        ProjectAreaWorkingCopy GetProjectAreaByUUID(ITeamRepository repository, string strUUID, bool refresh, IProgressMonitor monitor);

        //
        // Summary:
        //     Gets the project area corresponding to a team area. If the team area is a
        //     root team area, the project area for it will be returned. If the team area
        //     is a subteam, the root team area hierarchy is searched for the team area and
        //     if found, the project area is returned.
        //
        // Parameters:
        //   repository:
        //     The repository.
        //
        //   teamAreaId:
        //     The team area id.
        //
        //   monitor:
        //     Progress monitor.
        //
        // Returns:
        //     The project area
        ProjectAreaWorkingCopy GetProjectAreaForTeamArea(ITeamRepository repository, string teamAreaId, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns the Root Team Areas that are child elements of the specified
        //     Project Area.
        //
        // Parameters:
        //   ProjectArea:
        //     The ProjectArea for which you are trying to get the Root Team Areas.
        //
        //   refreshFlag:
        //     Boolean flag to indicate if you wish to populate team area hierarchy.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     A List of TeamAreaWorkingCopy objects that are child objects of the given
        //     Project Area. If there are no team areasWorking copies, the list returned
        //     will be empty.
        List<TeamAreaWorkingCopy> GetTeamAreasForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor, bool refreshFlag = false);

        //
        // Summary:
        //     This method returns all the teams areas, subteams and their hierarchy for
        //     the specified Project Area.
        //
        // Parameters:
        //   ProjectArea:
        //     The ProjectArea for which you are trying to get the Root Team Areas.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     A List of TeamAreaWorkingCopy objects that are child objects of the given
        //     Project Area. If there are no team areas, the list returned will be empty.

        // Deprecated: This is deprecated since this returns all team areas. Use GetTeamAreaHierarchyForTeamArea
        // instead.
        List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForProjectArea(ProjectAreaWorkingCopy ProjectArea, IProgressMonitor monitor);

        //
        // Summary:
        //     Get the team area hierarchy for the specified team area, including all teams
        //     and subteams. It will not get the team areas under which this specified team
        //     area exists.
        //
        // Parameters:
        //   ProjectArea:
        //     The team area for which to get the team area hierarchy.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     A List of TeamAreaWorkingCopy objects representing the teams and subteams
        //     for the team area. If none, list returned will be emtpy.
        List<TeamAreaWorkingCopy> GetTeamAreaHierarchyForTeamArea(TeamAreaWorkingCopy ProjectArea, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns a team area based on the team area UUID and repository
        //     URI.
        //
        // Parameters:
        //   repository:
        //     The repository that is obtained from the process client.
        //
        //   strUUID:
        //     The UUID of the team area that is being requested.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     A TeamAreaDTO of the team area, or null if not found.
        TeamAreaDTO GetTeamAreaByUUID(ITeamRepository repository, string strUUID, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns the members for the Team Area.
        //
        // Parameters:
        //   repository:
        //     The ITeamRepository instance.
        //
        //   strUUID:
        //     The String instance representing the team area id whose members need to be
        //     obtained.
        //
        //   monitor:
        //     IProgressMonitor for providing progress information.
        //
        // Returns:
        //     An array of ContributorWorkingCopy intances for the given team area.
        List<ContributorWorkingCopy> GetContributorsForTeamArea(ITeamRepository repository, string strUUID, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns the members for the Project area.
        //
        // Parameters:
        //   repository:
        //     The ITeamRepository instance.
        //
        //   strUUID:
        //     The String instance representing the ContributorWorkingCopy id whose members
        //     need to be obtained.
        //
        //   monitor:
        //     IProgressMonitor for providing progress information.
        //
        // Returns:
        //     An array of ContributorWorkingCopy intances for the given Project area.
        List<ContributorWorkingCopy> GetContributorsForProjectAea(ITeamRepository repository, string strUUID, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns the contributors for the filter parameters passed in.
        //
        // Parameters:
        //   searchTerm:
        //     A string to filter the Users
        //
        //   searchField:
        //     Indicates which field to search. Options are : ANY, USER_ID, USER_EMAIL, USER_NAME
        //     Please find the options in Enum ContributorSearchField
        //
        //   hideAdminGuest:
        //     Indicates whether to show administrators and guests.
        //
        //   hideUnassigned:
        //     Indicates whether to show unassigned users.
        //
        //   hideArchivedUsers:
        //     Indicates whether to show archived users.
        //
        //   filterOutUsers:
        //     A URI pointing to a ResultSet
        //
        //   repository:
        //     The ITeamRepository instance.
        //
        //   monitor:
        //     IProgressMonitor for providing progress information.
        //
        // Returns:
        //     An array of ContributorWorkingCopy intances for the given filter parameters.
        List<ContributorWorkingCopy> GetContributors(string searchTerm, ContributorSearchField searchField, bool hideAdminGuest, bool hideUnassigned, bool hideArchivedUsers, string filterOutUsers, ITeamRepository repository, IProgressMonitor monitor);

        //
        // Summary:
        //     Refreshes project areas for process client to indicate that the project areas
        //     need to be re-fetched.
        //
        // Parameters:
        //   projectAreas:
        //     The Project areas.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        void RefreshProjectAreas(List<ProjectAreaWorkingCopy> projectAreas, IProgressMonitor monitor);

        //
        // Summary:
        //     Return dynamically computed roles assigned to user.
        //
        // Parameters:
        //   repository:
        //     the team repository.
        //
        //   userID:
        //     The user Id of the user.
        //
        // Returns:
        //     An array of process level roles assigned to user.
        List<TeamAreaWrapper> GetTeamAreasForUser(ITeamRepository repository, string userID);

        //
        // Summary:
        //     Gets the read-only list of Process Areas assigned to User.
        //
        // Parameters:
        //   repository:
        //     The IRepository reference instance.
        //
        //   userID:
        //     The User Id assigned to User.
        //
        // Returns:
        //     List of processAreas assigned to User.
        List<Wrapper> GetProcessAreasForUser(ITeamRepository repository, String userID);

        //
        // Summary:
        //     Returns the Development Lines within a Project Area.
        //
        // Parameters:
        //   repository:
        //     Team Repository Instance.
        //
        //   paUUID:
        //     UUID of the Project Area.
        //
        //   includeArchive:
        //     True if the archived Development Lines are included, False otherwise.
        //
        //   monitor:
        //     Progress Monitor.
        //
        // Returns:
        //     List of Development Lines Data Transfer Objects.
        DevelopmentLineDTO[] GetProjectDevLines(ITeamRepository repository, string paUUID, bool includeArchive, IProgressMonitor monitor);

        //
        // Summary:
        //     Returns the List of Iterations for the Development Line.
        //
        // Parameters:
        //   repository:
        //     Team Repository Instance.
        //
        //   devLineUUID:
        //     UUID of the Development line.
        //
        //   includeArchive:
        //     True if the archived Iterations are included, False otherwise.
        //
        //   monitor:
        //     Progress Monitor.
        //
        // Returns:
        //     List of Iterations Data Transfer Objects.
        IterationDTO[] GetDevLineIterations(ITeamRepository repository, string devLineUUID, bool includeArchive, IProgressMonitor monitor);

        //
        // Summary:
        //     Returns the List of Iterations for the Team Area.
        //
        // Parameters:
        //   repository:
        //     Team Repository Instance.
        //
        //   teamAreaUUID:
        //     UUID of the Team Area.
        //
        //   includeArchive:
        //     True if the archived Iterations are included, False otherwise.
        //
        //   monitor:
        //     Progress Monitor.
        //
        // Returns:
        //     List of Iterations Data Transfer Objects.
        IterationDTO[] GetTeamAreaIterations(ITeamRepository repository, string teamAreaUUID, bool includeArchive, IProgressMonitor monitor);

        //
        // Summary:
        //     This method returns the process area DTO based on the team area UUID and repository
        //     URI.
        //
        // Parameters:
        //   repository:
        //     The repository that is obtained from the process client.
        //
        //   projectAreaItemIds:
        //     The ItemIds of the Project Areas that are being requested.
        //
        //   teamAreaItemsIds:
        //     The ItemIds of the Team Areas that are being requested.
        //
        //   monitor:
        //     A progress monitor to track the progress of this method task.
        //
        // Returns:
        //     An Array of ProcessAreaDTO. If an empty list of UUIDs is provide in the lists
        //     an ArgumentException is thrown when the passeed array is null an An Exception
        //     is thrown
        ProcessAreaDTO[] GetProcessAreasByUUID(ITeamRepository repository, List<String> projectAreaItemIds, List<String> teamAreaItemsIds, IProgressMonitor monitor);
    }
}
