// Stand-in daemon: the Load wizard's checks and the content of a load. Serves ValidateLoadCFA (the
// load asked for, by components and folders or by load rule, checked against the workspaces kept:
// a component the workspace doesn't hold is an invalid request, two requests for one folder of a
// sandbox overlap, a folder already on disk that no share of the sandbox holds collides) and
// VerifyInSync (the shares of a workspace whose sandbox holds other change sets than the workspace
// does; reloaded when the instructions say "load", as the other out-of-sync checks do). A component
// the daemon keeps no change sets of is loaded with the folders and files the login's server has
// in the workspace (IScmRichClientRestService/Versionable by path, the content from
// IFilesystemContentService). Written from the client's callers only.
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
            return string.Join("/", new[] { Str(request, "relativeLoadPath"), Str(request, "alternativeName") }.Where(x => !string.IsNullOrEmpty(x)));
        }

        static object ValidateLoadCFA(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var asked = new List<Tuple<string, string, Dictionary<string, object>, string>>(); // sandbox, folder, workspace, component
            foreach (var c in Objects(p, "componentVersionablesToLoad").Concat(Objects(p, "versionablesToLoad")))
                asked.Add(Tuple.Create(Str(c, "sandboxPath"), LoadPath(c), Obj(c, "workspace"), Str(c, "componentItemId")));
            foreach (var rule in Objects(p, "loadRule"))
            {
                var w = Ws(s, Obj(rule, "workspace"));
                var comps = Str(rule, "componentItemId") != null && Str(rule, "loadRuleFileItemId") == null ? new List<string> { Str(rule, "componentItemId") } : w.Components.Keys.ToList();
                asked.AddRange(comps.Select(c => Tuple.Create(Str(rule, "sandboxPath"), Str(rule, "subFolder"), Obj(rule, "workspace"), c)));
            }
            var invalid = new List<object>();
            var collisions = new List<object>();
            var targets = new List<Tuple<string, string, string>>(); // sandbox, folder, component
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
                bool shared = File.Exists(SandboxFile(sandbox)) && ReadSandbox(sandbox).Components.Any(l => l.Root == root);
                if (!shared && Directory.Exists(Full(sandbox, root)) && Directory.EnumerateFileSystemEntries(Full(sandbox, root)).Any())
                    collisions.Add(new Dictionary<string, object> { { "detail", Full(sandbox, root) + " is already on disk" },
                        { "loadLocations", new[] { new Dictionary<string, object> { { "componentItemId", a.Item4 }, { "versionableItemId", a.Item4 } } } } });
            }
            var overlapping = targets.GroupBy(t => t.Item1 + "|" + t.Item2).Where(g => g.Select(t => t.Item3).Distinct().Count() > 1)
                .Select(g => (object)new Dictionary<string, object>()).ToList();
            return new Dictionary<string, object> { { "overlappingLoadRequests", overlapping }, { "invalidLoadRequests", invalid }, { "collisions", collisions }, { "multipleSandboxLoads", new List<object>() } };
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

        // The files of a component in a workspace as the repository's server has them (path in
        // the component -> base64 content; their item ids into ids).
        static Dictionary<string, string> ServerContent(string repo, string ws, string component, Dictionary<string, string> ids)
        {
            var files = new Dictionary<string, string>();
            var folders = new Queue<string>();
            folders.Enqueue("/");
            while (folders.Count > 0)
            {
                string folder = folders.Dequeue();
                var found = ServerValue(repo, "GET", RichService + "/Versionable", Form("contextItemType", "Workspace", "contextItemId", ws, "componentItemId", component, "path", folder));
                foreach (var child in Objs(found, "children"))
                {
                    string path = folder.TrimEnd('/') + "/" + Str(child, "name");
                    if ((Str(child, "_eQualifiedClassName") ?? "").EndsWith(":Folder")) { folders.Enqueue(path); continue; }
                    string text = ServerText(repo, "GET", "service/" + ContentService + "/" + ws + "/" + component, Form("itemId", Str(child, "itemId"), "stateId", Str(child, "stateId")));
                    if (text == null) continue;
                    files[path.TrimStart('/')] = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
                    ids[path.TrimStart('/')] = Str(child, "itemId");
                }
            }
            return files;
        }
    }
}
