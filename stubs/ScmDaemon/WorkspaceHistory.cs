// Stand-in daemon: a new workspace from a state in a workspace's history (the embedded history
// page's "create workspace"). A component's history in a workspace is the sequence of its change
// sets there; state n is the component after its first n change sets (-1: as it is now). The new
// workspace is created as the daemon creates workspaces (on the login's server too), with the
// seed's component (or all its components, when none is named) and those change sets. Replace
// with a history state (ReplaceWithHistory.cs) reads the seed and its states here too.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        static object WorkspaceFromHistoryReference(Dictionary<string, List<string>> p)
        {
            var seed = Objects(p, "seed").FirstOrDefault();
            string repo = One(p, "repositoryUrl") ?? Str(seed, "repositoryUrl"), component = Str(seed, "componentId");
            var from = SeedWorkspace(ReadStore(), seed, out long state);
            var created = (Dictionary<string, object>)CreateWorkspace(new Dictionary<string, List<string>>
            {
                { "repositoryUrl", new List<string> { repo } }, { "name", new List<string> { One(p, "name") } }, { "description", new List<string> { One(p, "description") } },
            });
            UpdateStore(st =>
            {
                var w = st.Workspaces[WsKey(repo, (string)created["itemId"])];
                foreach (string c in component == null ? from.Components.Keys.ToList() : new List<string> { component })
                {
                    w.Components[c] = from.Components.TryGetValue(c, out string name) ? name : c;
                    w.ChangeSets.AddRange(HistoryState(st, from, c, state));
                }
            });
            return created;
        }

        // The workspace a history reference (seed) names, and its state (-1 when none is given).
        static Workspace SeedWorkspace(Store s, Dictionary<string, object> seed, out long state)
        {
            state = long.TryParse(Str(seed, "state"), out long n) ? n : -1;
            if (Str(seed, "snapshotId") != null) throw new NotFound("Snapshot history is not kept by this stand-in daemon");
            if (!s.Workspaces.TryGetValue(WsKey(Str(seed, "repositoryUrl"), Str(seed, "workspaceId")), out var from)) throw new Exception("No workspace " + Str(seed, "workspaceId"));
            return from;
        }

        // The change sets of a component at a state of a workspace's history: its first n there
        // (all of them, as it is now, for -1).
        static IEnumerable<string> HistoryState(Store s, Workspace from, string component, long state)
        {
            var history = from.ChangeSets.Where(cs => s.ChangeSets.TryGetValue(cs, out var x) && x.ComponentId == component);
            return state < 0 ? history : history.Take((int)state);
        }
    }
}
