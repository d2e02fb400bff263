// Stand-in file access of the repository server, part of ScmServices (registered with it): the
// deletion of a file version's content and the read access of versionables, set by the stand-in
// daemon (stubs/ScmDaemon) through requests the stand-ins invent between themselves, as the client
// has no such requests on the server. It keeps the versions whose content is deleted (the content
// service then answers 410 Gone for them; a content other files hold too is deleted only when
// forced) and each versionable's own read context (the versionable permissions then report it
// instead of the component's). Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public partial class ScmServices
    {
        private const string StandInFileService = "standin.IDaemonFileRequests";

        // state ids of file versions whose content is deleted
        private readonly HashSet<string> deletedContent = new HashSet<string>();

        // versionable item id -> its read context (item id, type name, namespace)
        private readonly Dictionary<string, Tuple<string, string, string>> readContexts = new Dictionary<string, Tuple<string, string, string>>();

        private void RegisterFileAccess()
        {
            server.RegisterService(StandInFileService, "DeleteContent", DeleteContent);
            server.RegisterService(StandInFileService, "SetVersionablePermissions", SetVersionablePermissions);
        }

        /// <summary>
        /// Deletes the content of a file version (item id and state id), which every version
        /// holding the same content shares. While other files hold it (its claimers) it is kept
        /// unless forced; the answer names the claimers by path (none once it is deleted).
        /// </summary>
        private ServiceAnswer DeleteContent(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredVersionable file;
                versionables.TryGetValue(call.Parameters["itemId"] ?? string.Empty, out file);
                StoredVersion version = file == null ? null : file.Versions.FirstOrDefault(v => v.StateId == call.Parameters["stateId"]);
                if (version == null)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No version " + call.Parameters["stateId"] + " of " + call.Parameters["itemId"]);
                }
                var sharing = versionables.Values.SelectMany(f => f.Versions.Where(v => v.Content != null && version.Content != null && v.Content.SequenceEqual(version.Content) && !deletedContent.Contains(v.StateId))
                    .Select(v => Tuple.Create(f, v))).ToList();
                List<object> claimers = sharing.Where(x => x.Item1 != file).Select(x => (object)("/" + string.Join("/", PathOf(x.Item1)))).Distinct().ToList();
                if (claimers.Count > 0 && !IsTrue(call.Parameters["force"]))
                {
                    return ServiceAnswer.Value(new JsonObject().Add("claimers", claimers));
                }
                deletedContent.Add(version.StateId);
                deletedContent.UnionWith(sharing.Select(x => x.Item2.StateId));
                return ServiceAnswer.Value(new JsonObject().Add("claimers", new List<object>()));
            }
        }

        /// <summary>
        /// Gives versionables of a component (with their children, when asked) a read context of
        /// their own, or takes it away when none is given. A versionable sent as a folder that is
        /// a file, or the other way round, is refused.
        /// </summary>
        private ServiceAnswer SetVersionablePermissions(ServiceCall call)
        {
            string contextId = call.Parameters["readContextItemId"];
            lock (stateLock)
            {
                List<string> items = (call.Parameters.GetValues("versionableItemId") ?? new string[0]).ToList();
                string[] types = call.Parameters.GetValues("versionableItemType") ?? new string[0];
                for (int i = 0; i < items.Count && i < types.Length; i++)
                {
                    if (versionables.ContainsKey(items[i]) && versionables[items[i]].Folder != (types[i] == "folder"))
                    {
                        return ServiceAnswer.Error(400, "TeamRepositoryException", "The versionable " + items[i] + " is not a " + types[i]);
                    }
                }
                if (IsTrue(call.Parameters["includeChildren"]))
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        items.AddRange(versionables.Values.Where(v => v.ParentId == items[i] && !items.Contains(v.ItemId)).Select(v => v.ItemId));
                    }
                }
                foreach (string id in items.Where(id => versionables.ContainsKey(id) && versionables[id].ComponentId == call.Parameters["componentItemId"]))
                {
                    if (contextId == null)
                    {
                        readContexts.Remove(id);
                    }
                    else
                    {
                        readContexts[id] = Tuple.Create(contextId, call.Parameters["readContextItemType"], call.Parameters["readContextItemNamespace"]);
                    }
                }
                return ServiceAnswer.Null();
            }
        }
    }
}
