// Part of the stand-in daemon: the change set jobs of the Pending Changes view and the provider's
// menus, written from their callers in com.ibm.team.filesystem.client, com.ibm.team.filesystem.ui
// and com.ibm.team.scm.ui. It serves suspend, resume, discard and removal
// of suspended change sets; comment, current change set, complete and relocate; accept as patch
// (Reverse), merge and removal of a pending patch; and the transfer of locks. Besides the store it
// keeps <daemon directory>/repository/change-set-jobs.json: the suspended change sets of each
// workspace and the pending patches (the sandbox, workspace, component and change set each was
// made from, each file's content before it and after it).
// A suspended or discarded change set leaves its workspace and its changes leave the files of the
// sandboxes loading it (resume brings both back); the login's server is told who suspended which
// change sets. A patch's changes are written into the files of the sandboxes loading its change
// sets (the sync view shows them as local changes, and the patch as the component's patch) until
// it is merged (kept) or removed (the files put back). A lock is transferred only by the user
// holding it (the others are answered), on the server too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        public class PendingPatch
        {
            public string Sandbox, WorkspaceId, ComponentId, SourceChangeSetId;
            public List<ChangeEntry> Changes = new List<ChangeEntry>(); // sandbox-relative path, content before and after the patch
        }

        public class ChangeSetJobsState
        {
            public Dictionary<string, List<string>> Suspended = new Dictionary<string, List<string>>(); // workspace key -> its suspended change sets
            public Dictionary<string, PendingPatch> Patches = new Dictionary<string, PendingPatch>();
        }

        static string JobsPath { get { return Path.Combine(daemonDir, "repository", "change-set-jobs.json"); } }
        static ChangeSetJobsState ReadJobs() { return WithFile(JobsPath, () => new ChangeSetJobsState(), s => false); }
        static void UpdateJobs(Action<ChangeSetJobsState> a) { WithFile(JobsPath, () => new ChangeSetJobsState(), s => { a(s); return true; }); }

        static object ChangeSetJob(string method, Dictionary<string, List<string>> p)
        {
            switch (method)
            {
                case "SuspendChangeSets":
                case "DiscardChangeSets":
                    return LeaveWorkspace(Objects(p, "workspace").FirstOrDefault(), Ids(p), Objects(p, "pendingChangesDilemmaHandler").FirstOrDefault(), method == "SuspendChangeSets", Flag(p, "autoReleaseLocks"));
                case "ResumeChangeSets": return Resume(p);
                case "RemoveSuspendedChangeSets":
                    UpdateJobs(j =>
                    {
                        foreach (var kv in j.Suspended.Where(kv => kv.Key.StartsWith((One(p, "repositoryUrl") ?? "") + "|")))
                            kv.Value.RemoveAll(Ids(p).Contains);
                    });
                    SuspendedOnServer(One(p, "repositoryUrl"), null, Ids(p), "Resume");
                    break;
                case "SetChangeSetComment":
                    string commented = Str(Objects(p, "changeSet").FirstOrDefault(), "changeSetItemId") ?? "";
                    UpdateStore(s => { Known(s, commented).Comment = One(p, "comment") ?? ""; Known(s, commented).Touch(); });
                    break;
                case "SetCurrentChangeSet":
                    string current = One(p, "changeSetItemId") ?? "";
                    var cs = Known(ReadStore(), current);
                    if (!cs.Active) throw new Exception("The change set " + current + " is complete");
                    EachLoading(Str(Objects(p, "workspace").FirstOrDefault(), "workspaceItemId"), cs.ComponentId, (sandbox, sb, l) => sb.Current[l.ComponentId] = current);
                    break;
                case "CompleteChangeSets":
                    UpdateStore(s => { foreach (string id in Ids(p)) { Known(s, id).Active = false; Known(s, id).Touch(); } });
                    NoLongerCurrent(Ids(p));
                    Notify("SyncViewDTORefreshNotification", null, null);
                    return new Dictionary<string, object>();
                case "RelocateChanges": Relocate(p); break;
                case "AcceptAsPatch": return AcceptAsPatch(p);
                case "MergePatch":
                case "RemovePatch":
                    EndCurrentPatches(p, method == "MergePatch");
                    EndPatches(p, method == "MergePatch");
                    Notify("SyncViewDTORefreshNotification", null, null);
                    return method == "MergePatch" ? new Dictionary<string, object> { { "someHunksMatched", true }, { "someHunksFailed", false } } : null;
                case "TransferLockResources": return TransferLocks(p);
                default: throw new NotFound(method + " is not a change set job");
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        static List<string> Ids(Dictionary<string, List<string>> p)
        {
            return p.TryGetValue("changeSetItemIds", out var l) ? l : new List<string>();
        }

        static ChangeSet Known(Store s, string id)
        {
            if (!s.ChangeSets.TryGetValue(id, out var cs)) throw new Exception("No change set " + id);
            return cs;
        }

        // Each sandbox (of any daemon) that loads the component of the workspace, with its state,
        // which is saved afterwards.
        static void EachLoading(string ws, string component, Action<string, Sandbox, Loaded> a)
        {
            foreach (string sandbox in RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))))
                UpdateSandbox(sandbox, sb => { foreach (var l in sb.Components.Where(x => x.WorkspaceId == ws && x.ComponentId == component).ToList()) a(sandbox, sb, l); });
        }

        // A change set's changes put into (or taken out of) the files of the sandboxes loading it in
        // the workspace, as their loaded content.
        static void ApplyToSandboxes(string ws, ChangeSet cs, bool forward)
        {
            EachLoading(ws, cs.ComponentId, (sandbox, sb, l) =>
            {
                foreach (var c in (forward ? cs.Changes : Enumerable.Reverse(cs.Changes)).Where(c => InShare(l, c.Path) != null))
                {
                    string rel = InShare(l, c.Path), content = forward ? c.After : c.Before;
                    Write64(Full(sandbox, rel), content);
                    if (content == null) sb.Base.Remove(rel); else sb.Base[rel] = content;
                    if (c.ItemId != null) sb.ItemIds[rel] = c.ItemId;
                }
                l.Known.Remove(cs.ItemId);
                if (forward) l.Known.Add(cs.ItemId);
                else if (sb.Current.TryGetValue(l.ComponentId, out string cur) && cur == cs.ItemId) sb.Current.Remove(l.ComponentId);
            });
        }

        // Suspend (kept as the workspace's suspended change sets) or discard: the change sets leave
        // the workspace, the newest first (on the login's server too), and their changes the
        // sandboxes' files; the user's locks on their files are given up where the request asks to
        // release them. Pending changes in a sandbox of the workspace stop it when the handler says
        // "cancel". (Submit for review suspends its change sets here too, Reviews.cs.)
        static Dictionary<string, object> LeaveWorkspace(Dictionary<string, object> wsParm, List<string> ids, Dictionary<string, object> pending, bool suspend, bool releaseLocks = false)
        {
            string ws = Str(wsParm, "workspaceItemId");
            if (Instruction(pending, "pendingChangesInstruction", "cancel") && PendingChanges(new[] { ws }))
                return new Dictionary<string, object> { { "cancelled", true } };
            var left = new List<ChangeSet>();
            UpdateStore(s =>
            {
                var w = Ws(s, wsParm);
                foreach (string id in w.ChangeSets.Where(ids.Contains).Reverse().ToList())
                {
                    w.ChangeSets.Remove(id);
                    left.Add(Known(s, id));
                }
            });
            foreach (var cs in left) ApplyToSandboxes(ws, cs, false);
            if (releaseLocks) ReleaseMyLocks(left.SelectMany(cs => cs.Changes.Select(c => Tuple.Create(cs.ComponentId, c.ItemId))));
            if (suspend)
            {
                UpdateJobs(j =>
                {
                    string key = WsKey(Str(wsParm, "repositoryUrl"), ws);
                    if (!j.Suspended.TryGetValue(key, out var suspended)) j.Suspended[key] = suspended = new List<string>();
                    suspended.AddRange(Enumerable.Reverse(left).Select(c => c.ItemId).Where(c => !suspended.Contains(c)));
                });
            }
            SuspendedOnServer(Str(wsParm, "repositoryUrl"), ws, left.Select(c => c.ItemId), suspend ? "Suspend" : "Discard");
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // Suspended change sets go back into their workspace, in the order they were suspended, and
        // their changes into the sandboxes' files; the user locks their files in the workspace's
        // flow target where the request asks to acquire locks.
        static object Resume(Dictionary<string, List<string>> p)
        {
            var wsParm = Objects(p, "workspace").FirstOrDefault();
            string key = WsKey(Str(wsParm, "repositoryUrl"), Str(wsParm, "workspaceItemId"));
            if (Instruction(Objects(p, "pendingChangesDilemmaHandler").FirstOrDefault(), "pendingChangesInstruction", "cancel") && PendingChanges(new[] { Str(wsParm, "workspaceItemId") }))
                return new Dictionary<string, object> { { "cancelled", true } };
            var resumed = new List<string>();
            UpdateJobs(j =>
            {
                if (!j.Suspended.TryGetValue(key, out var suspended)) return;
                resumed.AddRange(suspended.Where(Ids(p).Contains));
                suspended.RemoveAll(resumed.Contains);
            });
            var back = new List<ChangeSet>();
            string stream = null;
            UpdateStore(s =>
            {
                var w = Ws(s, wsParm);
                stream = w.FlowTargetId ?? w.ItemId;
                foreach (string id in resumed.Where(x => !w.ChangeSets.Contains(x)))
                {
                    w.ChangeSets.Add(id);
                    back.Add(Known(s, id));
                }
            });
            foreach (var cs in back) ApplyToSandboxes(Str(wsParm, "workspaceItemId"), cs, true);
            if (Flag(p, "autoAcquireLocks")) LockForMe(Str(wsParm, "repositoryUrl"), stream, back.SelectMany(cs => cs.Changes.Select(c => Tuple.Create(cs.ComponentId, c.ItemId))));
            SuspendedOnServer(Str(wsParm, "repositoryUrl"), Str(wsParm, "workspaceItemId"), resumed, "Resume");
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // Change sets the login suspended (or no longer suspends: resumed or discarded), told to the
        // workspace's repository server for Team Artifacts' My Suspended Change Sets, with the
        // stand-ins' own requests Suspend, Resume and Discard (the client has none that tells the
        // server); with the workspace they leave or (resumed) go back into, none when discarded
        // while suspended.
        static void SuspendedOnServer(string repo, string ws, IEnumerable<string> ids, string request)
        {
            string form = Form(new[] { "workspaceItemId", ws }.Concat(ids.SelectMany(id => new[] { "changeSetItemIds", id })).ToArray());
            if (ids.Any()) ServerText(repo, "POST", "service/" + DaemonStoreService + "/" + request, form);
        }

        // The suspended change sets of a workspace's component, for the sync view.
        static List<Dictionary<string, object>> SuspendedOf(Store s, Workspace w, string component)
        {
            return ReadJobs().Suspended.TryGetValue(WsKey(w.RepositoryUrl, w.ItemId), out var ids)
                ? ids.Where(id => s.ChangeSets.TryGetValue(id, out var cs) && cs.ComponentId == component).Select(id => ChangeSetDto(s, id)).ToList()
                : new List<Dictionary<string, object>>();
        }

        // The changes named (by change set and versionable) move into the target change set.
        static void Relocate(Dictionary<string, List<string>> p)
        {
            UpdateStore(s =>
            {
                var target = Known(s, One(p, "targetChangeSetItemId") ?? "");
                if (!target.Active) throw new Exception("The change set " + target.ItemId + " is complete");
                foreach (var r in Objects(p, "changesToRelocate"))
                {
                    var from = Known(s, Str(r, "changeSetItemId") ?? "");
                    var moved = from.Changes.Where(c => c.ItemId == Str(r, "versionableItemId")).ToList();
                    from.Changes.RemoveAll(moved.Contains);
                    from.Touch();
                    target.Touch();
                    foreach (var c in moved)
                    {
                        var prev = target.Changes.FirstOrDefault(x => x.ItemId == c.ItemId);
                        if (prev == null) target.Changes.Add(c); else prev.After = c.After;
                    }
                }
            });
        }

        // Reverse (and accept as patch): each change set's changes (undone, when reversing) are
        // written into the files of the sandboxes that load it, as a pending patch per sandbox and
        // change set; the files' loaded content stays, so the sync view shows them as local changes.
        static object AcceptAsPatch(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            bool reverse = Flag(p, "reverse");
            var patches = new List<string>();
            foreach (string id in Ids(p))
            {
                var cs = Known(s, id);
                foreach (var w in s.Workspaces.Values.Where(x => x.RepositoryUrl == One(p, "repositoryUrl") && x.ChangeSets.Contains(id)))
                    EachLoading(w.ItemId, cs.ComponentId, (sandbox, sb, l) =>
                        {
                            var patch = new PendingPatch { Sandbox = sandbox, WorkspaceId = w.ItemId, ComponentId = cs.ComponentId, SourceChangeSetId = id };
                            foreach (var c in (reverse ? Enumerable.Reverse(cs.Changes) : cs.Changes).Where(c => InShare(l, c.Path) != null))
                            {
                                string file = Full(sandbox, InShare(l, c.Path));
                                patch.Changes.Add(new ChangeEntry { Path = InShare(l, c.Path), ItemId = c.ItemId, Before = Read64(file), After = reverse ? c.Before : c.After });
                                Write64(file, reverse ? c.Before : c.After);
                            }
                            string patchId = NewId();
                            UpdateJobs(j => j.Patches[patchId] = patch);
                            patches.Add(patchId);
                        });
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "pendingPatchIds", patches } };
        }

        // The newest pending patch of a component loaded in the sandbox, for the sync view, which
        // reports it as the component's patch (see PatchDto) while the component has no current
        // patch: its id stands as the change set it targets, which Merge patch and Remove pending
        // patches send back as the pending patch's id.
        static Dictionary<string, object> PendingPatchOf(string sandbox, Loaded l)
        {
            var patch = ReadJobs().Patches.LastOrDefault(kv => kv.Value.Sandbox == sandbox && kv.Value.WorkspaceId == l.WorkspaceId && kv.Value.ComponentId == l.ComponentId);
            return patch.Value == null ? null : PatchDto(patch.Value.SourceChangeSetId, patch.Key, patch.Value.Changes.Select(c => (c.ItemId, c.Path)));
        }

        // A merged patch's changes stay in the files (written again where they were changed since);
        // a removed one's are taken out again. Either way the patch is no longer pending.
        static void EndPatches(Dictionary<string, List<string>> p, bool merge)
        {
            var ended = new List<PendingPatch>();
            UpdateJobs(j =>
            {
                foreach (string id in p.TryGetValue("pendingPatchIds", out var l) ? l : new List<string>())
                {
                    if (!j.Patches.TryGetValue(id, out var patch)) throw new Exception("No pending patch " + id);
                    ended.Add(patch);
                    j.Patches.Remove(id);
                }
            });
            foreach (var patch in ended)
                foreach (var c in merge ? patch.Changes : Enumerable.Reverse(patch.Changes))
                    Write64(Full(patch.Sandbox, c.Path), merge ? c.After : c.Before);
        }

        // Each lock named that the current user holds goes to the target contributor: in the
        // daemon's locks and on the lock's repository server (with the stand-ins' own request
        // TransferLocks: the client has none that changes a lock's holder on the server). A lock
        // whose holder (as the daemon keeps it, else as the client names it) is neither the login
        // nor the login's contributor on its server is answered as one the user
        // doesn't hold, and stays where the handler says "cancel".
        static object TransferLocks(Dictionary<string, List<string>> p)
        {
            var handler = Objects(p, "lockDilemmaHandler").FirstOrDefault();
            var notOwned = new List<Dictionary<string, object>>();
            foreach (var l in Objects(p, "locks"))
            {
                string repo = Str(Obj(l, "workspace"), "repositoryUrl"), ws = Str(Obj(l, "workspace"), "workspaceItemId");
                string comp = Str(l, "componentItemId"), versionable = Str(Obj(l, "versionable"), "itemId"), to = Str(l, "targetContributorItemId");
                string holder = ReadStore().Locks.Where(x => x.WorkspaceId == ws && x.ComponentId == comp && x.VersionableId == versionable).Select(x => x.ContributorId).FirstOrDefault()
                    ?? Str(l, "contributorItemId"), current = Str(Contributor(repo, Me(repo)), "itemId");
                bool mine = holder == Me(repo) || holder == current;
                if (!mine && !Instruction(handler, "currentUserDoesntOwnLock", "continue"))
                {
                    notOwned.Add(LockEntryDto(new LockEntry { WorkspaceId = ws, ComponentId = comp, VersionableId = versionable }));
                    continue;
                }
                UpdateStore(s =>
                {
                    foreach (var held in s.Locks.Where(x => x.WorkspaceId == ws && x.ComponentId == comp && x.VersionableId == versionable)) held.ContributorId = to;
                });
                ServerText(repo, "POST", "service/" + RichService + "/TransferLocks", Form("streamItemId", ws, "componentItemId", comp,
                    "versionableItemId", versionable, "contributorItemId", mine ? current : holder, "targetContributorItemId", to));
            }
            Notify("LockedResourcesDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", notOwned.Count > 0 }, { "currentUserDoesntOwnLocks", notOwned } };
        }

        // Completed change sets are no longer current in the sandboxes.
        static void NoLongerCurrent(ICollection<string> ids)
        {
            foreach (string sandbox in RegisteredSandboxes().Where(x => File.Exists(SandboxFile(x))))
                UpdateSandbox(sandbox, sb => { foreach (var kv in sb.Current.Where(kv => ids.Contains(kv.Value)).ToList()) sb.Current.Remove(kv.Key); });
        }
    }
}
