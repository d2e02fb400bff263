// Stand-in daemon: the related artifacts of files. The store keeps each file's links (by the
// file's item id: the artifact's URI, the link type's id, label, icon and instance), which a
// write of the file's properties adds and removes and which are answered as the file's outgoing
// related artifacts (in a global configuration, its context in each artifact's URI). The link
// types files may have, the providers a project area offers for a link type and the global
// configuration dialogs are read from the login's repository server, with requests the stand-ins
// invent between themselves (service/stub.IRelatedArtifactsService/...: the client has none).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace ScmDaemon
{
    public static partial class Program
    {
        const string InventedRelatedArtifactsService = "stub.IRelatedArtifactsService";

        // The values of a list a service of the server answers (body.response.returnValue.values).
        static List<Dictionary<string, object>> ServerValues(string repo, string service, string form)
        {
            string text = ServerText(repo, "GET", "service/" + service, form);
            if (text == null) throw new Exception(service + " can't be read at " + repo);
            return Objs(Obj(Obj(Obj(Json.Deserialize<Dictionary<string, object>>(text), "body"), "response"), "returnValue"), "values")
                .Select(v => { v.Remove("_eQualifiedClassName"); return v; }).ToList();
        }

        // The loaded component a file lies in, and the file's sandbox and sandbox-relative path.
        static Loaded ShareOf(string fullPath, out string sandbox, out string rel)
        {
            sandbox = SandboxOf(fullPath, RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))));
            if (sandbox == null) throw new Exception(fullPath + " is not in a sandbox");
            string r = rel = Relative(sandbox, fullPath);
            var share = ReadSandbox(sandbox).Components.FirstOrDefault(x => r.StartsWith(x.Root + "/"));
            if (share == null) throw new Exception(fullPath + " is not shared");
            return share;
        }

        static string FileItemId(string sandbox, string rel)
        {
            if (!ReadSandbox(sandbox).ItemIds.TryGetValue(rel, out string id)) throw new Exception(rel + " is not checked in");
            return id;
        }

        static object LinkTypes(Dictionary<string, List<string>> p)
        {
            return ServerValues(ShareOf(One(p, "fullResourcePath"), out _, out _).RepositoryUrl, InventedRelatedArtifactsService + "/FileLinkTypes", null);
        }

        static object ProjectPickerInfo(Dictionary<string, List<string>> p)
        {
            return ServerValues(One(p, "repositoryUrl"), InventedRelatedArtifactsService + "/ProjectProviders",
                Form("projectAreaItemId", One(p, "projectAreaItemId"), "linkTypeID", One(p, "linkTypeID")));
        }

        static object GlobalConfigurationDialogs(Dictionary<string, List<string>> p)
        {
            return (p.TryGetValue("repositoryUris", out var repos) ? repos : new List<string>())
                .SelectMany(repo => ServerValues(repo, InventedRelatedArtifactsService + "/GlobalConfigurationDialogs", null)).ToList();
        }

        // Adds and removes the related artifact links of the files named (SetResourceProperties keeps
        // the other property changes and answers the write).
        static void ResourcePropertyChanges(Dictionary<string, List<string>> p)
        {
            foreach (var change in Objects(p, "resourcePropertyChanges"))
            {
                if (!Objs(change, "oslcLinksRemovals").Any() && !Objs(change, "oslcLinksAdditions").Any()) continue;
                string sandbox = SandboxOf(Str(change, "sandboxPath"));
                string id = FileItemId(sandbox, Str(change, "filePath").Replace('\\', '/').Trim('/'));
                UpdateStore(s =>
                {
                    if (!s.FileLinks.TryGetValue(id, out var links)) s.FileLinks[id] = links = new List<Dictionary<string, string>>();
                    foreach (var r in Objs(change, "oslcLinksRemovals"))
                        links.RemoveAll(l => l["linkTypeID"] == Str(r, "oslcRelationshipUri") && l["uri"] == WithoutConfiguration(Str(r, "relatedArtifactUri")));
                    foreach (var a in Objs(change, "oslcLinksAdditions"))
                    {
                        links.RemoveAll(l => l["linkTypeID"] == Str(a, "linkTypeID") && l["uri"] == Str(a, "relatedArtifactUri"));
                        links.Add(new Dictionary<string, string> { { "uri", Str(a, "relatedArtifactUri") }, { "linkTypeID", Str(a, "linkTypeID") },
                            { "label", Str(a, "linkTypeLabel") }, { "icon", Str(a, "linkTypeIcon") }, { "instance", Str(a, "linkTypeInstanceId") } });
                    }
                });
            }
        }

        static string WithoutConfiguration(string uri)
        {
            int q = uri == null ? -1 : uri.IndexOf("?oslc_config.context=", StringComparison.Ordinal);
            return q < 0 ? uri : uri.Substring(0, q);
        }

        // Each file's outgoing links (when asked for); no incoming ones are kept.
        static object RelatedArtifacts(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            bool outgoing = p.TryGetValue("options", out var options) && options.Contains("OUTGOING_LINKS");
            string context = One(p, "gcContext");
            return (p.TryGetValue("fullResourcePaths", out var paths) ? paths : new List<string>()).Select(path =>
            {
                ShareOf(path, out string sandbox, out string rel);
                s.FileLinks.TryGetValue(FileItemId(sandbox, rel), out var links);
                return (object)new Dictionary<string, object> { { "relatedArtifacts", (outgoing && links != null ? links : new List<Dictionary<string, string>>()).Select(l => new Dictionary<string, object>
                {
                    { "relatedArtifactUrl", context == null ? l["uri"] : l["uri"] + "?oslc_config.context=" + HttpUtility.UrlEncode(context) },
                    { "relationshipDisplayName", l["label"] }, { "relationshipIcon", l["icon"] }, { "oslcRelationshipUri", l["linkTypeID"] }, { "isOutgoingLink", true },
                }).ToList() } };
            }).ToList();
        }
    }
}
