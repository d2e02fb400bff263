// Stand-in SCM service of the repository server for Replace With Baseline as the stand-in daemon
// does it (part of ScmServices, registered by RegisterBaselineServices): the stand-ins' own request
// StandInReplaceComponent on the SCM service (the client sends its replace to its daemon only). The
// workspace's component then stands at the baseline (entered in its baseline history) and holds the
// change sets the baseline was made of and no others: those it held besides are discarded out of
// it (its change set searches, histories and files leave them out), those it lacked are added with
// their file versions, as a delivered change set is. Written from the client's callers only.
using System.Collections.Generic;

namespace Stubs
{
    public partial class ScmServices
    {
        /// <summary>A workspace's component replaced with a baseline of it, answered with the baseline and the change sets it was made of.</summary>
        private ServiceAnswer ReplaceComponent(ServiceCall call)
        {
            lock (stateLock)
            {
                ServiceAnswer entered = EnterBaseline(call);
                if (entered.Status != 200)
                {
                    return entered;
                }
                string workspaceId = call.Parameters["workspaceItemId"], baselineId = call.Parameters["baselineItemId"];
                string componentId = baselines.Find(b => b.ItemId == baselineId).ComponentId;
                List<string> held;
                if (!baselineChangeSets.TryGetValue(baselineId, out held))
                {
                    held = new List<string>();
                }
                foreach (StoredChangeSet cs in changeSets.FindAll(c => c.WorkspaceId == workspaceId && c.ComponentId == componentId && !held.Contains(c.ItemId)))
                {
                    suspendedFrom[cs.ItemId] = workspaceId;
                }
                AddChangeSets(workspaceId, held);
                return entered;
            }
        }
    }
}
