// Stand-in Change Summary services of the repository server, part of ScmServices (registered with
// it): the consolidated changes of change sets (per component: the folders and files that have a
// version made by one of them, with each change set's change, from the item's state before the
// change set to the last one it left, and the item's states before and after them all, the change
// sets' comments, authors and dates, each once however many workspaces hold the change set, and
// the parent folder of the changed items) and the paths of those parent folders in a workspace or
// stream. Answered from the change sets and the file and folder versions ScmServices keeps; all in
// one page. Written from the client's callers (Change Summary,
// com.ibm.team.filesystem.changesummary) only.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Stubs
{
    public partial class ScmServices
    {
        // The change kinds the client reads (bit flags).
        private const int AddKind = 1, ModifyKind = 2;

        private void RegisterChangeSummaryServices()
        {
            server.RegisterService(RichService, "GetConsolidatedChanges", GetConsolidatedChanges);
            server.RegisterService(RichService, "GetConsolidatedParentPaths", GetConsolidatedParentPaths);
        }

        private ServiceAnswer GetConsolidatedChanges(ServiceCall call)
        {
            string[] ids = call.Parameters.GetValues("changeSetIds") ?? new string[0];
            lock (stateLock)
            {
                // A change set is kept once per workspace holding it: the first is taken.
                List<StoredChangeSet> asked = changeSets.Where(c => ids.Contains(c.ItemId)).GroupBy(c => c.ItemId).Select(g => g.First()).OrderBy(c => c.Added).ToList();
                List<JsonObject> reports = asked.GroupBy(c => c.ComponentId).Select(g => ConsolidatedComponentReport(g.Key, g.ToList())).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmConsolidatedChangesReport").Add("reports", reports)
                    .Add("inaccessibleComponentCount", 0).Add("inaccessibleChangeSetIds", ids.Where(id => !asked.Any(c => c.ItemId == id)).ToList()));
            }
        }

        private JsonObject ConsolidatedComponentReport(string componentId, List<StoredChangeSet> asked)
        {
            List<string> askedIds = asked.Select(c => c.ItemId).ToList();
            List<StoredVersionable> items = versionables.Values
                .Where(v => v.ComponentId == componentId && v.ParentId != null && v.Versions.Any(x => askedIds.Contains(x.ChangeSetId)))
                .OrderBy(v => v.Name, System.StringComparer.Ordinal).ToList();
            List<JsonObject> itemChanges = items.Select(v =>
            {
                List<StoredVersion> made = v.Versions.Where(x => askedIds.Contains(x.ChangeSetId)).GroupBy(x => x.StateId).Select(g => g.First()).ToList();
                // One change per change set: from the item's state before it to the last state it left.
                var changes = made.GroupBy(x => x.ChangeSetId).Select(g => new { ChangeSetId = g.Key, Before = Before(v, g.First()), After = g.Last() }).ToList();
                return new JsonObject().Typed(RichDto, "ScmConsolidatedItemChanges")
                    .Add("handle", ScmHandle(v.ItemId, v.Folder ? "Folder" : "FileItem", v.Folder ? Scm : Filesystem))
                    .Add("names", new List<object> { v.Name }).Add("parentIds", new List<object> { v.ParentId })
                    .Add("initialNameIndex", 0).Add("finalNameIndex", 0).Add("initialParentIndex", 0).Add("finalParentIndex", 0)
                    .Add("kind", changes.Select(c => c.Before == null ? AddKind : ModifyKind).Aggregate((a, b) => a | b))
                    .Add("singleLineOfDescent", true)
                    .Add("uniqueStartingState", (Before(v, made[0]) ?? new StoredVersion()).StateId)
                    .Add("uniqueEndingState", made[made.Count - 1].StateId)
                    .Add("changes", changes.Select(c => (object)new JsonObject().Typed(RichDto, "ScmConsolidatedChangeInfo").Add("changeSetId", c.ChangeSetId)
                        .Add("kind", c.Before == null ? AddKind : ModifyKind).Add("beforeState", StateInfo(c.Before)).Add("afterState", StateInfo(c.After))).ToList());
            }).ToList();
            List<JsonObject> parents = items.Select((v, i) => new { v.ParentId, i }).GroupBy(x => x.ParentId)
                .Select(g => new JsonObject().Typed(RichDto, "ScmConsolidatedParentInfo").Add("itemId", g.Key).Add("affectedItemIndices", g.Select(x => (object)x.i).ToList())).ToList();
            StoredComponent component;
            components.TryGetValue(componentId ?? string.Empty, out component);
            return new JsonObject().Typed(RichDto, "ScmConsolidatedChangesComponentReport")
                .Add("componentId", componentId).Add("componentName", component == null ? null : component.Name)
                .Add("changeSetInfos", asked.Select(c => (object)new JsonObject().Typed(RichDto, "ScmConsolidatedChangeSetInfo").Add("itemId", c.ItemId)
                    .Add("comment", c.Comment ?? string.Empty).Add("author", ScmHandle(c.AuthorId, "Contributor", Repository))
                    .Add("lastChangeDate", c.Added.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture)).Add("active", false)).ToList())
                .Add("itemChanges", itemChanges).Add("parentInfos", parents)
                .Add("complete", true).Add("inaccessibleCount", 0).Add("nextPageDescriptor", 0);
        }

        // The version before a version, in the same workspace or stream (null for the first).
        private static StoredVersion Before(StoredVersionable item, StoredVersion version)
        {
            return item.Versions.Take(item.Versions.IndexOf(version)).LastOrDefault(y => y.WorkspaceId == version.WorkspaceId);
        }

        private static JsonObject StateInfo(StoredVersion version)
        {
            return version == null ? null : new JsonObject().Typed(RichDto, "ScmConsolidatedStateInfo").Add("stateId", version.StateId).Add("nameIndex", 0).Add("parentIndex", 0);
        }

        /// <summary>The path ("/src", "/" for the root) of each parent folder asked for, in the workspace or stream named.</summary>
        private ServiceAnswer GetConsolidatedParentPaths(ServiceCall call)
        {
            string workspaceId = call.Parameters["contextItemId"];
            if (call.Parameters["contextItemType"] != "Workspace")
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "Parent paths are kept for workspaces and streams only");
            }
            string[] ids = call.Parameters.GetValues("changeSetIds") ?? new string[0];
            lock (stateLock)
            {
                StoredChangeSet first = changeSets.FirstOrDefault(c => ids.Contains(c.ItemId));
                List<JsonObject> paths = (call.Parameters.GetValues("parentIds") ?? new string[0]).Where(versionables.ContainsKey).Select(id =>
                {
                    List<string> names = new List<string>();
                    bool inContext = true;
                    for (StoredVersionable v = versionables[id]; v.ParentId != null; v = versionables[v.ParentId])
                    {
                        names.Insert(0, v.Name);
                        inContext &= Current(v, workspaceId) != null;
                    }
                    return new JsonObject().Typed(RichDto, "ScmConsolidatedParentPathInfo").Add("itemId", id)
                        .Add("possiblePaths", new List<object> { "/" + string.Join("/", names) }).Add("bestPathIndex", 0).Add("pathInContext", inContext);
                }).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmConsolidatedChangeSetsPathReport")
                    .Add("componentId", first == null ? null : first.ComponentId).Add("parentPathInfos", paths));
            }
        }
    }
}
