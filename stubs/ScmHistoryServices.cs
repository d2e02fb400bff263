// Stand-in history services of the repository server, part of ScmServices (registered with it),
// written from the client's callers only: Show History of a file (the change sets that made its
// versions in a workspace or stream, or anywhere in the repository), of a folder (the change sets
// that changed something under it), a change set's states of a file (intermediate history), the
// content status of file states and a file state by its id (compare file states). They answer
// from the change sets and file versions ScmServices keeps: those a test declares and those the
// stand-in daemon writes here (less those it suspended or discarded out of the workspace, until
// resumed or accepted there again).
// The daemon's writes are requests the stand-ins invent between themselves (the client has no
// such request), on the service "StandInDaemonStore": "CheckIn" (a change set of a workspace's
// component with its changed files: path, item id, base64 content, or that it no longer changes
// one) and "AddChangeSets" (change sets delivered or accepted into a workspace or stream, with
// their file versions).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Stubs
{
    public partial class ScmServices
    {
        /// <summary>The service the stand-in daemon writes its check-ins and delivers to (invented by the stand-ins).</summary>
        public const string DaemonStoreService = "StandInDaemonStore";

        private void RegisterHistoryServices()
        {
            server.RegisterService(RichService, "ItemHistory", call => ItemHistory(call, false));
            server.RegisterService(RichService, "AllInRepositoryItemHistory", call => ItemHistory(call, true));
            server.RegisterService(RichService, "FolderHistory", FolderHistory);
            server.RegisterService(RichService, "ChangeSetHistory", ChangeSetHistory);
            server.RegisterService(FilesystemRichService, "ContentStatus", ContentStatus);
            server.RegisterService(ScmService, "Versionable", VersionableByState);
            server.RegisterService(DaemonStoreService, "CheckIn", DaemonCheckIn);
            server.RegisterService(DaemonStoreService, "AddChangeSets", DaemonAddChangeSets);
        }

        /// <summary>
        /// The change sets that made the versions of a file in a workspace or stream (or, across
        /// the repository, each state once; a change set's last state where it made several),
        /// newest first, at most desiredPageSize; each names the one before it, with its states and
        /// version identifier when asked for.
        /// </summary>
        private ServiceAnswer ItemHistory(ServiceCall call, bool allInRepository)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                StoredVersionable item;
                if (!versionables.TryGetValue(p["versionableItemId"] ?? string.Empty, out item) || item.ComponentId != p["componentItemId"])
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No versionable " + p["versionableItemId"]);
                }
                List<StoredVersion> versions = allInRepository
                    ? item.Versions.GroupBy(v => v.StateId).Select(g => g.First()).ToList()
                    : item.Versions.Where(v => v.WorkspaceId == p["contextItemId"] && !SuspendedFrom(v.ChangeSetId, v.WorkspaceId)).ToList();
                // A change set's intermediate states: its last one stands for it.
                versions = versions.Where((v, i) => i + 1 == versions.Count || versions[i + 1].ChangeSetId != v.ChangeSetId).ToList();
                List<JsonObject> entries = new List<JsonObject>();
                for (int i = versions.Count - 1; i >= 0 && (PageSize(p) <= 0 || entries.Count < PageSize(p)); i--)
                {
                    StoredChangeSet cs = ChangeSetIn(versions[i].ChangeSetId, versions[i].WorkspaceId);
                    JsonObject entry = new JsonObject().Typed(RichDto, "ScmHistoryEntry2")
                        .Add("predecessorChangeSetIds", i > 0 ? new List<object> { versions[i - 1].ChangeSetId } : new List<object>())
                        .Add("changeSetItemId", versions[i].ChangeSetId)
                        .Add("dateAdded", cs == null ? null : cs.Added.ToString("o", CultureInfo.InvariantCulture))
                        .Add("addedById", cs == null ? null : cs.AuthorId);
                    if (IsTrue(p["includeVersionableStateIds"]))
                    {
                        entry.Add("afterStateId", versions[i].StateId).Add("beforeStateId", i > 0 ? versions[i - 1].StateId : null);
                    }
                    if (IsTrue(p["includeVersionableIdentifiers"]))
                    {
                        entry.Add("versionIdentifier", VersionIdentifier(versions[i], i + 1));
                    }
                    entries.Add(entry);
                }
                string context = allInRepository ? (versions.Count == 0 ? null : versions[versions.Count - 1].WorkspaceId) : p["contextItemId"];
                return ServiceAnswer.Value(HistoryObject(item, context, entries));
            }
        }

        /// <summary>
        /// The change sets of a workspace or stream that changed a file under a folder (or the
        /// folder), newest first, at most desiredPageSize.
        /// </summary>
        private ServiceAnswer FolderHistory(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string context = p["contextItemId"];
            lock (stateLock)
            {
                StoredVersionable folder;
                if (!versionables.TryGetValue(p["versionableItemId"] ?? string.Empty, out folder) || folder.ComponentId != p["componentItemId"])
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No folder " + p["versionableItemId"]);
                }
                HashSet<string> touching = new HashSet<string>(versionables.Values.Where(v => !v.Folder && v.ComponentId == folder.ComponentId && Under(v, folder))
                    .SelectMany(v => v.Versions).Where(v => v.WorkspaceId == context).Select(v => v.ChangeSetId));
                List<StoredChangeSet> history = changeSets.Where(c => c.WorkspaceId == context && touching.Contains(c.ItemId) && !SuspendedFrom(c.ItemId, context)).ToList();
                List<JsonObject> entries = new List<JsonObject>();
                for (int i = history.Count - 1; i >= 0 && (PageSize(p) <= 0 || entries.Count < PageSize(p)); i--)
                {
                    entries.Add(new JsonObject().Typed(RichDto, "ScmHistoryEntry")
                        .Add("predecessorChangeSetIds", i > 0 ? new List<object> { history[i - 1].ItemId } : new List<object>())
                        .Add("changeSetItemId", history[i].ItemId)
                        .Add("dateAdded", history[i].Added.ToString("o", CultureInfo.InvariantCulture))
                        .Add("addedById", history[i].AuthorId));
                }
                return ServiceAnswer.Value(HistoryObject(folder, context, entries));
            }
        }

        /// <summary>
        /// The states of a file in a change set (in a workspace or stream holding it), oldest
        /// first: the one it started from (type 0, initial) unless it added the file, then each
        /// state it made (type 1, modified).
        /// </summary>
        private ServiceAnswer ChangeSetHistory(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                StoredVersionable item;
                versionables.TryGetValue(p["versionableItemId"] ?? string.Empty, out item);
                StoredVersion first = item == null ? null : item.Versions.FirstOrDefault(v => v.ChangeSetId == p["changeSetItemId"]);
                List<StoredVersion> inWorkspace = first == null ? new List<StoredVersion>() : item.Versions.Where(v => v.WorkspaceId == first.WorkspaceId).ToList();
                int start = inWorkspace.IndexOf(first);
                List<StoredVersion> made = inWorkspace.Where((v, i) => i == start - 1 || v.ChangeSetId == p["changeSetItemId"]).ToList();
                List<JsonObject> nodes = made.Select((v, i) =>
                {
                    StoredChangeSet cs = ChangeSetIn(v.ChangeSetId, v.WorkspaceId);
                    JsonObject node = new JsonObject().Typed(RichDto, "ScmIntermediateChangeNode2").Add("stateId", v.StateId).Add("type", v.ChangeSetId == p["changeSetItemId"] ? 1 : 0)
                        .Add("changeSetId", v.ChangeSetId).Add("date", cs == null ? null : cs.Added.ToString("o", CultureInfo.InvariantCulture))
                        .Add("successors", i + 1 < made.Count ? new List<object> { i + 1 } : new List<object>())
                        .Add("predecessors", i > 0 ? new List<object> { i - 1 } : new List<object>());
                    return IsTrue(p["includeVersionableIdentifiers"]) ? node.Add("versionIdentifier", VersionIdentifier(v, inWorkspace.IndexOf(v) + 1)) : node;
                }).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmIntermediateHistory").Add("history", nodes));
            }
        }

        /// <summary>Whether the content of each file state asked for is kept ("stored"; the client reads "deleted" as removed content).</summary>
        private ServiceAnswer ContentStatus(ServiceCall call)
        {
            string[] files = call.Parameters.GetValues("fileItemId") ?? new string[0];
            string[] states = call.Parameters.GetValues("fileItemStateId") ?? new string[0];
            lock (stateLock)
            {
                return ServiceAnswer.Values(files.Select((id, i) =>
                {
                    StoredVersionable file;
                    bool kept = versionables.TryGetValue(id, out file) && i < states.Length && file.Versions.Any(v => v.StateId == states[i] && v.Content != null) && !deletedContent.Contains(states[i]);
                    return new JsonObject().Typed("com.ibm.team.filesystem.rich.rest.dto", "ContentStatusDTO").Add("status", kept ? "stored" : "deleted");
                }).ToList());
            }
        }

        /// <summary>A file state named by its oid ("&lt;namespace&gt;.&lt;type&gt;/&lt;item id&gt;/&lt;state id&gt;") in a workspace: its path there.</summary>
        private ServiceAnswer VersionableByState(ServiceCall call)
        {
            string[] oid = (call.Parameters["oid"] ?? string.Empty).Split('/');
            lock (stateLock)
            {
                StoredVersionable item;
                if (oid.Length < 3 || !versionables.TryGetValue(oid[1], out item) || !item.Versions.Any(v => v.StateId == oid[2]))
                {
                    return ServiceAnswer.Null();
                }
                return ServiceAnswer.Value(new JsonObject().Typed(ScmRestDto, "VersionableDTO").Add("path", "/" + string.Join("/", PathOf(item))));
            }
        }

        /// <summary>
        /// The daemon's check-in (invented request): the change set (created in the workspace
        /// when new, by the calling user) and a version of each changed file in the workspace,
        /// made by it (a file changed again in the same change set gets another state in it); one
        /// the change set no longer changes (dropped) loses its states there. Its time is the change
        /// set's last change (answered as its dateModified).
        /// </summary>
        private ServiceAnswer DaemonCheckIn(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string workspaceId = p["workspaceItemId"], componentId = p["componentItemId"], changeSetId = p["changeSetItemId"];
            lock (stateLock)
            {
                StoredChangeSet cs = ChangeSetIn(changeSetId, workspaceId);
                if (cs == null)
                {
                    changeSets.Add(cs = new StoredChangeSet
                    {
                        ItemId = changeSetId, WorkspaceId = workspaceId, ComponentId = componentId,
                        AuthorId = (string)server.ContributorObject(call.UserId)["itemId"], Added = Tick(),
                    });
                }
                cs.Comment = p["comment"] ?? cs.Comment;
                cs.Modified = Tick();
                foreach (string change in p.GetValues("change") ?? new string[0])
                {
                    Dictionary<string, string> c = FlatObject(change);
                    StoredVersionable file = FileAt(componentId, c["path"], c["itemId"], workspaceId, changeSetId);
                    if (c.ContainsKey("dropped") && IsTrue(c["dropped"]))
                    {
                        file.Versions.RemoveAll(v => v.WorkspaceId == workspaceId && v.ChangeSetId == changeSetId);
                        continue;
                    }
                    file.Versions.Add(new StoredVersion
                    {
                        StateId = NewId("_s"), WorkspaceId = workspaceId, ChangeSetId = changeSetId,
                        Content = c["content"] == null ? null : Convert.FromBase64String(c["content"]),
                    });
                }
                return ServiceAnswer.Null();
            }
        }

        /// <summary>
        /// Change sets delivered or accepted into a workspace or stream (invented request): each
        /// is added to its history there (back there, when it was suspended or discarded from it),
        /// and the file states it made elsewhere become versions there (their folders with them).
        /// </summary>
        private ServiceAnswer DaemonAddChangeSets(ServiceCall call)
        {
            return AddChangeSets(call.Parameters["workspaceItemId"], call.Parameters.GetValues("changeSetItemIds") ?? new string[0]);
        }

        private ServiceAnswer AddChangeSets(string target, IEnumerable<string> ids)
        {
            lock (stateLock)
            {
                foreach (string id in ids)
                {
                    StoredChangeSet known = changeSets.FirstOrDefault(c => c.ItemId == id);
                    suspendedFrom.Remove(Tuple.Create(id, target));
                    if (known == null || ChangeSetIn(id, target) != null)
                    {
                        continue;
                    }
                    changeSets.Add(new StoredChangeSet
                    {
                        ItemId = id, WorkspaceId = target, ComponentId = known.ComponentId, Comment = known.Comment, AuthorId = known.AuthorId, Added = Tick(),
                    });
                    foreach (StoredVersionable file in versionables.Values.Where(v => !v.Folder && v.Versions.Any(x => x.ChangeSetId == id)).ToList())
                    {
                        StoredVersion made = file.Versions.Last(x => x.ChangeSetId == id);
                        for (StoredVersionable folder = Parent(file); folder != null; folder = Parent(folder))
                        {
                            if (Current(folder, target) == null)
                            {
                                folder.Versions.Add(new StoredVersion { StateId = NewId("_s"), WorkspaceId = target, ChangeSetId = id });
                            }
                        }
                        file.Versions.Add(new StoredVersion { StateId = made.StateId, WorkspaceId = target, ChangeSetId = id, Content = made.Content });
                    }
                }
                return ServiceAnswer.Null();
            }
        }

        /// <summary>The file of a component with the daemon's item id, at the path it now has (folders made as needed, with a version in the workspace).</summary>
        private StoredVersionable FileAt(string componentId, string path, string itemId, string workspaceId, string changeSetId)
        {
            StoredVersionable folder = Root(componentId);
            string[] names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; ; i++)
            {
                if (Current(folder, workspaceId) == null)
                {
                    folder.Versions.Add(new StoredVersion { StateId = NewId("_s"), WorkspaceId = workspaceId, ChangeSetId = changeSetId });
                }
                if (i == names.Length - 1)
                {
                    break;
                }
                StoredVersionable parent = folder;
                folder = versionables.Values.FirstOrDefault(v => v.ParentId == parent.ItemId && v.Name == names[i] && v.Folder);
                if (folder == null)
                {
                    folder = new StoredVersionable { ItemId = NewId("_v"), ComponentId = componentId, ParentId = parent.ItemId, Name = names[i], Folder = true };
                    versionables[folder.ItemId] = folder;
                }
            }
            StoredVersionable file;
            if (!versionables.TryGetValue(itemId, out file))
            {
                versionables[itemId] = file = new StoredVersionable { ItemId = itemId, ComponentId = componentId };
            }
            file.ParentId = folder.ItemId;
            file.Name = names[names.Length - 1];
            return file;
        }

        private JsonObject HistoryObject(StoredVersionable item, string context, List<JsonObject> entries)
        {
            return new JsonObject().Typed(RichDto, "ScmItemHistory")
                .Add("currentPath", PathOf(item).Cast<object>().ToList()).Add("componentItemId", item.ComponentId)
                .Add("context", ScmHandle(context, "Workspace", Scm))
                .Add("versionableItem", ScmHandle(item.ItemId, item.Folder ? "Folder" : "FileItem", item.Folder ? Scm : Filesystem))
                .Add("historyEntries", entries);
        }

        private static JsonObject VersionIdentifier(StoredVersion version, int number)
        {
            return new JsonObject().Typed(RichDto, "ScmVersionableIdentifier").Add("stateId", version.StateId)
                .Add("shortVersionId", number.ToString(CultureInfo.InvariantCulture)).Add("longVersionId", number.ToString(CultureInfo.InvariantCulture));
        }

        private StoredChangeSet ChangeSetIn(string changeSetId, string workspaceId)
        {
            return changeSets.FirstOrDefault(c => c.ItemId == changeSetId && c.WorkspaceId == workspaceId);
        }

        private StoredVersionable Parent(StoredVersionable item)
        {
            StoredVersionable parent;
            return item.ParentId != null && versionables.TryGetValue(item.ParentId, out parent) ? parent : null;
        }

        private bool Under(StoredVersionable item, StoredVersionable folder)
        {
            for (StoredVersionable v = item; v != null; v = Parent(v))
            {
                if (v.ItemId == folder.ItemId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The names from the component's root down to the item.</summary>
        private List<string> PathOf(StoredVersionable item)
        {
            List<string> names = new List<string>();
            for (StoredVersionable v = item; v != null && v.ParentId != null; v = Parent(v))
            {
                names.Insert(0, v.Name);
            }
            return names;
        }

        private static int PageSize(NameValueCollection p)
        {
            int size;
            return int.TryParse(p["desiredPageSize"], out size) ? size : 0;
        }
    }
}
