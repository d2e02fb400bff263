using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Change Summary (001) of change sets kept by the stand-in server: the steps its content
    /// control runs (consolidated changes, their parent paths in the change sets' workspace) and
    /// the tree it shows.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        // ChangeSummaryContentControl.ShowChangeSummary and ConsolidateChanges, step by step: the
        // roots of the tree it shows for the change sets.
        internal static List<object> ChangeSummaryRoots(ChangeSetWrapper[] input, ITeamRepository repository)
        {
            ChangeSummaryViewModel model = new ChangeSummaryViewModel();
            Assert.True(model.ParseInputChangeSets(input));
            model.ConsolidatedChangesReport = ChangeSummaryUtil.GetConsolidatedChangesReport(new ParmsGetConsolidatedChangesReport(model, repository), null);
            model.ConsolidatedChangeSetsParseResult = ChangeSummaryUtil.ParseConsolidatedChangesReport(new ParmsParseConsolidatedChangesReport(model), null);
            bool several;
            string name;
            string context = ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(input, out several, out name);
            model.ConsolidatedChangesPathReports.AddRange(ChangeSummaryUtil.GetConsolidatedChangesPathReport(new ParmsGetConsolidatedChangesPathReport(model, repository, "Workspace", context, name), null));
            Assert.True(ChangeSummaryUtil.ParseConsolidatedChangesPathReport(new ParmsParseConsolidatedChangesPathReport(model), null));
            List<object> roots = new List<object>();
            Assert.True(ChangeSummaryUtil.BuildChangeSummaryDataModel(model, roots));
            return roots;
        }

        [Fact]
        public void ChangeSummaryOfTwoChangeSetsShowsTheirConsolidatedChanges()
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string first = scm.AddChangeSet("_ws1", component, "start", bob), second = scm.AddChangeSet("_ws1", component, "docs", bob);
            string other = scm.AddChangeSet("_ws1", component, "other", bob);
            scm.AddFileVersion("_ws1", component, "/src/main.cs", "class A {}", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "one", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "two", second);
            scm.AddFileVersion("_ws1", component, "/src/other.cs", "not asked", other);
            ChangeSetWrapper[] input = new[] { first, second }.Select(id =>
                new ChangeSetWrapper(new ComponentWrapper(server.RepositoryUri, component, "Core", "_ws1", null), id, null, bob, null, null, null, null, null, null)).ToArray();

            List<object> roots = ChangeSummaryRoots(input, repository);

            List<ChangeSummaryParentEntry> folders = roots.Cast<ChangeSummaryParentEntry>().ToList();
            Assert.Equal(new[] { "/", "/src/" }, folders.Select(f => f.Path));
            Assert.Equal(new[] { "readme.txt", "src" }, folders[0].Children.Select(c => c.Name));
            Assert.Equal(new[] { second, first }, folders[0].Children[0].ReviewEntries.Select(r => r.ItemId));
            Assert.Equal("main.cs", Assert.Single(folders[1].Children).Name);
        }
    }
}
