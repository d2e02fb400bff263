// Stand-in daemon: conflicts moved into a current patch (CreateCurrentPatch), written from the
// callers in com.ibm.team.filesystem.client (MoveConflictsOperation, the port operations and the
// ports cache, which read the reply and the component's current patch as
// UpdateCurrentPatchResultDTO / CurrentPatchDTO) and com.ibm.team.filesystem.ui
// (the Pending Changes menu, which offers the move on a conflict of the unresolved folder and opens
// the port editor on the change set the current patch targets). The workspace conflicts named
// (those left by an accept, see Conflicts.cs) leave the workspace's unresolved conflicts and become
// the unresolved changes of the component's current patch: its source is the accepted change set
// of the first one moved, its target a new active change set of the workspace's component (with the
// source's comment), which takes the changes once they are resolved. The files keep their content.
// The sync view and the accept queue show the current patch. Merge patch and Remove pending
// patches (MergePatch, RemovePatch; PendingChangesTreeBuilder gives the patch's node its target
// change set, whose id they send as the pending patch id) end it: merged, each of its changes goes
// into the target change set as the sandbox's content of the file (on the login's server too);
// removed, the target takes none of them; either way the files keep their content. Kept in <daemon
// directory>/repository/current-patches.json (workspace, component, source and target change set,
// and the moved conflicts as they were kept).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        public class CurrentPatch
        {
            public string WorkspaceId, ComponentId, SourceChangeSetId, TargetChangeSetId;
            public List<Conflict> Changes = new List<Conflict>();
        }

        public class CurrentPatchStore
        {
            public List<CurrentPatch> Patches = new List<CurrentPatch>();
        }

        static string CurrentPatchesPath { get { return Path.Combine(daemonDir, "repository", "current-patches.json"); } }
        static CurrentPatchStore ReadCurrentPatches() { return WithFile(CurrentPatchesPath, () => new CurrentPatchStore(), c => false); }
        static void UpdateCurrentPatches(Action<CurrentPatchStore> a) { WithFile(CurrentPatchesPath, () => new CurrentPatchStore(), c => { a(c); return true; }); }

        // The named conflicts of the component join its current patch (a new one, with a new target
        // change set, when it has none) and are no longer the workspace's conflicts.
        static object CreateCurrentPatch(Dictionary<string, List<string>> p)
        {
            var wsParm = Objects(p, "workspace").FirstOrDefault();
            string ws = Str(wsParm, "workspaceItemId"), comp = One(p, "componentItemId");
            var moved = Named(p, "conflicts").Where(x => x.ComponentId == comp).ToList();
            if (moved.Count > 0 && ReadCurrentPatches().Patches.All(x => x.WorkspaceId != ws || x.ComponentId != comp))
            {
                string source = moved[0].IncomingChangeSetId;
                string comment = source != null && ReadStore().ChangeSets.TryGetValue(source, out var cs) ? cs.Comment : "";
                var created = (Dictionary<string, object>)CreateChangeSet(new Dictionary<string, List<string>>
                    { { "workspace", p["workspace"] }, { "componentItemId", new List<string> { comp } }, { "comment", new List<string> { comment } } });
                UpdateCurrentPatches(c => c.Patches.Add(new CurrentPatch { WorkspaceId = ws, ComponentId = comp,
                    SourceChangeSetId = source, TargetChangeSetId = (string)created["changeSetItemId"] }));
            }
            if (moved.Count > 0) UpdateCurrentPatches(c => c.Patches.Single(x => x.WorkspaceId == ws && x.ComponentId == comp).Changes.AddRange(moved));
            UpdateConflicts(cs => cs.Conflicts.RemoveAll(x => moved.Any(y => Same(x, y))));
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "currentPatch", CurrentPatchOf(ws, comp) } };
        }

        // A workspace component's current patch as CurrentPatchDTO reads it, or null.
        static Dictionary<string, object> CurrentPatchOf(string workspace, string component)
        {
            var patch = ReadCurrentPatches().Patches.FirstOrDefault(x => x.WorkspaceId == workspace && x.ComponentId == component);
            return patch == null ? null : PatchDto(patch.SourceChangeSetId, patch.TargetChangeSetId, patch.Changes.Select(x => (x.ItemId, x.Path)));
        }

        // A patch as CurrentPatchDTO reads it: its source change set (by its comment), the change
        // set it targets and its changes (by item id and path), none of them resolved yet.
        static Dictionary<string, object> PatchDto(string source, string target, IEnumerable<(string ItemId, string Path)> changes)
        {
            string description = source != null && ReadStore().ChangeSets.TryGetValue(source, out var cs) ? cs.Comment : null;
            return new Dictionary<string, object>
            {
                { "source", new Dictionary<string, object> { { "sourceId", source }, { "sourceType", "changeset" }, { "description", description } } },
                { "targetChangeSetId", target },
                { "changes", changes.Select(x => new Dictionary<string, object> { { "versionableItemId", x.ItemId }, { "name", Path.GetFileName(x.Path) }, { "resolved", false } }).ToList() },
            };
        }

        // The current patches named by their target change set among the pending patch ids end
        // (merged or removed, see above); the ids left are those of other pending patches.
        static void EndCurrentPatches(Dictionary<string, List<string>> p, bool merge)
        {
            if (!p.TryGetValue("pendingPatchIds", out var ids)) return;
            var ended = ReadCurrentPatches().Patches.Where(x => ids.Contains(x.TargetChangeSetId)).ToList();
            foreach (var patch in merge ? ended : new List<CurrentPatch>())
                foreach (var x in patch.Changes)
                {
                    string content = SandboxContent(x);
                    UpdateStore(s => { Known(s, patch.TargetChangeSetId).Changes.Add(new ChangeEntry { Path = x.Path, ItemId = x.ItemId, Before = x.Proposed, After = content }); Known(s, patch.TargetChangeSetId).Touch(); });
                    ResolutionOnServer(x.RepositoryUrl, x.WorkspaceId, x.ComponentId, patch.TargetChangeSetId, x.Path, x.ItemId, content, false);
                }
            UpdateCurrentPatches(c => c.Patches.RemoveAll(x => ids.Contains(x.TargetChangeSetId)));
            ids.RemoveAll(id => ended.Any(x => x.TargetChangeSetId == id));
        }
    }
}
