// Stand-in build services, part three (a partial of BuildServices): moving build definitions and
// folders, written from the client's callers only (the build client's move and ancestor calls,
// as the build tree's move command makes them). It keeps nothing of its own: a move changes the
// folder a held definition or folder is in. It answers resource/virtual/build/folder/<id>/ancestors
// (the folders above a folder, nearest first, as item and name pairs), PUT folder/<id>/move and
// folder/uncategorized/move (the items named in the body, by item id and type name, go into the
// folder or to the top of their project area); other folder calls go to the folder's children.
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Stubs
{
    public partial class BuildServices
    {
        private ServiceAnswer FolderCall(ServiceCall call)
        {
            string[] parts = call.MethodName.Split('/');
            if (parts.Length == 2 && parts[1] == "ancestors")
            {
                return Ancestors(parts[0]);
            }
            if (parts.Length == 2 && parts[1] == "move")
            {
                return Move(call, parts[0] == "uncategorized" ? null : parts[0]);
            }
            return FolderChildren(call);
        }

        private ServiceAnswer Ancestors(string folderId)
        {
            Folder f = folders.FirstOrDefault(x => x.ItemId == folderId);
            if (f == null)
            {
                return NotFound("Build folder " + folderId);
            }
            List<object> above = new List<object>();
            for (Folder p = folders.FirstOrDefault(x => x.ItemId == f.ParentId); p != null; p = folders.FirstOrDefault(x => x.ItemId == p.ParentId))
            {
                above.Add(Pair(p.Name, "BuildFolder", p.ItemId, p.ProjectAreaId));
            }
            return Plain(above);
        }

        // The body is the move parameters: {"items":[{"itemId":..., "typeName":"com.ibm.team.build.BuildDefinition"|"...BuildFolder", ...}]}.
        private ServiceAnswer Move(ServiceCall call, string targetId)
        {
            if (targetId != null && !folders.Any(f => f.ItemId == targetId))
            {
                return NotFound("Build folder " + targetId);
            }
            Dictionary<string, object> body = new JavaScriptSerializer().DeserializeObject(call.Body ?? string.Empty) as Dictionary<string, object>;
            object[] items = body != null && body.ContainsKey("items") ? body["items"] as object[] : null;
            foreach (Dictionary<string, object> item in (items ?? new object[0]).OfType<Dictionary<string, object>>())
            {
                string id = item.ContainsKey("itemId") ? item["itemId"] as string : null;
                string type = item.ContainsKey("typeName") ? item["typeName"] as string : null;
                Definition d = definitions.FirstOrDefault(x => x.ItemId == id);
                Folder f = folders.FirstOrDefault(x => x.ItemId == id);
                if (type != null && type.EndsWith("BuildDefinition") && d != null)
                {
                    d.FolderId = targetId;
                }
                else if (type != null && type.EndsWith("BuildFolder") && f != null)
                {
                    f.ParentId = targetId;
                }
                else
                {
                    return NotFound(type + " " + id);
                }
            }
            return Plain(null);
        }
    }
}
