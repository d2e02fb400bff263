// Stand-in daemon: the sandbox jobs that change what a sandbox shares. Serves Deactivate (a
// workspace leaves the sandboxes after Unload), Share (Add to Source Control: a sandbox folder
// becomes a share of a workspace's component, its files new local changes or, when asked, checked
// in), AddIgnorePatterns/RemoveIgnorePatterns and IgnoredResources (Ignore/Unignore: the rules are
// kept per sandbox in <sandbox>/.jazz5/stub-daemon-ignores.json; an ignored file that is not
// versioned is no local change, and its resource properties name the rules ignoring it),
// CombineDeleteAdd (a rename made on disk: the new path keeps the old one's item id, so the sync
// view shows one move), Shares (the sandbox's shares with their root
// folder ids; a folder or file loaded under another name says so), MoveFoldersInWorkspace (a top-level folder renamed: the share's root, on disk too)
// and MoveVersionablesInWorkspace (Move in Repository: the file or folder moved on disk under the
// target folder and the move checked in with the request's comment). Folders get item ids as files
// do, kept in the sandbox's state. Paths the client names are full or sandbox-relative (with a
// leading separator, as the sync view gives them). Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ScmDaemon
{
    public static partial class Program
    {
        public class IgnoreRule
        {
            public string DirectoryPath, Pattern, Scope; // sandbox-relative folder ("comp/src"), name pattern, scope
        }

        static string IgnoresFile(string sandbox) { return Path.Combine(sandbox, ".jazz5", "stub-daemon-ignores.json"); }
        static List<IgnoreRule> ReadIgnores(string sandbox) { return WithFile(IgnoresFile(sandbox), () => new List<IgnoreRule>(), x => false); }

        // A path the client names in a sandbox: a full one, or one relative to the sandbox (as its
        // sync view gives them, with a leading separator).
        static string InSandbox(string sandbox, string path)
        {
            string full = Normalize(path);
            return full == sandbox || full.StartsWith(sandbox + "/") || full.StartsWith(sandbox + "\\") ? full : Normalize(Path.Combine(sandbox, path.TrimStart('/', '\\')));
        }

        static string Relative(string sandbox, string path) { return InSandbox(sandbox, path).Substring(sandbox.Length).Replace('\\', '/').Trim('/'); }

        // After an unload, the workspaces asked for leave the daemon's sandboxes (their files stay).
        static object Deactivate(Dictionary<string, List<string>> p)
        {
            var ids = Objects(p, "workspaces").Select(w => Str(w, "workspaceItemId")).ToList();
            foreach (string sandbox in AllSandboxes().Where(x => File.Exists(SandboxFile(x))))
                UpdateSandbox(sandbox, sb => sb.Components.RemoveAll(l => ids.Contains(l.WorkspaceId)));
            RememberLoads(AllSandboxes());
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // Each item shared becomes the root of a share of the workspace's component (a new one,
        // made on the workspace's server too, when a name is given); its files are local changes,
        // checked in as a new change set when asked.
        static object Share(Dictionary<string, List<string>> p)
        {
            foreach (var req in Objects(p, "shareRequests"))
            {
                string sandbox = SandboxOf(Str(req, "sandboxPath"));
                string component = Str(req, "componentItemId");
                Workspace w = null;
                UpdateStore(s =>
                {
                    w = Ws(s, Obj(req, "workspace"));
                    if (component != null) { if (!w.Components.ContainsKey(component)) w.Components[component] = component; return; }
                    var before = w.Components.Keys.ToList();
                    component = NewId();
                    w.Components[component] = Str(req, "componentName");
                    PutComponentsOnServer(w, new List<Dictionary<string, object>> { new Dictionary<string, object> { { "cmd", "addComponent" }, { "name", Str(req, "componentName") } } });
                    component = w.Components.Keys.Except(before).FirstOrDefault() ?? component;
                });
                Store st = ReadStore();
                var shared = new List<Loaded>();
                UpdateSandbox(sandbox, sb =>
                {
                    foreach (string item in Strs(req, "itemsToShare"))
                    {
                        var l = new Loaded { RepositoryUrl = w.RepositoryUrl, WorkspaceId = w.ItemId, ComponentId = component, Root = Relative(sandbox, item),
                            Known = w.ChangeSets.Where(c => st.ChangeSets.TryGetValue(c, out var x) && x.ComponentId == component).ToList() };
                        sb.Components.Add(l);
                        if (!sb.ItemIds.ContainsKey(l.Root)) sb.ItemIds[l.Root] = NewId();
                        shared.Add(l);
                    }
                });
                AddIgnores(sandbox, Objs(req, "ignoreRules"));
                if (Flag(p, "checkInNewShareChildren"))
                    foreach (var l in shared)
                    {
                        var changes = LocalChanges(sandbox, ReadSandbox(sandbox), l);
                        if (changes.Count > 0) Commit(sandbox, l, changes, null, "");
                    }
            }
            RememberLoads(AllSandboxes());
            WriteSandboxList();
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "shareOverlaps", new List<object>() } };
        }

        static void AddIgnores(string sandbox, List<Dictionary<string, object>> rules)
        {
            if (rules.Count == 0) return;
            WithFile(IgnoresFile(sandbox), () => new List<IgnoreRule>(), kept =>
            {
                foreach (var r in rules.Select(ToRule).Where(r => !kept.Any(k => Same(k, r)))) kept.Add(r);
                return true;
            });
        }

        static IgnoreRule ToRule(Dictionary<string, object> r)
        {
            return new IgnoreRule { DirectoryPath = (Str(r, "directoryPath") ?? "").Replace('\\', '/').Trim('/'), Pattern = Str(r, "pattern"), Scope = Str(r, "scope") };
        }

        static bool Same(IgnoreRule a, IgnoreRule b) { return a.DirectoryPath == b.DirectoryPath && a.Pattern == b.Pattern && a.Scope == b.Scope; }

        static object AddOrRemoveIgnores(Dictionary<string, List<string>> p, bool add)
        {
            foreach (var group in Objects(p, "rules").GroupBy(r => SandboxOf(Str(r, "sandboxRoot"))).Where(g => g.Key != null))
            {
                if (add) AddIgnores(group.Key, group.ToList());
                else WithFile(IgnoresFile(group.Key), () => new List<IgnoreRule>(), kept => { kept.RemoveAll(k => group.Select(ToRule).Any(r => Same(k, r))); return true; });
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // Whether a sandbox-relative path is ignored by a kept rule.
        static bool Ignored(string sandbox, string rel) { return IgnoringRules(sandbox, rel).Any(); }

        // The kept rules that ignore a sandbox-relative path: its name (or a folder's on its way
        // down from the rule's folder, for a recursive rule) matches the rule's pattern.
        static IEnumerable<IgnoreRule> IgnoringRules(string sandbox, string rel)
        {
            foreach (var r in ReadIgnores(sandbox))
            {
                string prefix = r.DirectoryPath.Length == 0 ? "" : r.DirectoryPath + "/";
                if (!rel.StartsWith(prefix)) continue;
                var below = rel.Substring(prefix.Length).Split('/');
                bool local = r.Scope == "directory-local";
                if (local && below.Length != 1) continue;
                string pattern = "^" + Regex.Escape(r.Pattern ?? "").Replace("\\*", ".*").Replace("\\?", ".") + "$";
                if (below.Any(x => Regex.IsMatch(x, pattern, RegexOptions.IgnoreCase))) yield return r;
            }
        }

        // A resource's properties read as ignored, with the rules ignoring it as its ignore reason
        // (each rule's pattern, scope and the folder it is kept for).
        static void AddIgnoreReason(Dictionary<string, object> props, string sandbox, string rel)
        {
            var rules = IgnoringRules(sandbox, rel).Select(r => (object)Typed("com.ibm.team.filesystem.rest.client.ignores:JazzIgnoreRuleDTO", new Dictionary<string, object>
                { { "pattern", r.Pattern }, { "scope", r.Scope }, { "path", new Dictionary<string, object> { { "segments", r.DirectoryPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries) } } } })).ToList();
            if (rules.Count == 0) return;
            props["ignored"] = true;
            props["ignoreReason"] = new Dictionary<string, object> { { "rules", rules } };
        }

        // The files and folders under the roots asked for (sandbox-relative; the whole sandbox
        // when none) that a kept rule ignores.
        static object IgnoredResources(Dictionary<string, List<string>> p)
        {
            string sandbox = SandboxOf(One(p, "sandboxRoot"));
            var files = new List<object>();
            var folders = new List<object>();
            if (sandbox != null)
            {
                var roots = p.TryGetValue("roots", out var l) && l.Count > 0 ? l.Select(r => Relative(sandbox, r)) : new[] { "" };
                foreach (string root in roots.Distinct())
                {
                    string dir = root.Length == 0 ? sandbox : Full(sandbox, root);
                    if (!Directory.Exists(dir)) continue;
                    foreach (string e in Directory.GetFileSystemEntries(dir, "*", SearchOption.AllDirectories))
                    {
                        string rel = Relative(sandbox, e);
                        if (rel.StartsWith(".jazz") || rel.Contains("/.jazz") || !Ignored(sandbox, rel)) continue;
                        (Directory.Exists(e) ? folders : files).Add(new Dictionary<string, object> { { "segments", rel.Split('/') } });
                    }
                }
            }
            return new Dictionary<string, object> { { "ignoredFiles", files }, { "ignoredFolders", folders } };
        }

        // A rename made on disk (a deletion and an addition): the new path is the same versionable.
        static object CombineDeleteAdd(Dictionary<string, List<string>> p)
        {
            string sandbox = SandboxOf(One(p, "sandboxPath"));
            string from = Relative(sandbox, One(p, "deletion")), to = Relative(sandbox, One(p, "addition"));
            UpdateSandbox(sandbox, sb => CarryIds(sb, from, to));
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // A file or folder moved on disk, its item ids (and those below it) with it.
        static void MoveOnDisk(string sandbox, Sandbox sb, string from, string to)
        {
            if (Directory.Exists(Full(sandbox, from))) Directory.Move(Full(sandbox, from), Full(sandbox, to));
            else File.Move(Full(sandbox, from), Full(sandbox, to));
            CarryIds(sb, from, to);
        }

        // The item ids of a path and all below it go with it to its new path.
        static void CarryIds(Sandbox sb, string from, string to)
        {
            foreach (var kv in sb.ItemIds.Where(kv => kv.Key == from || kv.Key.StartsWith(from + "/")).ToList())
                sb.ItemIds[to + kv.Key.Substring(from.Length)] = kv.Value;
        }

        // The shares of a sandbox (of any daemon): workspace, component, root folder (its path and
        // item id), and whether it is a folder or file loaded under another name than its own (Load As).
        static object Shares(Dictionary<string, List<string>> p)
        {
            string sandbox = SandboxOf(One(p, "sandboxPath"), RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))));
            Store s = ReadStore();
            Sandbox sb = sandbox == null ? new Sandbox() : ReadSandbox(sandbox);
            return sb.Components.Select(l =>
            {
                s.Workspaces.TryGetValue(WsKey(l.RepositoryUrl, l.WorkspaceId), out var w);
                var share = ShareDto(sandbox, l, w);
                share["isLoadedWithAnotherName"] = !string.IsNullOrEmpty(l.At) && l.At.Split('/').Last() != l.Root.Split('/').Last();
                return share;
            }).ToList();
        }

        // A share of a sandbox as the client reads it: workspace (w, null when the store doesn't
        // hold it), component, root folder (its path and item id).
        static Dictionary<string, object> ShareDto(string sandbox, Loaded l, Workspace w)
        {
            return new Dictionary<string, object>
            {
                { "repositoryId", RepositoryId(l.RepositoryUrl) }, { "contextItemId", l.WorkspaceId }, { "contextName", w?.Name }, { "isWorkspaceContext", true },
                { "componentItemId", l.ComponentId }, { "componentName", w != null && w.Components.TryGetValue(l.ComponentId, out string n) ? n : l.ComponentId },
                { "rootVersionableItemId", FolderId(sandbox, l.Root) }, { "path", new Dictionary<string, object> { { "segments", l.Root.Split('/') } } },
                { "sandboxPath", sandbox },
            };
        }

        // The item id of a folder of the sandbox, given one when it first is asked for.
        static string FolderId(string sandbox, string rel)
        {
            string id = null;
            if (sandbox == null || !Directory.Exists(Full(sandbox, rel))) return null;
            UpdateSandbox(sandbox, sb => { if (!sb.ItemIds.TryGetValue(rel, out id)) sb.ItemIds[rel] = id = NewId(); });
            return id;
        }

        // The path a versionable of the sandbox has now: the one of its paths on disk (its former
        // paths keep its id, so a rename's deletion is told as its move).
        static string PathOf(string sandbox, Sandbox sb, string itemId)
        {
            return sb.ItemIds.Where(kv => kv.Value == itemId && (File.Exists(Full(sandbox, kv.Key)) || Directory.Exists(Full(sandbox, kv.Key)))).Select(kv => kv.Key).FirstOrDefault();
        }

        // A top-level folder renamed: the share rooted there is re-rooted at the new name, on disk
        // and in the sandbox's state.
        static object MoveFoldersInWorkspace(Dictionary<string, List<string>> p)
        {
            foreach (var req in Objects(p, "renameFolderRequests"))
            {
                var ids = Strs(req, "renameFolderItemIds");
                var names = Strs(req, "newNames");
                foreach (string sandbox in AllSandboxes().Where(x => File.Exists(SandboxFile(x))))
                    UpdateSandbox(sandbox, sb =>
                    {
                        for (int i = 0; i < ids.Count && i < names.Count; i++)
                        {
                            string from = PathOf(sandbox, sb, ids[i]);
                            if (from == null) continue;
                            string to = (from.Contains("/") ? from.Substring(0, from.LastIndexOf('/') + 1) : "") + names[i];
                            Directory.Move(Full(sandbox, from), Full(sandbox, to));
                            CarryIds(sb, from, to);
                            foreach (var kv in sb.Base.Where(kv => kv.Key.StartsWith(from + "/")).ToList()) { sb.Base.Remove(kv.Key); sb.Base[to + kv.Key.Substring(from.Length)] = kv.Value; }
                            foreach (var l in sb.Components.Where(l => l.Root == from)) l.Root = to;
                        }
                    });
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // Move in Repository: each versionable moves on disk under the target folder, and the move
        // is checked in at once in a new change set of each component it leaves or enters, with
        // the request's comments.
        static object MoveVersionablesInWorkspace(Dictionary<string, List<string>> p)
        {
            var requests = Objects(p, "moveWithinComponentRequests").Select(r => Tuple.Create(r, Str(r, "changeSetComment"), Str(r, "changeSetComment")))
                .Concat(Objects(p, "moveAcrossComponentRequests").Select(r => Tuple.Create(r, Str(r, "sourceChangeSetComment"), Str(r, "targetChangeSetComment"))));
            foreach (var req in requests)
            {
                string ws = Str(Obj(req.Item1, "workspace"), "workspaceItemId");
                var versionables = Objs(req.Item1, "versionablesToMove").Select(v => Str(v, "itemId")).ToList();
                var parents = Strs(req.Item1, "parentFolderItemIds");
                foreach (string sandbox in AllSandboxes().Where(x => File.Exists(SandboxFile(x))))
                {
                    var moved = new List<Tuple<string, string>>();
                    UpdateSandbox(sandbox, sb =>
                    {
                        for (int i = 0; i < versionables.Count; i++)
                        {
                            string from = PathOf(sandbox, sb, versionables[i]), parent = PathOf(sandbox, sb, i < parents.Count ? parents[i] : parents.LastOrDefault());
                            if (from == null || parent == null || !sb.Components.Any(l => l.WorkspaceId == ws && (parent == l.Root || parent.StartsWith(l.Root + "/")))) continue;
                            string to = parent + "/" + from.Substring(from.LastIndexOf('/') + 1);
                            MoveOnDisk(sandbox, sb, from, to);
                            moved.Add(Tuple.Create(from, to));
                        }
                    });
                    Sandbox now = ReadSandbox(sandbox);
                    foreach (var l in now.Components.Where(l => l.WorkspaceId == ws))
                    {
                        var changes = LocalChanges(sandbox, now, l).Where(c => moved.Any(m => c.Path == m.Item1 || c.Path.StartsWith(m.Item1 + "/") || c.Path == m.Item2 || c.Path.StartsWith(m.Item2 + "/"))).ToList();
                        bool leaving = changes.Any(c => c.After == null);
                        if (changes.Count > 0) Commit(sandbox, l, changes, NewId(), leaving ? req.Item2 : req.Item3);
                    }
                }
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }
    }
}
