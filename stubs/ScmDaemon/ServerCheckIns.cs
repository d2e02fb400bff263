// Stand-in daemon: its check-ins, delivers and accepts written to the login's repository server
// too (where one answers), so that the server's history, file browser and change sets hold them.
// The requests are invented between the stand-ins (the client has no such request): the service
// "StandInDaemonStore" of the stand-in server, "CheckIn" (a change set of a workspace's component
// with each changed file's path in the component, item id and base64 content, or that it no longer
// changes the file) and "AddChangeSets" (change sets now in a workspace or stream). A component
// the receiving workspace or stream holds that its copy on the server lacks (one made in a
// workspace and delivered) is added to it there first, by the put the workspace editor sends.
// Nothing is kept here beyond the daemon's store.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        const string DaemonStoreService = "StandInDaemonStore";

        // A check-in into a change set of a loaded component: the change set and the files it
        // changed, as the sandbox now has them (a moved one at its new path).
        static void CheckInOnServer(Loaded l, string changeSetId, List<ChangeEntry> changes, string comment)
        {
            CheckInOnServer(l.RepositoryUrl, l.WorkspaceId, l.ComponentId, changeSetId, comment, WithMoves(changes).Select(m => m.Item1).Select(c => new Dictionary<string, object>
                { { "path", InComponent(l, c.Path) }, { "itemId", c.ItemId }, { "content", c.After } }));
        }

        // The invented CheckIn request: the change set (its comment, when one is given) and each
        // change (the file's path in the component, item id, base64 content, ...).
        static void CheckInOnServer(string repo, string workspace, string component, string changeSetId, string comment, IEnumerable<Dictionary<string, object>> changes)
        {
            var form = new StringBuilder(Form("workspaceItemId", workspace, "componentItemId", component, "changeSetItemId", changeSetId, "comment", comment));
            foreach (var c in changes) form.Append('&').Append(Form("change", Json.Serialize(c)));
            ServerText(repo, "POST", "service/" + DaemonStoreService + "/CheckIn", form.ToString());
        }

        // A resolved conflict's file in the outgoing change set: its content there now, or (dropped)
        // none, the change set no longer changing it.
        static void ResolutionOnServer(string repo, string workspace, string component, string changeSetId, string path, string itemId, string content, bool dropped)
        {
            CheckInOnServer(repo, workspace, component, changeSetId, null,
                new[] { new Dictionary<string, object> { { "path", path }, { "itemId", itemId }, { "content", content }, { "dropped", dropped } } });
        }

        // Change sets delivered or accepted: each workspace or stream of the store now holding
        // some of them gets them on its server, with their components it holds.
        static void ChangeSetsOnServer(ICollection<string> changeSetIds)
        {
            if (changeSetIds.Count == 0) return;
            Store s = ReadStore();
            foreach (var w in s.Workspaces.Values)
            {
                var held = changeSetIds.Where(w.ChangeSets.Contains).ToList();
                if (held.Count == 0) continue;
                ComponentsOnServer(w, held.Where(s.ChangeSets.ContainsKey).Select(id => s.ChangeSets[id].ComponentId));
                var form = new StringBuilder(Form("workspaceItemId", w.ItemId));
                foreach (string id in held) form.Append('&').Append(Form("changeSetItemIds", id));
                ServerText(w.RepositoryUrl, "POST", "service/" + DaemonStoreService + "/AddChangeSets", form.ToString());
            }
        }

        // Components of a workspace or stream of the store (of those named) that its copy on the
        // server lacks, added to it there and answered (null where no server answers). Without a
        // seed the server enters the component's latest baseline and its change sets are added
        // apart; with a seed workspace it takes the seed's change sets and baseline of it.
        static List<string> ComponentsOnServer(Workspace w, IEnumerable<string> componentIds, Workspace seed = null)
        {
            var onServer = ServerWorkspace(w);
            if (onServer == null) return null;
            var listed = Objs(onServer, "components").Select(c => Str(c, "itemId")).ToList();
            var added = componentIds.Distinct().Where(c => w.Components.ContainsKey(c) && !listed.Contains(c)).ToList();
            if (added.Count > 0)
                PutComponentsOnServer(w, added.Select(c => new Dictionary<string, object> { { "cmd", "addComponent" }, { "componentItemId", c },
                    { "seed", seed == null ? null : new Dictionary<string, object> { { "itemTypeId", "workspace" }, { "itemId", seed.ItemId } } } }).ToList());
            return added;
        }
    }
}
