/*
 * Tests for the feeds library: loading channels, grouping their items, filtering them, and saving
 * them to a preferences file. Each test gets its own FeedModel with a uniquely named prefs file,
 * so no saved channels leak between tests. A channel is added to the model, then
 * FeedManager.LoadManager.LoadChannel fetches its URL (a local file URI or a test repository
 * server) and parses the items. Items are grouped into bins keyed by their item-id extension
 * element, and the channel's FilterManager decides which bins are shown. Tests against a server
 * cancel the channel before the server is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using com.ibm.team.feeds;
using com.ibm.team.feeds.aggregator;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The feeds library: channels loaded from a file and from the server's feed service,
    /// grouped and filtered as the feed view shows them, and kept in feeds.prefs.
    /// </summary>
    public class FeedsTests
    {
        /// <summary>
        /// Three entries, two sharing item id W1 and one with W2, with update times rising from a1
        /// to a3; a1 and a3 have the messages-at-me category and a2 is a work item change.
        /// </summary>
        private const string Atom = @"<feed xmlns='http://www.w3.org/2005/Atom' xmlns:s='http://www.ibm.com/jazz/0.1.0/syndication'>
  <title>Team events</title><id>urn:feed</id><updated>2026-01-03T10:00:00Z</updated>
  <entry><id>a1</id><title>Defect 1 assigned to you</title><updated>2026-01-01T10:00:00Z</updated>
    <category term='com.ibm.team.feeds.messagesAtMe'/><link href='http://server/wi/1'/><s:itemId>W1</s:itemId></entry>
  <entry><id>a2</id><title>Defect 1 modified</title><updated>2026-01-02T10:00:00Z</updated>
    <category term='com.ibm.team.workitem.modified'/><link href='http://server/wi/1'/><s:itemId>W1</s:itemId></entry>
  <entry><id>a3</id><title>You were mentioned</title><updated>2026-01-03T10:00:00Z</updated>
    <category term='com.ibm.team.feeds.messagesAtMe'/><link href='http://server/wi/2'/><s:itemId>W2</s:itemId></entry>
</feed>";

        /// <summary>
        /// A fresh GUID gives each model its own prefs file, so channels saved by one test never
        /// show up in another.
        /// </summary>
        private static FeedModel NewModel()
        {
            return new FeedModel("feeds-" + Guid.NewGuid().ToString("N") + ".prefs");
        }

        /// <summary>
        /// Sorted bin keys, so the assertions do not depend on the order the filter keeps.
        /// </summary>
        private static List<string> Shown(Channel channel)
        {
            return channel.FilteredItems.Select(bin => bin.Key).OrderBy(k => k).ToList();
        }

        [Fact]
        public void FeedFileIsParsedIntoBinsAndFiltered()
        {
            string file = Path.Combine(Path.GetTempPath(), "feed-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, Atom);
            FeedModel model = NewModel();
            FeedManager manager = new FeedManager(model);
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            // A file URI, so the loader reads the feed from disk without any server.
            channel.setUrl(new Uri(file).AbsoluteUri);
            channel.IsExternalFeed = true;
            model.AddChannel(channel, new HashSet<string>(), false);

            manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

            Assert.Equal("Team events", channel.getTitle());
            Assert.Equal(3, channel.getAllItems().Length);
            List<NewsitemAggregationBin> bins = channel.AggregatedNewsItems.GetAllElements();
            // Three items collapse into two bins because a1 and a2 share the key W1.
            Assert.Equal(new[] { "W1", "W2" }, bins.Select(b => b.Key).OrderBy(k => k));
            // a2 is W1's newest item because its update time is later than a1's.
            Assert.Equal("a2", bins.Single(b => b.Key == "W1").GetMostRecent().Handle.getId());

            // The filters the feeds library contributes, all off: every bin is shown (before the
            // mend, inclusion filters all off hid every bin).
            FeedFilterContributor.CreateInstance();
            // The event is raised after the contributor exists and before the registry is read
            // below.
            FeedHelper.FireFeedsInitializedEvent();
            FeedFilterManager filters = channel.FilterManager;
            FeedsFilterRegistry registry = FeedsFilterRegistry.INSTANCE;
            // Every filter in all three groups is switched off to set the baseline.
            foreach (ItemViewerFilter f in registry.InclusionFilters.Concat(registry.ExclusionFilters).Concat(registry.ScopeFilters))
            {
                filters.AddFilterStatus(f, false);
            }
            filters.ApplyFilter();
            Assert.Equal(new[] { "W1", "W2" }, Shown(channel));

            // "Messages at me" shows the bins whose newest item is of that category.
            filters.EnableFilter(registry.GetFilterById("com.ibm.team.message.filter", ItemViewerFilter.GROUP_DISPLAY), true);
            // W1's newest item, a2, is not a message, so W1 is hidden even though its older a1 is
            // one; W2's newest, a3, is, so only W2 stays.
            filters.ApplyFilter();
            Assert.Equal(new[] { "W2" }, Shown(channel));

            // Hiding read items hides W2 once its item is read.
            manager.SetNewsRead(channel, channel.getAllItems().Where(i => i.getId() == "a3").ToArray(), true);
            // The message filter stays on, so with a3 read the only bin left is hidden and nothing
            // is shown.
            filters.EnableFilter(registry.GetFilterById("com.ibm.team.feed.ui.internal.itemview.ReadItemFilter", ItemViewerFilter.GROUP_HIDE), true);
            filters.ApplyFilter();
            Assert.Empty(Shown(channel));
        }

        [Fact]
        public void ChannelsAreWrittenToFeedsPrefsAndReadBack()
        {
            // The name is kept so the same file can be reloaded and read by a second model.
            string prefs = "feeds-" + Guid.NewGuid().ToString("N") + ".prefs";
            FeedModel model = new FeedModel(prefs);
            Channel team = FeedFactory.DefaultInstance().CreateChannel();
            team.setUrl("https://server/ccm/service/feed?provider=team&team_area=ta1");
            team.setTitle("Team A");
            team.Info.Level = Level.TEAM_AREA;
            team.Info.RepositoryId = "https://server/ccm/";
            team.Info.ProjectAreaId = "pa1";
            team.Info.TeamAreaId = "ta1";
            // A negative interval is stored as is and must come back unchanged.
            team.setUpdateInterval(-30);
            team.IsLimitItem = true;
            team.setItemLimit(50);
            // Compared later by ARGB value, because a Color read back is not equal to a named or
            // constructed one.
            team.setColor(Color.FromArgb(0, 128, 0));
            team.ExternalAuthenticationNeeded = true;
            team.Username = "bob";
            // The password must come back through the model but must not appear as text in the
            // prefs file, as the last assertion checks.
            team.Password = "pw-secret";
            // This channel's level is not set, and it is added and then removed to check that
            // removal reaches the file.
            Channel byDefault = FeedFactory.DefaultInstance().CreateChannel();
            byDefault.setUrl("https://server/ccm/service/feed?provider=build");
            byDefault.Info.RepositoryId = "https://server/ccm/";
            model.AddChannel(team, new HashSet<string>(), true);
            model.AddChannel(byDefault, new HashSet<string>(), true);
            // A channel of the DEFAULT level is removed from feeds.prefs too (it used to come back).
            model.RemoveChannel(byDefault, true);

            // Reloading forces the new model to read the file instead of preferences held in
            // memory.
            UserPreferences.ReloadCurrentPreferences(prefs);
            List<Channel> read = new FeedModel(prefs).GetChannels().GetInternalContents();

            // Only the team channel is left after the removal.
            Channel back = Assert.Single(read);
            Assert.Equal("Team A", back.getTitle());
            Assert.Equal(Level.TEAM_AREA, back.Info.Level);
            Assert.Equal("ta1", back.Info.TeamAreaId);
            Assert.Equal(-30, back.getUpdateInterval());
            Assert.Equal(50, back.getItemLimit());
            Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), back.getColor().ToArgb());
            Assert.Equal("bob", back.Username);
            Assert.Equal("pw-secret", back.Password);
            string file = Path.Combine(UserPreferences.GetCurrentPreferences(prefs).GetPreferencesFolder(), prefs);
            Assert.DoesNotContain("pw-secret", File.ReadAllText(file));
        }

        [Fact]
        public void ARepositoryWhoseUriIsPartOfAnothersIsNotTakenForIt()
        {
            FeedModel model = NewModel();
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl("https://server/ccm10/service/feed?provider=build");
            // The known repository id ends in ccm10, which begins with the text of the id checked
            // below.
            channel.Info.RepositoryId = "https://server/ccm10";
            model.AddChannel(channel, new HashSet<string>(), true);

            // A plain prefix or substring match would find ccm1 inside ccm10 and return false; the
            // test expects it to count as a new repository.
            Assert.True(model.IsNewRepository("https://server/ccm1"));
        }

        [Fact]
        public void AnOutsideFeedRefusingTheGetIsFetchedAgainByPost()
        {
            using (RepositoryServer server = new RepositoryServer())
            {
                // An outside feed whose server asks for POST to authorize: the GET is refused.
                server.RegisterResource("proxy", call => call.HttpMethod == "GET" ? ServiceAnswer.Error(401, "NotLoggedInException", "Not logged in")
                    : ServiceAnswer.Raw("application/rss+xml", "<rss version='2.0'><channel><title>News</title><item><title>Release 2 out</title><guid>n1</guid></item></channel></rss>"));
                FeedModel model = NewModel();
                FeedManager manager = new FeedManager(model);
                Channel channel = FeedFactory.DefaultInstance().CreateChannel();
                // The channel points at the resource that answers a GET with a 401 and a POST with
                // an RSS body.
                channel.setUrl(server.RepositoryUri + "proxy");
                channel.IsExternalFeed = true;
                model.AddChannel(channel, new HashSet<string>(), false);

                manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

                // Receiving the item proves the loader retried with POST after the GET was
                // refused.
                Assert.Equal("Release 2 out", Assert.Single(channel.getAllItems()).getTitle());
                // Stops any reload the loader scheduled before the using block disposes the
                // server.
                manager.LoadManager.CancelChannel(channel);
            }
        }

        [Fact]
        public void AnItemWithOnlyAPublishDateShowsThatDate()
        {
            // Published now, with no last-updated time: the label is today's form, not that of a
            // long past day.
            string file = Path.Combine(Path.GetTempPath(), "feed-" + Guid.NewGuid().ToString("N") + ".xml");
            // The pubDate is written in RFC 1123 form from the current UTC time, and no
            // last-updated element is given.
            File.WriteAllText(file, "<rss version='2.0'><channel><title>News</title><item><title>Release 2 out</title><guid>n1</guid>"
                + "<pubDate>" + DateTime.UtcNow.ToString("r") + "</pubDate></item></channel></rss>");
            FeedModel model = NewModel();
            FeedManager manager = new FeedManager(model);
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl(new Uri(file).AbsoluteUri);
            channel.IsExternalFeed = true;
            model.AddChannel(channel, new HashSet<string>(), false);

            manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

            NewsItemWrapper wrapper = new NewsItemWrapper(null, "Release 2 out", NewsItemType.NEWSITEM, null, Assert.Single(channel.getAllItems()), false);
            // The expected label is built from local now, so the wrapper must convert the UTC
            // publish date before choosing the today form.
            Assert.Equal(DateLabelProvider.GetDateLabel(DateTime.Now), wrapper.Date);
        }

        [Fact]
        public void PastTheItemLimitTheOldestPublishedItemIsDropped()
        {
            string file = Path.Combine(Path.GetTempPath(), "feed-" + Guid.NewGuid().ToString("N") + ".xml");
            // The items are out of date order, so the limit must be applied by publish date and
            // not by position.
            File.WriteAllText(file, "<rss version='2.0'><channel><title>News</title>"
                + "<item><title>Two</title><guid>n2</guid><pubDate>Fri, 02 Jan 2026 10:00:00 GMT</pubDate></item>"
                + "<item><title>One</title><guid>n1</guid><pubDate>Thu, 01 Jan 2026 10:00:00 GMT</pubDate></item>"
                + "<item><title>Three</title><guid>n3</guid><pubDate>Sat, 03 Jan 2026 10:00:00 GMT</pubDate></item></channel></rss>");
            FeedModel model = NewModel();
            FeedManager manager = new FeedManager(model);
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            channel.setUrl(new Uri(file).AbsoluteUri);
            channel.IsExternalFeed = true;
            channel.IsLimitItem = true;
            channel.setItemLimit(2);
            model.AddChannel(channel, new HashSet<string>(), false);

            manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

            // With a limit of 2, n1, the earliest published, is dropped whatever its place in the
            // file.
            Assert.Equal(new[] { "n2", "n3" }, channel.getAllItems().Select(i => i.getId()).OrderBy(i => i));
        }

        [Fact]
        public void ServerFeedIsFetchedThroughTheFeedServiceForTheUser()
        {
            using (RepositoryServer server = new RepositoryServer())
            {
                server.AddUser("alice", "s3cret");
                FeedServices feeds = new FeedServices();
                feeds.Register(server);
                // Events for two users, so the check below can show the service filters by the
                // logged-in user.
                feeds.AddEvent("build", new Dictionary<string, string> { { "user", "alice" } }, "b1", "Build 1 failed",
                    "com.ibm.team.build.category.BuildResultChanged", "R1", new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                feeds.AddEvent("build", new Dictionary<string, string> { { "user", "carol" } }, "b2", "Build 2 passed",
                    "com.ibm.team.build.category.BuildResultChanged", "R2", new DateTime(2026, 1, 2, 0, 0, 0, DateTimeKind.Utc));
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
                {
                    RepositoryURI = server.RepositoryUri, Name = "stub", LoginDisplayName = "alice", Password = "s3cret", ConnectionTimeout = 30,
                });
                repository.Login(null);

                FeedModel model = NewModel();
                FeedManager manager = new FeedManager(model);
                Channel channel = FeedFactory.DefaultInstance().CreateChannel();
                // The URL carries the user placeholder instead of a name; the loader must replace
                // it with the logged-in user.
                channel.setUrl(server.RepositoryUri + "service/" + FeedsConstants.FEED_SERVICE_NAME + "?provider=build&user=" + FeedsConstants.USER_PARAMETER);
                channel.setTitle("Builds");
                channel.Info.Level = Level.REPOSITORY;
                channel.Info.RepositoryId = server.RepositoryUri;
                model.AddChannel(channel, new HashSet<string>(), false);

                manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

                // carol's event is filtered out, leaving only alice's.
                NewsItem item = Assert.Single(channel.getAllItems());
                Assert.Equal("Build 1 failed", item.getTitle());
                // The item id comes back as a custom attribute in the feeds namespace.
                Assert.Equal("R1", item.getCustomAttribute(FeedsConstants.NS_URI, FeedsConstants.FEED_EXTENSION_ITEMID));
                ReceivedRequest request = server.Requests.Last(r => r.Path.EndsWith(FeedsConstants.FEED_SERVICE_NAME));
                // The placeholder was sent to the service as the logged-in user's name.
                Assert.Contains("user=alice", request.Query);
                // The request also carries a since parameter, so the service is asked only for
                // events after a point in time.
                Assert.Contains("since=", request.Query);
                // No reload is left scheduled against the server ended below.
                manager.LoadManager.CancelChannel(channel);
                // A team area's feed asks for the team area by its id, apart from its name.
                Assert.Contains("&team_area_id=ta1", FeedHelper.CreateDefaultTeamAreaFeed(repository, "pa1", "ta1", "Team A").getUrl());
            }
        }
    }
}
