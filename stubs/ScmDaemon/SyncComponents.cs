// Stand-in daemon: what the sync view says of a workspace's components besides their change sets
// and baselines. A component the workspace holds that its flow target lacks is outgoing: added in
// the workspace (localAddedType), or removed in the target (targetRemovedType) where the target's
// baseline history on its server shows it once held it; one the target holds (within the flow's
// component scope) that the workspace lacks is incoming: added in the target (targetAddedType), or
// removed in the workspace (localRemovedType) where it is loaded or the workspace's history shows
// it. The workspace's components the sandbox doesn't load, and those added in the target, are
// answered as not loaded, with their change sets and baselines. A component is at its baseline in
// the workspace, and in the incoming target, as the workspace details say (AtBaseline); one locked
// in the flow target names the holder as the locks do (targetOutgoingLockedBy). It keeps nothing itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        // The members of a component's entry (its id and whether it is loaded given) that follow
        // from the workspace, its flow target, their baseline histories and the locks.
        static void ComponentState(Store s, Workspace w, Workspace target, List<Dictionary<string, object>> mine, List<Dictionary<string, object>> theirs, Dictionary<string, object> c)
        {
            string id = (string)c["componentItemId"];
            bool inWs = w.Components.ContainsKey(id), inTarget = target != null && target.Components.ContainsKey(id);
            bool targetHeld = theirs.Any(e => Str(e, "componentItemId") == id), removed = !inWs && ((bool)c["loaded"] || mine.Any(e => Str(e, "componentItemId") == id));
            c["localAddedType"] = inWs && target != null && !inTarget && !targetHeld;
            c["targetRemovedType"] = inWs && target != null && !inTarget && targetHeld;
            c["localRemovedType"] = removed;
            c["targetAddedType"] = inTarget && !inWs && !removed;
            c["atLocalBaseline"] = !inWs || AtBaseline(w, id);
            c["incomingTargetAtIncomingBaseline"] = !inTarget || AtBaseline(target, id);
            c["targetOutgoingLockedBy"] = target == null ? null : LockOwners(s.Locks.Where(l => l.RepositoryUrl == w.RepositoryUrl && l.WorkspaceId == target.ItemId
                && l.ComponentId == id && l.VersionableId == null)).FirstOrDefault();
            c["targetIncomingRepositoryLoggedIn"] = c["targetOutgoingRepositoryLoggedIn"] = logins.ContainsKey(w.RepositoryUrl ?? "");
        }

        // The components of the flow target an accept adds to the workspace: those named that the
        // workspace lacks, or (none named) those of the flow's scope its baseline history on the
        // server shows it never held (not removed in the workspace).
        static List<string> NewInTarget(Workspace w, Workspace target, List<string> named)
        {
            var scope = w.FlowScopes.TryGetValue(target.ItemId, out var sc) && sc.Count > 0 ? sc : null;
            var held = named.Count > 0 ? new List<string>() : BaselineHistory(w).Select(e => Str(e, "componentItemId")).ToList();
            return target.Components.Keys.Where(c => !w.Components.ContainsKey(c)
                && (named.Count > 0 ? named.Contains(c) : (scope == null || scope.Contains(c)) && !held.Contains(c))).ToList();
        }

        // The workspace's components the sandbox doesn't load and those its flow target adds (in the
        // flow's scope), as not loaded: their change sets and baselines (paths relative to the
        // component), suspended change sets and current patch.
        static List<Dictionary<string, object>> NotLoaded(Store s, Workspace w, Workspace target, List<Dictionary<string, object>> mine, List<Dictionary<string, object>> theirs, ICollection<string> loaded)
        {
            var scope = target != null && w.FlowScopes.TryGetValue(target.ItemId, out var sc) && sc.Count > 0 ? sc : null;
            var ids = w.Components.Keys.Concat(target == null ? new List<string>() : target.Components.Keys.Where(c => !w.Components.ContainsKey(c) && (scope == null || scope.Contains(c))));
            Func<Workspace, Workspace, string, List<object>> after = (from, to, id) => from == null ? new List<object>() : from.ChangeSets.Where(x => s.ChangeSets.ContainsKey(x)
                && s.ChangeSets[x].ComponentId == id && (to == null || !to.ChangeSets.Contains(x))).Select(x => (object)ChangeSetDto(s, x)).ToList();
            return ids.Where(id => !loaded.Contains(id)).Select(id =>
            {
                var c = new Dictionary<string, object>
                {
                    { "componentItemId", id }, { "componentName", w.Components.TryGetValue(id, out string n) ? n : target.Components[id] },
                    { "loaded", false }, { "local", w.Components.ContainsKey(id) },
                    { "outgoingChangeSetsAfterBasis", after(w, target, id) }, { "incomingChangeSetsAfterBasis", after(target, w, id) }, { "suspended", SuspendedOf(s, w, id) },
                    { "targetIncomingWorkspaceItemId", w.FlowTargetId }, { "targetOutgoingWorkspaceItemId", w.FlowTargetId },
                    { "targetIncomingWorkspaceName", target?.Name }, { "targetOutgoingWorkspaceName", target?.Name },
                    { "targetIncomingRepositoryUrl", w.RepositoryUrl }, { "targetOutgoingRepositoryUrl", w.RepositoryUrl },
                    { "targetIncomingRepositoryId", RepositoryId(w.RepositoryUrl) }, { "targetOutgoingRepositoryId", RepositoryId(w.RepositoryUrl) },
                    { "isTargetIncomingStream", target != null && target.Stream }, { "isTargetOutgoingStream", target != null && target.Stream },
                    { "outgoingBaselines", SyncBaselines(s, mine, theirs, id, null) }, { "incomingBaselines", SyncBaselines(s, theirs, mine, id, null) },
                    { "unresolved", new List<object>() }, { "currentPatch", CurrentPatchOf(w.ItemId, id) },
                };
                ComponentState(s, w, target, mine, theirs, c);
                return c;
            }).ToList();
        }
    }
}
