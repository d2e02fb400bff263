/*
 * Builds consolidated-changes reports by hand and runs them through
 * ConsolidatedChangeSetsReportParser and ChangeSummaryUtil, with no repository involved. The
 * helpers make a component report with two file changes and two change sets. The one parent in
 * that report lists the positions of its items, and the second position is chosen by the caller.
 * Parsing the report alone leaves parent ids unresolved until a path report supplies their paths;
 * only then can the tree be built. The last two tests check how ChangeLogUtils.SetChangeLogParms
 * maps the change log options a user picks onto the request fields.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.scm.rich.rest.dto;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Change Summary: the server's consolidated-changes report (and its parent path report)
    /// parsed and built into the view's tree data. Change Explorer: the change log options the
    /// user picks turned into the daemon's change log request.
    /// </summary>
    public class ChangesTests
    {
        /// <summary>
        /// Every item hangs under the single parent "_folder" and has one MODIFY change made by the
        /// given change set. The zero indices pick the only name and the only parent for both the
        /// initial and the final state.
        /// </summary>
        private static ScmConsolidatedItemChanges File(string id, string name, string changeSetId)
        {
            return new ScmConsolidatedItemChanges
            {
                Handle = new ScmHandle { ItemId = id, ItemType = "FileItem", ItemNamespace = "com.ibm.team.filesystem" },
                Names = new[] { name },
                ParentIds = new[] { "_folder" },
                Changes = new[] { new ScmConsolidatedChangeInfo { ChangeSetId = changeSetId, Kind = ChangeSummaryUtil.MODIFY } },
                InitialNameIndex = 0, FinalNameIndex = 0, InitialParentIndex = 0, FinalParentIndex = 0
            };
        }

        private static ScmConsolidatedChangeSetInfo ChangeSet(string id, string date)
        {
            // The comment and author are fixed, so the two change sets differ only by id and last
            // change date.
            return new ScmConsolidatedChangeSetInfo { ItemId = id, Comment = "fix " + id, Author = new ScmHandle { ItemId = "_alice" }, LastChangeDate = date };
        }

        /// <summary>
        /// The parent lists item indices 0 and affectedIndex. With two ItemChanges only 0 and 1 are
        /// valid, so 2 points past the array.
        /// </summary>
        private static ScmConsolidatedChangesComponentReport Component(string id, int affectedIndex)
        {
            return new ScmConsolidatedChangesComponentReport
            {
                ComponentId = id,
                ComponentName = "Comp " + id,
                ChangeSetInfos = new[] { ChangeSet("_cs1", "2020-01-01T10:00:00"), ChangeSet("_cs2", "2020-01-02T10:00:00") },
                ItemChanges = new[] { File("_b", "b.cs", "_cs2"), File("_a", "a.cs", "_cs1") },
                ParentInfos = new[] { new ScmConsolidatedParentInfo { ItemId = "_folder", AffectedItemIndices = new[] { 0, affectedIndex } } }
            };
        }

        [Fact]
        public void ConsolidatedReportBecomesTheSummaryTree()
        {
            ScmConsolidatedChangesReport report = new ScmConsolidatedChangesReport { Reports = new[] { Component("_comp", 1) } };
            ConsolidatedChangeSetsReportParser parser = new ConsolidatedChangeSetsReportParser();
            ConsolidatedChangeSetsParseResult result = parser.ParseConsolidatedChangesReport(report);
            // Parsing the report alone cannot name _folder's path, so the parent is left
            // unresolved.
            Assert.Equal(new[] { "_folder" }, result.UnresolvedParentIds);

            ScmConsolidatedChangeSetsPathReport pathReport = new ScmConsolidatedChangeSetsPathReport
            {
                ComponentId = "_comp",
                ParentPathInfos = new[] { new ScmConsolidatedParentPathInfo { ItemId = "_folder", PossiblePaths = new[] { "/old", "/src" }, BestPathIndex = 1 } }
            };
            // The path report is matched to the component report by ComponentId.
            Assert.True(parser.ParseConsolidatedChangesPathReport(result, report.Reports[0], pathReport));
            Assert.Empty(result.UnresolvedParentIds);

            // The model is filled by hand with the report and the parse result that
            // ChangeSummaryRoots would otherwise fetch.
            ChangeSummaryViewModel model = new ChangeSummaryViewModel { ConsolidatedChangesReport = report, ConsolidatedChangeSetsParseResult = result };
            List<object> roots = new List<object>();
            Assert.True(ChangeSummaryUtil.BuildChangeSummaryDataModel(model, roots));

            ChangeSummaryParentEntry folder = Assert.IsType<ChangeSummaryParentEntry>(Assert.Single(roots));
            Assert.Equal("/src/", folder.Path);
            Assert.Equal(new[] { "a.cs", "b.cs" }, folder.Children.ConvertAll(c => c.Name));
            // a.cs was changed only by _cs1, so its single review entry is that change set.
            Assert.Equal("_cs1", Assert.Single(folder.Children[0].ReviewEntries).ItemId);
        }

        [Fact]
        public void ComponentWithAParentPointingPastItsItemsIsLeftOut()
        {
            // _bad's parent points at index 2 of two items, so the whole component is dropped
            // while _good stays.
            ScmConsolidatedChangesReport report = new ScmConsolidatedChangesReport { Reports = new[] { Component("_bad", 2), Component("_good", 1) } };
            ConsolidatedChangeSetsParseResult result = new ConsolidatedChangeSetsReportParser().ParseConsolidatedChangesReport(report);
            Assert.Equal(new[] { "_good" }, result.ComponentId2ConsolidatedChangesComponentReportMap.Keys);
        }

        [Fact]
        public void ChangeLogOptionsBecomeTheChangeLogRequest()
        {
            ChangeLogParms options = new ChangeLogParms();
            // Baselines are off but their creator is on; the request below still has no baseline
            // creator.
            options.IncludeBaselines = false;
            options.IncludeBaselinesCreator = true;
            options.IncludeChangeSets = true;
            options.IncludeChangeSetsCreator = true;
            options.ShowChildWorkItems = true;
            options.IncludeFSChanges = true;
            options.IncludeVersionIds = true;
            // Depth.Components becomes "clentry_component" and FlowDirection.Both becomes
            // "incoming_outgoing".
            options.ReRootDepth = Depth.Components;
            options.ShowTargets = ChangeLogParms.FlowDirection.Both;
            options.ContributorName = "{name}";

            ParmsChangeLogCE parms = ChangeLogUtils.SetChangeLogParms("_input", options);

            Assert.Equal("_input", parms.inputID);
            // The baseline creator flag stays off because IncludeBaselines is false.
            Assert.False(parms.showBaselineCreator);
            Assert.True(parms.showChangeSetCreator);
            // With these options both the work item flag and the OSLC link flag are set.
            Assert.True(parms.showChangeSetWorkItems && parms.showChangeSetOslcLinks);
            // Including file system changes with version ids turns on versionables, paths, version
            // ids and full version ids together.
            Assert.True(parms.showVersionables && parms.includePaths && parms.showVersionIDs && parms.showFullVersionIDs);
            Assert.Equal("clentry_component", parms.workitemRerootDepth);
            Assert.Equal("incoming_outgoing", parms.flowDirection);
            // Both directions bring direction nodes and the direction itself into the request.
            Assert.True(parms.showDirectionNodes && parms.includeDirection);
            // The contributor format is passed through unchanged.
            Assert.Equal("{name}", parms.contribFormat);
        }

        [Fact]
        public void OneDirectionChangeLogHasNoDirectionNodes()
        {
            ChangeLogParms options = new ChangeLogParms();
            options.ReRootDepth = Depth.Disabled;
            options.ShowTargets = ChangeLogParms.FlowDirection.Incoming;

            ParmsChangeLogCE parms = ChangeLogUtils.SetChangeLogParms("_input", options);

            // A single direction maps to "incoming" with no direction nodes, and Depth.Disabled
            // leaves the re-root depth null.
            Assert.Equal("incoming", parms.flowDirection);
            Assert.False(parms.showDirectionNodes || parms.includeDirection);
            Assert.Null(parms.workitemRerootDepth);
        }
    }
}
