// Stand-in file services of the repository server, part of ScmServices (registered with it): the
// versionables of a component in a workspace or stream (a folder or file by path, or by item id,
// current or at a state of it, with its path; with its children, their version identifiers and
// read permissions), a file version's content (its bytes as kept), a file's blame (the change set of each line of
// its current version) and the locations of change sets (the workspaces and snapshots among those
// asked that hold them). It keeps the folders and files
// of components with their versions (workspace, change set, content) a test declares (a workspace
// seeded from another gets the other's versions of the component too, less those of change sets
// suspended or discarded from the other), and answers from them and
// the change sets ScmServices keeps (a workspace's files leave out the versions of change sets the
// daemon suspended or discarded from it). Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Stubs
{
    public partial class ScmServices
    {
        public const string FilesystemRichService = "com.ibm.team.filesystem.common.internal.rest.IFilesystemRichClientRestService";
        public const string ContentService = "com.ibm.team.filesystem.service.internal.rest.IFilesystemContentService";
        private const string Filesystem = "com.ibm.team.filesystem";

        // item id -> folder or file; a component's root folder has no parent
        private readonly Dictionary<string, StoredVersionable> versionables = new Dictionary<string, StoredVersionable>();

        private void RegisterFileServices()
        {
            server.RegisterService(RichService, "Versionable", GetVersionable);
            server.RegisterService(RichService, "GetVersionablePermissions", GetVersionablePermissions);
            server.RegisterService(RichService, "GetChangeSetLocations", GetChangeSetLocations);
            server.RegisterService(FilesystemRichService, "Blame", GetBlame);
            server.RegisterService(ContentService, string.Empty, GetContent);
        }

        /// <summary>
        /// Declares a version of a file of a component, made in a workspace or stream by a change
        /// set: the file and the folders of its path (e.g. "/src/a.txt") are created as needed and
        /// get a version there. Returns the file's item id (the one given, for a new file, when given).
        /// </summary>
        public string AddFileVersion(string workspaceItemId, string componentItemId, string path, string content, string changeSetItemId, string fileItemId = null)
        {
            lock (stateLock)
            {
                StoredVersionable item = Root(componentItemId);
                foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    StoredVersionable parent = item;
                    if (Current(parent, workspaceItemId) == null)
                    {
                        parent.Versions.Add(new StoredVersion { StateId = NewId("_s"), WorkspaceId = workspaceItemId, ChangeSetId = changeSetItemId });
                    }
                    item = versionables.Values.FirstOrDefault(v => v.ParentId == parent.ItemId && v.Name == name);
                    if (item == null)
                    {
                        item = new StoredVersionable { ItemId = NewId("_v"), ComponentId = componentItemId, ParentId = parent.ItemId, Name = name, Folder = true };
                        versionables[item.ItemId] = item;
                    }
                }
                item.Folder = false;
                if (fileItemId != null && item.Versions.Count == 0)
                {
                    versionables.Remove(item.ItemId);
                    versionables[item.ItemId = fileItemId] = item;
                }
                item.Versions.Add(new StoredVersion { StateId = NewId("_s"), WorkspaceId = workspaceItemId, ChangeSetId = changeSetItemId, Content = content == null ? null : Encoding.UTF8.GetBytes(content) });
                return item.ItemId;
            }
        }

        /// <summary>
        /// The folder or file at a path of a component in a workspace or stream, or with an item id
        /// there (at the state asked for, else its current one; whichever type is named), with its
        /// children when it is a folder (and their version identifiers when asked for).
        /// </summary>
        private ServiceAnswer GetVersionable(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string workspaceId = p["contextItemId"], path = p["path"];
            if (p["contextItemType"] != "Workspace" || (path == null && p["itemId"] == null))
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "Versionables are looked up by path or item id in a workspace or stream");
            }
            lock (stateLock)
            {
                if (!components.ContainsKey(p["componentItemId"] ?? string.Empty) && !versionables.Values.Any(v => v.ComponentId == p["componentItemId"]))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No component " + p["componentItemId"]);
                }
                StoredVersionable item = Root(p["componentItemId"]);
                StoredVersion version;
                if (path != null)
                {
                    path = Uri.UnescapeDataString(path);
                    foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        item = Children(item, workspaceId).FirstOrDefault(c => c.Name == name);
                        if (item == null)
                        {
                            return ServiceAnswer.Error(404, "ItemNotFoundException", "Nothing at " + path);
                        }
                    }
                    version = Current(item, workspaceId);
                }
                else
                {
                    versionables.TryGetValue(p["itemId"], out item);
                    version = item == null || item.ComponentId != p["componentItemId"] ? null
                        : p["stateId"] == null ? Current(item, workspaceId) : item.Versions.FirstOrDefault(v => v.StateId == p["stateId"]);
                    if (version == null)
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No " + p["itemType"] + " " + p["itemId"] + " in " + workspaceId);
                    }
                    path = "/" + string.Join("/", PathOf(item));
                }
                bool identifiers = IsTrue(p["includeVersionIdentifier"]);
                JsonObject answer = new JsonObject().Typed(RichDto, "ScmVersionable")
                    .Add("context", ScmHandle(workspaceId, "Workspace", Scm)).Add("component", ScmHandle(item.ComponentId, "Component", Scm))
                    .Add("path", path).Add("versionable", VersionableObject(item, workspaceId, version));
                if (identifiers)
                {
                    answer.Add("versionIdentifier", Identifier(item, workspaceId, version));
                }
                if (item.Folder)
                {
                    List<StoredVersionable> children = Children(item, workspaceId);
                    answer.Add("children", children.Select(c => VersionableObject(c, workspaceId)).ToList());
                    if (identifiers)
                    {
                        answer.Add("childrenVersionIdentifiers", children.Select(c => Identifier(c, workspaceId)).ToList());
                    }
                }
                return ServiceAnswer.Value(answer);
            }
        }

        /// <summary>
        /// The versionables of the component that are asked for, by their read context: those given
        /// one of their own (ScmFileAccess) report it (labelled with its id: these services know no
        /// process areas' names), the others are readable as their component is.
        /// </summary>
        private ServiceAnswer GetVersionablePermissions(ServiceCall call)
        {
            string componentId = call.Parameters["componentId"];
            lock (stateLock)
            {
                List<string> items = (call.Parameters.GetValues("versionableItemId") ?? new string[0])
                    .Where(id => versionables.ContainsKey(id) && versionables[id].ComponentId == componentId).ToList();
                StoredComponent component;
                components.TryGetValue(componentId ?? string.Empty, out component);
                Tuple<string, string, string> ofComponent = Tuple.Create(componentId, "Component", Scm);
                List<JsonObject> reports = items.GroupBy(id => readContexts.ContainsKey(id) ? readContexts[id] : ofComponent).Select(g =>
                    new JsonObject().Typed(RichDto, "ScmVersionablePermissionsReport").Add("items", g.Cast<object>().ToList())
                        .Add("readContext", ScmHandle(g.Key.Item1, g.Key.Item2, g.Key.Item3))
                        .Add("readContextLabel", g.Key.Equals(ofComponent) ? (component == null ? null : component.Name) : g.Key.Item1)).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmVersionablePermissionsResult").Add("reports", reports));
            }
        }

        /// <summary>
        /// For each change set asked for, the workspaces and snapshots asked for that hold it: the
        /// workspace it was delivered to and the snapshots of that workspace.
        /// </summary>
        private ServiceAnswer GetChangeSetLocations(ServiceCall call)
        {
            string[] workspaceIds = call.Parameters.GetValues("workspaceItemIds") ?? new string[0];
            string[] snapshotIds = call.Parameters.GetValues("snapshotItemIds") ?? new string[0];
            lock (stateLock)
            {
                List<JsonObject> entries = (call.Parameters.GetValues("changeSetItemIds") ?? new string[0]).Select(id =>
                {
                    StoredChangeSet cs = changeSets.FirstOrDefault(c => c.ItemId == id);
                    string holder = cs == null ? null : cs.WorkspaceId;
                    return new JsonObject().Typed(RichDto, "ScmChangeSetLocationsEntry").Add("changeSetItemId", id)
                        .Add("workspaceItemIds", workspaceIds.Where(w => w == holder).ToList())
                        .Add("snapshotItemIds", snapshotIds.Where(s => snapshots.ContainsKey(s) && snapshots[s].WorkspaceId == holder).ToList());
                }).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmChangeSetLocationsResult").Add("entries", entries));
            }
        }

        /// <summary>
        /// The change set of each line of a file's current version in a workspace or stream: a
        /// line keeps the change set of the version that brought it for as long as the later
        /// versions keep the line (longest common subsequence of lines).
        /// </summary>
        private ServiceAnswer GetBlame(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            if (p["workspaceItemId"] == null)
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "Blame is kept for workspaces and streams only");
            }
            lock (stateLock)
            {
                StoredVersionable file;
                versionables.TryGetValue(p["fileItemId"] ?? string.Empty, out file);
                List<StoredVersion> history = file == null || file.Folder || file.ComponentId != p["componentItemId"] ? new List<StoredVersion>()
                    : file.Versions.Where(v => v.WorkspaceId == p["workspaceItemId"]).ToList();
                if (history.Count == 0)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No file " + p["fileItemId"] + " in " + p["workspaceItemId"]);
                }
                string[] lines = new string[0];
                string[] owners = new string[0];
                foreach (StoredVersion version in history)
                {
                    string[] next = Lines(version.Content == null ? null : Encoding.UTF8.GetString(version.Content));
                    owners = CarryOver(lines, owners, next, version.ChangeSetId);
                    lines = next;
                }
                return ServiceAnswer.Primitive(owners);
            }
        }

        /// <summary>The content of a file version (item and state id); the method names the workspace and component.</summary>
        private ServiceAnswer GetContent(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredVersionable file;
                versionables.TryGetValue(call.Parameters["itemId"] ?? string.Empty, out file);
                StoredVersion version = file == null || file.Folder ? null : file.Versions.FirstOrDefault(v => v.StateId == call.Parameters["stateId"]);
                if (version == null)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No content of " + call.Parameters["itemId"] + " at " + call.Parameters["stateId"]);
                }
                if (deletedContent.Contains(version.StateId))
                {
                    return ServiceAnswer.Error(410, "VersionedContentDeletedException", "The content of " + call.Parameters["itemId"] + " at " + version.StateId + " is deleted");
                }
                return ServiceAnswer.Raw("application/octet-stream", version.Content);
            }
        }

        /// <summary>A component's change sets and folder and file versions in one workspace or stream (less those suspended or discarded out of it), given to another too.</summary>
        private void CopyComponent(string fromWorkspaceId, string toWorkspaceId, string componentId)
        {
            changeSets.AddRange(changeSets.Where(c => c.WorkspaceId == fromWorkspaceId && c.ComponentId == componentId && !SuspendedFrom(c.ItemId, fromWorkspaceId)).ToList().Select(c => new StoredChangeSet
            {
                ItemId = c.ItemId, WorkspaceId = toWorkspaceId, ComponentId = componentId, Comment = c.Comment, AuthorId = c.AuthorId, Added = c.Added,
            }));
            foreach (StoredVersionable item in versionables.Values.Where(v => v.ComponentId == componentId))
            {
                item.Versions.AddRange(item.Versions.Where(v => v.WorkspaceId == fromWorkspaceId && !SuspendedFrom(v.ChangeSetId, fromWorkspaceId)).ToList().Select(v => new StoredVersion
                {
                    StateId = v.StateId, WorkspaceId = toWorkspaceId, ChangeSetId = v.ChangeSetId, Content = v.Content,
                }));
            }
        }

        private StoredVersionable Root(string componentId)
        {
            StoredVersionable root = versionables.Values.FirstOrDefault(v => v.ParentId == null && v.ComponentId == componentId);
            if (root == null)
            {
                root = new StoredVersionable { ItemId = NewId("_v"), ComponentId = componentId, Name = string.Empty, Folder = true };
                versionables[root.ItemId] = root;
            }
            return root;
        }

        private List<StoredVersionable> Children(StoredVersionable folder, string workspaceId)
        {
            return versionables.Values.Where(v => v.ParentId == folder.ItemId && Current(v, workspaceId) != null)
                .OrderBy(v => v.Name, StringComparer.Ordinal).ToList();
        }

        /// <summary>The item's current version in the workspace: its last one there, less those of change sets suspended or discarded from it.</summary>
        private StoredVersion Current(StoredVersionable item, string workspaceId)
        {
            return item.Versions.LastOrDefault(v => v.WorkspaceId == workspaceId && !SuspendedFrom(v.ChangeSetId, workspaceId));
        }

        private JsonObject VersionableObject(StoredVersionable item, string workspaceId, StoredVersion version = null)
        {
            StoredVersion current = version ?? Current(item, workspaceId);
            return new JsonObject().Typed(item.Folder ? Scm : Filesystem, item.Folder ? "Folder" : "FileItem")
                .Add("itemId", item.ItemId).Add("stateId", current == null ? null : current.StateId)
                .Add("com.ibm.team.repository.typeName", item.Folder ? Scm + ".Folder" : Filesystem + ".FileItem")
                .Add("name", item.Name).Add("parentId", item.ParentId);
        }

        /// <summary>The current version's state id and its number among the versions in the workspace.</summary>
        private JsonObject Identifier(StoredVersionable item, string workspaceId, StoredVersion version = null)
        {
            StoredVersion current = version ?? Current(item, workspaceId);
            string number = (item.Versions.Where(v => v.WorkspaceId == workspaceId).ToList().IndexOf(current) + 1).ToString();
            return new JsonObject().Typed(RichDto, "ScmVersionableIdentifier")
                .Add("stateId", current == null ? null : current.StateId).Add("shortVersionId", number).Add("longVersionId", number);
        }

        private static JsonObject ScmHandle(string itemId, string itemType, string itemNamespace)
        {
            return new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", itemId).Add("itemType", itemType).Add("itemNamespace", itemNamespace);
        }

        private static string[] Lines(string content)
        {
            List<string> lines = Regex.Split(content ?? string.Empty, "\r\n|\n|\r").ToList();
            if (lines[lines.Count - 1].Length == 0)
            {
                lines.RemoveAt(lines.Count - 1);
            }
            return lines.ToArray();
        }

        /// <summary>The owners of the lines of next: a line kept from before keeps its owner, the others get changeSetId.</summary>
        private static string[] CarryOver(string[] before, string[] owners, string[] next, string changeSetId)
        {
            int[,] common = new int[before.Length + 1, next.Length + 1];
            for (int i = before.Length - 1; i >= 0; i--)
            {
                for (int j = next.Length - 1; j >= 0; j--)
                {
                    common[i, j] = before[i] == next[j] ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
                }
            }
            string[] result = Enumerable.Repeat(changeSetId, next.Length).ToArray();
            for (int a = 0, b = 0; a < before.Length && b < next.Length;)
            {
                if (before[a] == next[b])
                {
                    result[b++] = owners[a++];
                }
                else if (common[a + 1, b] >= common[a, b + 1])
                {
                    a++;
                }
                else
                {
                    b++;
                }
            }
            return result;
        }

        private class StoredVersionable
        {
            public string ItemId, ComponentId, ParentId, Name;
            public bool Folder;
            public readonly List<StoredVersion> Versions = new List<StoredVersion>();
        }

        private class StoredVersion
        {
            public string StateId, WorkspaceId, ChangeSetId;
            public byte[] Content; // the file's bytes (null for a folder)
        }
    }
}
