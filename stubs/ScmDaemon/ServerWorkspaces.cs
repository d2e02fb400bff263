// Stand-in daemon: workspaces and streams it doesn't keep yet (made on the login's repository
// server by another client) are read from that server (IScmRestService/Workspace, as the daemon
// already reads and changes the workspaces it makes there): their name, description, whether each
// is a stream, their owner and their components. What is read is kept in the store like the
// daemon's own workspaces. Written from the client's callers only.
using System.Collections.Generic;

namespace ScmDaemon
{
    public static partial class Program
    {
        // The workspace (or stream) as its repository's server answers it (the workspace and its
        // components), or null where none answers.
        static Dictionary<string, object> ServerWorkspace(Workspace w)
        {
            return ServerValue(w.RepositoryUrl, "GET", ScmService + "/Workspace", Form("workspaceItemId", w.ItemId));
        }

        // Fills a workspace the store doesn't hold from the server of its repository, where one
        // answers (true); it stays a bare placeholder (name = id) otherwise.
        static bool ReadFromServer(Workspace w)
        {
            var dto = ServerWorkspace(w);
            var ws = Obj(dto, "workspace");
            if (ws == null) return false;
            w.Name = Str(ws, "name") ?? w.Name;
            w.Description = Str(ws, "description");
            w.Stream = Flag(ws, "stream");
            w.Owner = Obj(ws, "owner");
            foreach (var c in Objs(dto, "components")) w.Components[Str(c, "itemId")] = Str(c, "name") ?? Str(c, "itemId");
            return true;
        }
    }
}
