// Stand-in daemon: the Load wizard's checks and the content of a load. Serves ValidateLoadCFA (the
// load asked for, by components and folders or by load rule, checked against the workspaces kept:
// a component the workspace doesn't hold is an invalid request, two requests for one folder of a
// sandbox overlap, a folder already on disk that no share of the sandbox holds collides, a
// workspace another sandbox loads is named with that sandbox and its host, as the store keeps them
// (LoadsRemembered.cs), also once that sandbox's daemon has ended) and
// VerifyInSync (the shares of a workspace whose sandbox holds other change sets than the workspace
// does; reloaded when the instructions say "load", as the other out-of-sync checks do). The loads a
// request asks for are read here for LoadCFA too: the folders chosen by item id (found among the
// folders and files the login's server has in the workspace; all of the component when every entry
// of its root is chosen), a folder or file loaded as a path of the sandbox (Load As: it alone, put
// there; a share's root: the share as it is loaded), or a load rule's text (given, in its file on
// disk, or in a file of the workspace) in the form SandboxLoadRules writes it. A share is loaded
// (and reloaded) with the folders and files the login's server has in the workspace, where it
// answers for the component (IScmRichClientRestService/Versionable by path, the content from
// IFilesystemContentService, byte for byte; the daemon's check-ins are written there too), else
// with the daemon's change sets. Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        const string ContentService = "com.ibm.team.filesystem.service.internal.rest.IFilesystemContentService";

        // The folder of the sandbox a load request puts its versionable at: its relative load path,
        // under the other name it is loaded as, when one is given.
        static string LoadPath(Dictionary<string, object> request)
        {
            return Under(Str(request, "relativeLoadPath"), Str(request, "alternativeName"));
        }

        static string Under(params string[] folders) { return string.Join("/", folders.Where(x => !string.IsNullOrEmpty(x))); }

        // The loads a request asks for: sandbox, folder of the sandbox (none: the component's name),
        // workspace, component, the folders and files of the component chosen (paths in it; none:
        // all of it), and the folder or file of the component put at that folder of the sandbox
        // (none: its root). Folders are chosen by item id, or named by a load rule's text.
        static List<Tuple<string, string, Dictionary<string, object>, string, List<string>, string>> LoadsAsked(Dictionary<string, List<string>> p)
        {
            var asked = new List<Tuple<string, string, Dictionary<string, object>, string, List<string>, string>>();
            foreach (var c in Objects(p, "componentVersionablesToLoad"))
                asked.Add(Tuple.Create(Str(c, "sandboxPath"), LoadPath(c), Obj(c, "workspace"), Str(c, "componentItemId"),
                    FolderPaths(Obj(c, "workspace"), Str(c, "componentItemId"), Strs(c, "folderItemIds")), (string)null));
            asked.AddRange(Objects(p, "versionablesToLoad").Select(VersionableAsked));
            foreach (var rule in Objects(p, "loadRule"))
            {
                var ws = Obj(rule, "workspace");
                var w = Ws(ReadStore(), ws);
                string text = RuleText(rule, w);
                if (text != null)
                {
                    asked.AddRange(RuleComponents(text).Select(c => Tuple.Create(Str(rule, "sandboxPath"), Under(Str(rule, "subFolder"), c.Item2), ws, c.Item1, c.Item3, (string)null)));
                    continue;
                }
                var comps = Str(rule, "componentItemId") != null && Str(rule, "loadRuleFileItemId") == null ? new List<string> { Str(rule, "componentItemId") } : w.Components.Keys.ToList();
                asked.AddRange(comps.Select(c => Tuple.Create(Str(rule, "sandboxPath"), Str(rule, "subFolder"), ws, c, new List<string>(), (string)null)));
            }
            return asked;
        }

        // The paths in the component of the folders and files asked for by item id, as the login's
        // server has them; none where it has none of them (e.g. the component's root) or they are
        // every entry of the component's root (a whole load): all of it is loaded.
        static List<string> FolderPaths(Dictionary<string, object> ws, string component, List<string> folderIds)
        {
            if (folderIds.Count == 0) return new List<string>();
            var all = ServerVersionables(Str(ws, "repositoryUrl"), Str(ws, "workspaceItemId"), component).ToList();
            var chosen = all.Where(v => folderIds.Contains(Str(v.Value, "itemId"))).Select(v => v.Key).ToList();
            return all.Where(v => !v.Key.Contains("/")).All(v => chosen.Contains(v.Key)) ? new List<string>() : chosen;
        }

        // A versionable loaded as a folder of the sandbox (its relative load path, under its other
        // name): the root of a share of the sandbox, loaded again as the share is; a folder or file
        // the login's server has in the workspace, alone; else (the component's root) all of it.
        static Tuple<string, string, Dictionary<string, object>, string, List<string>, string> VersionableAsked(Dictionary<string, object> c)
        {
            string sandbox = Normalize(Str(c, "sandboxPath") ?? SandboxOf(null)), id = Str(c, "versionableItemId"), comp = Str(c, "componentItemId");
            var ws = Obj(c, "workspace");
            Sandbox sb = File.Exists(SandboxFile(sandbox)) ? ReadSandbox(sandbox) : new Sandbox();
            var share = sb.Components.FirstOrDefault(l => l.WorkspaceId == Str(ws, "workspaceItemId") && l.ComponentId == comp && sb.ItemIds.TryGetValue(l.Root, out string root) && root == id);
            if (share != null) return Tuple.Create(Str(c, "sandboxPath"), LoadPath(c), ws, comp, share.Folders, share.At);
            var found = ServerVersionables(Str(ws, "repositoryUrl"), Str(ws, "workspaceItemId"), comp).FirstOrDefault(v => Str(v.Value, "itemId") == id);
            return Tuple.Create(Str(c, "sandboxPath"), LoadPath(c), ws, comp, new List<string>(), found.Key);
        }

        // Where a file of a share's component (its path in the component) is in the sandbox: under
        // the share's root, what the share holds (the folder or file it loads, of the folders and
        // files chosen); null for a file it doesn't hold.
        static string InShare(Loaded l, string path)
        {
            string at = l.At ?? "";
            if (at != "" && path != at && !path.StartsWith(at + "/")) return null;
            if (l.Folders.Count > 0 && !l.Folders.Any(f => path == f || path.StartsWith(f + "/"))) return null;
            return path == at ? l.Root : Rel(l.Root, at == "" ? path : path.Substring(at.Length + 1));
        }

        // Whether a path of the sandbox lies in a share: its root (a file loaded alone) or under it.
        static bool Holds(Loaded l, string rel)
        {
            return rel == l.Root || rel.StartsWith(l.Root + "/");
        }

        // The path in the component of a file of a share (its path in the sandbox).
        static string InComponent(Loaded l, string rel)
        {
            return rel == l.Root ? l.At : Under(l.At, rel.Substring(l.Root.Length + 1));
        }

        // The text of the load rule asked for: given, in its file on disk, or in a file of the
        // workspace's component (kept here, else on the login's server); null for none.
        static string RuleText(Dictionary<string, object> rule, Workspace w)
        {
            if (Str(rule, "loadRuleFileContents") != null) return Str(rule, "loadRuleFileContents");
            if (Str(rule, "loadRuleFile") != null && File.Exists(Str(rule, "loadRuleFile"))) return File.ReadAllText(Str(rule, "loadRuleFile"));
            string comp = Str(rule, "componentItemId"), file = Str(rule, "loadRuleFileItemId");
            if (file == null) return null;
            var kept = Content(ReadStore(), w, comp, out var ids).FirstOrDefault(f => ids[f.Key] == file);
            if (kept.Value != null) return Encoding.UTF8.GetString(Convert.FromBase64String(kept.Value));
            var found = ServerVersionables(w.RepositoryUrl, w.ItemId, comp).FirstOrDefault(v => Str(v.Value, "itemId") == file);
            string content = found.Value == null ? null : ServerFile(w.RepositoryUrl, w.ItemId, comp, found.Value);
            return content == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(content));
        }

        // The components a load rule names (as SandboxLoadRules writes them: "component <id>
        // <folder of the sandbox>", each followed by the "folder <path in the component>" lines
        // chosen, none for all), with their folders.
        static List<Tuple<string, string, List<string>>> RuleComponents(string text)
        {
            var comps = new List<Tuple<string, string, List<string>>>();
            foreach (string line in text.Split('\n').Select(x => x.Trim()))
            {
                string[] words = line.Split(new[] { ' ' }, 3);
                if (words[0] == "component" && words.Length > 1) comps.Add(Tuple.Create(words[1], words.Length > 2 ? words[2] : null, new List<string>()));
                else if (words[0] == "folder" && comps.Count > 0) comps.Last().Item3.Add(line.Substring(words[0].Length).Trim().Trim('/'));
            }
            return comps;
        }

        static object ValidateLoadCFA(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var asked = LoadsAsked(p);
            var invalid = new List<object>();
            var collisions = new List<object>();
            var targets = new List<Tuple<string, string, string>>(); // sandbox, folder, component
            var elsewhere = new List<Tuple<string, string, string>>(); // workspace name, another sandbox loading it, its host
            foreach (var a in asked)
            {
                var w = Ws(s, a.Item3);
                if (!w.Components.ContainsKey(a.Item4 ?? ""))
                {
                    invalid.Add(new Dictionary<string, object> { { "reason", new[] { "The component " + a.Item4 + " is not in " + w.Name } } });
                    continue;
                }
                string sandbox = Normalize(a.Item1 ?? SandboxOf(null));
                string root = string.IsNullOrEmpty(a.Item2) ? w.Components[a.Item4] : a.Item2.Trim('/', '\\').Replace('\\', '/');
                targets.Add(Tuple.Create(sandbox, root, a.Item4));
                elsewhere.AddRange(LoadsElsewhere(s, w, sandbox).Select(x => Tuple.Create(w.Name, x.Sandbox, x.Host)));
                bool shared = File.Exists(SandboxFile(sandbox)) && ReadSandbox(sandbox).Components.Any(l => l.Root == root);
                if (!shared && Directory.Exists(Full(sandbox, root)) && Directory.EnumerateFileSystemEntries(Full(sandbox, root)).Any())
                    collisions.Add(new Dictionary<string, object> { { "detail", Full(sandbox, root) + " is already on disk" },
                        { "loadLocations", new[] { new Dictionary<string, object> { { "componentItemId", a.Item4 }, { "versionableItemId", a.Item4 } } } } });
            }
            var overlapping = targets.GroupBy(t => t.Item1 + "|" + t.Item2).Where(g => g.Select(t => t.Item3).Distinct().Count() > 1)
                .Select(g => (object)new Dictionary<string, object>()).ToList();
            return new Dictionary<string, object> { { "overlappingLoadRequests", overlapping }, { "invalidLoadRequests", invalid }, { "collisions", collisions },
                { "multipleSandboxLoads", elsewhere.Distinct().Select(e => (object)new Dictionary<string, object> { { "remoteLoadConflictWorkspaceName", e.Item1 }, { "remoteLoadConflictPath", e.Item2 }, { "remoteLoadConflictHostName", e.Item3 } }).ToList() } };
        }

        // The shares of the workspace (of its components asked for) that are out of sync, in any
        // registered sandbox; reloaded instead when the instructions say so.
        static object VerifyInSync(Dictionary<string, List<string>> p)
        {
            string ws = Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId");
            var comps = p.TryGetValue("componentItemIds", out var l) ? l : new List<string>();
            Store st = ReadStore();
            var shares = new List<object>();
            foreach (string sandbox in RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))))
                foreach (var share in ReadSandbox(sandbox).Components.Where(x => x.WorkspaceId == ws && (comps.Count == 0 || comps.Contains(x.ComponentId))))
                {
                    if (!st.Workspaces.TryGetValue(WsKey(share.RepositoryUrl, share.WorkspaceId), out var w)) continue;
                    var now = w.ChangeSets.Where(c => st.ChangeSets.TryGetValue(c, out var x) && x.ComponentId == share.ComponentId).ToList();
                    if (now.Count == share.Known.Count && !now.Except(share.Known).Any()) continue;
                    shares.Add(ShareDto(sandbox, share, w));
                }
            if (string.Equals(Str(Objects(p, "outOfSyncInstructions").FirstOrDefault(), "outOfSyncNoPendingChanges"), "load", StringComparison.OrdinalIgnoreCase))
            {
                HandleOutOfSync(p);
                Notify("SyncViewDTORefreshNotification", null, null);
            }
            return new Dictionary<string, object> { { "outOfSyncShares", shares } };
        }

        // The files of a share's component in its workspace (path in the component -> base64
        // content; their item ids into ids): the login's server's where it answers for the
        // component, else those the daemon's change sets give.
        static Dictionary<string, string> ShareContent(Store s, Workspace w, string component, out Dictionary<string, string> ids)
        {
            ids = new Dictionary<string, string>();
            if (ServerValue(w.RepositoryUrl, "GET", RichService + "/Versionable", Form("contextItemType", "Workspace", "contextItemId", w.ItemId, "componentItemId", component, "path", "/")) == null)
                return Content(s, w, component, out ids);
            return ServerContent(w.RepositoryUrl, w.ItemId, component, ids);
        }

        // The files of a component in a workspace as the repository's server has them (path in
        // the component -> base64 content; their item ids into ids).
        static Dictionary<string, string> ServerContent(string repo, string ws, string component, Dictionary<string, string> ids)
        {
            var files = new Dictionary<string, string>();
            foreach (var v in ServerVersionables(repo, ws, component).Where(v => !IsFolder(v.Value)))
            {
                string content = ServerFile(repo, ws, component, v.Value);
                if (content == null) continue;
                files[v.Key] = content;
                ids[v.Key] = Str(v.Value, "itemId");
            }
            return files;
        }

        // The folders and files of a component in a workspace as the repository's server has them
        // (path in the component -> the versionable), each folder before what it holds.
        static IEnumerable<KeyValuePair<string, Dictionary<string, object>>> ServerVersionables(string repo, string ws, string component)
        {
            var folders = new Queue<string>();
            folders.Enqueue("/");
            while (folders.Count > 0)
            {
                string folder = folders.Dequeue();
                var found = ServerValue(repo, "GET", RichService + "/Versionable", Form("contextItemType", "Workspace", "contextItemId", ws, "componentItemId", component, "path", folder));
                foreach (var child in Objs(found, "children"))
                {
                    string path = folder.TrimEnd('/') + "/" + Str(child, "name");
                    if (IsFolder(child)) folders.Enqueue(path);
                    yield return new KeyValuePair<string, Dictionary<string, object>>(path.TrimStart('/'), child);
                }
            }
        }

        static bool IsFolder(Dictionary<string, object> versionable) { return (Str(versionable, "_eQualifiedClassName") ?? "").EndsWith(":Folder"); }

        static string ServerFile(string repo, string ws, string component, Dictionary<string, object> file)
        {
            return ServerContent64(repo, ws + "/" + component, Str(file, "itemId"), Str(file, "stateId"));
        }

        // A file state's content from the login's server's content service (the path after the
        // service: the item, or the workspace and component), base64 as the store keeps content;
        // null where it can't be read.
        static string ServerContent64(string repo, string path, string itemId, string stateId)
        {
            byte[] content = ServerBytes(repo, "GET", "service/" + ContentService + "/" + path, Form("itemId", itemId, "stateId", stateId));
            return content == null ? null : Convert.ToBase64String(content);
        }
    }
}
