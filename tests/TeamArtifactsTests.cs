/*
 * Tests the non-visual logic behind the Team Artifacts tree. Favorites are saved to the favorites
 * file and read back through PersistenceManager's private steps, and gathering a folder leaves out
 * favorites of unknown repositories. RSFParser reads advice XML, and RichHoverManager builds hover
 * data from link-preview JSON and sends a link to the compact rendering and proxy services.
 * Private members are reached by reflection by name, so renaming one or changing its signature
 * breaks these tests at run time, not at compile time. The two request tests log in to an
 * in-process RepositoryServer and inspect the requests it recorded, not its answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Net;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.process.ui.favorites.persistence;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.richhover;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Stubs;
using Xunit;

namespace Client.Tests
{
    // Team Artifacts stream (the teamartifacts, favorites, teamadvisor and richhover namespaces of
    // com.ibm.team.process.ui): the non-WPF logic behind the tree's favorites, the Team Advisor and
    // the link hovers.
    public class TeamArtifactsTests
    {
        // The tree's root node (TATreeItem) carries WPF font fields that Mono can't load, so the
        // save and load steps of PersistFavoriteData and LoadFromFile are called one by one on a
        // plain root: tree to info tree, file written, file read, info tree to tree.
        private static object Call(string method, params object[] args)
        {
            // Looks up the private instance method by name alone, so a second overload of that
            // name would make GetMethod throw AmbiguousMatchException. Invoke wraps anything the
            // method throws in a TargetInvocationException.
            return typeof(PersistenceManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PersistenceManager.Instance, args);
        }

        [Fact]
        public void FavoritesAreSavedAndReadBack()
        {
            // The tree that gets saved is a root holding one folder, and that folder holds one
            // query favorite with its repository URL and owning project area.
            TreeItem root = new TreeItem("Favorites", null, null);
            FavoritesTreeViewItem folder = new FavoritesTreeViewItem("Sprint", TATreeItemType.FAVOURITES_FOLDER, root, null);
            root.Add(folder);
            WrapperData query = new WrapperData { Name = "Open defects", ItemId = "_q1", TypeId = "com.ibm.team.workitem.query", RepoURL = "https://server.example/ccm", OwiningPA = "_pa1" };
            folder.Add(new FavoritesTreeViewItem("Open defects", TATreeItemType.FAVOURITES_OBJECT, folder, query));
            // The info tree's root node is built by hand from the root's name as a folder node.
            // CreateInfoTree then receives the tree and this node to fill.
            FavNodeInfo saved = new FavNodeInfo { Name = root.Name, NodeType = FavNodeType.FOLDER };
            Call("CreateInfoTree", root, saved);
            // ReadFromFile takes no argument, so it reads back the same file WriteToFile has just
            // written. The write must come first.
            Call("WriteToFile", saved);

            FavNodeInfo read = (FavNodeInfo)Call("ReadFromFile");
            TreeItem loaded = new TreeItem("Favorites", null, null);
            // The rebuilt items go under a fresh root, and CreateTaTree is given an empty map as
            // its third argument.
            Call("CreateTaTree", loaded, read, new Dictionary<string, List<TreeItem>>());

            // Assert.Single on the root relies on a TreeItem enumerating its children. Exactly one
            // folder, and inside it exactly one item, must come back.
            FavoritesTreeViewItem loadedFolder = Assert.IsType<FavoritesTreeViewItem>(Assert.Single(loaded));
            Assert.Equal("Sprint", loadedFolder.Name);
            Assert.Equal(TATreeItemType.FAVOURITES_FOLDER, loadedFolder.Type);
            FavoritesTreeViewItem loadedItem = Assert.IsType<FavoritesTreeViewItem>(Assert.Single(loadedFolder));
            Assert.Equal(TATreeItemType.FAVOURITES_OBJECT, loadedItem.Type);
            // The favorite's handle must come back as WrapperData with its item id, type id,
            // repository URL and owning project area unchanged.
            WrapperData data = Assert.IsType<WrapperData>(loadedItem.Handle);
            Assert.Equal("_q1", data.ItemId);
            Assert.Equal("com.ibm.team.workitem.query", data.TypeId);
            Assert.Equal("https://server.example/ccm", data.RepoURL);
            Assert.Equal("_pa1", data.OwiningPA);
        }

        // Gathering a folder's favorites to refresh them leaves out one whose repository the
        // client does not know, instead of failing on it.
        [Fact]
        public void AFavoriteOfAnUnknownRepositoryIsLeftOutWhenAFolderIsGathered()
        {
            // The favorite names repository id _gone, which the client has no connection for, and
            // it is the folder's only child.
            TreeItem root = new TreeItem("Favorites", null, null);
            WrapperData query = new WrapperData { Name = "Old", ItemId = "_q2", TypeId = "com.ibm.team.workitem.query", RepoId = "_gone" };
            root.Add(new FavoritesTreeViewItem("Old", TATreeItemType.FAVOURITES_OBJECT, root, query));
            var map = new Dictionary<string, List<TreeItem>>();
            // The map staying empty shows the favorite was skipped. No exception reaching the test
            // shows the skip did not turn into a failure.
            FavoritesObjectResolverRegistry.DefaultInstance.GetChildItems(root, map, true);
            Assert.Empty(map);
        }

        /// <summary>
        /// The text attribute holds markup that is itself escaped. The handle value has four
        /// space-separated tokens, and the item's UUID is the third of them.
        /// </summary>
        private const string Advice =
            "<problem>" +
            "<fRequires value=\"workitem-and-comment\"/>" +
            "<handle value=\"com.ibm.team.scm.ChangeSet _item _uuid42 _state\"/>" +
            "<text value=\"&lt;rsf&gt;&lt;description&gt;Associate a &lt;b&gt;work item&lt;/b&gt;.&lt;/description&gt;&lt;/rsf&gt;\"/>" +
            "</problem>";

        [Fact]
        public void AdviceXmlIsParsedIntoAdviceData()
        {
            // The fRequires value workitem-and-comment maps to WORKITEM_AND_COMMENT, and the
            // description is unescaped once, so the caller gets a literal b tag.
            Assert.Equal(AdviseType.WORKITEM_AND_COMMENT, RSFParser.GetAdviseType(Advice));
            Assert.Equal("Associate a <b>work item</b>.", RSFParser.GetDescription(Advice));
            // GetValueByTag returns the handle attribute's value, and GetUUIDFromHandle picks
            // _uuid42 from it.
            Assert.Equal("_uuid42", RSFParser.GetUUIDFromHandle(RSFParser.GetValueByTag(Advice, "handle")));
            // A tag that is absent is left out of the dictionary rather than mapped to null, so
            // only fRequires comes back.
            IDictionary<string, string> values = RSFParser.GetValuesByTags(Advice, new[] { "fRequires", "missing" });
            Assert.Equal("workitem-and-comment", Assert.Single(values).Value);
        }

        [Fact]
        public void AdviceWithoutOneKnownProblemIdIsUnknown()
        {
            // Each of these gives UNKNOWN instead of throwing: two fRequires tags, a value
            // differing only in letter case, and an attribute cut off mid-value.
            Assert.Equal(AdviseType.UNKNOWN, RSFParser.GetAdviseType("<p><fRequires value=\"workitem\"/><fRequires value=\"comment\"/></p>"));
            Assert.Equal(AdviseType.UNKNOWN, RSFParser.GetAdviseType("<p><fRequires value=\"Workitem\"/></p>"));
            Assert.Equal(AdviseType.UNKNOWN, RSFParser.GetAdviseType("<p><fRequires value="));
            // A handle of three tokens yields null, unlike the four-token handle above, which
            // yields its third token.
            Assert.Null(RSFParser.GetUUIDFromHandle("a b c"));
        }

        [Fact]
        public void LinkHoverUrlIsMatchedAndItsJsonParsed()
        {
            // The JSON is keyed by a link prefix. smallWidth is a number and smallHeight is a
            // string, and both must end up as integers in SmallSize.
            string json = "{\"https://server.example/ccm/resource/itemName/WorkItem/\": {\"compactRendering\": {" +
                "\"title\": \"Defect 12\", \"icon\": \"https://server.example/icon.gif\"," +
                "\"smallPreview\": \"https://server.example/ccm/preview/12\", \"smallWidth\": 450, \"smallHeight\": \"200\"}}}";
            JSONObject hoverJson = JSONObject.Parse(new StringReader(json));

            // The link is given URL-encoded and longer than the key it starts with.
            RichHoverData hover = RichHoverManager.GetInstance().CreateHoverData(hoverJson, "https%3A%2F%2Fserver.example%2Fccm%2Fresource%2FitemName%2FWorkItem%2F12");

            Assert.NotNull(hover);
            Assert.Equal("Defect 12", hover.Title);
            Assert.Equal("https://server.example/ccm/preview/12", hover.SmallPreview);
            Assert.Equal(450, hover.SmallSize.Width);
            Assert.Equal(200, hover.SmallSize.Height);
            // The JSON carries no large size, so the width of 300 comes from the manager itself.
            Assert.Equal(300, hover.LargeSize.Width);
            Assert.False(hover.RequiresAuthentication);
            // A link that starts with no key of the JSON yields null, not hover data with empty
            // fields.
            Assert.Null(RichHoverManager.GetInstance().CreateHoverData(hoverJson, "https://other.example/ccm/x"));
        }

        [Fact]
        public void LinkHoverAsksForOAuthWhenThePreviewSaysSo()
        {
            // With oauthRequired true, the hover is marked as needing authentication, and Title
            // stays null even though compactRendering has one.
            string json = "{\"https://server.example/ccm/x\": {\"oauthRequired\": true, \"token\": \"t1\", \"compactRendering\": {\"title\": \"X\"}}}";
            RichHoverData hover = RichHoverManager.GetInstance().CreateHoverData(JSONObject.Parse(new StringReader(json)), "https://server.example/ccm/x");
            Assert.True(hover.RequiresAuthentication);
            Assert.Null(hover.Title);
        }

        [Fact]
        public void SessionIdIsTakenFromAnyCookieOfTheHeader()
        {
            // The name string must match the private static method exactly. A mismatch makes
            // GetMethod return null, and the next line then fails.
            MethodInfo getJsessionId = typeof(RichHoverManager).GetMethod("GetJessionId", BindingFlags.NonPublic | BindingFlags.Static);
            // The session id is found between other cookies of the header, and a header without
            // that cookie gives null.
            Assert.Equal("xyz", getJsessionId.Invoke(null, new object[] { "a=1; JSESSIONID=xyz; b=2" }));
            Assert.Null(getJsessionId.Invoke(null, new object[] { "a=1" }));
        }

        /// <summary>
        /// The link carries a query, an ampersand, a plus sign and a fragment. Each must survive
        /// encoding: a plus decoded as a space, or an ampersand taken as a separator, fails the
        /// comparisons below.
        /// </summary>
        private const string LinkWithQuery = "https://server.example/ccm/x?a=1&b=2+3#top";

        /// <summary>
        /// Each request test has its own RepositoryServer, so the test user is added to it and a
        /// new connection logs in every time.
        /// </summary>
        private static ITeamRepository LogIn(RepositoryServer server)
        {
            server.AddUser("alice", "s3cret");
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri, Name = "stub", LoginDisplayName = "alice", Password = "s3cret", ConnectionTimeout = 30,
            });
            repository.Login(null);
            return repository;
        }

        // The link goes to the compact rendering service as the form body's uri value, whole.
        [Fact]
        public void CompactRenderingFormBodyCarriesTheWholeLink()
        {
            using (RepositoryServer server = new RepositoryServer())
            {
                ITeamRepository repository = LogIn(server);
                try
                {
                    // The method is static, so the target is null. Only a
                    // TargetInvocationException is caught; any other exception fails the test.
                    typeof(RichHoverManager).GetMethod("GetCompactRenderingData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { repository, LinkWithQuery });
                }
                catch (TargetInvocationException)
                {
                    // The stand-in has no compact rendering service; only the request is looked at.
                }
                // Exactly one request must end in _compactRendering. Its form body must hold a
                // single field, so an unencoded ampersand in the link would split it and fail
                // Assert.Single.
                ReceivedRequest sent = Assert.Single(server.Requests, r => r.Path.EndsWith("_compactRendering"));
                string field = Assert.Single(sent.Body.Split('&'));
                // Decoding what follows the uri= prefix must give back the link exactly, fragment
                // and plus sign included.
                Assert.Equal(LinkWithQuery, WebUtility.UrlDecode(field.Substring("uri=".Length)));
            }
        }

        // A hover of a link known to need the repository's proxy asks the proxy for the whole link
        // as its uri parameter.
        [Fact]
        public void ProxyRequestCarriesTheWholeLink()
        {
            using (RepositoryServer server = new RepositoryServer())
            {
                ITeamRepository repository = LogIn(server);
                RichHoverManager manager = RichHoverManager.GetInstance();
                // The string registered here is the same one set below as the response's
                // OAuthToken. With it, the request is expected on the proxy path.
                typeof(RichHoverManager).GetMethod("AddToProxyUriList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { "proxied" });
                // HoverResponse is a private nested type. It is created with its parameterless
                // constructor and filled through its fields by name.
                Type hoverResponse = typeof(RichHoverManager).GetNestedType("HoverResponse", BindingFlags.NonPublic);
                object argument = Activator.CreateInstance(hoverResponse);
                hoverResponse.GetField("linkURL").SetValue(argument, LinkWithQuery);
                hoverResponse.GetField("repoURL").SetValue(argument, server.RepositoryUri);
                hoverResponse.GetField("OAuthToken").SetValue(argument, "proxied");
                // GetHoverString is given the response and null as its second argument. Whatever
                // it returns is ignored, because only the recorded request is checked.
                typeof(RichHoverManager).GetMethod("GetHoverString", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { argument, null });
                ReceivedRequest sent = Assert.Single(server.Requests, r => r.Path == "proxy");
                // The uri must be the proxy request's only query parameter, and decoding it must
                // restore the link, so the link's own separators must be encoded rather than
                // merged into the proxy URL's query.
                string field = Assert.Single(sent.Query.TrimStart('?').Split('&'));
                Assert.Equal(LinkWithQuery, WebUtility.UrlDecode(field.Substring("uri=".Length)));
            }
        }
    }
}
