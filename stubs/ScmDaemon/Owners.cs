// Stand-in daemon: the owners and read scopes of a workspace's components, read scopes' defers-to
// and the permissions context of sandbox files, as the workspace editor and the properties window
// read them. A component the login's repository server holds is answered with its owner, read
// scope and the item that scope defers to there (the client's rich component request,
// GetComponents2); one it doesn't hold, as the login's user's and public. A defers-to is answered
// as a handle of the kind its scope defers to; a scope given without one defers to the owner
// (private to its team area) or the owner's project area (process area scope, read with the
// client's GetProcessAreas2). A file's read context is the one of its own that the server keeps
// (the client's GetVersionablePermissions), none where it reads as its component. It keeps
// nothing itself.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        // read scope -> the kind of item it defers to (namespace, type)
        static readonly Dictionary<string, string[]> DefersToKinds = new Dictionary<string, string[]>
        {
            { "process_area_scope", new[] { "com.ibm.team.process", "ProjectArea" } }, { "contributor_deferring_scope", new[] { "com.ibm.team.process", "ProjectArea" } },
            { "team_area_private_scope", new[] { "com.ibm.team.process", "TeamArea" } }, { "access_group_scope", new[] { "com.ibm.team.process", "AccessGroup" } },
        };

        // An item handle as the client's DTOs read it: its handle class and its type name.
        static Dictionary<string, object> ItemHandle(string ns, string type, string itemId)
        {
            return Typed(ns + ":" + type + "Handle", new Dictionary<string, object> { { "itemId", itemId }, { "com.ibm.team.repository.typeName", ns + "." + type } });
        }

        static Dictionary<string, object> ReadScopeDto(string scope, string defersTo)
        {
            var d = new Dictionary<string, object> { { "readScope", scope ?? "public_scope" } };
            if (defersTo != null && scope != null && DefersToKinds.TryGetValue(scope, out string[] kind)) d["defersTo"] = ItemHandle(kind[0], kind[1], defersTo);
            return Typed(Core + "ReadScopeDTO", d);
        }

        // The item a read scope given without one defers to, by the component's new owner.
        static string OwnerDefersTo(string repo, string scope, string ownerId)
        {
            if (scope == "team_area_private_scope") return ownerId;
            if (scope != "process_area_scope" || ownerId == null) return null;
            return Str(Objs(ServerValue(repo, "GET", RichService + "/GetProcessAreas2", Form("processAreaItemIds", ownerId)), "processAreas").FirstOrDefault(), "projectAreaId");
        }

        // The workspace's components as its server holds them, by item id.
        static Dictionary<string, Dictionary<string, object>> ComponentsOnServer(Workspace w)
        {
            var form = new StringBuilder(Form("skipComponentsNotFound", "true"));
            foreach (string c in w.Components.Keys) form.Append('&').Append(Form("componentItemIds", c));
            return Objs(ServerValue(w.RepositoryUrl, "GET", RichService + "/GetComponents2", form.ToString()), "components").ToDictionary(c => Str(c, "itemId"));
        }

        // A workspace component's owner and read scope added to its DTO.
        static Dictionary<string, object> WithOwner(Dictionary<string, object> d, Workspace w, Dictionary<string, Dictionary<string, object>> onServer)
        {
            onServer.TryGetValue(Str(d, "itemId"), out var kept);
            var owner = Obj(kept, "owner");
            d["owner"] = owner == null ? ItemHandle("com.ibm.team.repository", "Contributor", Me(w.RepositoryUrl))
                : ItemHandle(Str(owner, "itemNamespace"), Str(owner, "itemType"), Str(owner, "itemId"));
            d["readScope"] = ReadScopeDto(Str(kept, "readScope"), Str(Obj(kept, "readDefersTo"), "itemId"));
            return d;
        }

        // A shared file's permissions context: its own read context on the server, else none (it
        // reads as its component).
        static Dictionary<string, object> PermissionsContext(Loaded share, string itemId)
        {
            var report = Objs(ServerValue(share.RepositoryUrl, "POST", RichService + "/GetVersionablePermissions", Form("componentId", share.ComponentId, "versionableItemId", itemId)), "reports")
                .FirstOrDefault(r => Strs(r, "items").Contains(itemId));
            var context = Obj(report, "readContext");
            return Typed("com.ibm.team.filesystem.rest.client.resource:PermissionsContextDTO", new Dictionary<string, object>
            {
                { "accessible", true },
                { "readContext", context == null || Str(context, "itemId") == share.ComponentId ? null : ItemHandle(Str(context, "itemNamespace"), Str(context, "itemType"), Str(context, "itemId")) },
            });
        }
    }
}
