// Stand-in feed service of the repository server, for the tests. It keeps the events it is given
// (each for a provider, e.g. "build" or "team", and for the query values that scope it, e.g.
// user=alice or project_area_id=...), registers on a RepositoryServer the service the client's
// feeds fetch (service/com.ibm.team.repository.common.internal.IFeedService?provider=...) and
// answers each request with an RSS 2.0 document of the events that match its provider and scope,
// changed after its "since" time, newest first, at most "maxResults"; the channel's link is the
// server's address, and each item carries the link of the item it tells of on the server
// (resource/itemOid/<item type>/<item id>, when the event names the item's type), its updated time
// (atom:updated) and the event's fields (e.g. a build's build.IBuildResult.state) in the
// syndication namespace. Build events come from the build services registered on the same server
// (which find it through the server). Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Stubs
{
    public class FeedServices
    {
        public const string FeedService = "com.ibm.team.repository.common.internal.IFeedService";
        private const string SyndicationNamespace = "http://www.ibm.com/jazz/0.1.0/syndication";
        private const string AtomNamespace = "http://www.w3.org/2005/Atom";

        private readonly object stateLock = new object();
        private readonly List<FeedEvent> events = new List<FeedEvent>();
        private RepositoryServer server;

        private class FeedEvent
        {
            public string Provider, Id, Title, Category, ItemId, ItemType, Description;
            public Dictionary<string, string> Scope, Fields;
            public DateTime Updated;
        }

        /// <summary>
        /// An event of the provider, seen by requests whose query carries the scope's values, with
        /// its fields (name, value) and the type of the item it tells of (e.g. com.ibm.team.build.BuildResult).
        /// </summary>
        public void AddEvent(string provider, IDictionary<string, string> scope, string id, string title, string category,
            string itemId, DateTime updated, string description = "", IDictionary<string, string> fields = null, string itemType = null)
        {
            lock (stateLock)
            {
                events.Add(new FeedEvent
                {
                    Provider = provider, Scope = new Dictionary<string, string>(scope), Id = id, Title = title,
                    Category = category, ItemId = itemId, ItemType = itemType, Updated = updated.ToUniversalTime(), Description = description,
                    Fields = new Dictionary<string, string>(fields ?? new Dictionary<string, string>())
                });
            }
        }

        public void Register(RepositoryServer server)
        {
            this.server = server;
            server.Feeds = this;
            server.RegisterService(FeedService, string.Empty, Feed);
        }

        private ServiceAnswer Feed(ServiceCall call)
        {
            string provider = call.Parameters["provider"];
            DateTime since;
            if (!DateTime.TryParse(call.Parameters["since"], CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out since))
            {
                since = DateTime.MinValue;
            }
            int maxResults = int.MaxValue;
            if (!string.IsNullOrEmpty(call.Parameters["maxResults"]))
            {
                maxResults = int.Parse(call.Parameters["maxResults"], CultureInfo.InvariantCulture);
            }
            List<FeedEvent> matching;
            lock (stateLock)
            {
                matching = events
                    .Where(e => e.Provider == provider && e.Updated > since
                        && e.Scope.All(pair => call.Parameters[pair.Key] == pair.Value))
                    .OrderByDescending(e => e.Updated)
                    .Take(maxResults)
                    .ToList();
            }
            return ServiceAnswer.Raw("application/rss+xml", Rss(provider, matching));
        }

        private string Rss(string provider, List<FeedEvent> items)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("rss");
                writer.WriteAttributeString("version", "2.0");
                writer.WriteAttributeString("xmlns", "syndication", null, SyndicationNamespace);
                writer.WriteAttributeString("xmlns", "atom", null, AtomNamespace);
                writer.WriteStartElement("channel");
                writer.WriteElementString("title", provider);
                writer.WriteElementString("link", server.RepositoryUri);
                writer.WriteElementString("description", provider);
                foreach (FeedEvent e in items)
                {
                    writer.WriteStartElement("item");
                    writer.WriteElementString("guid", e.Id);
                    writer.WriteElementString("title", e.Title);
                    if (e.ItemType != null)
                    {
                        writer.WriteElementString("link", server.ItemUri(e.ItemType, e.ItemId));
                    }
                    writer.WriteElementString("description", e.Description);
                    writer.WriteElementString("category", e.Category);
                    writer.WriteElementString("pubDate", e.Updated.ToString("r", CultureInfo.InvariantCulture));
                    writer.WriteElementString("updated", AtomNamespace, e.Updated.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
                    writer.WriteElementString("itemId", SyndicationNamespace, e.ItemId);
                    foreach (KeyValuePair<string, string> field in e.Fields)
                    {
                        writer.WriteElementString(field.Key, SyndicationNamespace, field.Value);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return text.ToString();
        }
    }
}
