// Stand-in daemon: baselines, snapshots, components and the custom attributes of the editors.
// Serves CreateBaselines, UpdateBaseline, BaselineHierarchy, the baselines of a component in a
// workspace (GetBaselines with a workspace) and by the start of their name, CreateBaselineSet,
// UpdateBaselineSet (rename, promote/move to another owner), RemoveBaselineSet, BaselineSets (the
// snapshots of a workspace), DeleteWorkspace, PutComponent (name, owner, read scope) and the
// custom attributes of workspaces, baselines and snapshots (get and set). It keeps none of these
// itself: they are made, changed and read on the login's repository server (the stand-in
// ScmServices), with the client's own server requests where it has them (the baseline query
// RunQuery, the snapshot query) and otherwise with requests the stand-ins invent between
// themselves (ScmService/StandIn...: a workspace's baseline history, create/update baseline,
// create/update/delete snapshot, delete workspace, put component, custom attributes). A deleted
// workspace and a renamed component change the daemon's store too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        const string Core = "com.ibm.team.filesystem.rest.client.core:";

        // A baseline as the server's baseline query answers it (ScmBaseline, with the time of its last
        // change and who made it), as BaselineDTO.
        static Dictionary<string, object> BaselineDto(Dictionary<string, object> b, string repo)
        {
            return Typed(Core + "BaselineDTO", new Dictionary<string, object>
            {
                { "itemId", Str(b, "itemId") }, { "id", int.Parse(Str(b, "id")) }, { "name", Str(b, "name") }, { "comment", Str(b, "comment") },
                { "componentItemId", Str(Obj(b, "component"), "itemId") }, { "componentName", Str(Obj(b, "component"), "name") },
                { "repositoryURL", repo }, { "repositoryId", RepositoryId(repo) }, { "creationDate", b["creationDate"] }, { "modifiedDate", b["modificationDate"] },
                { "creatorContributorItemId", Str(Obj(b, "creator"), "itemId") }, { "creatorContributorName", Str(Obj(b, "creator"), "name") },
                { "modifierContributorName", Str(Obj(b, "modifier"), "name") },
            });
        }

        // The baselines of the repository (of a component, when one is named), with the client's baseline query.
        static List<Dictionary<string, object>> ServerBaselines(string repo, string component)
        {
            var found = ServerValue(repo, "POST", RichService + "/RunQuery", Form("resultType", "com.ibm.team.scm.Baseline", "criteria", component == null ? null : "Component:" + component));
            if (found == null) throw new Exception("The baselines can't be read at " + repo);
            return Objs(found, "items");
        }

        static Dictionary<string, object> ServerBaseline(string repo, string baselineItemId)
        {
            return ServerBaselines(repo, null).FirstOrDefault(b => Str(b, "itemId") == baselineItemId) ?? throw new Exception("No baseline " + baselineItemId + " at " + repo);
        }

        // The baseline picker's name box: names that begin with the text (ignoring case when asked).
        static bool NameBegins(Dictionary<string, object> baseline, Dictionary<string, List<string>> p)
        {
            string filter = One(p, "baselineNameFilter");
            return string.IsNullOrEmpty(filter) || (Str(baseline, "name") ?? "").StartsWith(filter, Flag(p, "baselineNameIgnoreCase") ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        // The baselines a workspace's components stood at, oldest first (stand-in request).
        static List<Dictionary<string, object>> WorkspaceBaselineEntries(string repo, string workspaceItemId)
        {
            var found = ServerValue(repo, "GET", ScmService + "/StandInWorkspaceBaselines", Form("workspaceItemId", workspaceItemId));
            if (found == null) throw new Exception("The baselines of " + workspaceItemId + " can't be read at " + repo);
            return Objs(found, "entries");
        }

        // The baseline a workspace's component stands at on the server; where no server answers for
        // the workspace, the daemon's own initial baseline of the component.
        static Dictionary<string, object> ComponentBaseline(Workspace w, string component)
        {
            var onServer = ServerValue(w.RepositoryUrl, "GET", ScmService + "/StandInWorkspaceBaselines", Form("workspaceItemId", w.ItemId));
            if (onServer == null)
                return Typed(Core + "BaselineDTO", new Dictionary<string, object> { { "itemId", component + "-initial" }, { "id", 1 }, { "name", "Initial Baseline" }, { "componentItemId", component } });
            var entry = Objs(onServer, "entries").LastOrDefault(e => Str(e, "componentItemId") == component);
            return entry == null ? null : BaselineDto(Obj(entry, "baseline"), w.RepositoryUrl);
        }

        // Show Baselines of a component in a workspace, the picker in a workspace or stream and
        // Compare's current baseline: the workspace's baseline history of the component, newest
        // first, at most max entries.
        static object BaselinesInWorkspace(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl"), component = One(p, "componentItemId");
            var entries = WorkspaceBaselineEntries(repo, One(p, "workspaceItemId"))
                .Where(e => (component == null || Str(e, "componentItemId") == component) && NameBegins(Obj(e, "baseline"), p)).Reverse().ToList();
            int total = entries.Count;
            if (int.TryParse(One(p, "max"), out int max) && max > 0) entries = entries.Take(max).ToList();
            return new Dictionary<string, object>
            {
                { "baselineHistoryEntriesInWorkspace", entries.Select(e => (object)Typed("com.ibm.team.filesystem.rest.client.sync:BaselineHistoryEntryDTO", new Dictionary<string, object>
                    { { "baseline", BaselineDto(Obj(e, "baseline"), repo) }, { "deliveredByItemId", Str(e, "addedById") }, { "deliveryDate", e["dateAdded"] } })).ToList() },
                { "totalEntries", total },
            };
        }

        // A baseline of each component as its workspace holds it, made on the workspace's server.
        static object CreateBaselines(Dictionary<string, List<string>> p)
        {
            var made = new List<object>();
            foreach (var r in Objects(p, "requests"))
            {
                string repo = Str(Obj(r, "workspace"), "repositoryUrl");
                var b = ServerValue(repo, "POST", ScmService + "/StandInCreateBaseline", Form("workspaceItemId", Str(Obj(r, "workspace"), "workspaceItemId"),
                    "componentItemId", Str(r, "componentItemId"), "name", Str(r, "name"), "comment", Str(r, "comment")));
                if (b == null) throw new Exception("The baseline " + Str(r, "name") + " can't be made at " + repo);
                made.Add(BaselineDto(b, repo));
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return new Dictionary<string, object> { { "cancelled", false }, { "baselines", made } };
        }

        static object UpdateBaseline(Dictionary<string, List<string>> p)
        {
            var baseline = Objects(p, "baseline").FirstOrDefault();
            string repo = Str(baseline, "repositoryUrl");
            if (ServerValue(repo, "POST", ScmService + "/StandInUpdateBaseline", Form("baselineItemId", Str(baseline, "baselineItemId"), "name", One(p, "name"), "comment", One(p, "comment"))) == null)
                throw new Exception("The baseline " + Str(baseline, "baselineItemId") + " can't be changed at " + repo);
            return null;
        }

        // A baseline with its hierarchy: itself, without sub-baselines (the stand-ins keep no
        // component hierarchy in baselines).
        static object BaselineHierarchy(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl");
            var dto = BaselineDto(ServerBaseline(repo, One(p, "baselineItemId")), repo);
            var node = Typed(Core + "BaselineHierarchyDTO", dto);
            node["_eQualifiedClassName"] = Core + "BaselineHierarchyDTO";
            node["subbaselines"] = new List<object>();
            node["ancestorPath"] = new List<object>();
            node["accessible"] = true;
            dto["hierarchy"] = node;
            return dto;
        }

        // A snapshot (ScmSnapshot, as the server's snapshot query answers it) as BaselineSetDTO.
        static Dictionary<string, object> SnapshotDto(Dictionary<string, object> s, string repo)
        {
            Func<string, long> millis = t => t == null ? 0 : (long)(DateTime.Parse(t, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) - new DateTime(1970, 1, 1)).TotalMilliseconds;
            return Typed(Core + "BaselineSetDTO", new Dictionary<string, object>
            {
                { "itemId", Str(s, "itemId") }, { "name", Str(s, "name") }, { "repositoryURL", repo }, { "repositoryId", RepositoryId(repo) },
                { "baselineItemIds", Strs(s, "baselineItemIds") }, { "ownerWorkspaceItemId", Str(Obj(s, "owner"), "itemId") },
                { "creatorContributorItemId", Str(Obj(s, "creator"), "itemId") },
                { "creationDate", millis(Str(s, "creationDate")) }, { "modifiedDate", millis(Str(s, "modificationDate")) },
            });
        }

        // A snapshot of the workspace's baselines (the components named included, or left out),
        // made on its server.
        static object CreateBaselineSet(Dictionary<string, List<string>> p)
        {
            var ws = Objects(p, "workspace").FirstOrDefault();
            string repo = Str(ws, "repositoryUrl");
            var form = new List<string> { "workspaceItemId", Str(ws, "workspaceItemId"), "name", One(p, "name"), "comment", One(p, "comment"), "includes", Flag(p, "isComponentIncludesList") ? "true" : "false" };
            foreach (string c in p.TryGetValue("componentItemIds", out var l) ? l : new List<string>()) form.AddRange(new[] { "componentItemIds", c });
            var s = ServerValue(repo, "POST", ScmService + "/StandInCreateSnapshot", Form(form.ToArray()));
            if (s == null) throw new Exception("The snapshot " + One(p, "name") + " can't be made at " + repo);
            return new Dictionary<string, object> { { "cancelled", false }, { "baselineSet", SnapshotDto(s, repo) } };
        }

        // A snapshot renamed, its comment changed, or moved to another owner (promoted to a
        // stream, or out of a workspace being deleted).
        static object UpdateBaselineSet(Dictionary<string, List<string>> p)
        {
            var set = Objects(p, "baselineSet").FirstOrDefault();
            string repo = Str(set, "repositoryUrl");
            if (ServerValue(repo, "POST", ScmService + "/StandInUpdateSnapshot", Form("snapshotItemId", Str(set, "baselineSetItemId"), "name", One(p, "name"),
                "comment", One(p, "comment"), "ownerItemId", Str(Objects(p, "promotionWorkspace").FirstOrDefault(), "workspaceItemId"))) == null)
                throw new Exception("The snapshot " + Str(set, "baselineSetItemId") + " can't be changed at " + repo);
            return null;
        }

        static object RemoveBaselineSet(Dictionary<string, List<string>> p)
        {
            var set = Objects(p, "baselineSet").FirstOrDefault();
            string repo = Str(set, "repositoryUrl");
            if (ServerText(repo, "POST", "service/" + ScmService + "/StandInDeleteSnapshot", Form("snapshotItemId", Str(set, "baselineSetItemId"))) == null)
                throw new Exception("The snapshot " + Str(set, "baselineSetItemId") + " can't be deleted at " + repo);
            return null;
        }

        // The snapshots a workspace owns, with the client's snapshot query (owner: the workspace).
        static object BaselineSets(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl");
            var found = ServerValue(repo, "POST", RichService + "/RunQuery", Form("resultType", "com.ibm.team.scm.BaselineSet", "criteria", "Owner:workspace\n" + One(p, "workspaceItemId")));
            if (found == null) throw new Exception("The snapshots can't be read at " + repo);
            return new Dictionary<string, object> { { "baselineSets", Objs(found, "items").Where(s => Str(Obj(s, "owner"), "itemId") == One(p, "workspaceItemId")).Select(s => (object)SnapshotDto(s, repo)).ToList() } };
        }

        // A workspace or stream (and its peer, when one is named) deleted on its server and from the store.
        static object DeleteWorkspace(Dictionary<string, List<string>> p)
        {
            foreach (var ws in Objects(p, "workspace").Concat(Objects(p, "peerWorkspace")))
            {
                string repo = Str(ws, "repositoryUrl"), id = Str(ws, "workspaceItemId");
                if (id == null) continue;
                if (ServerText(repo, "POST", "service/" + ScmService + "/StandInDeleteWorkspace", Form("workspaceItemId", id)) == null && ServerValue(repo, "GET", ScmService + "/Workspace", Form("workspaceItemId", id)) != null)
                    throw new Exception("The workspace " + id + " can't be deleted at " + repo);
                UpdateStore(s => s.Workspaces.Remove(WsKey(repo, id)));
            }
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // A component's name, owner and read scope (and the item it defers to: the one named, else
        // as the scope defers to its new owner) changed on its server; a new name also in the
        // workspaces of the store that hold it.
        static object PutComponent(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl"), component = One(p, "componentItemId"), name = One(p, "name");
            var scope = Objects(p, "readScope").FirstOrDefault();
            if (ServerValue(repo, "POST", ScmService + "/StandInPutComponent", Form("componentItemId", component, "name", name, "ownerItemId", One(p, "newOwnerItemId"),
                "ownerItemType", One(p, "newOwnerItemType"), "readScope", Str(scope, "scope"),
                "readDefersTo", Str(scope, "defer_to") ?? OwnerDefersTo(repo, Str(scope, "scope"), One(p, "newOwnerItemId")))) == null)
                throw new Exception("The component " + component + " can't be changed at " + repo);
            if (name != null)
                UpdateStore(s => { foreach (var w in s.Workspaces.Values.Where(w => w.RepositoryUrl == repo && w.Components.ContainsKey(component))) w.Components[component] = name; });
            Notify("SyncViewDTORefreshNotification", null, null);
            return null;
        }

        // The custom attributes of a workspace, baseline or snapshot as its server keeps them.
        static List<object> CustomAttributes(string repo, string itemId)
        {
            var kept = ServerValue(repo, "GET", ScmService + "/StandInCustomAttributes", Form("itemId", itemId));
            if (kept == null) throw new Exception("The custom attributes of " + itemId + " can't be read at " + repo);
            return Objs(kept, "attributes").Select(a => (object)Typed("com.ibm.team.scm:Property", new Dictionary<string, object> { { "key", Str(a, "key") }, { "value", Str(a, "value") } })).ToList();
        }

        static object SetCustomAttributes(string repo, string itemId, Dictionary<string, List<string>> p)
        {
            var form = new List<string> { "itemId", itemId };
            foreach (var a in Objects(p, "setCustomAttrs")) form.AddRange(new[] { "set", Json.Serialize(new Dictionary<string, object> { { "key", Str(a, "propertyName") }, { "value", Str(a, "propertyValue") } }) });
            foreach (string name in p.TryGetValue("unsetCustomAttrs", out var l) ? l : new List<string>()) form.AddRange(new[] { "unset", name });
            if (ServerText(repo, "POST", "service/" + ScmService + "/StandInCustomAttributes", Form(form.ToArray())) == null)
                throw new Exception("The custom attributes of " + itemId + " can't be saved at " + repo);
            return null;
        }

        // The stream/workspace editor: get (a workspace named by itself) and save (a workspace nested in the parameters).
        static object WorkspaceCustomAttributes(Dictionary<string, List<string>> p)
        {
            var nested = Objects(p, "workspace").FirstOrDefault();
            if (nested != null) return SetCustomAttributes(Str(nested, "repositoryUrl"), Str(nested, "workspaceItemId"), p);
            Store s = ReadStore();
            var w = Ws(s, new Dictionary<string, object> { { "repositoryUrl", One(p, "repositoryUrl") }, { "workspaceItemId", One(p, "workspaceItemId") } });
            return new Dictionary<string, object> { { "workspace", WorkspaceDetails(w, false, false, false, false) }, { "customAttributes", CustomAttributes(w.RepositoryUrl, w.ItemId) } };
        }

        static object ItemCustomAttributes(Dictionary<string, List<string>> p, string key, string idKey, bool set)
        {
            var item = Objects(p, key).FirstOrDefault();
            if (set) return SetCustomAttributes(Str(item, "repositoryUrl"), Str(item, idKey), p);
            return new Dictionary<string, object> { { "customAttributes", CustomAttributes(Str(item, "repositoryUrl"), Str(item, idKey)) } };
        }
    }
}
