// Stand-in daemon: Replace in Flow Target (the workspace update's workspaceReplaceWithWorkspace,
// sent by WorkspaceUpdateByReplaceInFlowTargetOperation). Each entry's target (the flow
// target: a stream or a workspace) takes its source workspace's configuration of the components
// named (all of the source's where none are): on the target's server (the stand-ins' own request
// StandInReplaceWithWorkspace: the component there then holds the source's change sets of it and
// no others, and stands at the source's current baseline of it; a component the target lacks there
// is added to it from the source, as the workspace editor adds one from a seed workspace), in the
// store (the component's change sets, those of the source completed as a deliver completes them)
// and in each sandbox loading the target, reloaded (WorkspaceChanges.cs). Entries without a target
// or a source (the operation leaves such for nodes that describe no sync view entry) are skipped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        static object ReplaceInFlowTarget(Dictionary<string, List<string>> p)
        {
            var replaces = Objects(p, "workspaceReplaceWithWorkspace").Where(r => Str(Obj(r, "workspace"), "workspaceItemId") != null && Str(Obj(r, "sourceWorkspace"), "workspaceItemId") != null).ToList();
            var stopped = ReplaceStopped(p, replaces);
            if (stopped != null) return stopped;
            foreach (var r in replaces)
            {
                Workspace target = null, source = null;
                var named = new List<string>();
                var added = new List<string>();
                var completed = new List<string>();
                bool served = false;
                UpdateStore(s =>
                {
                    target = Ws(s, Obj(r, "workspace"));
                    source = Ws(s, Obj(r, "sourceWorkspace"));
                    var comps = Strs(r, "componentItemIds");
                    named.AddRange(source.Components.Keys.Where(c => comps.Count == 0 || comps.Contains(c)));
                    foreach (string c in named) if (!target.Components.ContainsKey(c)) target.Components[c] = source.Components[c];
                    var put = ComponentsOnServer(target, named, source);
                    served = put != null;
                    if (served) added.AddRange(put);
                    foreach (var cs in source.ChangeSets.Where(s.ChangeSets.ContainsKey).Select(x => s.ChangeSets[x]).Where(x => named.Contains(x.ComponentId) && x.Active))
                    {
                        cs.Active = false;
                        cs.Touch();
                        completed.Add(cs.ItemId);
                    }
                });
                NoLongerCurrent(completed);
                foreach (string c in named)
                {
                    var replaced = !served || added.Contains(c) ? null
                        : ServerValue(target.RepositoryUrl, "POST", ScmService + "/StandInReplaceWithWorkspace", Form("workspaceItemId", target.ItemId, "sourceItemId", source.ItemId, "componentItemId", c))
                            ?? throw new Exception("The component " + c + " of " + target.Name + " can't be replaced with " + source.Name + "'s at " + target.RepositoryUrl);
                    Store st = ReadStore();
                    Holding(Obj(r, "workspace"), c, replaced != null ? Strs(replaced, "changeSetItemIds")
                        : source.ChangeSets.Where(x => st.ChangeSets.TryGetValue(x, out var cs) && cs.ComponentId == c).ToList());
                }
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false } };
        }
    }
}
