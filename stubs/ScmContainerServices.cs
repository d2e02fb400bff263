// Stand-in services of the repository server behind Team Artifacts' source control node, part of
// ScmServices (registered with it): the item container service (the folders of Team Artifacts:
// an owner's root folder per context, a folder's children, folders found by owner and name under
// a folder, folders created, renamed, filled, moved and removed), the saved queries of an owner
// and their deletion, the change sets a contributor suspended (found with FindChangeSets, see
// ScmSearchServices.cs) and the rich service's server information (whether component hierarchies
// are enabled, as a test sets it). It keeps the folders with their owner, name and children
// (items by id, type and namespace) and the change sets a test declares suspended or the stand-in
// daemon does (its own requests Suspend, Resume and Discard on the service "StandInDaemonStore":
// change sets suspended by the caller, or no longer suspended, with the workspace they leave or go
// back into: while suspended or once discarded, the workspace's change set searches, histories and
// files leave them out). Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public partial class ScmServices
    {
        public const string ContainerService = "com.ibm.team.containers.common.rest.IItemContainerRestService";
        private const string Containers = "com.ibm.team.containers";
        private const string HasChildren = "com.ibm.team.containers.common.ItemContainerHasChildrenException";
        private const int FlagDeep = 1, FlagDoNotCreate = 4;

        private readonly Dictionary<string, StoredContainer> containers = new Dictionary<string, StoredContainer>();
        // change set id -> item id of the contributor who suspended it
        private readonly Dictionary<string, string> suspendedBy = new Dictionary<string, string>();
        // (change set id, item id of a workspace the daemon suspended it (until resumed there) or discarded it from)
        private readonly HashSet<Tuple<string, string>> suspendedFrom = new HashSet<Tuple<string, string>>();

        /// <summary>Whether the server enables component hierarchies (subcomponents).</summary>
        public bool ComponentHierarchiesEnabled { get; set; }

        private void RegisterContainerServices()
        {
            server.RegisterService(ContainerService, "RootContainerItemId", RootContainerItemId);
            server.RegisterService(ContainerService, "Children", ContainerChildren);
            server.RegisterService(ContainerService, "FetchContainers", FetchContainers);
            server.RegisterService(ContainerService, "FindContainers", FindContainers);
            server.RegisterService(ContainerService, "CreateContainers", CreateContainers);
            server.RegisterService(ContainerService, "RenameContainer", RenameContainer);
            server.RegisterService(ContainerService, "AddChildren", AddChildren);
            server.RegisterService(ContainerService, "RemoveChildren", RemoveChildren);
            server.RegisterService(ContainerService, "MoveChildren", MoveChildren);
            server.RegisterService(RichService, "FetchQueryItems", FetchQueryItems);
            server.RegisterService(RichService, "DeleteQueryItems", DeleteQueryItems);
            server.RegisterService(DaemonStoreService, "Suspend", call => Suspended(call, true, true));
            server.RegisterService(DaemonStoreService, "Resume", call => Suspended(call, false, false));
            server.RegisterService(DaemonStoreService, "Discard", call => Suspended(call, false, true));
            server.RegisterService(RichService, "ServerInfo", call => ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmServerInfo")
                .Add("componentHierarchiesEnabled", ComponentHierarchiesEnabled)));
        }

        /// <summary>Declares a change set as suspended by a contributor (item id).</summary>
        public void SuspendChangeSet(string changeSetItemId, string contributorItemId)
        {
            lock (stateLock)
            {
                suspendedBy[changeSetItemId] = contributorItemId;
            }
        }

        /// <summary>
        /// The daemon's change sets suspended by the caller out of a workspace, or (resumed or
        /// discarded) no longer suspended: resumed ones are back in the workspace named, discarded
        /// ones out of the workspace named (for good).
        /// </summary>
        private ServiceAnswer Suspended(ServiceCall call, bool suspended, bool outOfWorkspace)
        {
            string caller = (string)server.ContributorObject(call.UserId)["itemId"];
            string workspace = call.Parameters["workspaceItemId"];
            lock (stateLock)
            {
                foreach (string id in call.Parameters.GetValues("changeSetItemIds") ?? new string[0])
                {
                    if (suspended)
                    {
                        suspendedBy[id] = caller;
                    }
                    else
                    {
                        suspendedBy.Remove(id);
                    }
                    if (workspace != null && outOfWorkspace)
                    {
                        suspendedFrom.Add(Tuple.Create(id, workspace));
                    }
                    else if (workspace != null)
                    {
                        suspendedFrom.Remove(Tuple.Create(id, workspace));
                    }
                }
            }
            return ServiceAnswer.Null();
        }

        /// <summary>Whether a change set is suspended out of the workspace (or stream).</summary>
        private bool SuspendedFrom(string changeSetId, string workspaceId)
        {
            return suspendedFrom.Contains(Tuple.Create(changeSetId, workspaceId));
        }

        /// <summary>The names of the folders in a folder (or an owner's root folder of a context), by name.</summary>
        public IList<string> FolderNames(string containerItemId)
        {
            lock (stateLock)
            {
                return containers.Values.Where(c => c.ParentId == containerItemId).Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal).ToList();
            }
        }

        /// <summary>An owner's root folder of a context, made the first time it is asked for (unless told not to).</summary>
        private ServiceAnswer RootContainerItemId(ServiceCall call)
        {
            var p = call.Parameters;
            lock (stateLock)
            {
                StoredContainer root = containers.Values.FirstOrDefault(c => c.Context != null && c.Context == p["context"] && c.OwnerId == p["ownerItemId"]);
                if (root == null && (Flags(p["flags"]) & FlagDoNotCreate) != 0)
                {
                    return ServiceAnswer.Null();
                }
                if (root == null)
                {
                    if (string.IsNullOrEmpty(p["context"]) || string.IsNullOrEmpty(p["ownerItemId"]))
                    {
                        return ServiceAnswer.Error(400, "IllegalArgumentException", "A root folder needs a context and an owner");
                    }
                    root = NewContainer(null, p["context"], p["ownerItemId"], p["ownerItemType"], p["ownerItemNamespace"], null);
                }
                return ServiceAnswer.Primitive(root.ItemId);
            }
        }

        /// <summary>
        /// The items directly in a folder (its folders and the items added to it), in one page;
        /// the client asks for these with flags 1, which it means as immediate children.
        /// </summary>
        private ServiceAnswer ContainerChildren(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredContainer folder;
                if (!containers.TryGetValue(call.Parameters["containerItemId"] ?? string.Empty, out folder))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + call.Parameters["containerItemId"]);
                }
                List<object> items = containers.Values.Where(c => c.ParentId == folder.ItemId).Select(c => (object)ItemHandle(c.ItemId, "ItemContainer", Containers))
                    .Concat(folder.Items.Select(i => (object)ItemHandle(i[0], i[1], i[2]))).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(Containers + ".rest.dto", "ItemContainerQueryResultDTO").Add("items", items));
            }
        }

        private ServiceAnswer FetchContainers(ServiceCall call)
        {
            lock (stateLock)
            {
                string[] ids = call.Parameters.GetValues("itemIds") ?? new string[0];
                return ServiceAnswer.Value(new JsonObject().Typed(Containers + ".rest.dto", "ItemContainerListDTO")
                    .Add("itemContainers", ids.Where(containers.ContainsKey).Select(id => (object)ContainerObject(containers[id])).ToList())
                    .Add("inaccessibleItemIds", ids.Where(id => !containers.ContainsKey(id)).Cast<object>().ToList()));
            }
        }

        /// <summary>
        /// The folders in a folder (at any depth with the deep flag) of the owner named, with the
        /// name named (any when none is), in one page.
        /// </summary>
        private ServiceAnswer FindContainers(ServiceCall call)
        {
            var p = call.Parameters;
            lock (stateLock)
            {
                List<object> found = containers.Values
                    .Where(c => c.ParentId != null && ((Flags(p["flags"]) & FlagDeep) != 0 ? Below(containers[c.ParentId], p["containerItemId"]) : c.ParentId == p["containerItemId"]))
                    .Where(c => string.IsNullOrEmpty(p["ownerItemId"]) || c.OwnerId == p["ownerItemId"])
                    .Where(c => string.IsNullOrEmpty(p["name"]) || c.Name == p["name"])
                    .Select(c => (object)ItemHandle(c.ItemId, "ItemContainer", Containers)).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(Containers + ".rest.dto", "ItemContainerQueryResultDTO").Add("items", found));
            }
        }

        private ServiceAnswer CreateContainers(ServiceCall call)
        {
            var p = call.Parameters;
            lock (stateLock)
            {
                StoredContainer parent;
                if (!containers.TryGetValue(p["parentItemId"] ?? string.Empty, out parent))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + p["parentItemId"]);
                }
                string[] names = p.GetValues("names") ?? new string[0];
                if (names.Length == 0 || names.Any(string.IsNullOrEmpty))
                {
                    return ServiceAnswer.Error(400, "IllegalArgumentException", "A folder needs a name");
                }
                List<object> made = names.Select(n => (object)ContainerObject(NewContainer(parent.ItemId, null, p["ownerItemId"] ?? parent.OwnerId,
                    p["ownerItemType"] ?? parent.OwnerType, p["ownerItemNamespace"] ?? parent.OwnerNamespace, n))).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(Containers + ".rest.dto", "ItemContainerListDTO").Add("itemContainers", made));
            }
        }

        private ServiceAnswer RenameContainer(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredContainer folder;
                if (!containers.TryGetValue(call.Parameters["containerItemId"] ?? string.Empty, out folder) || folder.ParentId == null)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + call.Parameters["containerItemId"]);
                }
                if (string.IsNullOrEmpty(call.Parameters["name"]))
                {
                    return ServiceAnswer.Error(400, "IllegalArgumentException", "A folder needs a name");
                }
                folder.Name = call.Parameters["name"];
                return ServiceAnswer.Null();
            }
        }

        private ServiceAnswer AddChildren(ServiceCall call)
        {
            var p = call.Parameters;
            lock (stateLock)
            {
                StoredContainer parent;
                if (!containers.TryGetValue(p["parentItemId"] ?? string.Empty, out parent))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + p["parentItemId"]);
                }
                foreach (string[] child in ChildHandles(p))
                {
                    Place(parent, child);
                }
                return ServiceAnswer.Null();
            }
        }

        /// <summary>
        /// Takes items out of a folder; a folder taken out is deleted, and one that still holds
        /// items only when the deep flag is given.
        /// </summary>
        private ServiceAnswer RemoveChildren(ServiceCall call)
        {
            var p = call.Parameters;
            lock (stateLock)
            {
                StoredContainer parent;
                if (!containers.TryGetValue(p["parentItemId"] ?? string.Empty, out parent))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + p["parentItemId"]);
                }
                List<string[]> children = ChildHandles(p);
                bool deep = (Flags(p["flags"]) & FlagDeep) != 0;
                StoredContainer full = children.Where(c => c[1] == "ItemContainer" && containers.ContainsKey(c[0])).Select(c => containers[c[0]])
                    .FirstOrDefault(c => c.Items.Count > 0 || containers.Values.Any(x => x.ParentId == c.ItemId));
                if (full != null && !deep)
                {
                    return ServiceAnswer.Error(409, HasChildren, "The folder " + full.Name + " is not empty");
                }
                foreach (string[] child in children)
                {
                    Take(parent, child);
                }
                return ServiceAnswer.Null();
            }
        }

        private ServiceAnswer MoveChildren(ServiceCall call)
        {
            var p = call.Parameters;
            lock (stateLock)
            {
                StoredContainer source, target;
                if (!containers.TryGetValue(p["sourceItemId"] ?? string.Empty, out source) || !containers.TryGetValue(p["targetItemId"] ?? string.Empty, out target))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + p["sourceItemId"] + " or " + p["targetItemId"]);
                }
                List<string[]> children = ChildHandles(p);
                if (children.Any(child => child[1] == "ItemContainer" && containers.ContainsKey(child[0]) && Below(target, child[0])))
                {
                    return ServiceAnswer.Error(400, "IllegalArgumentException", "A folder can't be moved into itself");
                }
                foreach (string[] child in children)
                {
                    source.Items.RemoveAll(i => i[0] == child[0]);
                    Place(target, child);
                }
                return ServiceAnswer.Null();
            }
        }

        /// <summary>The saved queries of an owner (item id; kind ignoring case), of the allowed result types.</summary>
        private ServiceAnswer FetchQueryItems(ServiceCall call)
        {
            var p = call.Parameters;
            string[] allowed = p.GetValues("allowedResultTypes");
            lock (stateLock)
            {
                List<JsonObject> found = queries.Values
                    .Where(q => q.OwnerId == p["ownerItemId"] && (p["ownerType"] == null || string.Equals(q.OwnerType, p["ownerType"], StringComparison.OrdinalIgnoreCase)))
                    .Where(q => allowed == null || allowed.Contains(q.ResultType))
                    .OrderBy(q => q.Modified).Select(QueryObject).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmQueryItemList").Add("queryItems", found));
            }
        }

        /// <summary>Deletes the saved queries, and takes them out of the folders holding them.</summary>
        private ServiceAnswer DeleteQueryItems(ServiceCall call)
        {
            string[] ids = call.Parameters.GetValues("queryItemIds") ?? new string[0];
            lock (stateLock)
            {
                string missing = ids.FirstOrDefault(id => !queries.ContainsKey(id));
                if (missing != null)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No query " + missing);
                }
                foreach (string id in ids)
                {
                    queries.Remove(id);
                    foreach (StoredContainer c in containers.Values)
                    {
                        c.Items.RemoveAll(i => i[0] == id);
                    }
                }
                return ServiceAnswer.Null();
            }
        }

        private StoredContainer NewContainer(string parentId, string context, string ownerId, string ownerType, string ownerNamespace, string name)
        {
            StoredContainer c = new StoredContainer
            {
                ItemId = NewId("_ic"), ParentId = parentId, Context = context, OwnerId = ownerId, OwnerType = ownerType, OwnerNamespace = ownerNamespace, Name = name,
            };
            containers[c.ItemId] = c;
            return c;
        }

        /// <summary>Whether a folder is the one with the given id or lies below it.</summary>
        private bool Below(StoredContainer c, string ancestorId)
        {
            for (StoredContainer x = c; x != null; x = x.ParentId == null ? null : containers[x.ParentId])
            {
                if (x.ItemId == ancestorId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Puts an item into a folder: a folder moves there, any other item is added once.</summary>
        private void Place(StoredContainer parent, string[] child)
        {
            if (child[1] == "ItemContainer" && containers.ContainsKey(child[0]))
            {
                containers[child[0]].ParentId = parent.ItemId;
            }
            else if (!parent.Items.Any(i => i[0] == child[0]))
            {
                parent.Items.Add(child);
            }
        }

        /// <summary>Takes an item out of a folder; a folder is deleted with all below it.</summary>
        private void Take(StoredContainer parent, string[] child)
        {
            if (child[1] == "ItemContainer" && containers.ContainsKey(child[0]))
            {
                foreach (StoredContainer gone in containers.Values.Where(c => Below(c, child[0])).ToList())
                {
                    containers.Remove(gone.ItemId);
                }
            }
            else
            {
                parent.Items.RemoveAll(i => i[0] == child[0]);
            }
        }

        /// <summary>The children named by a call: item id, type and namespace of each.</summary>
        private static List<string[]> ChildHandles(System.Collections.Specialized.NameValueCollection p)
        {
            string[] ids = p.GetValues("childrenItemIds") ?? new string[0];
            string[] types = p.GetValues("childrenItemTypes") ?? new string[0];
            string[] namespaces = p.GetValues("childrenItemNamespaces") ?? new string[0];
            return ids.Select((id, i) => new[] { id, i < types.Length ? types[i] : null, i < namespaces.Length ? namespaces[i] : null }).ToList();
        }

        private static int Flags(string flags)
        {
            int value;
            return int.TryParse(flags, out value) ? value : 0;
        }

        private static JsonObject ItemHandle(string itemId, string itemType, string itemNamespace)
        {
            return new JsonObject().Typed(Containers + ".rest.dto", "ItemHandleDTO").Add("itemId", itemId).Add("itemType", itemType).Add("itemNamespace", itemNamespace);
        }

        private static JsonObject ContainerObject(StoredContainer c)
        {
            return new JsonObject().Typed(Containers + ".rest.dto", "ItemContainerDTO").Add("itemId", c.ItemId).Add("itemType", "ItemContainer")
                .Add("itemNamespace", Containers).Add("name", c.Name).Add("owner", ItemHandle(c.OwnerId, c.OwnerType, c.OwnerNamespace));
        }

        private class StoredContainer
        {
            // Context is set on an owner's root folder only, which has no parent.
            public string ItemId, ParentId, Context, Name, OwnerId, OwnerType, OwnerNamespace;
            // the items added (id, type, namespace); folders are linked by their ParentId
            public readonly List<string[]> Items = new List<string[]>();
        }
    }
}
