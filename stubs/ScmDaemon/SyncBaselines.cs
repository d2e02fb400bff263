// Stand-in daemon: baselines in the sync view, delivered and accepted. A component's outgoing
// baselines are those its workspace's component stood at since it last stood at one its flow
// target's also stood at, its incoming ones the other way round (newest first), as the workspaces'
// baseline histories on their server give them (none where no server answers), each with the
// change sets it was made of that the store holds. A baseline named in a deliver or accept is
// entered in the workspace or stream it changes on that server (the stand-ins' own request
// StandInEnterBaseline: the component there then stands at it), and the change sets it was made
// of flow with it; a deliver or accept of a workspace or of components enters so the baselines
// outgoing from its source of those components (all where none are named) that the other side
// holds on its server, oldest first. It keeps nothing itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        // A workspace's baseline history on its server, oldest first; none where no server answers.
        static List<Dictionary<string, object>> BaselineHistory(Workspace w)
        {
            return w == null ? new List<Dictionary<string, object>>()
                : Objs(ServerValue(w.RepositoryUrl, "GET", ScmService + "/StandInWorkspaceBaselines", Form("workspaceItemId", w.ItemId)), "entries");
        }

        // The baselines one side's component stood at since it last stood at one the other side's
        // also stood at, newest first, as BaselineSyncDTO (change set paths as ChangeSetDto gives
        // them under the root).
        static List<object> SyncBaselines(Store s, List<Dictionary<string, object>> side, List<Dictionary<string, object>> other, string component, string root)
        {
            return Unmatched(side, other, c => c == component).AsEnumerable().Reverse().Select(e =>
            {
                var b = Obj(e, "baseline");
                return (object)new Dictionary<string, object>
                {
                    { "baselineItemId", Str(b, "itemId") }, { "baselineId", int.Parse(Str(b, "id"), CultureInfo.InvariantCulture) }, { "baselineName", Str(b, "name") },
                    { "creationDate", Str(b, "creationDate") }, { "changeSetsResolved", true },
                    { "changeSets", Strs(e, "changeSetItemIds").Where(s.ChangeSets.ContainsKey).Select(c => ChangeSetDto(s, c, root)).ToList() },
                };
            }).ToList();
        }

        // The history entries of one side's components (those the filter takes) after the last one
        // of the component at a baseline the other side's stood at, each baseline once, oldest first.
        static List<Dictionary<string, object>> Unmatched(List<Dictionary<string, object>> side, List<Dictionary<string, object>> other, Func<string, bool> components)
        {
            var held = new HashSet<string>(other.Select(e => Str(Obj(e, "baseline"), "itemId")));
            var seen = new HashSet<string>(held);
            return side.Where((e, i) => components(Str(e, "componentItemId")) && !side.Skip(i).Any(x => Str(x, "componentItemId") == Str(e, "componentItemId")
                && held.Contains(Str(Obj(x, "baseline"), "itemId"))) && seen.Add(Str(Obj(e, "baseline"), "itemId"))).ToList();
        }

        // What a deliver or accept of a workspace or of components (none named: all) moves from one
        // workspace or stream to the other: the baselines the sync view gives as outgoing from the
        // source, oldest first, of the components the receiving side holds on its server, where they
        // are entered.
        static List<string> FlowingBaselines(Workspace from, Workspace to, List<string> components)
        {
            if (to == null) return new List<string>();
            var held = Objs(ServerWorkspace(to), "components").Select(c => Str(c, "itemId")).ToList();
            return Unmatched(BaselineHistory(from), BaselineHistory(to), c => held.Contains(c) && (components.Count == 0 || components.Contains(c)))
                .Select(e => Str(Obj(e, "baseline"), "itemId")).ToList();
        }

        // The baselines named entered in the workspace or stream on its server; the change sets they
        // were made of.
        static List<string> EnterBaselines(List<string> baselines, Workspace w)
        {
            var held = new List<string>();
            foreach (string b in baselines)
            {
                var entered = ServerValue(w.RepositoryUrl, "POST", ScmService + "/StandInEnterBaseline", Form("workspaceItemId", w.ItemId, "baselineItemId", b));
                if (entered == null) throw new Exception("The baseline " + b + " can't be entered in " + w.Name + " at " + w.RepositoryUrl);
                held.AddRange(Strs(entered, "changeSetItemIds"));
            }
            return held;
        }
    }
}
