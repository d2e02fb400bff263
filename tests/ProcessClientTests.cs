/*
 * Runs the process, plans and reports clients end to end against a RepositoryServer that has
 * ProcessServices and ReportServices registered on it. xUnit builds a new instance per test, so
 * each test gets a fresh server with one user and a logged-in repository connection from the
 * constructor. Tests seed areas, contributors, iterations, plans, folders and queries through the
 * service objects. They then check what the clients return, the events raised through
 * ProcessEventMediator, and what is written to process.prefs on disk. Dispose shuts the server
 * down after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.plans.client;
using com.ibm.team.plans.client.wrappers;
using com.ibm.team.process;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.usercontrols.processareapicker;
using com.ibm.team.reports.client;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The process, plans and reports clients against the stand-in repository server and its
    /// process, planning and report services.
    /// </summary>
    public class ProcessClientTests : IDisposable
    {
        private readonly RepositoryServer server;
        /// <summary>
        /// The service objects seed data before a call and are read back directly after it
        /// (DefaultQuery, QueryNames, FolderNames) to see what the clients changed on the server
        /// side.
        /// </summary>
        private readonly ProcessServices process = new ProcessServices();
        private readonly ReportServices reports = new ReportServices();
        private readonly ITeamRepository repository;
        private readonly IProcessClient client;

        public ProcessClientTests()
        {
            server = new RepositoryServer();
            // The user and both services are set up before the connection is created, so the Login
            // at the end finds the account and the registered services.
            server.AddUser("alice", "s3cret");
            process.Register(server);
            reports.Register(server);
            // The login name and password match the user added above; a mismatch would make Login
            // fail in every test.
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri, Name = "stub", LoginDisplayName = "alice", Password = "s3cret", ConnectionTimeout = 30,
            });
            // Every test starts logged in; two of them log out to exercise the logged-out paths.
            repository.Login(null);
            client = ProcessFactory.GetProcessClient();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Reads process.prefs as it is on disk, through the code's own loader (a copy under
        /// another name, so the live preferences stay as they are).
        /// </summary>
        private static ProcessPreferencesPersistenceManager SavedProcessPrefs()
        {
            // The copy sits in the same folder as the live file, so the loader, which takes only a
            // file name, can find it.
            string folder = UserPreferences.GetCurrentPreferences("process.prefs").GetPreferencesFolder();
            // The "N" format gives 32 hex digits without hyphens, so each call makes a distinct
            // file name and File.Copy never meets an existing target.
            string copy = "process-" + Guid.NewGuid().ToString("N") + ".prefs";
            File.Copy(Path.Combine(folder, "process.prefs"), Path.Combine(folder, copy));
            return new ProcessPreferencesPersistenceManager(copy);
        }

        [Fact]
        public void ConnectedProjectAreasWithTheirTeamAreasAreKeptInProcessPrefs()
        {
            string alpha = process.AddProjectArea("Alpha");
            // The archived area is added to show that GetAllProjectAreas leaves it out, which is
            // why found holds a single area.
            process.AddProjectArea("Retired", archived: true);
            string team = process.AddTeamArea(alpha, "Team");
            string sub = process.AddTeamArea(team, "Sub-team");
            string alice = process.AddContributor("alice", "Alice Example", "alice@example.org");
            process.AddMember(sub, alice);
            var connected = new List<ProjectAreaWorkingCopy>();
            EventHandler<ProjectAreaOperationEventArgs> onConnected = (s, e) => connected.AddRange(e.GetProjectAreas());
            // The mediator is a shared default instance, so the handler is removed in finally;
            // otherwise it would keep collecting events in later tests.
            ProcessEventMediator.DefaultInstance.ProjectAreasConnected += onConnected;
            List<ProjectAreaWorkingCopy> found;
            try
            {
                found = client.GetAllProjectAreas(repository, null);
                client.ConnectProjectAreas(found);
            }
            finally
            {
                ProcessEventMediator.DefaultInstance.ProjectAreasConnected -= onConnected;
            }

            ProjectAreaWorkingCopy area = Assert.Single(found);
            // The display name is the area name followed by the connection's short name in
            // brackets.
            Assert.Equal("Alpha [" + repository.ConnectionInfo.ShortName + "]", area.DisplayName);
            // Assert.Same shows the connected event carries the same working-copy instances that
            // were passed to ConnectProjectAreas, not copies.
            Assert.Same(area, Assert.Single(connected));
            Assert.Contains(area, client.GetLoggedInProjectAreas());
            // The project-area hierarchy yields only the top team area; the sub-team is reached
            // through GetTeamAreaHierarchyForTeamArea on that root.
            TeamAreaWorkingCopy root = Assert.Single(client.GetTeamAreaHierarchyForProjectArea(area, null));
            Assert.Equal("Team", root.Name);
            Assert.Equal("Sub-team", Assert.Single(client.GetTeamAreaHierarchyForTeamArea(root, null)).Name);
            Assert.Equal("Alice Example", Assert.Single(client.GetContributorsForTeamArea(repository, sub, null)).Name);
            // "ali*" is a wildcard match on the user id.
            ContributorWorkingCopy contributor = Assert.Single(client.GetContributors("ali*", ContributorSearchField.USER_ID, false, false, false, null, repository, null));
            // ProcessAreas lists only the area the contributor was added to directly.
            Assert.Equal("Sub-team", Assert.Single(contributor.ProcessAreas).Name);
            Assert.Equal("alice@example.org", AdminClient.DefaultInstance.GetContributorByUUID(repository, alice, null).EmailAddress);
            // Membership of the sub-team alone makes GetTeamAreasForUser return its parent as
            // well, parent first.
            Assert.Equal(new[] { "Team", "Sub-team" }, client.GetTeamAreasForUser(repository, "alice").Select(t => t.Name));

            // Reading through a fresh copy checks what ConnectProjectAreas saved to disk, not
            // in-memory state; the saved entry's Parent resolves back to the live repository
            // object.
            ProjectAreaWorkingCopy saved = SavedProcessPrefs().LoadProjectAreasFromPreferences().Single(p => p.DTO.ItemId == alpha);
            Assert.Equal("Alpha", saved.DTO.Name);
            Assert.Same(repository, saved.Parent);

            // Disconnecting by URI and id must also rewrite process.prefs, which the next assert
            // checks on a new copy.
            client.DisconnectProjectArea(server.RepositoryUri, alpha);
            Assert.False(client.IsProjectAreaConnected(server.RepositoryUri, alpha));
            Assert.DoesNotContain(SavedProcessPrefs().LoadProjectAreasFromPreferences(), p => p.DTO.ItemId == alpha);
        }

        [Fact]
        public void LoggingOutKeepsTheAreaConnectedAndLoggingInRefreshesItFromTheServer()
        {
            string alpha = process.AddProjectArea("Alpha");
            ProjectAreaWorkingCopy area = client.GetProjectAreaByUUID(repository, alpha, null);
            client.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { area });

            // Logging out changes the area's state but keeps it in the connected list.
            repository.Logout();
            Assert.Equal(ProjectAreaState.STATE_LOGGED_OUT, area.State);
            Assert.DoesNotContain(area, client.GetLoggedInProjectAreas());
            Assert.Contains(area, client.GetConnectedProjectAreas(repository));

            // The rename happens on the server while logged out, so the new name can only appear
            // if Login refreshes connected areas.
            process.RenameArea(alpha, "Alpha Prime");
            repository.Login(null);
            Assert.Equal(ProjectAreaState.STATE_LOGGED_IN, area.State);
            Assert.StartsWith("Alpha Prime [", area.DisplayName);
            // The test disconnects at the end so the area does not stay saved in process.prefs.
            client.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { area });
        }

        [Fact]
        public void APickerShowingUsersListsTheMembersOfAnExpandedTeamArea()
        {
            string alpha = process.AddProjectArea("Alpha");
            string team = process.AddTeamArea(alpha, "Team");
            process.AddMember(team, process.AddContributor("alice", "Alice Example", "alice@example.org"));
            TeamAreaWorkingCopy teamArea = Assert.Single(client.GetTeamAreaHierarchyForProjectArea(client.GetProjectAreaByUUID(repository, alpha, null), null));

            // ShowUsers makes the provider add the team area's members as children; the team has
            // no sub-teams, so the single child must be the member.
            List<TreeItem> children = new ProcessAreaDataProvider { ShowUsers = true }.PopulateChildrenTeamAreas(
                new ProcessAreaTreeItem("Team", ProcessAreaTreeItemType.TEAMAREA, teamArea), null);

            Assert.Equal("Alice Example", Assert.Single(children).Name);
        }

        [Fact]
        public void AnAreaDeletedOnTheServerIsLeftOutOfTheRefresh()
        {
            string gone = process.AddProjectArea("Gone");
            string kept = process.AddProjectArea("Kept");
            List<ProjectAreaWorkingCopy> areas = client.GetAllProjectAreas(repository, null);
            client.ConnectProjectAreas(areas);
            // The area is removed on the server after both were connected, so the refresh sees one
            // area that no longer exists.
            process.RemoveArea(gone);
            var refreshed = new List<ProjectAreaWorkingCopy>();
            EventHandler<ProjectAreaOperationEventArgs> onRefreshed = (s, e) => refreshed.AddRange(e.GetProjectAreas());
            ProcessEventMediator.DefaultInstance.ProjectAreasRefreshed += onRefreshed;
            try
            {
                client.RefreshProjectAreas(areas, null);
            }
            finally
            {
                ProcessEventMediator.DefaultInstance.ProjectAreasRefreshed -= onRefreshed;
                // Disconnecting in finally keeps both areas out of process.prefs even if the
                // refresh throws.
                client.DisconnectProjectAreas(areas);
            }

            // Only the surviving area is reported by the refreshed event.
            Assert.Equal(kept, Assert.Single(refreshed).DTO.ItemId);
            Assert.ThrowsAny<TeamRepositoryException>(() => client.GetProjectAreaByUUID(repository, gone, null));
            // Null repository or area arguments fail with a TeamRepositoryException or a subclass,
            // which ThrowsAny accepts.
            Assert.ThrowsAny<TeamRepositoryException>(() => client.GetTeamAreasForProjectArea(null, null));
            Assert.ThrowsAny<TeamRepositoryException>(() => client.GetAllProjectAreas(null, null));
        }

        [Fact]
        public void DisconnectingAProjectAreaDropsItsTeamArtifactFilterEntries()
        {
            string alpha = process.AddProjectArea("Alpha");
            string team = process.AddTeamArea(alpha, "Team");
            ProjectAreaWorkingCopy area = client.GetProjectAreaByUUID(repository, alpha, null);
            client.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { area });
            // As TeamArtifactTWUserControl's filter dialog stores an excluded team area.
            TeamAreaWorkingCopy teamArea = Assert.Single(client.GetTeamAreaHierarchyForProjectArea(area, null));
            TANFilterManager filter = TANFilterManager.GetInstance();
            // The arguments are the repository id, the owning project area id taken from the team
            // area's parent, the team area id, and false.
            filter.AddProcessAreaFilter(teamArea.Repository.RepositoryId, teamArea.Parent.DTO.ItemId, teamArea.ItemId, false);
            filter.SetFilterType(TAFilterType.CUSTOM);
            // SavePreference writes the filter into process.prefs, which the next line reads back
            // from disk.
            filter.SavePreference();
            Assert.Contains(team, SavedProcessPrefs().GetTANCustomFilterProcessAreas());

            client.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { area });

            // The getter may return null once no entries are left, so it is replaced by an empty
            // list before the check.
            Assert.DoesNotContain(team, SavedProcessPrefs().GetTANCustomFilterProcessAreas() ?? new List<string>());
        }

        [Fact]
        public void TheIterationTreeOfALineCarriesItsCurrentPlans()
        {
            string alpha = process.AddProjectArea("Alpha");
            string line = process.AddDevelopmentLine(alpha, "Main");
            string team = process.AddTeamArea(alpha, "Team", line);
            string release = process.AddIteration(line, "Release 1", current: true);
            string sprint = process.AddIteration(release, "Sprint 1", current: true);
            // The archived release is added to show that the iteration tree leaves it out.
            process.AddIteration(line, "Release 0", archived: true);
            string plan = process.AddPlan(sprint, team, "Sprint 1 Plan", "com.ibm.team.apt.plantype.default");
            process.AddPlan(release, alpha, "Backlog", "com.ibm.team.apt.plantype.product.backlog");
            process.AddPlannedItem(plan, team, 12, "Fix login");
            PlansClient plans = PlansClient.DefaultInstance;

            PlanWrapper main = Assert.Single(plans.GetDevelopmentLines(repository, alpha, null));
            Assert.True(main.IsDevLine);
            PlanWrapper tree = plans.GetIterationTreeForDevLine(repository, alpha, main.Label, main.ItemID, false, null);
            Assert.Equal(new[] { "Release 1" }, tree.GetChildren().Select(c => c.Label));
            // Only entries with children are kept, and sorting by label gives a fixed order:
            // "Release 1" before "Sprint 1".
            List<PlanWrapper> current = plans.GetCurrentPlans(repository, alpha, null).Where(i => i.HasChildren).OrderBy(i => i.Label).ToList();
            Assert.Equal(new[] { "Release 1", "Sprint 1" }, current.Select(i => i.Label));
            // The backlog plan hangs on the release and the team plan on the sprint, matching
            // where AddPlan placed each.
            Assert.Equal(PlanType.PRODUCT_BACKLOG, Assert.Single(current[0].GetChildren()).Type);
            PlanWrapper sprintPlan = Assert.Single(current[1].GetChildren());
            Assert.Equal(PlanType.PLAN, sprintPlan.Type);
            // WebURI is the repository URI, then resource/itemOid/, the plan record type and the
            // plan id.
            Assert.Equal(server.RepositoryUri + "resource/itemOid/com.ibm.team.apt.IterationPlanRecord/" + plan, sprintPlan.WebURI);
            // The planned item added with number 12 comes back as the string "12".
            Assert.Equal(new[] { "12" }, plans.GetPlannedItems(repository, plan, alpha, team, null));
        }

        [Fact]
        public void IterationPlansAreNamedAfterTheIterationAndAPlanFoundForAWorkItemKeepsItsIteration()
        {
            string alpha = process.AddProjectArea("Alpha");
            string line = process.AddDevelopmentLine(alpha, "Main");
            string sprint = process.AddIteration(line, "Sprint 1");
            string team = process.AddTeamArea(alpha, "Team", line);
            string plan = process.AddPlan(sprint, team, "Sprint 1 Plan", "com.ibm.team.apt.plantype.default");
            process.AddPlannedItem(plan, team, 7, "Fix login");

            // The returned wrapper is labelled with the iteration name, not the plan name, and its
            // child is the plan owned by the team area.
            PlanWrapper iteration = PlansClient.DefaultInstance.GetIterationPlans(repository, 10, alpha, line, "Sprint 1", sprint, null);
            Assert.Equal("Sprint 1", iteration.Label);
            Assert.Equal(team, Assert.Single(iteration.GetChildren()).OwningProcessAreaID);
            PlanWrapper found = PlansClient.DefaultInstance.GetWorkItemInPlan(repository, alpha, "Fix login", team, sprint, null);
            Assert.Equal(sprint, found.OwnerIterationID);

            // A plan wrapper cannot be built without an item id.
            Assert.Throws<ArgumentNullException>(() => new PlanWrapper(server.RepositoryUri, "No id", null, PlanType.PLAN, alpha));
            Assert.ThrowsAny<TeamRepositoryException>(() => PlansClient.DefaultInstance.GetPlannedItems(repository, "_missing", alpha, team, null));
        }

        [Fact]
        public void ReportFoldersAndReportsAreBrowsedRenamedAndDeleted()
        {
            // The root is a system folder with no owner; the nested folders and queries belong to
            // "_pa".
            string root = reports.AddFolder(null, "Shared Reports", null, system: true);
            string folder = reports.AddFolder(root, "Team Reports", "_pa");
            string old = reports.AddFolder(folder, "Old", "_pa");
            string burndown = reports.AddQuery(folder, "Burndown", "_report");
            reports.AddQuery(old, "Aged", "_report2");
            ReportsClient reportsClient = ReportsClient.DefaultInstance;

            Assert.True(reportsClient.CanSeeReports(repository, null));
            Assert.Equal(new[] { "Shared Reports" }, reportsClient.GetRootFolders(repository, null).Select(f => f.Name));
            var teamReports = Assert.Single(reportsClient.GetFolders(repository, root, "_pa", null));
            Assert.Equal("Team Reports", teamReports.Name);
            var report = Assert.Single(reportsClient.GetReports(repository, teamReports.FolderUUID, "_pa", null));
            Assert.Equal(burndown, report.QueryUUID);
            Assert.Equal("_report", report.ReportUUID);

            reportsClient.RenameFolder(repository, "Sprint Reports", folder, null);
            reportsClient.RenameReport(repository, "Burndown 2", burndown, null);
            reportsClient.SetReportAsDefault(repository, burndown, null);
            // Deleting the folder also deletes the query inside it, as the later check on
            // QueryNames shows.
            reportsClient.DeleteFolder(repository, old, null);
            Assert.Equal("Sprint Reports", Assert.Single(reportsClient.GetFolders(repository, root, "_pa", null)).Name);
            Assert.Equal("Burndown 2", Assert.Single(reportsClient.GetReports(repository, folder, "_pa", null)).Name);
            // SetReportAsDefault records the query as the default for its report "_report" on the
            // server.
            Assert.Equal(burndown, reports.DefaultQuery("_report"));
            Assert.DoesNotContain("Aged", reports.QueryNames);

            reportsClient.DeleteReport(repository, burndown, null);
            Assert.Empty(reportsClient.GetReports(repository, folder, "_pa", null));
        }

        [Fact]
        public void ReportCallsTheServerRefusesFailAndCanSeeReportsSaysNo()
        {
            string root = reports.AddFolder(null, "Shared Reports", null, system: true);
            ReportsClient reportsClient = ReportsClient.DefaultInstance;

            // The server refuses to rename the system root and to delete an unknown report, and
            // the client turns each refusal into a TeamRepositoryException.
            Assert.ThrowsAny<TeamRepositoryException>(() => reportsClient.RenameFolder(repository, "Mine", root, null));
            Assert.ThrowsAny<TeamRepositoryException>(() => reportsClient.DeleteReport(repository, "_missing", null));
            // The failed rename leaves the root's name unchanged on the server.
            Assert.Equal(new[] { "Shared Reports" }, reports.FolderNames);

            repository.Logout();
            // After logout CanSeeReports returns false instead of throwing.
            Assert.False(reportsClient.CanSeeReports(repository, null));
        }
    }
}
