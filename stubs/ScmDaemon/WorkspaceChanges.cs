// Stand-in daemon: changes of a workspace that reach the login's repository server as well as the
// store and the sandboxes. Replace With Baseline (the workspace update's workspaceReplaceWithBaseline)
// puts the workspace's component at the baseline on that server (the stand-ins' own request
// StandInReplaceComponent: it then holds the change sets the baseline was made of and no others);
// the store's workspace holds the same change sets of the component, and each sandbox loading it is
// reloaded from the workspace's files (the server's). Undo of checked-in changes drops the undone
// files' versions of the change set there (the invented CheckIn request, ServerCheckIns.cs) and
// discards a change set left with no changes out of the workspace there. The workspace editor's
// owner change (newOwnerItemId, newOwnerItemType: a contributor when none is given) is put on the
// server, whose owner the details then answer (built from the request where no server answers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        // What stops a replace (the answer), or null: pending changes in a sandbox loading a
        // replaced workspace when the handler says "cancel"; an out-of-sync share, as it stops an accept.
        static object ReplaceStopped(Dictionary<string, List<string>> p, List<Dictionary<string, object>> replaces)
        {
            var outOfSync = HandleOutOfSync(p);
            if (outOfSync != null) return outOfSync;
            if (Instruction(Objects(p, "pendingChangesDilemmaHandler").FirstOrDefault(), "pendingChangesInstruction", "cancel")
                && PendingChanges(replaces.Select(r => Str(Obj(r, "workspace"), "workspaceItemId")).ToList()))
                return new Dictionary<string, object> { { "cancelled", true } };
            return null;
        }

        static object ReplaceWithBaselines(Dictionary<string, List<string>> p)
        {
            var replaces = Objects(p, "workspaceReplaceWithBaseline");
            var stopped = ReplaceStopped(p, replaces);
            if (stopped != null) return stopped;
            foreach (var r in replaces)
            {
                Workspace w = null;
                UpdateStore(s => w = Ws(s, Obj(r, "workspace")));
                string baseline = Str(Obj(r, "baseline"), "baselineItemId");
                var replaced = ServerValue(w.RepositoryUrl, "POST", ScmService + "/StandInReplaceComponent", Form("workspaceItemId", w.ItemId, "baselineItemId", baseline))
                    ?? throw new Exception("The component can't be replaced with the baseline " + baseline + " in " + w.Name + " at " + w.RepositoryUrl);
                string component = Str(Obj(replaced, "component"), "itemId");
                var held = Strs(replaced, "changeSetItemIds");
                UpdateStore(s =>
                {
                    w = Ws(s, Obj(r, "workspace"));
                    w.ChangeSets.RemoveAll(c => s.ChangeSets.TryGetValue(c, out var cs) && cs.ComponentId == component && !held.Contains(c));
                    w.ChangeSets.AddRange(held.Where(c => s.ChangeSets.ContainsKey(c) && !w.ChangeSets.Contains(c)));
                });
                Store st = ReadStore();
                EachLoading(w.ItemId, component, (sandbox, sb, l) => Reload(st, w, sandbox, sb, l));
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }

        // A share's files put as its workspace holds them (the login's server's, where it answers
        // for the component), those it no longer holds deleted; the share then holds the
        // workspace's change sets of the component, and a current change set the workspace no
        // longer holds is current no more.
        static void Reload(Store st, Workspace w, string sandbox, Sandbox sb, Loaded l)
        {
            var files = ShareContent(st, w, l.ComponentId, out var ids).Where(f => InShare(l, f.Key) != null).ToDictionary(f => f.Key, f => f.Value);
            foreach (string rel in sb.Base.Keys.Where(k => Holds(l, k)).ToList())
            {
                if (!files.ContainsKey(InComponent(l, rel))) { Write64(Full(sandbox, rel), null); sb.Base.Remove(rel); }
            }
            foreach (var f in files)
            {
                string rel = InShare(l, f.Key);
                Write64(Full(sandbox, rel), f.Value);
                sb.Base[rel] = f.Value;
                sb.ItemIds[rel] = ids[f.Key];
            }
            l.Known = w.ChangeSets.Where(c => st.ChangeSets.TryGetValue(c, out var x) && x.ComponentId == l.ComponentId).ToList();
            if (sb.Current.TryGetValue(l.ComponentId, out string current) && !w.ChangeSets.Contains(current)) sb.Current.Remove(l.ComponentId);
        }

        // Checked-in changes undone: the change set no longer changes their files in the workspace
        // on its server (a move's file back at the path it was moved from); a change set left with
        // no changes is discarded out of the workspace there.
        static void UndoneOnServer(string repo, string ws, string component, string changeSetId, List<ChangeEntry> undone, bool removed)
        {
            CheckInOnServer(repo, ws, component, changeSetId, null, WithMoves(undone).Select(m => new Dictionary<string, object>
                { { "path", (m.Item2 ?? m.Item1).Path }, { "itemId", m.Item1.ItemId }, { "content", null }, { "dropped", true } }));
            if (removed) SuspendedOnServer(repo, ws, new[] { changeSetId }, "Discard");
        }

        // The owner a put names, put on the workspace's server (with its current state id) and kept
        // as that server then answers it; the handle built from the request where none answers.
        static void PutOwner(Workspace w, Dictionary<string, List<string>> p)
        {
            string owner = One(p, "newOwnerItemId"), type = One(p, "newOwnerItemType") ?? "Contributor";
            if (owner == null) return;
            string ns = type == "Contributor" ? "com.ibm.team.repository" : "com.ibm.team.process";
            var now = Obj(ServerWorkspace(w), "workspace");
            var after = now == null ? null : ServerValue(w.RepositoryUrl, "POST", ScmService + "/PutWorkspace",
                Form("itemId", w.ItemId, "stateId", Str(now, "stateId"), "ownerItemId", owner, "ownerItemType", One(p, "newOwnerItemType")));
            w.Owner = Obj(Obj(after, "workspace"), "owner")
                ?? new Dictionary<string, object> { { "_eQualifiedClassName", ns + ":" + type + "Handle" }, { "itemId", owner }, { "com.ibm.team.repository.typeName", ns + "." + type } };
        }
    }
}
