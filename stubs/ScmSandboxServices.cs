// Stand-in SCM services of the repository server for the sandbox jobs, part of ScmServices
// (registered with it): the root entries of every component of a workspace or stream in one batch
// (IScmRestService/BatchChildEntriesForRoot, which the Load wizard asks for to load a whole
// workspace), answered from the folders and files ScmFileServices keeps; and streams a test
// declares as made on the server by another client. Written from the client's callers only.
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public partial class ScmServices
    {
        private void RegisterSandboxServices()
        {
            server.RegisterService(ScmService, "BatchChildEntriesForRoot", BatchChildEntriesForRoot);
        }

        /// <summary>Declares a stream of a process area (made by another client) holding the given components; returns its item id.</summary>
        public string AddStream(string name, string processAreaItemId, params string[] componentItemIds)
        {
            lock (stateLock)
            {
                StoredWorkspace ws = new StoredWorkspace
                {
                    ItemId = NewId("_w"), StateId = NewId("_s"), Name = name, Stream = true, OwnerId = processAreaItemId, OwnerType = "ProjectArea", Modified = Tick(),
                };
                foreach (string component in componentItemIds)
                {
                    ws.Components[component] = null;
                }
                workspaces[ws.ItemId] = ws;
                return ws.ItemId;
            }
        }

        /// <summary>Each component of the workspace with the folders and files at its root there (name and handle).</summary>
        private ServiceAnswer BatchChildEntriesForRoot(ServiceCall call)
        {
            string workspaceId = call.Parameters["workspaceItemId"] ?? string.Empty;
            lock (stateLock)
            {
                StoredWorkspace ws;
                if (!workspaces.TryGetValue(workspaceId, out ws))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + workspaceId);
                }
                return ServiceAnswer.Values(ws.Components.Keys.Select(component => new JsonObject().Typed(ScmDto, "ComponentizedFolderEntryReport")
                    .Add("component", Handle(Scm, "ComponentHandle", component))
                    .Add("report", new JsonObject().Typed(ScmDto, "FolderEntryReport").Add("entries", Children(Root(component), workspaceId)
                        .Select(v => (object)new JsonObject().Typed(ScmDto, "FolderEntry").Add("key", v.Name)
                            .Add("value", Handle(Scm, v.Folder ? "FolderHandle" : "VersionableHandle", v.ItemId))).ToList()))).ToList());
            }
        }

        private const string ScmDto = "com.ibm.team.scm.dto";
    }
}
