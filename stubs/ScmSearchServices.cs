// Stand-in search services of the repository server, part of ScmServices (registered with it):
// the change set query (FindChangeSets: by who suspended them, workspace (less those suspended out
// of it) or snapshot, component, author, comment prefix, modified file and modification time,
// newest first, in pages), the files of a workspace's components whose names match a pattern, the
// version identifiers of file versions, the paths of versionables in a workspace or stream,
// snapshots by name, owner and time, and what a new workspace made from a stream is proposed (its
// name and read access). It keeps no state of its own: it answers from the change sets,
// suspensions, file versions, workspaces and snapshots ScmServices keeps. Written from the
// client's callers only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Stubs
{
    public partial class ScmServices
    {
        private void RegisterSearchServices()
        {
            server.RegisterService(ScmService, "FindChangeSets", FindChangeSets);
            server.RegisterService(RichService, "WorkspaceFindVersionablesByNamePattern", FindVersionablesByNamePattern);
            server.RegisterService(RichService, "GetVersionableIdentifiers", GetVersionableIdentifiers);
            server.RegisterService(RichService, "GetVersionablePaths", GetVersionablePaths);
            server.RegisterService(RichService, "SearchSnapshots", SearchSnapshots);
            server.RegisterService(RichService, "NewWorkspaceConfigurationData", NewWorkspaceConfigurationData);
        }

        /// <summary>
        /// The ids of the change sets meeting every criterion given, newest first; at most length
        /// (when given), with hasMore when more remain.
        /// </summary>
        private ServiceAnswer FindChangeSets(ServiceCall call)
        {
            var p = call.Parameters;
            long before, after;
            bool hasBefore = long.TryParse(p["modifiedBeforeTimestamp"], out before), hasAfter = long.TryParse(p["modifiedAfterTimestamp"], out after);
            int length;
            if (!int.TryParse(p["length"], out length) || length <= 0)
            {
                length = int.MaxValue;
            }
            lock (stateLock)
            {
                string context = p["contextHandleItemId"];
                string contextWorkspace = context != null && snapshots.ContainsKey(context) ? snapshots[context].WorkspaceId : context;
                List<string> found = changeSets
                    .Where(c => p["suspendedByContributorItemId"] == null || (suspendedBy.ContainsKey(c.ItemId) && suspendedBy[c.ItemId] == p["suspendedByContributorItemId"]))
                    .Where(c => string.IsNullOrEmpty(context) || (c.WorkspaceId == contextWorkspace && !SuspendedFrom(c.ItemId, c.WorkspaceId)))
                    .Where(c => string.IsNullOrEmpty(p["componentItemId"]) || c.ComponentId == p["componentItemId"])
                    .Where(c => string.IsNullOrEmpty(p["authorContributorItemId"]) || c.AuthorId == p["authorContributorItemId"])
                    .Where(c => string.IsNullOrEmpty(p["name"]) || (c.Comment ?? string.Empty).StartsWith(p["name"], StringComparison.OrdinalIgnoreCase))
                    .Where(c => string.IsNullOrEmpty(p["versionableItemId"])
                        || (versionables.ContainsKey(p["versionableItemId"]) && versionables[p["versionableItemId"]].Versions.Any(v => v.ChangeSetId == c.ItemId)))
                    .Where(c => (!hasBefore || Millis(c.Added) < before) && (!hasAfter || Millis(c.Added) > after))
                    .OrderByDescending(c => c.Added).Select(c => c.ItemId).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(ScmRestDto, "ItemQueryPageDTO")
                    .Add("resultItemIds", found.Take(length).Cast<object>().ToList()).Add("hasMore", found.Count > length));
            }
        }

        /// <summary>
        /// The files of the components named, in a workspace or stream, whose names match the
        /// pattern (* and ?), each with its path; at most maxResult in all.
        /// </summary>
        private ServiceAnswer FindVersionablesByNamePattern(ServiceCall call)
        {
            var p = call.Parameters;
            string workspaceId = p["contextItemId"];
            int max;
            if (!int.TryParse(p["maxResult"], out max) || max <= 0)
            {
                max = int.MaxValue;
            }
            Regex pattern = new Regex("^" + Regex.Escape(p["namePattern"] ?? "*").Replace("\\*", ".*").Replace("\\?", ".") + "$",
                IsTrue(p["isNamePatternCaseSensitive"]) ? RegexOptions.None : RegexOptions.IgnoreCase);
            lock (stateLock)
            {
                int left = max;
                List<object> reports = new List<object>();
                foreach (string componentId in p.GetValues("componentItemIds") ?? new string[0])
                {
                    List<object> entries = new List<object>();
                    Stack<KeyValuePair<string, StoredVersionable>> open = new Stack<KeyValuePair<string, StoredVersionable>>();
                    open.Push(new KeyValuePair<string, StoredVersionable>(string.Empty, Root(componentId)));
                    while (open.Count > 0 && left > 0)
                    {
                        KeyValuePair<string, StoredVersionable> folder = open.Pop();
                        foreach (StoredVersionable child in Children(folder.Value, workspaceId).AsEnumerable().Reverse())
                        {
                            string path = folder.Key + "/" + child.Name;
                            if (child.Folder)
                            {
                                open.Push(new KeyValuePair<string, StoredVersionable>(path, child));
                            }
                            else if (pattern.IsMatch(child.Name) && left-- > 0)
                            {
                                entries.Add(new JsonObject().Typed(RichDto, "ScmFolderEntry").Add("value", VersionableObject(child, workspaceId)).Add("key", path));
                            }
                        }
                    }
                    reports.Add(new JsonObject().Typed(RichDto, "ScmComponentFolderEntryReport").Add("entries", entries).Add("componentItemId", componentId));
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmComponentFolderEntryReportList").Add("folderEntryReports", reports));
            }
        }

        /// <summary>The version identifier of each file or folder version (state id) asked for that is kept.</summary>
        private ServiceAnswer GetVersionableIdentifiers(ServiceCall call)
        {
            lock (stateLock)
            {
                List<object> found = new List<object>();
                foreach (string stateId in (call.Parameters.GetValues("versionableStateIds") ?? new string[0]).Distinct())
                {
                    StoredVersionable item = versionables.Values.FirstOrDefault(v => v.Versions.Any(x => x.StateId == stateId));
                    if (item != null)
                    {
                        StoredVersion version = item.Versions.First(x => x.StateId == stateId);
                        found.Add(VersionIdentifier(version, item.Versions.Where(v => v.WorkspaceId == version.WorkspaceId).ToList().IndexOf(version) + 1));
                    }
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmVersionableIdentifierList").Add("versionableIdentifiers", found));
            }
        }

        /// <summary>
        /// The path (segments from the component's root) of each versionable asked for in a
        /// workspace or stream; one not there gets no segments.
        /// </summary>
        private ServiceAnswer GetVersionablePaths(ServiceCall call)
        {
            var p = call.Parameters;
            string workspaceId = p["contextItemId"];
            lock (stateLock)
            {
                List<object> paths = (p.GetValues("versionableItemIds") ?? new string[0]).Select(id =>
                {
                    StoredVersionable item;
                    versionables.TryGetValue(id, out item);
                    List<object> segments = new List<object>();
                    for (StoredVersionable x = item; x != null && x.ParentId != null && Current(x, workspaceId) != null; x = versionables[x.ParentId])
                    {
                        segments.Insert(0, x.Name);
                    }
                    bool there = item != null && item.ComponentId == p["componentItemId"] && Current(item, workspaceId) != null;
                    return (object)new JsonObject().Typed(RichDto, "ScmVersionablePath").Add("segments", there ? segments : null)
                        .Add("versionable", item == null ? null : VersionableObject(item, workspaceId));
                }).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmVersionablePathList").Add("paths", paths));
            }
        }

        /// <summary>
        /// Snapshots of a workspace or stream, or of those a process area owns, by name (exact,
        /// or with * and ?, as the name kind says) and modification time, newest first; at most
        /// maxResultSize.
        /// </summary>
        private ServiceAnswer SearchSnapshots(ServiceCall call)
        {
            var p = call.Parameters;
            long before, after;
            long.TryParse(p["modifiedBefore"], out before);
            long.TryParse(p["modifiedAfter"], out after);
            int max;
            if (!int.TryParse(p["maxResultSize"], out max) || max <= 0)
            {
                max = int.MaxValue;
            }
            string name = p["baselineSetName"];
            string kind = p["baselineSetNameKind"] ?? string.Empty;
            Regex pattern = string.IsNullOrEmpty(name) ? null : new Regex((kind.StartsWith("partial") ? "" : "^")
                + Regex.Escape(name).Replace("\\*", ".*").Replace("\\?", ".") + (kind.StartsWith("partial") ? "" : "$"),
                kind.EndsWith("ignorecase") ? RegexOptions.IgnoreCase : RegexOptions.None);
            lock (stateLock)
            {
                List<object> found = snapshots.Values
                    .Where(s => string.IsNullOrEmpty(p["workspaceItemId"]) || s.WorkspaceId == p["workspaceItemId"])
                    .Where(s => string.IsNullOrEmpty(p["processAreaItemItemId"]) || (workspaces.ContainsKey(s.WorkspaceId) && workspaces[s.WorkspaceId].OwnerId == p["processAreaItemItemId"]))
                    .Where(s => pattern == null || pattern.IsMatch(s.Name))
                    .Where(s => (before <= 0 || Millis(s.Created) < before) && (after <= 0 || Millis(s.Created) > after))
                    .OrderByDescending(s => s.Created).Take(max).Select(s => (object)SnapshotObject(s)).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmSnapshotList").Add("snapshots", found));
            }
        }

        /// <summary>
        /// What a new workspace seeded from a stream is proposed: the stream's name, and read
        /// access deferring to the stream's owner (a contributor's item read as its project area
        /// allows, or as its team area's members may).
        /// </summary>
        private ServiceAnswer NewWorkspaceConfigurationData(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredWorkspace stream;
                if (!workspaces.TryGetValue(call.Parameters["streamItemId"] ?? string.Empty, out stream) || !stream.Stream)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No stream " + call.Parameters["streamItemId"]);
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmNewWorkspaceConfigurationData").Add("proposedName", stream.Name)
                    .Add("readScope", stream.OwnerType == "TeamArea" ? "team_area_private_scope" : "contributor_deferring_scope")
                    .Add("readDefersTo", new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", stream.OwnerId).Add("itemType", stream.OwnerType)
                        .Add("itemNamespace", "com.ibm.team.process")));
            }
        }
    }
}
