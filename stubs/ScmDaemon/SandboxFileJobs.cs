// Stand-in daemon, the sandbox, load and file jobs (written from the client's callers in
// com.ibm.team.filesystem.client, com.ibm.team.scm.ui, com.ibm.team.scm.ui.historyview and
// com.ibm.team.filesystem.ui.sandboxexplorer): finding a versionable's share in the sandboxes
// (FindShareables), file properties
// (the ResourceProperties write; the read answers them, with a file's path in its component and
// its state as the login's server has it), loading a file version from the login's
// repository server into the sandbox the client names (LoadFiles) and deleting a version's content
// there (DeleteContent: a content other files hold too only when forced), the load rules of the
// loaded workspaces (SandboxLoadRules), a versionable's read access, set on the repository server
// (SetVersionablePermissions), and the requests the client sends on its own: the corruption
// listeners (a sandbox whose metadata can't be read is reported to them; RebuildCopyFileArea makes
// it new), the auto check-in policy (kept, and applied whenever local changes are read for the sync
// view), the content transfer threads, the sync view filters and the accept queue (the stand-in
// keeps no patches: it is empty).
// It keeps the file properties per sandbox in <sandbox>/.jazz5/stub-daemon-properties.json, the
// daemon's options (policy, threads, filters) and listeners in memory, as the client sends them
// again on each connect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        // The HTTP method of the request being dispatched: a name the client sends as a read (GET)
        // and as a write (POST) is told apart by it.
        [ThreadStatic] static string requestMethod;

        static bool autoCheckin;
        static int maxThreads;
        static Dictionary<string, object> syncViewFilters = new Dictionary<string, object> { { "showAllBaselines", false }, { "maxNumberChangesShownInChangeSet", 0 }, { "allFlowTargets", false } };
        static readonly HashSet<string> corruptionListeners = new HashSet<string>();

        // Requests the stand-ins invent between themselves (the client has none of these on the
        // repository server): see stubs/ScmFileAccess.cs.
        const string StandInFileService = "standin.IDaemonFileRequests";

        // ---------------------------------------------------------------- shares

        // For each versionable asked for, where the sandboxes hold it: the sandbox and the path
        // below it of the file with that item id in a loaded component (of the workspace, when one
        // is named).
        static object FindShareables(Dictionary<string, List<string>> p)
        {
            var results = new List<object>();
            foreach (var e in Objects(p, "entries"))
            {
                string ws = Str(Obj(e, "workspace"), "workspaceItemId"), comp = Str(e, "componentItemId"), item = Str(e, "versionableItemId");
                results.Add(new Dictionary<string, object> { { "shareables", SandboxShareables(ws, comp, item) } });
            }
            return new Dictionary<string, object> { { "results", results } };
        }

        static Dictionary<string, object> Shareable(string sandbox, string rel)
        {
            return new Dictionary<string, object> { { "sandboxPath", sandbox }, { "relativePath", new Dictionary<string, object> { { "segments", rel.Split('/') } } } };
        }

        // The file with the item id in a component loaded in the sandbox, and its path there: where
        // the sandbox has it, else where the workspace loaded there has it.
        static bool Locate(string sandbox, string itemId, string componentId, out string rel, out Loaded loaded)
        {
            rel = null;
            loaded = null;
            if (sandbox == null || !File.Exists(SandboxFile(sandbox))) return false;
            Sandbox state = ReadSandbox(sandbox);
            Store s = ReadStore();
            foreach (var l in state.Components.Where(x => x.ComponentId == componentId))
            {
                var ids = new Dictionary<string, string>();
                var files = s.Workspaces.TryGetValue(WsKey(l.RepositoryUrl, l.WorkspaceId), out var w) ? Content(s, w, componentId, out ids) : new Dictionary<string, string>();
                rel = state.ItemIds.Where(kv => kv.Value == itemId && Holds(l, kv.Key) && (state.Base.ContainsKey(kv.Key) || File.Exists(Full(sandbox, kv.Key)))).Select(kv => kv.Key)
                    .Concat(files.Keys.Where(k => ids[k] == itemId && InShare(l, k) != null).Select(k => InShare(l, k))).FirstOrDefault();
                if (rel != null) { loaded = l; return true; }
            }
            return false;
        }

        // ---------------------------------------------------------------- file properties

        public class FileProperties
        {
            public string LineDelimiter, ContentType;
            public bool Executable;
            public Dictionary<string, string> Properties = new Dictionary<string, string>(); // user properties and "file.encoding"
        }

        const string EncodingProperty = "file.encoding";

        static string PropertiesFile(string sandbox) { return Path.Combine(sandbox, ".jazz5", "stub-daemon-properties.json"); }

        // The write of ResourceProperties: each change's line delimiter, content type, executable
        // flag and properties (changed, removed, or the user properties all replaced) kept for the
        // file. A content type
        // that is no "type/subtype" is refused unless the invalid mime type handler says continue.
        static object SetResourceProperties(Dictionary<string, List<string>> p)
        {
            string mimeInstruction = Str(Objects(p, "invalidMimeTypeDilemmaHandler").FirstOrDefault(), "generalInstruction");
            var failures = new List<object>();
            foreach (var c in Objects(p, "resourcePropertyChanges"))
            {
                string sandbox = SandboxOf(Str(c, "sandboxPath")), path = Str(c, "filePath");
                if (sandbox == null || path == null) throw new Exception("No sandbox holds " + path);
                // the path below the sandbox, as the properties read gave it (e.g. \comp\a.txt), or a full one
                string rel = Relative(sandbox, path);
                string mime = Str(c, "mimeType");
                if (mime != null && !mime.Contains("/") && !string.Equals(mimeInstruction, "continue", StringComparison.OrdinalIgnoreCase))
                {
                    failures.Add(new Dictionary<string, object> { { "mimeType", mime } });
                    continue;
                }
                WithFile(PropertiesFile(sandbox), () => new Dictionary<string, FileProperties>(), all =>
                {
                    if (!all.TryGetValue(rel, out var f)) all[rel] = f = new FileProperties();
                    f.LineDelimiter = Str(c, "lineDelimiter") ?? f.LineDelimiter;
                    f.ContentType = mime ?? f.ContentType;
                    if (c.TryGetValue("executable", out object x) && x is bool b) f.Executable = b;
                    if (c.ContainsKey("replacementProperties") && c["replacementProperties"] != null)
                    {
                        // the user properties are replaced; the encoding is no user property
                        foreach (string name in f.Properties.Keys.Where(k => k != EncodingProperty).ToList()) f.Properties.Remove(name);
                        foreach (var q in Objs(c, "replacementProperties")) f.Properties[Str(q, "propertyName")] = Str(q, "propertyValue");
                    }
                    foreach (var q in Objs(c, "propertyChanges")) f.Properties[Str(q, "propertyName")] = Str(q, "propertyValue");
                    foreach (string name in Strs(c, "propertyRemovals")) f.Properties.Remove(name);
                    return true;
                });
            }
            return Typed("com.ibm.team.filesystem.rest.client.resource:ResourcePropertyChangeResultDTO", new Dictionary<string, object> { { "mimeTypeFailures", failures } });
        }

        // The read's file and user properties of a file, as the writes left them.
        static void AddFileProperties(Dictionary<string, object> props, string sandbox, string rel)
        {
            if (!File.Exists(PropertiesFile(sandbox))) return;
            var all = WithFile(PropertiesFile(sandbox), () => new Dictionary<string, FileProperties>(), x => false);
            if (!all.TryGetValue(rel, out var f)) return;
            props["fileProperties"] = new Dictionary<string, object> { { "executable", f.Executable }, { "contentType", f.ContentType }, { "lineDelimiter", f.LineDelimiter },
                { "encoding", f.Properties.TryGetValue(EncodingProperty, out string enc) ? enc : null } };
            props["userProperties"] = f.Properties.Where(kv => kv.Key != EncodingProperty).Select(kv => new Dictionary<string, object> { { "key", kv.Key }, { "value", kv.Value } }).ToList();
        }

        // A versioned file's path in its component, and its state: the one of its current version
        // in the share's workspace, as the login's server has it at that path (none where no server
        // answers, or it holds another item there).
        static void AddRemoteState(Dictionary<string, object> props, Loaded share, string rel)
        {
            var segments = InComponent(share, rel).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            props["remotePath"] = new Dictionary<string, object> { { "segments", segments } };
            var found = Obj(ServerValue(share.RepositoryUrl, "GET", RichService + "/Versionable", Form("contextItemType", "Workspace", "contextItemId", share.WorkspaceId,
                "componentItemId", share.ComponentId, "path", "/" + string.Join("/", segments))), "versionable");
            if (Str(found, "itemId") == (string)props["itemId"]) props["stateId"] = Str(found, "stateId");
        }

        // ---------------------------------------------------------------- file versions

        // Writes the versions asked for over the files holding them in the sandbox the client names
        // (the request's, else the one this daemon serves), each version's content as the
        // repository server gives it. A file with a local change stops the load (naming it)
        // unless the local change handler says continue. Only failures are answered as file results.
        static object LoadFiles(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl");
            bool overwrite = Instruction(Objects(p, "localChangeDilemmaHandler").FirstOrDefault(), "localChangeDirection", "continue");
            var failures = new List<object>();
            var changed = new List<object>();
            var toWrite = new List<Tuple<string, string, string>>(); // sandbox, path, content
            foreach (var f in Objects(p, "toLoad"))
            {
                string item = Str(f, "versionableItemId"), state = Str(f, "versionableItemStateId"), comp = Str(f, "componentItemId");
                string sandbox = SandboxOf(Str(f, "sandboxPath"));
                if (!Locate(sandbox, item, comp, out string rel, out Loaded l))
                {
                    failures.Add(Failure(4, "The sandbox " + sandbox + " holds no file " + item));
                    continue;
                }
                if (LocalChanges(sandbox, ReadSandbox(sandbox), l).Any(c => c.Path == rel) && !overwrite)
                {
                    changed.Add(Shareable(sandbox, rel));
                    continue;
                }
                string content = ServerContent64(repo, l.WorkspaceId + "/" + comp, item, state);
                if (content == null) failures.Add(Failure(4, "The content of " + item + " at " + state + " can't be read at " + repo));
                else toWrite.Add(Tuple.Create(sandbox, rel, content));
            }
            if (changed.Count > 0)
                return new Dictionary<string, object> { { "cancelled", true }, { "localChangeLocations", changed }, { "fileResults", failures } };
            foreach (var w in toWrite)
                Write64(Full(w.Item1, w.Item2), w.Item3);
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "localChangeLocations", new List<object>() }, { "fileResults", failures } };
        }

        static Dictionary<string, object> Failure(int severity, string message)
        {
            return new Dictionary<string, object> { { "failureStatus", new Dictionary<string, object> { { "severity", severity }, { "message", message } } } };
        }

        // The content of a file version is deleted on the repository server (a request the
        // stand-ins invent between themselves: the client has no such request there). While other
        // files there hold the same content (its claimers) it is deleted only when forced; else
        // the error names them (errorData.claimerData), and the client asks again with force.
        static object DeleteContent(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl");
            var answer = ServerValue(repo, "POST", StandInFileService + "/DeleteContent", Form("itemId", One(p, "itemId"), "stateId", One(p, "stateId"), "force", Flag(p, "force") ? "true" : "false"));
            if (answer == null)
                throw new Exception("The content of " + One(p, "itemId") + " at " + One(p, "stateId") + " can't be deleted at " + repo);
            var claimers = Strs(answer, "claimers");
            if (claimers.Count > 0)
                throw new Refused("Other files hold the content of " + One(p, "itemId") + " at " + One(p, "stateId"),
                    new Dictionary<string, object> { { "claimerData", claimers.Select(c => new Dictionary<string, object> { { "approximatePath", c } }).ToList() } });
            return null;
        }

        // The read access of versionables (and, with a seed, their children) set on the repository
        // server: a read context (process area, team area, contributor, access group), or none (as
        // the component), each versionable with the type the client gives it. A request the
        // stand-ins invent between themselves: the client has none there, and reads the access
        // back with GetVersionablePermissions.
        static object SetVersionablePermissions(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl");
            var context = Objects(p, "readContext").FirstOrDefault();
            var form = new StringBuilder(Form("componentItemId", One(p, "componentItemId"), "includeChildren", Objects(p, "seed").Any() ? "true" : "false",
                "readContextItemId", Str(context, "itemId"), "readContextItemType", Str(context, "itemTypeName"), "readContextItemNamespace", Str(context, "itemTypeNamespace")));
            foreach (var v in Objects(p, "versionables")) form.Append('&').Append(Form("versionableItemId", Str(v, "itemId"), "versionableItemType", Str(v, "versionableItemType")));
            if (ServerText(repo, "POST", "service/" + StandInFileService + "/SetVersionablePermissions", form.ToString()) == null)
                throw new Exception("The read access can't be set at " + repo);
            return null;
        }

        // ---------------------------------------------------------------- load rules

        // One rule per workspace loaded in the sandbox (the one asked for, when named): its
        // repository and id, then each loaded component with the folder it is loaded at and the
        // folders of it loaded, when not all. The text is the stand-in's own.
        static object SandboxLoadRules(Dictionary<string, List<string>> p)
        {
            string sandbox = SandboxOf(One(p, "sandboxPath"));
            var only = Objects(p, "workspace").FirstOrDefault();
            var rules = new List<object>();
            if (sandbox != null)
                foreach (var g in ReadSandbox(sandbox).Components.Where(l => only == null || l.WorkspaceId == Str(only, "workspaceItemId")).GroupBy(l => WsKey(l.RepositoryUrl, l.WorkspaceId)))
                {
                    var text = new StringBuilder("workspace " + g.First().RepositoryUrl + " " + g.First().WorkspaceId + "\n");
                    foreach (var l in g) text.Append("component " + l.ComponentId + " " + l.Root + "\n").Append(string.Concat(l.Folders.Select(f => "folder /" + f + "\n")));
                    rules.Add(new Dictionary<string, object> { { "rule", text.ToString() } });
                }
            return new Dictionary<string, object> { { "loadRules", rules } };
        }

        // ---------------------------------------------------------------- options and listeners

        // With the auto check-in policy on, the local changes of the daemon's sandboxes are checked
        // in (into the component's current change set, else a new one) before they are shown.
        static void AutoCheckIn()
        {
            if (!autoCheckin) return;
            foreach (string sandbox in AllSandboxes().Where(x => File.Exists(SandboxFile(x))))
            {
                Sandbox sb = ReadSandbox(sandbox);
                foreach (var l in sb.Components)
                {
                    var changes = LocalChanges(sandbox, sb, l);
                    if (changes.Count > 0) Commit(sandbox, l, changes, null, "");
                }
            }
        }

        static object CheckinPolicy(Dictionary<string, List<string>> p)
        {
            if (requestMethod == "POST") { autoCheckin = Flag(p, "autoCheckin"); return null; }
            return new Dictionary<string, object> { { "autoCheckin", autoCheckin } };
        }

        static object ContentTransfer(Dictionary<string, List<string>> p)
        {
            if (requestMethod == "POST") { maxThreads = int.Parse(One(p, "maxThreads") ?? "0"); return null; }
            return new Dictionary<string, object> { { "maxThreads", maxThreads } };
        }

        static object SyncViewFilters(Dictionary<string, List<string>> p)
        {
            if (requestMethod != "POST") return syncViewFilters;
            syncViewFilters = new Dictionary<string, object> { { "showAllBaselines", Flag(p, "showAllBaselines") },
                { "maxNumberChangesShownInChangeSet", int.Parse(One(p, "maxNumberChangesShownInChangeSet") ?? "0") }, { "allFlowTargets", Flag(p, "allFlowTargets") } };
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // The stand-in keeps no accept queue: a component's is empty; its current patch is the one
        // conflicts were moved into (CurrentPatch.cs).
        static object AcceptQueue(Dictionary<string, List<string>> p)
        {
            return new Dictionary<string, object> { { "currentPatch", CurrentPatchOf(Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId"), One(p, "componentItemId")) }, { "acceptQueue", new List<object>() } };
        }

        // A listener added is told at once of each of the daemon's sandboxes whose metadata can't
        // be read.
        static object CorruptionListener(Dictionary<string, List<string>> p)
        {
            string listener = One(p, "listenerKey");
            if (!Flag(p, "addListener")) { corruptionListeners.Remove(listener); return null; }
            corruptionListeners.Add(listener);
            foreach (string sandbox in AllSandboxes().Where(Corrupt))
                Notify(listener, "RestCorruptCopyFileAreaEvent", new Dictionary<string, object> { { "sandboxPath", sandbox }, { "needsMigration", false }, { "isCorrupt", true } });
            return null;
        }

        static bool Corrupt(string sandbox)
        {
            try { ReadSandbox(sandbox); return false; }
            catch (ArgumentException) { return true; }
            catch (InvalidOperationException) { return true; }
        }

        // Metadata that can't be read is made new (what it recorded is lost: the errors are
        // ignored); readable metadata is kept.
        static object RebuildCopyFileArea(Dictionary<string, List<string>> p)
        {
            string sandbox = Normalize(One(p, "sandboxPath") ?? AllSandboxes().First());
            bool corrupt = Corrupt(sandbox);
            if (corrupt) File.Delete(SandboxFile(sandbox));
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "ignoredErrors", corrupt } };
        }
    }
}
