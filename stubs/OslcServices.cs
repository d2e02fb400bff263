// Stand-in OSLC artifacts seen through the repository server, for the tests. It keeps what a test
// declares and answers from it:
//  - change requests of another (unreachable) provider, which the server's proxy
//    (<repo>/proxy?uri=...) reads and writes for the client: a GET of a change request answers its
//    document with a calm:tracksChanges entry holding its collection URL (collref) and the change
//    sets that track it, and a PUT to the collection replaces them with those of the document sent;
//  - the related artifacts of files: the link types a file may have, the providers a project area
//    offers for a link type (label, service document URL), the pickers each service document
//    describes (ICALMFoundationRestService/PickerDescriptionForLinkType), the global configuration
//    dialogs, and the artifacts' compact renderings (IVSClientService/CompactRenderingRepresentations,
//    by URI, in a global configuration or not). The link types, providers and dialogs are read by
//    the stand-in daemon with requests the stand-ins invent between themselves (service/
//    stub.IRelatedArtifactsService/...: the client has none).
// Written from the client's callers (ChangeRequestUtils, RelatedArtifactsLinkedToFileCommandHandler
// and its dialogs) only.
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

        public const string InventedService = "stub.IRelatedArtifactsService";
        private const string ConfigurationContext = "?oslc_config.context=";
        private readonly List<JsonObject> fileLinkTypes = new List<JsonObject>();
        private readonly List<KeyValuePair<string, JsonObject>> providers = new List<KeyValuePair<string, JsonObject>>(); // "project area|link type" -> provider
        private readonly List<KeyValuePair<string, JsonObject>> pickers = new List<KeyValuePair<string, JsonObject>>(); // service document -> picker
        private readonly List<JsonObject> configurationDialogs = new List<JsonObject>();
        private readonly Dictionary<string, KeyValuePair<string, string>> artifacts = new Dictionary<string, KeyValuePair<string, string>>(); // URI -> title, icon

        public OslcServices(RepositoryServer server)
        {
            server.RegisterResource("proxy", Proxy);
            server.RegisterService(InventedService, "FileLinkTypes", call => Listed(() => fileLinkTypes));
            server.RegisterService(InventedService, "ProjectProviders", call => Listed(() => providers
                .Where(p => p.Key == call.Parameters["projectAreaItemId"] + "|" + call.Parameters["linkTypeID"]).Select(p => p.Value).ToList()));
            server.RegisterService(InventedService, "GlobalConfigurationDialogs", call => Listed(() => configurationDialogs));
            server.RegisterService("com.ibm.team.repository.service.rest.ICALMFoundationRestService", "PickerDescriptionForLinkType", call => Listed(() => pickers
                .Where(p => p.Key == call.Parameters["serviceDocumentUrl"]).Select(p => p.Value).ToList()));
            server.RegisterService("com.ibm.team.vs.service.IVSClientService", "CompactRenderingRepresentations", CompactRenderings);
        }

        /// <summary>A link type files may have (its id, label, icon and instance).</summary>
        public void AddFileLinkType(string linkTypeId, string label, string icon = null, string instance = null)
        {
            lock (stateLock)
            {
                fileLinkTypes.Add(new JsonObject().Typed("com.ibm.team.filesystem.rest.client.resource", "FileLinkTypeDTO").Add("linkTypeID", linkTypeId)
                    .Add("linkTypeLabel", label).Add("linkTypeIcon", icon).Add("linkTypeInstance", instance));
            }
        }

        /// <summary>A provider a project area offers for artifacts of a link type: its label and service document.</summary>
        public void AddProvider(string projectAreaItemId, string linkTypeId, string label, string serviceDocumentUrl)
        {
            lock (stateLock)
            {
                providers.Add(new KeyValuePair<string, JsonObject>(projectAreaItemId + "|" + linkTypeId, new JsonObject()
                    .Typed("com.ibm.team.filesystem.rest.client.changeset", "AssociateChangeRequestInfoDTO").Add("projectLinkLabel", label).Add("projectLinkTargetServiceUrl", serviceDocumentUrl)));
            }
        }

        /// <summary>A picker (SELECTION or CREATION) a provider's service document describes: its title, page and size.</summary>
        public void AddPicker(string serviceDocumentUrl, string pickerType, string title, string url, string width, string height)
        {
            lock (stateLock)
            {
                pickers.Add(new KeyValuePair<string, JsonObject>(serviceDocumentUrl, new JsonObject().Typed("com.ibm.team.calm.foundation.rest.dto", "PickerDescriptionDTO")
                    .Add("pickerType", pickerType).Add("title", title).Add("label", title).Add("url", url).Add("widthHint", width).Add("heightHint", height)));
            }
        }

        /// <summary>A dialog that picks a global configuration: its title, page and size.</summary>
        public void AddGlobalConfigurationDialog(string title, string dialogUri, string width, string height)
        {
            lock (stateLock)
            {
                configurationDialogs.Add(new JsonObject().Typed("com.ibm.team.filesystem.rest.client.core", "OslcDialog_DTO")
                    .Add("title", title).Add("label", title).Add("dialogUri", dialogUri).Add("hintWidth", width).Add("hintHeight", height));
            }
        }

        /// <summary>An artifact of another provider, at its URI, with its title and icon.</summary>
        public void AddArtifact(string uri, string title, string icon)
        {
            lock (stateLock)
            {
                artifacts[uri] = new KeyValuePair<string, string>(title, icon);
            }
        }

        private ServiceAnswer Listed(Func<List<JsonObject>> found)
        {
            lock (stateLock)
            {
                return ServiceAnswer.Values(found());
            }
        }

        /// <summary>Each artifact asked for (a global configuration's context in its URI left aside), or an error for one not kept.</summary>
        private ServiceAnswer CompactRenderings(ServiceCall call)
        {
            lock (stateLock)
            {
                return ServiceAnswer.Values((call.Parameters.GetValues("uri") ?? new string[0]).Select(uri =>
                {
                    string about = uri.Contains(ConfigurationContext) ? uri.Substring(0, uri.IndexOf(ConfigurationContext, StringComparison.Ordinal)) : uri;
                    KeyValuePair<string, string> found;
                    JsonObject dto = new JsonObject().Typed("com.ibm.team.vs.internal.service.dto", "CompactRenderingRepresentationDTO");
                    return artifacts.TryGetValue(about, out found) ? dto.Add("about", about).Add("title", found.Key).Add("iconLocation", found.Value)
                        : dto.Add("error", "No artifact " + about);
                }).ToList());
            }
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
