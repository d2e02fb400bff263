using System.Linq;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.service.rest;
using Xunit;

// Change Summary of a change set that changed a component's subcomponents: the subcomponent added
// in the workspace (the daemon writes the parent component's ".subcomponent_info" to the stand-in
// server in a change set of the workspace), found by Locate Change Sets, its consolidated changes
// as ChangeSummaryContentControl computes them, and the subcomponents it asks the daemon for.
public partial class FilesystemTests
{
    [Fact]
    public void TheChangeSummaryOfASubcomponentChangeShowsTheSubcomponentAddedAndRemoved()
    {
        using (var server = new Server("subcomponentinfo"))
        {
            WorkspaceWorkingCopy mine = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string url = server.Http.RepositoryUri, ws = mine.DTO.ItemId;
            var add = new ComponentEditChanges { ComponentChangesPresent = true };
            add.NewComponents.Add("Lib");
            string lib = FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, ws, "Mine", null, false, null, null, null, null, add, null, null, null, null)
                .Components.Single(c => c.Name == "Lib").ItemId;
            var workspace = new com.ibm.team.scm.Workspace { ItemId = ws, Properties = new com.ibm.team.scm.Property[0] };

            // The change set Locate Change Sets finds newest in Core, and the subcomponents its
            // Change Summary shows: ChangeSummaryContentControl's steps, then its
            // CreateSubComponentTreeNodes for the ".subcomponent_info" entry.
            ScmClient.DefaultInstance.SearchOptions = new global::Client.Tests.WorkItemScmClientTests.SearchOptions { EntriesToShow = 10 };
            System.Func<SubComponentInfoDTO> summary = () =>
            {
                var search = new ChangeSetSearchData("ChangeSets", new ParmsChangeSetSearchCriteria
                    { componentItemId = core, contextHandleItemId = ws, contextType = "workspace", length = 10 }, server.Repository);
                search.Compute(null);
                string changeSet = search.SearchEntries.Cast<ChangesetViewObject>().First().ChangeSetID;
                var input = new[] { new ChangeSetWrapper(new ComponentWrapper(url, core, "Core", ws, null), changeSet, null, null, null, null, null, null, null, null) };
                var roots = global::Client.Tests.WorkItemScmClientTests.ChangeSummaryRoots(input, server.Repository);
                ChangeSummaryItemEntry info = roots.Cast<ChangeSummaryParentEntry>().SelectMany(r => r.Children).Single(c => c.Name == ".subcomponent_info");
                Assert.True(info.IsComparable);
                return ChangeSummaryUtil.GetSubComponentInfo(info.ItemId, info.EstimatedInitialState, info.EstimatedFinalState, url, null);
            };

            FilesystemClient.DefaultInstance.AddSubcomponents(server.Repository, workspace, core, new[] { lib }, null);
            SubComponentInfoDTO added = summary();
            Assert.Equal(new[] { lib }, added.SubComponentsAdded);
            Assert.Empty(added.SubComponentsRemoved);

            FilesystemClient.DefaultInstance.RemoveAsSubcomponent(server.Repository, workspace, core, new[] { lib }, null);
            SubComponentInfoDTO removed = summary();
            Assert.Empty(removed.SubComponentsAdded);
            Assert.Equal(new[] { lib }, removed.SubComponentsRemoved);
        }
    }
}
