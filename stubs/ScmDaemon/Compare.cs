// Stand-in daemon: the compare service (ICompareRestClient, written from OpenCompareEditor), a
// stand-in for the daemon's compare window. Each request's states are written to files of a new
// temp folder (one subfolder per side, each file named after the file) and, where an external
// tool is given (the client's command line: the quoted executable, then the arguments with
// ${file1Path}, ${file2Path}, ${file1Title}, ${file2Title}, ${ancestorFilePath},
// ${ancestorFileTitle}, ${mergeFilePath} and ${mergeFileTitle} in them) and its policy takes the
// file (always; inclusive: the file name matches one of the patterns; exclusive: none), the tool is
// started on them and not waited for; without one (the daemon's own compare window, not rebuilt
// here) nothing is opened:
//  - ShowFileItemCompare: two states of a file in the repository (Change Summary's compare, the
//    change set views, the history's compares): file1 the before state, file2 the after state,
//    each named with its label suffix and titled with its path hint (a side without one: the
//    other's) and suffix;
//  - ShowLocalFileChangeCompare: the file on disk (file1, also the merge file: found at the path
//    the request gives, in its sandbox or as given; empty where it is gone) against a state of it
//    in the repository (file2; none: empty); for a folder (no content, no tool) nothing is written;
//  - ShowConflictCompare (by the id the sync view gives a conflict), ShowVersionableChangeCompare
//    (a workspace component's file: its change in the component's current patch, else its
//    conflict) and ShowPropertyChangeDetailCompare (the same change; no tool is ever given, and the
//    stand-in keeps no property change details): three-way, the conflict's own content (file1), the
//    proposed one (file2) and their common ancestor as the daemon keeps them; the merge file is the
//    sandbox's file (where no sandbox loads it, a copy of the own content).
// A repository state's content is read from the login's server (its content service). The
// compare requests answer the compare properties they were sent, which the client keeps.
// Also the state ids the sync view gives (Program.cs, Conflicts.cs), as the login's server holds
// them: a change's state before its change set and the one its last check-in left (the server's
// change set), a local change's state in the workspace, a conflict's ancestor, proposed and selected
// states, and the proposed state a merged change started from.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ScmDaemon
{
    public static partial class Program
    {
        static readonly Dictionary<string, Func<Dictionary<string, List<string>>, object>> CompareRequests = new Dictionary<string, Func<Dictionary<string, List<string>>, object>>
        {
            { "ShowFileItemCompare", ShowFileItemCompare },
            { "ShowLocalFileChangeCompare", ShowLocalFileChangeCompare },
            { "ShowConflictCompare", p => { ThreeWay(ConflictById(int.Parse(One(p, "id") ?? "0")), Objects(p, "externalTool").FirstOrDefault()); return null; } },
            { "ShowVersionableChangeCompare", p => { ThreeWay(ChangeOf(p), Objects(p, "externalTool").FirstOrDefault()); return One(p, "compareProperties"); } },
            { "ShowPropertyChangeDetailCompare", p => { ThreeWay(ChangeOf(p), null); return null; } },
        };

        static string CompareFolder() { return Path.Combine(Path.GetTempPath(), "scm-compare" + NewId()); }

        // A file's state in the repository written to a file: its content as the login's server
        // gives it (no state, as for an added or deleted file: empty).
        static void WriteState(string repo, string item, string state, string file)
        {
            string content = state == null ? "" : ServerContent64(repo, item, item, state)
                ?? throw new Exception("The content of " + item + " at " + state + " can't be read at " + repo);
            Write64(file, content);
        }

        static string ShowFileItemCompare(Dictionary<string, List<string>> p)
        {
            string item = One(p, "itemId"), folder = CompareFolder(), name = null;
            var values = new Dictionary<string, string>();
            foreach (var side in new[] { ("before", "file1"), ("after", "file2") })
            {
                string hint = One(p, side.Item1 + "PathHint") ?? One(p, "beforePathHint") ?? One(p, "afterPathHint") ?? item, suffix = One(p, side.Item1 + "LabelSuffix") ?? "";
                name = hint.Split('/', '\\').Last();
                string file = Path.Combine(folder, side.Item1, Path.GetFileNameWithoutExtension(name) + suffix + Path.GetExtension(name));
                WriteState(One(p, "repositoryUrl"), item, One(p, side.Item1 + "StateId"), file);
                values[side.Item2 + "Path"] = file;
                values[side.Item2 + "Title"] = hint + suffix;
            }
            StartTool(Objects(p, "externalTool").FirstOrDefault(), name, values);
            return One(p, "compareProperties");
        }

        static string ShowLocalFileChangeCompare(Dictionary<string, List<string>> p)
        {
            if (One(p, "versionableItemType") != "file") return One(p, "compareProperties"); // a folder has no content (and is given no tool)
            string sandbox = One(p, "sandboxPath"), path = (One(p, "path") ?? "").Replace('\\', '/'), state = One(p, "stateId"), folder = CompareFolder(), name = path.Split('/', '\\').Last();
            string local = new[] { sandbox == null ? null : Full(sandbox, path.TrimStart('/', '\\')), path }.FirstOrDefault(File.Exists);
            if (local == null) Write64(local = Path.Combine(folder, "local", name), "");
            string remote = Path.Combine(folder, "remote", name);
            WriteState(One(p, "repositoryUrl"), One(p, "itemId"), state, remote);
            StartTool(Objects(p, "externalTool").FirstOrDefault(), name, new Dictionary<string, string>
                { { "file1Path", local }, { "file1Title", local }, { "file2Path", remote }, { "file2Title", path + " (" + state + ")" }, { "mergeFilePath", local }, { "mergeFileTitle", local } });
            return One(p, "compareProperties");
        }

        // An open conflict by its id (also one moved into a current patch).
        static Conflict ConflictById(int id)
        {
            return ReadConflicts().Conflicts.Where(x => !x.Merged).Concat(ReadCurrentPatches().Patches.SelectMany(x => x.Changes)).FirstOrDefault(x => x.Id == id)
                ?? throw new NotFound("No conflict " + id);
        }

        // The change of a workspace component's file a request names: in the component's current
        // patch, else the workspace's conflict of the file.
        static Conflict ChangeOf(Dictionary<string, List<string>> p)
        {
            string ws = Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId"), comp = One(p, "componentId"), item = One(p, "versionableId");
            return ReadCurrentPatches().Patches.Where(x => x.WorkspaceId == ws && x.ComponentId == comp).SelectMany(x => x.Changes)
                .Concat(ReadConflicts().Conflicts.Where(x => !x.Merged && x.Sandbox == null && x.WorkspaceId == ws && x.ComponentId == comp)).FirstOrDefault(x => x.ItemId == item)
                ?? throw new NotFound("No change of " + item + " in " + ws);
        }

        static void ThreeWay(Conflict x, Dictionary<string, object> tool)
        {
            string folder = CompareFolder(), name = Path.GetFileName(x.Path), merge = SandboxFileOf(x);
            var values = new Dictionary<string, string>();
            foreach (var side in new[] { ("file1", "mine", x.Mine), ("file2", "proposed", x.Proposed), ("ancestorFile", "ancestor", x.Ancestor) })
            {
                string file = Path.Combine(folder, side.Item2, name);
                Write64(file, side.Item3 ?? "");
                values[side.Item1 + "Path"] = file;
                values[side.Item1 + "Title"] = x.Path + " (" + side.Item2 + ")";
            }
            if (merge == null) Write64(merge = Path.Combine(folder, "merged", name), x.Mine ?? "");
            values["mergeFilePath"] = merge;
            values["mergeFileTitle"] = x.Path + " (merged)";
            StartTool(tool, name, values);
        }

        // Starts the tool given, where its policy takes the file, with the values in its arguments.
        static void StartTool(Dictionary<string, object> tool, string name, Dictionary<string, string> values)
        {
            string command = Str(tool, "externalTool"), policy = Str(tool, "policy");
            bool matches = (Str(tool, "filePatterns") ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(f => Regex.IsMatch(name, "^" + Regex.Escape(f).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
            if (string.IsNullOrEmpty(command) || !(policy == "inclusive" ? matches : policy != "exclusive" || !matches)) return;
            int end = command.StartsWith("\"") ? command.IndexOf('"', 1) : command.IndexOf(' ');
            if (end < 0) end = command.Length;
            string exe = command.Substring(0, end).Trim('"'), arguments = end < command.Length ? command.Substring(end + 1).Trim() : "";
            foreach (var v in values) arguments = arguments.Replace("${" + v.Key + "}", v.Value);
            using (Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false })) { }
        }

        // ---------------------------------------------------------------- state ids

        // The changes the login's server holds of a change set, by file item id, each with the state
        // before the change set and the last one it left (none where no server answers).
        static Dictionary<string, Dictionary<string, object>> ServerChanges(string repo, string changeSetId)
        {
            var found = new Dictionary<string, Dictionary<string, object>>();
            if (changeSetId != null)
                foreach (var c in Objs(Objs(ServerValue(repo, "GET", RichService + "/GetChangeSets", Form("changeSetItemIds", changeSetId)), "changeSets").FirstOrDefault(), "changes"))
                    found[Str(Obj(c, "item"), "itemId") ?? ""] = c;
            return found;
        }

        static string StateOf(Dictionary<string, Dictionary<string, object>> changes, string item, string key)
        {
            return Str(item != null && changes.TryGetValue(item, out var c) ? c : null, key);
        }

        // The state a merged change started from: the proposed state of its conflict on the login's
        // server (with no server, the accepted change set that names the merge).
        static string MergeStartState(ChangeSet cs, string item)
        {
            string accepted = MergedState(cs.ItemId, item);
            return accepted == null ? null : StateOf(ServerChanges(cs.RepositoryUrl, accepted), item, "afterStateId") ?? accepted;
        }

        // A local change's state in the workspace: of the file where it was (none for an added one).
        static string TargetState(Loaded l, Tuple<ChangeEntry, ChangeEntry> m)
        {
            var was = m.Item2 ?? m.Item1;
            var props = new Dictionary<string, object> { { "itemId", m.Item1.ItemId } };
            if (was.Before != null) AddRemoteState(props, l, was.Path);
            return props.TryGetValue("stateId", out object state) ? (string)state : null;
        }

        // A conflict as the sync view gives it, with its id and states: the accepted change's state
        // before (the common ancestor) and after (proposed) and, in the workspace, the state its own
        // last change of the file left (selected).
        static Dictionary<string, object> WithStates(Conflict x, Dictionary<string, object> dto)
        {
            var incoming = ServerChanges(x.RepositoryUrl, x.IncomingChangeSetId);
            dto["id"] = x.Id;
            dto["commonAncestorVersionableStateId"] = x.Ancestor == null ? null : StateOf(incoming, x.ItemId, "beforeStateId");
            dto["proposedContributorVersionableStateId"] = x.Proposed == null ? null : StateOf(incoming, x.ItemId, "afterStateId");
            if (x.Sandbox != null) return dto;
            Store s = ReadStore();
            s.Workspaces.TryGetValue(WsKey(x.RepositoryUrl, x.WorkspaceId), out var w);
            string own = w?.ChangeSets.LastOrDefault(id => id != x.IncomingChangeSetId && s.ChangeSets.TryGetValue(id, out var cs) && cs.Changes.Any(c => c.ItemId == x.ItemId));
            dto["selectedContributorVersionableStateId"] = x.Mine == null ? null : StateOf(ServerChanges(x.RepositoryUrl, own), x.ItemId, "afterStateId");
            return dto;
        }
    }
}
