// Stand-in daemon: Replace with a state of a workspace's history (the embedded history page's
// "replace in workspace", the workspace update's workspaceReplaceWithHistory). Each component named
// (all of the workspace's when none is) that the workspace holds is set to the seed's state,
// numbered as WorkspaceHistory.cs numbers it: it then holds the component's first n change sets of
// the seed's workspace and no others. In the store, on the login's server (those it no longer
// holds discarded out of it, those it lacked added, as the daemon's discards and accepts write
// them there) and in each sandbox loading it (reloaded from the workspace's files, as Replace With
// Baseline does).
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        static object ReplaceWithHistory(Dictionary<string, List<string>> p)
        {
            var replaces = Objects(p, "workspaceReplaceWithHistory");
            var stopped = ReplaceStopped(p, replaces);
            if (stopped != null) return stopped;
            foreach (var r in replaces)
            {
                Workspace w = null;
                var replaced = new List<string>();
                var dropped = new List<string>();
                var added = new List<string>();
                UpdateStore(s =>
                {
                    w = Ws(s, Obj(r, "workspace"));
                    var from = SeedWorkspace(s, Obj(r, "seed"), out long state);
                    var named = Strs(r, "componentItemIds");
                    replaced.AddRange((named.Count == 0 ? w.Components.Keys.ToList() : named).Where(w.Components.ContainsKey));
                    foreach (string c in replaced)
                    {
                        var held = HistoryState(s, from, c, state).ToList();
                        var now = HistoryState(s, w, c, -1).ToList();
                        dropped.AddRange(now.Except(held));
                        added.AddRange(held.Except(now));
                    }
                    w.ChangeSets.RemoveAll(dropped.Contains);
                    w.ChangeSets.AddRange(added);
                });
                SuspendedOnServer(w.RepositoryUrl, w.ItemId, dropped, "Discard");
                ChangeSetsOnServer(added);
                Store st = ReadStore();
                foreach (string c in replaced) EachLoading(w.ItemId, c, (sandbox, sb, l) => Reload(st, w, sandbox, sb, l));
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }
    }
}
