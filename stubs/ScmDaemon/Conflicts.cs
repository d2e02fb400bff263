// Stand-in daemon: conflicts left by an accept and their resolution, written from the callers in
// com.ibm.team.filesystem.client.operations (the resolve operations) and
// com.ibm.team.filesystem.ui (the Pending Changes tree, which reads them from the sync
// view). An accepted change set that changes a file the accepting workspace changed too in an
// outgoing change set leaves a conflict in the workspace: the accepted change set goes under the
// outgoing ones, so the workspace and its sandboxes keep their own content of the file. One that
// changes a file with a local change in a sandbox leaves a local conflict there: the incoming
// content becomes the file's base, the local content stays on disk. The sync view shows them
// (ConflictSyncDTO, LocalConflictSyncDTO under the component's unresolved folder, each with its id
// and, where the login's server answers, its ancestor, proposed and selected states (Compare.cs,
// whose ShowConflictCompare finds it by that id); counted in the sync status) until resolved:
//  - with proposed (ResolveWithProposed; its evaluation, the GET, answers
//    nothing): the incoming content; the outgoing change of the file is
//    dropped from its change set (on the login's server too);
//  - as merged (ResolveAsMerged): the sandbox's content, checked into the outgoing change set on
//    top of the incoming content (on the login's server too);
//  - a local conflict with mine (ResolveLocalConflictsAsMerged): the local content stays as a
//    local change on top of the incoming one; with proposed (an undo of the local change, served
//    elsewhere) it is gone once the file has no local change;
//  - a merge undone (UndoMerges, on a change of an outgoing change set that took a merge: the sync
//    view gives it as a potential conflict with its last merge state, the proposed state on the
//    login's server, with no server the accepted change set): the change is the workspace's own
//    content again and the conflict is open again;
//  - automatically (AutoResolve, AutoResolveLocalConflicts): where the two sides changed other
//    lines of a file of the same line count, each line as the side that changed it; others stay.
// Kept in <daemon directory>/repository/conflicts.json (its id, workspace, component, file item id
// and path in the component, the sandbox for a local conflict, the ancestor, proposed and own
// content, the accepted change set, and for a merge the outgoing change set it went into).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        public class Conflict
        {
            public string RepositoryUrl, WorkspaceId, ComponentId, ItemId, Path, Sandbox; // Sandbox: a local conflict's
            public string Ancestor, Proposed, Mine;                                        // base64 contents
            public string IncomingChangeSetId, MergedInto; // the accepted change set; the outgoing one it was merged into
            public bool Merged;
            public int Id; // the conflict's id in the sync view (the compare's request names it)
        }

        public class ConflictStore
        {
            public List<Conflict> Conflicts = new List<Conflict>();
            public int LastId; // the last id given to a conflict
        }

        static string ConflictsPath { get { return Path.Combine(daemonDir, "repository", "conflicts.json"); } }
        static ConflictStore ReadConflicts() { return WithFile(ConflictsPath, () => new ConflictStore(), c => false); }
        static void UpdateConflicts(Action<ConflictStore> a) { WithFile(ConflictsPath, () => new ConflictStore(), c => { a(c); return true; }); }

        // An accepted change set joins the workspace; where it changes a file an outgoing change set
        // of the workspace changed to other content, it goes under the outgoing ones and a conflict
        // is left for each such file.
        static void AddAccepted(Store s, Workspace w, Workspace source, string csId)
        {
            var outgoing = w.ChangeSets.Where(x => !source.ChangeSets.Contains(x) && s.ChangeSets.ContainsKey(x)).ToList();
            var clashes = new List<Conflict>();
            if (s.ChangeSets.TryGetValue(csId, out var incoming))
                foreach (var c in incoming.Changes)
                {
                    var mine = outgoing.SelectMany(x => s.ChangeSets[x].Changes).LastOrDefault(x => x.ItemId == c.ItemId);
                    if (mine != null && mine.After != c.After)
                        clashes.Add(new Conflict { RepositoryUrl = w.RepositoryUrl, WorkspaceId = w.ItemId, ComponentId = incoming.ComponentId, ItemId = c.ItemId,
                            Path = mine.Path, Ancestor = c.Before, Proposed = c.After, Mine = mine.After, IncomingChangeSetId = csId });
                }
            if (clashes.Count == 0) { w.ChangeSets.Add(csId); return; }
            w.ChangeSets.Insert(w.ChangeSets.IndexOf(outgoing[0]), csId);
            UpdateConflicts(cs => { foreach (var c in clashes) { cs.Conflicts.RemoveAll(x => Same(x, c)); c.Id = ++cs.LastId; cs.Conflicts.Add(c); } });
        }

        static bool Same(Conflict a, Conflict b)
        {
            return a.WorkspaceId == b.WorkspaceId && a.ComponentId == b.ComponentId && a.ItemId == b.ItemId && a.Sandbox == b.Sandbox;
        }

        // Whether an accepted change of a file leaves the sandbox's file as it is: the workspace
        // has a conflict on it, or the sandbox has a local change of it to other content (then a
        // local conflict is left, and the incoming content is the file's base).
        static bool Conflicted(string sandbox, Sandbox sb, Loaded l, string csId, ChangeEntry c, string rel)
        {
            if (ReadConflicts().Conflicts.Any(x => x.Sandbox == null && !x.Merged && x.WorkspaceId == l.WorkspaceId && x.ComponentId == l.ComponentId && x.ItemId == c.ItemId)) return true;
            string now = Read64(Full(sandbox, rel));
            sb.Base.TryGetValue(rel, out string was);
            if (now == was || now == c.After) return false;
            UpdateConflicts(cs => cs.Conflicts.Add(new Conflict { RepositoryUrl = l.RepositoryUrl, WorkspaceId = l.WorkspaceId, ComponentId = l.ComponentId, ItemId = c.ItemId,
                Path = c.Path, Sandbox = sandbox, Ancestor = was, Proposed = c.After, Mine = now, IncomingChangeSetId = csId, Id = ++cs.LastId }));
            if (c.After == null) sb.Base.Remove(rel); else sb.Base[rel] = c.After;
            sb.ItemIds[rel] = c.ItemId;
            return true;
        }

        // The conflicts of a loaded component in its sync view entry (a local conflict whose file
        // has no local change any more is settled and dropped), their paths as the local changes'
        // (sandbox-relative with a leading '/').
        static void AddConflicts(string sandbox, Sandbox sb, Loaded l, Dictionary<string, object> component)
        {
            var all = ReadConflicts().Conflicts.Where(x => !x.Merged && x.WorkspaceId == l.WorkspaceId && x.ComponentId == l.ComponentId && (x.Sandbox == null || x.Sandbox == sandbox)).ToList();
            var settled = all.Where(x => x.Sandbox != null && InShare(l, x.Path) is string rel && Read64(Full(sandbox, rel)) == (sb.Base.TryGetValue(rel, out string b) ? b : null)).ToList();
            if (settled.Count > 0) UpdateConflicts(cs => cs.Conflicts.RemoveAll(x => settled.Any(y => Same(x, y))));
            all = all.Except(settled).ToList();
            if (all.Count == 0) return;
            var unresolved = (List<object>)component["unresolved"];
            if (unresolved.Count == 0)
                unresolved.Add(new Dictionary<string, object> { { "path", l.Root }, { "sandboxPath", sandbox }, { "localChanges", new List<object>() } });
            var folder = (Dictionary<string, object>)unresolved[0];
            folder["conflicts"] = all.Where(x => x.Sandbox == null).Select(x => WithStates(x, new Dictionary<string, object>
            {
                { "kind", "content" }, { "conflictType", "content" }, { "conflictTypeOutgoing", "modify" }, { "conflictTypeProposed", "modify" }, { "contentConflict", true },
                { "name", Path.GetFileName(x.Path) }, { "pathHint", "/" + (InShare(l, x.Path) ?? Rel(l.Root, x.Path)) }, { "versionableItemId", x.ItemId }, { "versionableItemType", "file" },
            })).ToList();
            folder["localConflicts"] = all.Where(x => x.Sandbox != null).Select(x => WithStates(x, new Dictionary<string, object>
            {
                { "name", Path.GetFileName(x.Path) }, { "localPath", Full(sandbox, InShare(l, x.Path)) }, { "pathHint", "/" + InShare(l, x.Path) }, { "sandboxPath", sandbox },
                { "versionableItemId", x.ItemId }, { "versionableItemType", "file" }, { "contentType", true }, { "conflictTypeOutgoing", "modify" }, { "conflictTypeProposed", "modify" },
            })).ToList();
        }

        // The conflicts (local ones too) a sync view shows, for the sync status.
        static int ConflictCount(Dictionary<string, object> view)
        {
            return ((List<Dictionary<string, object>>)view["workspaces"]).SelectMany(w => (List<Dictionary<string, object>>)w["components"])
                .SelectMany(c => (List<object>)c["unresolved"]).Cast<Dictionary<string, object>>()
                .Sum(f => (f.TryGetValue("conflicts", out object x) ? ((System.Collections.ICollection)x).Count : 0) + (f.TryGetValue("localConflicts", out object y) ? ((System.Collections.ICollection)y).Count : 0));
        }

        // The workspace conflicts a resolve request names (by component and file item id).
        static List<Conflict> Named(Dictionary<string, List<string>> p, string key)
        {
            string ws = Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId");
            var asked = Objects(p, key);
            return ReadConflicts().Conflicts.Where(x => x.Sandbox == null && !x.Merged && x.WorkspaceId == ws
                && asked.Any(a => Str(a, "componentItemId") == x.ComponentId && Str(a, "versionableItemId") == x.ItemId)).ToList();
        }

        // Settles a workspace conflict with the given content: the outgoing change of the file
        // drops out (the incoming content stands) or becomes a change from the incoming content to
        // this one; the sandboxes loading the component get it.
        static void Settle(Conflict x, string content)
        {
            string csId = null;
            UpdateStore(s =>
            {
                var w = Ws(s, new Dictionary<string, object> { { "repositoryUrl", x.RepositoryUrl }, { "workspaceItemId", x.WorkspaceId } });
                var last = w.ChangeSets.Where(s.ChangeSets.ContainsKey).Select(id => s.ChangeSets[id]).LastOrDefault(cs => cs.Changes.Any(c => c.ItemId == x.ItemId));
                var change = last?.Changes.Last(c => c.ItemId == x.ItemId);
                if (change == null) return;
                csId = last.ItemId;
                if (content == x.Proposed) last.Changes.Remove(change);
                else { change.Before = x.Proposed; change.After = content; }
                last.Touch();
            });
            EachLoading(x.WorkspaceId, x.ComponentId, (sandbox, sb, l) =>
            {
                string rel = InShare(l, x.Path);
                if (rel == null) return;
                Write64(Full(sandbox, rel), content);
                if (content == null) sb.Base.Remove(rel); else sb.Base[rel] = content;
            });
            if (csId != null) ResolutionOnServer(x.RepositoryUrl, x.WorkspaceId, x.ComponentId, csId, x.Path, x.ItemId, content, content == x.Proposed);
            UpdateConflicts(cs =>
            {
                cs.Conflicts.RemoveAll(y => Same(x, y));
                if (content != x.Proposed && csId != null) { x.Merged = true; x.MergedInto = csId; cs.Conflicts.Add(x); }
            });
        }

        // The state merged into a change of an outgoing change set by a resolve (named by the
        // accepted change set that made it), or null.
        static string MergedState(string changeSetId, string itemId)
        {
            return ReadConflicts().Conflicts.FirstOrDefault(x => x.Merged && x.MergedInto == changeSetId && x.ItemId == itemId)?.IncomingChangeSetId;
        }

        // Undoes the merges of the changes named: each goes back to the workspace's own content,
        // and its conflict is open again.
        static object UndoMerges(Dictionary<string, List<string>> p)
        {
            string ws = Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId");
            var undo = Objects(p, "changesToUndo");
            var merges = ReadConflicts().Conflicts.Where(x => x.Merged && x.WorkspaceId == ws && undo.Any(u => Str(u, "changeSetItemId") == x.MergedInto
                && (Strs(u, "versionableItemIds").Count == 0 || Strs(u, "versionableItemIds").Contains(x.ItemId)))).ToList();
            foreach (var x in merges)
            {
                UpdateStore(s =>
                {
                    var change = s.ChangeSets.TryGetValue(x.MergedInto, out var cs) ? cs.Changes.LastOrDefault(c => c.ItemId == x.ItemId) : null;
                    if (change != null) { change.Before = x.Ancestor; change.After = x.Mine; }
                });
                EachLoading(x.WorkspaceId, x.ComponentId, (sandbox, sb, l) =>
                {
                    string rel = InShare(l, x.Path);
                    if (rel == null) return;
                    Write64(Full(sandbox, rel), x.Mine);
                    sb.Base[rel] = x.Mine;
                });
                ResolutionOnServer(x.RepositoryUrl, x.WorkspaceId, x.ComponentId, x.MergedInto, x.Path, x.ItemId, x.Mine, false);
                UpdateConflicts(cs => { foreach (var y in cs.Conflicts.Where(y => Same(x, y))) { y.Merged = false; y.MergedInto = null; } });
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // The sandbox's file of a conflicted file (a local conflict's sandbox, else the first sandbox
        // loading its component), or null; and its content there (none: its own content).
        static string SandboxFileOf(Conflict x)
        {
            foreach (string sandbox in (x.Sandbox == null ? RegisteredSandboxes() : new[] { x.Sandbox }).Where(sb => File.Exists(SandboxFile(sb))))
            {
                var l = ReadSandbox(sandbox).Components.FirstOrDefault(c => c.WorkspaceId == x.WorkspaceId && c.ComponentId == x.ComponentId);
                if (l != null && InShare(l, x.Path) != null) return Full(sandbox, InShare(l, x.Path));
            }
            return null;
        }

        static string SandboxContent(Conflict x)
        {
            string file = SandboxFileOf(x);
            return file == null ? x.Mine : Read64(file);
        }

        static object ResolveWithProposed(Dictionary<string, List<string>> p)
        {
            if (requestMethod != "POST") return null; // the evaluation (get) has nothing to report
            foreach (var x in Named(p, "conflictsToResolve")) Settle(x, x.Proposed);
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        static object ResolveAsMerged(Dictionary<string, List<string>> p)
        {
            foreach (var x in Named(p, "conflictsToResolve")) Settle(x, SandboxContent(x));
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        static object AutoResolve(Dictionary<string, List<string>> p)
        {
            foreach (var x in Named(p, "conflictsToResolve").Concat(Named(p, "itemsToResolve")))
            {
                string merged = Merge(x.Ancestor, SandboxContent(x), x.Proposed);
                if (merged != null) Settle(x, merged);
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // The local conflicts a request names in its sandbox.
        static List<Conflict> NamedLocal(Dictionary<string, List<string>> p)
        {
            string sandbox = SandboxOf(One(p, "sandboxPath")), ws = Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId");
            var asked = Objects(p, "localConflictsToResolve");
            return ReadConflicts().Conflicts.Where(x => x.Sandbox == sandbox && x.WorkspaceId == ws
                && asked.Any(a => Str(a, "componentItemId") == x.ComponentId && Str(a, "versionableItemId") == x.ItemId)).ToList();
        }

        static object ResolveLocalConflictsAsMerged(Dictionary<string, List<string>> p)
        {
            var named = NamedLocal(p);
            UpdateConflicts(cs => cs.Conflicts.RemoveAll(x => named.Any(y => Same(x, y))));
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        static object AutoResolveLocalConflicts(Dictionary<string, List<string>> p)
        {
            var merged = new List<Conflict>();
            foreach (var x in NamedLocal(p))
            {
                var l = ReadSandbox(x.Sandbox).Components.FirstOrDefault(c => c.WorkspaceId == x.WorkspaceId && c.ComponentId == x.ComponentId);
                if (l == null || InShare(l, x.Path) == null) continue;
                string file = Full(x.Sandbox, InShare(l, x.Path)), result = Merge(x.Ancestor, Read64(file), x.Proposed);
                if (result == null) continue;
                Write64(file, result);
                merged.Add(x);
            }
            UpdateConflicts(cs => cs.Conflicts.RemoveAll(x => merged.Any(y => Same(x, y))));
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // Line by line, for three contents of the same line count: each line as the side that
        // changed it (as both, where both changed it alike); null where both changed a line
        // differently or the line counts differ.
        static string Merge(string ancestor, string mine, string proposed)
        {
            if (ancestor == null || mine == null || proposed == null) return null;
            Func<string, string[]> lines = b => Encoding.UTF8.GetString(Convert.FromBase64String(b)).Split('\n');
            string[] a = lines(ancestor), m = lines(mine), t = lines(proposed);
            if (a.Length != m.Length || a.Length != t.Length) return null;
            var result = new string[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                if (m[i] == t[i] || t[i] == a[i]) result[i] = m[i];
                else if (m[i] == a[i]) result[i] = t[i];
                else return null;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Join("\n", result)));
        }
    }
}
