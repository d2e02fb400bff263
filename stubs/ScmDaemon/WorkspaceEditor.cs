// Stand-in daemon: what the workspace editor's put and details read besides the workspace itself
// (PutWorkspace and GetWorkspaceDetails in Program.cs): the workspace asked for as the store holds
// it or its server answers for it (none where neither knows it: an error of the details request),
// the components a put created (answered so the client's follow-up gives them their read scope),
// and whether a workspace's component stands at its baseline: no change set entered in the
// workspace after the baseline it stands at on the login's server (the client's component history
// request), or, where no server answers, no change set of it in the workspace at all. Lock
// patterns and flow scopes are kept with the workspace in the store. Written from the callers only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        // The workspace the store holds or its server answers for; null for one neither knows.
        static Workspace HeldWs(Store s, Dictionary<string, object> parmsWorkspace)
        {
            string repo = Str(parmsWorkspace, "repositoryUrl"), id = Str(parmsWorkspace, "workspaceItemId");
            if (id == null) return null;
            if (s.Workspaces.TryGetValue(WsKey(repo, id), out var w)) return w;
            w = new Workspace { RepositoryUrl = repo, ItemId = id, Name = id };
            return ReadFromServer(w) ? s.Workspaces[WsKey(repo, id)] = w : null;
        }

        static Dictionary<string, object> WorkspaceDetailsError(Dictionary<string, object> parmsWorkspace)
        {
            string repo = Str(parmsWorkspace, "repositoryUrl"), id = Str(parmsWorkspace, "workspaceItemId");
            return Typed("com.ibm.team.filesystem.rest.client.workspace:GetWorkspaceDetailsErrorDTO", new Dictionary<string, object>
            {
                { "message", "No workspace or stream " + id + " in " + repo }, { "repositoryId", RepositoryId(repo) }, { "repositoryUrl", repo }, { "workspaceId", id },
            });
        }

        // The components a put made: in the workspace now, not before, and not named by the put.
        static List<object> ComponentsCreated(Workspace w, ICollection<string> before, List<Dictionary<string, object>> changes)
        {
            return w.Components.Where(c => !before.Contains(c.Key) && !changes.Any(x => Str(x, "componentItemId") == c.Key))
                .Select(c => (object)Typed(Core + "ComponentDTO", new Dictionary<string, object> { { "itemId", c.Key }, { "name", c.Value } })).ToList();
        }

        static bool AtBaseline(Workspace w, string component)
        {
            var onServer = ServerValue(w.RepositoryUrl, "GET", ScmService + "/StandInWorkspaceBaselines", Form("workspaceItemId", w.ItemId));
            if (onServer == null)
            {
                Store s = ReadStore();
                return !w.ChangeSets.Any(x => s.ChangeSets.TryGetValue(x, out var cs) && cs.ComponentId == component);
            }
            var entry = Objs(onServer, "entries").LastOrDefault(e => Str(e, "componentItemId") == component);
            var newest = Objs(ServerValue(w.RepositoryUrl, "GET", RichService + "/ComponentHistory", Form("componentItemId", component, "contextItemId", w.ItemId,
                "contextItemNamespace", "com.ibm.team.scm", "contextItemType", "Workspace", "desiredPageSize", "1")), "historyEntries").FirstOrDefault();
            if (newest == null) return true;
            long added = Millis(DateTime.Parse(Str(newest, "dateAdded"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
            return entry != null && added <= Convert.ToInt64(entry["dateAdded"], CultureInfo.InvariantCulture);
        }
    }
}
