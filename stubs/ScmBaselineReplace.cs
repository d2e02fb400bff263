// Stand-in SCM service of the repository server for Replace With Baseline as the stand-in daemon
// does it (part of ScmServices, registered by RegisterBaselineServices): the stand-ins' own request
// StandInReplaceComponent on the SCM service (the client sends its replace to its daemon only). The
// workspace's component then stands at the baseline (entered in its baseline history) and holds the
// change sets the baseline was made of and no others: those it held besides are discarded out of
// it (its change set searches, histories and files leave them out), those it lacked are added with
// their file versions, as a delivered change set is. Replace in Flow Target as the daemon does it
// (its own request StandInReplaceWithWorkspace) holds a workspace's component so at the change sets
// another workspace's holds, and puts it at that one's current baseline. Written from the client's
// callers only.
using System;
using System.Collections.Generic;
using System.Linq;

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
                HoldOnly(workspaceId, componentId, held);
                return entered;
            }
        }

        /// <summary>
        /// A workspace's component replaced with another workspace's (Replace in Flow Target): it
        /// then holds the change sets the other holds of it and no others, and stands at the other's
        /// current baseline of it; answered with those change sets.
        /// </summary>
        private ServiceAnswer ReplaceWithWorkspace(ServiceCall call)
        {
            string workspaceId = call.Parameters["workspaceItemId"] ?? string.Empty, sourceId = call.Parameters["sourceItemId"] ?? string.Empty;
            string componentId = call.Parameters["componentItemId"] ?? string.Empty;
            lock (stateLock)
            {
                if (!workspaces.ContainsKey(workspaceId) || !workspaces[workspaceId].Components.ContainsKey(componentId) || !workspaces.ContainsKey(sourceId))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No component " + componentId + " in workspace " + workspaceId + " or no workspace " + sourceId);
                }
                List<string> held = HeldChangeSets(sourceId, componentId);
                HoldOnly(workspaceId, componentId, held);
                BaselineEntry at = Current(sourceId, componentId), now = Current(workspaceId, componentId);
                if (at != null && (now == null || now.BaselineId != at.BaselineId))
                {
                    baselineEntries.Add(new BaselineEntry { WorkspaceId = workspaceId, ComponentId = componentId, BaselineId = at.BaselineId, ById = ContributorId(call.UserId), Added = Tick() });
                }
                return ServiceAnswer.Value(new JsonObject().Add("changeSetItemIds", held));
            }
        }

        /// <summary>The change sets a workspace's component holds (less those suspended or discarded out of it).</summary>
        private List<string> HeldChangeSets(string workspaceId, string componentId)
        {
            return changeSets.Where(c => c.WorkspaceId == workspaceId && c.ComponentId == componentId && !SuspendedFrom(c.ItemId, workspaceId)).Select(c => c.ItemId).Distinct().ToList();
        }

        /// <summary>A workspace's component holding the change sets named and no others: those it held besides are discarded out of it, those it lacked added.</summary>
        private void HoldOnly(string workspaceId, string componentId, List<string> held)
        {
            foreach (StoredChangeSet cs in changeSets.FindAll(c => c.WorkspaceId == workspaceId && c.ComponentId == componentId && !held.Contains(c.ItemId)))
            {
                suspendedFrom.Add(Tuple.Create(cs.ItemId, workspaceId));
            }
            AddChangeSets(workspaceId, held);
        }
    }
}
