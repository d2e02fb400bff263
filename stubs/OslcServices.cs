// Stand-in OSLC artifacts seen through the repository server, for the tests: the change requests
// of another (unreachable) provider that the server's proxy (<repo>/proxy?uri=...) reads and
// writes for the client. It keeps each change request a test declares (its URI, title and the
// change sets that track it); a GET of the change request answers its document with a
// calm:tracksChanges entry holding its collection URL (collref) and the tracked change sets, and
// a PUT to the collection replaces the tracked change sets with those of the document sent.
// Written from the client's callers (013's ChangeRequestUtils) only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

namespace Stubs
{
    public class OslcServices
    {
        private const string TracksChanges = "/tracksChanges";
        private readonly object stateLock = new object();
        private readonly Dictionary<string, ChangeRequest> changeRequests = new Dictionary<string, ChangeRequest>();

        private class ChangeRequest
        {
            public string Title;
            public List<KeyValuePair<string, string>> Tracked = new List<KeyValuePair<string, string>>(); // change set URI, label
        }

        public OslcServices(RepositoryServer server)
        {
            server.RegisterResource("proxy", Proxy);
        }

        /// <summary>Declares a change request of another provider, at its URI.</summary>
        public void AddChangeRequest(string uri, string title)
        {
            lock (stateLock)
            {
                changeRequests[uri] = new ChangeRequest { Title = title };
            }
        }

        /// <summary>The change sets (URIs) that track the change request.</summary>
        public IList<string> TrackedBy(string uri)
        {
            lock (stateLock)
            {
                return changeRequests[uri].Tracked.Select(t => t.Key).ToList();
            }
        }

        private ServiceAnswer Proxy(ServiceCall call)
        {
            string uri = call.Parameters["uri"] ?? string.Empty;
            lock (stateLock)
            {
                ChangeRequest cr;
                if (call.HttpMethod == "PUT" && uri.EndsWith(TracksChanges, StringComparison.Ordinal)
                    && changeRequests.TryGetValue(uri.Substring(0, uri.Length - TracksChanges.Length), out cr))
                {
                    XmlDocument sent = new XmlDocument { XmlResolver = null };
                    sent.LoadXml(call.Body);
                    cr.Tracked = sent.GetElementsByTagName("calm:tracksChanges").Cast<XmlElement>().Where(e => e.HasAttribute("rdf:resource"))
                        .Select(e => new KeyValuePair<string, string>(e.GetAttribute("rdf:resource"), e.GetAttribute("oslc_cm:label"))).ToList();
                    return ServiceAnswer.Raw("application/x-oslc-cm-change-request+xml", call.Body);
                }
                if (call.HttpMethod == "GET" && changeRequests.TryGetValue(uri, out cr))
                {
                    StringBuilder doc = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><oslc_cm:ChangeRequest xmlns:oslc_cm=\"http://open-services.net/xmlns/cm/1.0/\""
                        + " xmlns:calm=\"http://jazz.net/xmlns/prod/jazz/calm/1.0/\" xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns:dc=\"http://purl.org/dc/terms/\"");
                    doc.Append(" rdf:about=\"").Append(SecurityElement.Escape(uri)).Append("\"><dc:title>").Append(SecurityElement.Escape(cr.Title)).Append("</dc:title>");
                    doc.Append("<calm:tracksChanges oslc_cm:collref=\"").Append(SecurityElement.Escape(uri + TracksChanges)).Append("\"><oslc_cm:Collection>");
                    foreach (KeyValuePair<string, string> t in cr.Tracked)
                    {
                        doc.Append("<calm:tracksChanges rdf:resource=\"").Append(SecurityElement.Escape(t.Key)).Append("\" oslc_cm:label=\"").Append(SecurityElement.Escape(t.Value)).Append("\"/>");
                    }
                    doc.Append("</oslc_cm:Collection></calm:tracksChanges></oslc_cm:ChangeRequest>");
                    return ServiceAnswer.Raw("application/x-oslc-cm-change-request+xml", doc.ToString());
                }
                return ServiceAnswer.Error(404, "ItemNotFoundException", "No artifact " + uri);
            }
        }
    }
}
