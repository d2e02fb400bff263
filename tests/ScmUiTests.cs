/*
 * Checks conversions in the SCM UI library without a server. A saved workspace query becomes
 * WorkspaceSearchCriteria, whose search type and criteria lines are then compared. Command label
 * constants are compared against the library's resource strings. Ignore-rule DTOs are turned into
 * Pattern objects, whose display name, scope and location are checked.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The SCM UI library (com.ibm.team.scm.ui): a saved query turned back into search criteria and
    /// those into the query's criteria lines, and the command labels read from its resources.
    /// </summary>
    public class ScmUiTests
    {
        [Fact]
        public void SavedWorkspaceQueryBecomesTheSameCriteriaLines()
        {
            ScmWorkspaceQueryCriteria saved = new ScmWorkspaceQueryCriteria
            {
                KindFilter = "workspaces",
                NameFilter = new ScmNameFilter { Pattern = "dev*", MatchKind = "partial ignorecase" },
                OwnerFilters = new[] { new ScmHandle { ItemId = "_owner1", ItemType = "teamarea" } },
            };

            // The saved query's kind, name filter and owners become the criteria's search type and
            // criteria lines.
            WorkspaceSearchCriteria criteria = new WorkspaceSearchCriteria(saved);

            Assert.Equal(WorkspaceSearchCriteria.SearchType.WORKSPACE, criteria.Type);
            // The "ignorecase" part of the match kind sets NamePatternIgnoreCase.
            Assert.True(criteria.NamePatternIgnoreCase);
            // Each line is the criterion name and its qualifier, then a newline and the value, in
            // the order owner, name, kind.
            Assert.Equal(new[] { "Owner:teamarea\n_owner1", "Name:partial ignorecase\ndev*", "WorkspaceKind:workspaces" },
                criteria.GetCriteriaString());
        }

        [Fact]
        public void QueryWithoutKindSearchesStreamsAndAnyOtherKindBoth()
        {
            // A query with no kind filter searches streams only.
            Assert.Equal(WorkspaceSearchCriteria.SearchType.STREAM,
                new WorkspaceSearchCriteria(new ScmWorkspaceQueryCriteria()).Type);
            // Any kind other than "workspaces", here "all", searches both and reports its kind as
            // "both".
            WorkspaceSearchCriteria both = new WorkspaceSearchCriteria(new ScmWorkspaceQueryCriteria { KindFilter = "all" });
            Assert.Equal(WorkspaceSearchCriteria.SearchType.BOTH, both.Type);
            Assert.Equal(new[] { "WorkspaceKind:both" }, both.GetCriteriaString());
        }

        [Fact]
        public void DuplicateCommandsAreLabelledWithTheirOwnTexts()
        {
            // The resources are embedded; the values are their keys' names until translations exist.
            Assert.Equal(SCMUILibraryResources.SCMUIConstants_duplicate_stream_label, SCMUIConstants.DUPLICATE_STREAM_ACTION);
            Assert.Equal(SCMUILibraryResources.SCMUIConstants_duplicate_workspace_label, SCMUIConstants.DUPLICATE_WORKSPACE_ACTION);
            // The embedded value is the key name itself, so the constant equals its resource key.
            Assert.Equal("SCMUIConstants_duplicate_stream_label", SCMUIConstants.DUPLICATE_STREAM_ACTION);
        }

        [Fact]
        public void IgnoreRuleShowsItsPatternScopeAndComponentPath()
        {
            JazzIgnoreRuleDTO recursive = new JazzIgnoreRuleDTO
            {
                Pattern = "*.obj",
                Scope = "directory-recursive",
                Path = new PathDTO { Segments = new[] { "src", "bin" } },
            };
            Pattern pattern = new Pattern(recursive);
            Assert.Equal("*.obj", pattern.Name);
            // A "directory-recursive" rule is shown with the global scope label.
            Assert.Equal(SCMUILibraryResources.GLOBAL_SCOPE, pattern.DisplayScope);
            char separator = System.IO.Path.AltDirectorySeparatorChar; // '/' on Windows
            // The location joins the rule's path segments, each preceded by the alternate
            // separator, so "src" and "bin" become "/src/bin".
            Assert.Equal(separator + "src" + separator + "bin", pattern.Location);
            // Directory stays null for a rule built only from a DTO.
            Assert.Null(pattern.Directory);

            recursive.Scope = "directory";
            // Changing the scope to "directory" switches the label to the local scope.
            Assert.Equal(SCMUILibraryResources.LOCAL_SCOPE, new Pattern(recursive).DisplayScope);
        }
    }
}
