using System.Linq;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.common.searchdata;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.searchdata;
using Xunit;

// The baseline search's "added by" column (BaselineSearchData, as the Search Baselines handler
// makes it): the contributor who last changed each baseline, its creator until then; a search run
// again shows only what it finds then.
public partial class FilesystemTests
{
    [Fact]
    public void TheBaselineSearchNamesWhoAddedEachBaseline()
    {
        using (var server = new Server("added-by"))
        {
            server.WorkspaceOnStream(out _, out string core);
            server.Http.AddUser("alice", "pw", "Alice Ames");
            System.Func<BaselineViewObject> found = () =>
            {
                var search = new BaselineSearchData("Baselines", new ParmsBaselineSearchCriteria { componentItemId = core, length = 10 }, server.Repository);
                search.Compute(null);
                return Assert.Single(search.SearchEntries.Cast<BaselineViewObject>());
            };

            BaselineViewObject initial = found();
            Assert.Equal("bob", initial.Creator);
            Assert.Equal("bob", initial.AddedBy);

            // Another user comments on it (through her own daemon): she is named, its creator stays.
            var other = Client(Connect(NewSandbox("added-by-alice")));
            other.postLogin(new ParmsLogin { repositoryUrl = server.Http.RepositoryUri, userId = "alice", password = "pw" }, null);
            other.postUpdateBaseline(new ParmsUpdateBaseline
                { baseline = new ParmsBaseline { repositoryUrl = server.Http.RepositoryUri, baselineItemId = initial.itemId }, comment = "checked" }, null);
            BaselineViewObject changed = found();
            Assert.Equal("checked", changed.Description);
            Assert.Equal("bob", changed.Creator);
            Assert.Equal("Alice Ames", changed.AddedBy);
        }
    }

    [Fact]
    public void ABaselineSearchRunAgainThatNowMatchesNothingShowsNothing()
    {
        using (var server = new Server("baseline-none"))
        {
            server.WorkspaceOnStream(out _, out string core);
            var criteria = new BaselineSearchCriteria { Component = new ComponentAndBaselineFilter(core, string.Empty) };
            var search = new BaselineSearchData("Baselines", server.Repository.ConnectionInfo.RepositoryURI, criteria, 10);
            search.Compute(null);
            Assert.Single(search.SearchEntries);

            criteria.NamePattern = "no such baseline";
            search.Compute(null);
            Assert.Empty(search.SearchEntries);
        }
    }
}
