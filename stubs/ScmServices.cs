// Stand-in SCM services of the repository server (registered on a RepositoryServer): the SCM
// service (workspaces and streams: list, search by name, read, create, change components and owner;
// snapshots of a workspace) and the rich client service (components by owner in pages and by id,
// snapshots by id with their owner, locks, component history with its context; item queries of
// workspaces, snapshots and baselines by criteria lines, run in pages, saved and read back as
// criteria), and a snapshot as the item a build names (resource/itemOid/com.ibm.team.scm.BaselineSet/<id>).
// It keeps the workspaces, streams, components and queries created through it and
// the components, snapshots, baselines, change sets (component history) and locks a test
// declares (locks also as the stand-in daemon takes them, see ScmLockTransfer.cs), and answers
// from them; a change set with its changes and, where a work item service is given, the work
// items linked to it there. Written from the
// client's callers only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Stubs
{
    public partial class ScmServices
    {
        public const string ScmService = "com.ibm.team.scm.common.internal.rest.IScmRestService";
        public const string RichService = "com.ibm.team.scm.common.rest.IScmRichClientRestService";
        private const string Scm = "com.ibm.team.scm";
        private const string ScmRestDto = "com.ibm.team.scm.rest.dto";
        private const string RichDto = "com.ibm.team.scm.rich.rest.dto";
        private const string Repository = "com.ibm.team.repository";
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly RepositoryServer server;
        private readonly object stateLock = new object();
        private readonly Dictionary<string, StoredWorkspace> workspaces = new Dictionary<string, StoredWorkspace>();
        private readonly Dictionary<string, StoredComponent> components = new Dictionary<string, StoredComponent>();
        private readonly Dictionary<string, StoredSnapshot> snapshots = new Dictionary<string, StoredSnapshot>();
        private readonly List<StoredLock> locks = new List<StoredLock>();
        private readonly List<StoredChangeSet> changeSets = new List<StoredChangeSet>();
        private readonly List<StoredBaseline> baselines = new List<StoredBaseline>();
        private readonly Dictionary<string, StoredQuery> queries = new Dictionary<string, StoredQuery>();
        private DateTime clock;

        /// <summary>The work item service whose links to change sets are answered as their reasons (none: no reasons).</summary>
        public WorkItemServices WorkItems { get; set; }

        public ScmServices(RepositoryServer server)
        {
            this.server = server;
            server.RegisterService(ScmService, "Workspaces", call => ServiceAnswer.Value(WorkspaceList(Matching(call.Parameters))));
            server.RegisterService(ScmService, "FetchWorkspaces", call => ServiceAnswer.Value(WorkspaceList(Matching(call.Parameters))));
            server.RegisterService(ScmService, "WorkspacesByName", WorkspacesByName);
            server.RegisterService(ScmService, "Workspace", call => call.HttpMethod == "POST" ? CreateWorkspace(call) : GetWorkspace(call));
            server.RegisterService(ScmService, "PutWorkspace", PutWorkspace);
            server.RegisterService(ScmService, "BaselineSets", BaselineSets);
            server.RegisterService(RichService, "SearchComponents2", SearchComponents);
            server.RegisterService(RichService, "GetComponents2", GetComponents);
            server.RegisterService(RichService, "Snapshots", GetSnapshots);
            server.RegisterService(RichService, "RunQuery", RunQuery);
            server.RegisterService(RichService, "SaveQuery", SaveQuery);
            server.RegisterService(RichService, "GetQueryItems", GetQueryItems);
            server.RegisterService(RichService, "FindLocks", FindLocks);
            server.RegisterService(RichService, "ComponentHistory", ComponentHistory);
            server.RegisterService(RichService, "GetChangeSets", GetChangeSets);
            server.RegisterService(RichService, "Contributors", GetContributors);
            RegisterFileServices();
            RegisterBaselineServices();
            RegisterContainerServices();
            RegisterSearchServices();
            RegisterSandboxServices();
            RegisterChangeSummaryServices();
            RegisterLockTransfer();
            RegisterFileAccess();
            RegisterHistoryServices();
            server.RegisterResource("resource/itemOid/com.ibm.team.scm.BaselineSet", BaselineSetItem);
        }

        /// <summary>Declares a component owned by a contributor or process area; returns its item id.</summary>
        public string AddComponent(string name, string ownerNamespace, string ownerType, string ownerItemId)
        {
            lock (stateLock)
            {
                StoredComponent c = new StoredComponent
                {
                    ItemId = NewId("_c"), Name = name, OwnerNamespace = ownerNamespace, OwnerType = ownerType, OwnerId = ownerItemId,
                    Modified = Tick(),
                };
                components[c.ItemId] = c;
                return c.ItemId;
            }
        }

        /// <summary>Declares a snapshot of a workspace or stream (made by a contributor); returns its item id.</summary>
        public string AddSnapshot(string workspaceItemId, string name, string creatorItemId = null)
        {
            lock (stateLock)
            {
                StoredSnapshot s = new StoredSnapshot { ItemId = NewId("_ss"), Name = name, WorkspaceId = workspaceItemId, CreatorId = creatorItemId, Created = Tick() };
                s.Modified = s.Created;
                snapshots[s.ItemId] = s;
                return s.ItemId;
            }
        }

        /// <summary>Declares a lock a contributor holds on a versionable of a component in a stream.</summary>
        public void AddLock(string streamItemId, string componentItemId, string contributorItemId, string versionableItemId)
        {
            lock (stateLock)
            {
                locks.Add(new StoredLock { StreamId = streamItemId, ComponentId = componentItemId, ContributorId = contributorItemId, VersionableId = versionableItemId });
            }
        }

        /// <summary>
        /// Declares a change set delivered to a component of a workspace or stream by a
        /// contributor (item id), after those declared before; returns its item id.
        /// </summary>
        public string AddChangeSet(string workspaceItemId, string componentItemId, string comment, string authorItemId)
        {
            lock (stateLock)
            {
                StoredChangeSet cs = new StoredChangeSet
                {
                    ItemId = NewId("_cs"), WorkspaceId = workspaceItemId, ComponentId = componentItemId, Comment = comment,
                    AuthorId = authorItemId, Added = Tick(),
                };
                changeSets.Add(cs);
                return cs.ItemId;
            }
        }

        /// <summary>Declares a baseline of a component made by a contributor (item id); returns its item id.</summary>
        public string AddBaseline(string componentItemId, string name, string creatorItemId)
        {
            lock (stateLock)
            {
                StoredBaseline b = new StoredBaseline
                {
                    ItemId = NewId("_b"), Id = baselines.Count(x => x.ComponentId == componentItemId) + 1, Name = name,
                    ComponentId = componentItemId, CreatorId = creatorItemId, ModifierId = creatorItemId, Created = Tick(),
                };
                b.Modified = b.Created;
                baselines.Add(b);
                return b.ItemId;
            }
        }

        /// <summary>The component ids of a workspace with the seed each was added from ("Type:id", or null).</summary>
        public IDictionary<string, string> ComponentsOf(string workspaceItemId)
        {
            lock (stateLock)
            {
                StoredWorkspace ws;
                return workspaces.TryGetValue(workspaceItemId, out ws) ? new Dictionary<string, string>(ws.Components) : null;
            }
        }

        private ServiceAnswer CreateWorkspace(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            if (string.IsNullOrEmpty(p["name"]))
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "A workspace needs a name");
            }
            bool stream = IsTrue(p["isStream"]);
            if (stream && string.IsNullOrEmpty(p["processAreaId"]))
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "A stream needs an owning process area");
            }
            lock (stateLock)
            {
                StoredWorkspace ws = new StoredWorkspace
                {
                    ItemId = NewId("_w"), StateId = NewId("_s"), Name = p["name"], Description = p["description"], Stream = stream,
                    OwnerId = stream ? p["processAreaId"] : (string)server.ContributorObject(call.UserId)["itemId"],
                    OwnerType = stream ? p["processAreaType"] : "Contributor", Modified = Tick(),
                };
                workspaces[ws.ItemId] = ws;
                return ServiceAnswer.Value(WorkspaceDto(ws));
            }
        }

        private ServiceAnswer GetWorkspace(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredWorkspace ws;
                if (!workspaces.TryGetValue(call.Parameters["workspaceItemId"] ?? string.Empty, out ws))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + call.Parameters["workspaceItemId"]);
                }
                return ServiceAnswer.Value(WorkspaceDto(ws));
            }
        }

        /// <summary>
        /// Applies the component commands ({cmd, componentItemId | name, seed, seedItemId}) and the
        /// new owner (ownerItemId, ownerItemType: a contributor when none is given) to the
        /// workspace whose current state id is given; a new state id follows.
        /// </summary>
        private ServiceAnswer PutWorkspace(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                StoredWorkspace ws;
                if (!workspaces.TryGetValue(p["itemId"] ?? string.Empty, out ws))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + p["itemId"]);
                }
                if (p["stateId"] != ws.StateId)
                {
                    return ServiceAnswer.Error(409, "StaleDataException", "Workspace " + ws.Name + " was changed by someone else");
                }
                foreach (string command in p.GetValues("components") ?? new string[0])
                {
                    Dictionary<string, string> cmd = FlatObject(command);
                    string componentId;
                    cmd.TryGetValue("componentItemId", out componentId);
                    string cmdName;
                    cmd.TryGetValue("cmd", out cmdName);
                    if (cmdName == "addComponent" && componentId == null && cmd.ContainsKey("name"))
                    {
                        StoredComponent created = new StoredComponent
                        {
                            ItemId = NewId("_c"), Name = cmd["name"], OwnerNamespace = Repository, OwnerType = "Contributor",
                            OwnerId = (string)server.ContributorObject(call.UserId)["itemId"], Modified = Tick(),
                        };
                        components[created.ItemId] = created;
                        AddBaseline(created.ItemId, "Initial Baseline", created.OwnerId);
                        componentId = created.ItemId;
                    }
                    if (componentId == null || !components.ContainsKey(componentId))
                    {
                        return ServiceAnswer.Error(400, "IllegalArgumentException", "No component in " + command);
                    }
                    if (cmdName == "addComponent")
                    {
                        string seed, seedId;
                        cmd.TryGetValue("seed", out seed);
                        cmd.TryGetValue("seedItemId", out seedId);
                        if (seed != null && string.IsNullOrEmpty(seedId))
                        {
                            return ServiceAnswer.Error(400, "IllegalArgumentException", "A " + seed + " seed without its item id");
                        }
                        ws.Components[componentId] = seed == null ? null : seed + ":" + seedId;
                        EnterComponent(ws, componentId, seed, seedId, call.UserId);
                    }
                    else if (cmdName == "removeComponent")
                    {
                        ws.Components.Remove(componentId);
                    }
                    else
                    {
                        return ServiceAnswer.Error(400, "IllegalArgumentException", "Unknown command " + cmdName);
                    }
                }
                if (p["ownerItemId"] != null)
                {
                    ws.OwnerId = p["ownerItemId"];
                    ws.OwnerType = p["ownerItemType"] ?? "Contributor";
                }
                ws.StateId = NewId("_s");
                ws.Modified = Tick();
                return ServiceAnswer.Value(WorkspaceDto(ws));
            }
        }

        /// <summary>
        /// Workspaces and/or streams whose name (or, with matchOwners, owner id) matches the filter,
        /// ignoring case: a pattern with * or ? matches the whole name, other text a part of it.
        /// </summary>
        private ServiceAnswer WorkspacesByName(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string filter = p["nameFilter"] ?? "*";
            bool streams = IsTrue(p["matchStreams"]), plain = IsTrue(p["matchWorkspaces"]), owners = IsTrue(p["matchOwners"]);
            int count;
            if (!int.TryParse(p["count"], out count))
            {
                count = int.MaxValue;
            }
            lock (stateLock)
            {
                return ServiceAnswer.Value(WorkspaceList(workspaces.Values
                    .Where(w => w.Stream ? streams : plain)
                    .Where(w => NameMatches(w.Name, filter, filter.IndexOfAny(new[] { '*', '?' }) < 0, true) || (owners && w.OwnerId == filter))
                    .Take(count).ToList()));
            }
        }

        private ServiceAnswer BaselineSets(ServiceCall call)
        {
            string workspaceId = call.Parameters["workspaceItemId"];
            lock (stateLock)
            {
                if (workspaceId == null || !workspaces.ContainsKey(workspaceId))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + workspaceId);
                }
                return ServiceAnswer.Values(snapshots.Values.Where(s => s.WorkspaceId == workspaceId).Select(s => new JsonObject()
                    .Typed(Scm, "BaselineSet").Add("itemId", s.ItemId).Add("name", s.Name)
                    .Add("owner", Handle(Scm, "WorkspaceHandle", s.WorkspaceId))).ToList());
            }
        }

        /// <summary>
        /// Components of an owner (all when no owner is named), optionally by name pattern, in
        /// pages of pageSize ordered by modification date, starting after lastComponentModifiedDate.
        /// </summary>
        private ServiceAnswer SearchComponents(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            int pageSize;
            long after;
            if (!int.TryParse(p["pageSize"], out pageSize) || pageSize <= 0)
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "No page size");
            }
            long.TryParse(p["lastComponentModifiedDate"], out after);
            string pattern = p["namePattern"];
            bool exact = IsTrue(p["exact"]), ignoreCase = IsTrue(p["ignoreCase"]);
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            lock (stateLock)
            {
                List<StoredComponent> page = components.Values
                    .Where(c => p["ownerItemId"] == null || (c.OwnerId == p["ownerItemId"] && c.OwnerType == p["ownerItemType"] && c.OwnerNamespace == p["ownerItemNamespace"]))
                    .Where(c => string.IsNullOrEmpty(pattern) || (exact ? string.Equals(c.Name, pattern, comparison) : c.Name.IndexOf(pattern, comparison) >= 0))
                    .Where(c => (long)(c.Modified - Epoch).TotalMilliseconds > after)
                    .OrderBy(c => c.Modified).Take(pageSize).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmComponent2List").Add("components", page.Select(ComponentObject).ToList()));
            }
        }

        private ServiceAnswer GetComponents(ServiceCall call)
        {
            bool skipMissing = IsTrue(call.Parameters["skipComponentsNotFound"]);
            List<JsonObject> found = new List<JsonObject>();
            lock (stateLock)
            {
                foreach (string id in call.Parameters.GetValues("componentItemIds") ?? new string[0])
                {
                    StoredComponent c;
                    if (components.TryGetValue(id, out c))
                    {
                        found.Add(ComponentObject(c));
                    }
                    else if (!skipMissing)
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No component " + id);
                    }
                }
            }
            return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmComponent2List").Add("components", found));
        }

        private ServiceAnswer GetSnapshots(ServiceCall call)
        {
            lock (stateLock)
            {
                List<JsonObject> found = new List<JsonObject>();
                foreach (string id in call.Parameters.GetValues("snapshotItemIds") ?? new string[0])
                {
                    StoredSnapshot s;
                    if (!snapshots.TryGetValue(id, out s))
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No snapshot " + id);
                    }
                    found.Add(SnapshotObject(s));
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmSnapshotList").Add("snapshots", found));
            }
        }

        /// <summary>A snapshot as its item, with its owner (plain JSON, no envelope).</summary>
        private ServiceAnswer BaselineSetItem(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredSnapshot s;
                if (!snapshots.TryGetValue(call.MethodName, out s))
                {
                    return ServiceAnswer.Error(404, "com.ibm.team.repository.common.ItemNotFoundException", "No snapshot " + call.MethodName);
                }
                return ServiceAnswer.Raw("text/json", Json.Write(new JsonObject().Typed(Scm, "BaselineSet").Add("itemId", s.ItemId)
                    .Add("name", s.Name).Add("owner", Handle(Scm, "WorkspaceHandle", s.WorkspaceId))));
            }
        }

        /// <summary>
        /// The workspaces (Workspace), snapshots (BaselineSet) or baselines (Baseline) that match
        /// all criteria lines, oldest first, changed after pageTimestamp; at most maxResultSize
        /// (when above 0), with the next page named by the last one's time when more remain.
        /// </summary>
        private ServiceAnswer RunQuery(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string error;
            QueryCriteria q = QueryCriteria.Parse(p.GetValues("criteria"), out error);
            if (q == null)
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", error);
            }
            long after;
            int max;
            long.TryParse(p["pageTimestamp"], out after);
            int.TryParse(p["maxResultSize"], out max);
            lock (stateLock)
            {
                IEnumerable<KeyValuePair<DateTime, JsonObject>> found;
                if (p["resultType"] == Scm + ".Workspace" && q.BaselineIds.Length == 0)
                {
                    found = workspaces.Values.Where(w => q.Matches(w.Name, new[] { w.OwnerId }, w.Components.Keys, null, w.Modified, w.Stream))
                        .Select(w => new KeyValuePair<DateTime, JsonObject>(w.Modified, ScmWorkspaceObject(w)));
                }
                else if (p["resultType"] == Scm + ".BaselineSet")
                {
                    found = snapshots.Values.Where(s => q.Matches(s.Name, new[] { s.WorkspaceId, workspaces[s.WorkspaceId].OwnerId }, null, s.CreatorId, s.Created, null))
                        .Select(s => new KeyValuePair<DateTime, JsonObject>(s.Created, SnapshotObject(s)));
                }
                else if (p["resultType"] == Scm + ".Baseline")
                {
                    found = baselines.Where(b => q.Matches(b.Name, null, new[] { b.ComponentId }, b.CreatorId, b.Created, null))
                        .Select(b => new KeyValuePair<DateTime, JsonObject>(b.Created, BaselineObject(b)));
                }
                else
                {
                    return ServiceAnswer.Error(400, "IllegalArgumentException", "No query of " + p["resultType"] + " with these criteria is kept here");
                }
                List<KeyValuePair<DateTime, JsonObject>> page = found.Where(f => Millis(f.Key) > after).OrderBy(f => f.Key).ToList();
                bool more = max > 0 && page.Count > max;
                page = more ? page.Take(max).ToList() : page;
                JsonObject result = new JsonObject().Typed(RichDto, "ScmItemQueryResult").Add("items", page.Select(f => f.Value).ToList());
                return ServiceAnswer.Value(more ? result.Add("nextPage", new JsonObject().Typed(RichDto, "ScmItemQueryPageDescriptor")
                    .Add("lastTimestamp", page[page.Count - 1].Key.ToString("o", CultureInfo.InvariantCulture)).Add("pageSize", max)) : result);
            }
        }

        /// <summary>
        /// Creates a query (no item id) or updates the one whose current state id is given, with
        /// its name, description, owner, read scope, result type and criteria lines.
        /// </summary>
        private ServiceAnswer SaveQuery(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string error;
            if (QueryCriteria.Parse(p.GetValues("criteria"), out error) == null)
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", error);
            }
            if (string.IsNullOrEmpty(p["name"]) || string.IsNullOrEmpty(p["ownerItemId"]) || string.IsNullOrEmpty(p["resultType"]))
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "A query needs a name, an owner and a result type");
            }
            lock (stateLock)
            {
                StoredQuery q;
                if (string.IsNullOrEmpty(p["itemId"]))
                {
                    q = new StoredQuery { ItemId = NewId("_q") };
                    queries[q.ItemId] = q;
                }
                else if (!queries.TryGetValue(p["itemId"], out q))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No query " + p["itemId"]);
                }
                else if (q.StateId != p["stateId"])
                {
                    return ServiceAnswer.Error(409, "StaleDataException", "Query " + q.Name + " was changed by someone else");
                }
                q.StateId = NewId("_s");
                q.Name = p["name"];
                q.Description = p["description"];
                q.ResultType = p["resultType"];
                q.OwnerNamespace = p["ownerItemNamespace"];
                q.OwnerType = p["ownerItemType"];
                q.OwnerId = p["ownerItemId"];
                q.ReadScope = p["readScopeType"];
                q.ReadScopeContextId = p["readScopeContextId"];
                q.Criteria = p.GetValues("criteria") ?? new string[0];
                q.Modified = Tick();
                return ServiceAnswer.Value(QueryObject(q));
            }
        }

        /// <summary>The saved queries with the given ids, of the allowed result types (all when none are named).</summary>
        private ServiceAnswer GetQueryItems(ServiceCall call)
        {
            string[] allowed = call.Parameters.GetValues("allowedResultTypes");
            lock (stateLock)
            {
                List<JsonObject> found = new List<JsonObject>();
                foreach (string id in call.Parameters.GetValues("queryItemIds") ?? new string[0])
                {
                    StoredQuery q;
                    if (!queries.TryGetValue(id, out q))
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No query " + id);
                    }
                    if (allowed == null || allowed.Contains(q.ResultType))
                    {
                        found.Add(QueryObject(q));
                    }
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmQueryItemList").Add("queryItems", found));
            }
        }

        /// <summary>
        /// The locks in the given streams (and components, when named), grouped by stream, then
        /// component, then contributor.
        /// </summary>
        private ServiceAnswer FindLocks(ServiceCall call)
        {
            string[] streams = call.Parameters.GetValues("streamItemIds") ?? new string[0];
            string[] comps = call.Parameters.GetValues("componentItemIds");
            string[] versionables = call.Parameters.GetValues("versionableItemId");
            lock (stateLock)
            {
                List<StoredLock> hits = locks.Where(l => streams.Contains(l.StreamId) && (comps == null || comps.Contains(l.ComponentId))
                    && (versionables == null || versionables.Contains(l.VersionableId))).ToList();
                List<JsonObject> perStream = hits.GroupBy(l => l.StreamId).Select(s => new JsonObject()
                    .Typed(RichDto, "ScmWorkspaceLocks")
                    .Add("workspace", Handle(Scm, "WorkspaceHandle", s.Key))
                    .Add("componentLocks", s.GroupBy(l => l.ComponentId).Select(c => new JsonObject()
                        .Typed(RichDto, "ScmComponentLocks")
                        .Add("component", Handle(Scm, "ComponentHandle", c.Key))
                        .Add("contributorLocks", c.GroupBy(l => l.ContributorId).Select(u => new JsonObject()
                            .Typed(RichDto, "ScmContributorLocks")
                            .Add("contributor", Handle(Repository, "ContributorHandle", u.Key))
                            .Add("versionables", u.Select(l => Handle(Scm, "VersionableHandle", l.VersionableId)).ToList())).ToList())
                        .Add("lockTime", 0)).ToList())).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmWorkspaceLocksResult").Add("workspaceLocksList", perStream).Add("isStale", false));
            }
        }

        /// <summary>
        /// The newest change sets of a component in a workspace (at most desiredPageSize), each
        /// naming the one before it.
        /// </summary>
        private ServiceAnswer ComponentHistory(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            int pageSize;
            if (!int.TryParse(p["desiredPageSize"], out pageSize) || pageSize <= 0)
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "No page size");
            }
            lock (stateLock)
            {
                List<StoredChangeSet> history = changeSets.Where(c => c.WorkspaceId == p["contextItemId"] && c.ComponentId == p["componentItemId"] && !SuspendedFrom(c.ItemId, c.WorkspaceId)).ToList();
                List<JsonObject> entries = new List<JsonObject>();
                for (int i = history.Count - 1; i >= 0 && entries.Count < pageSize; i--)
                {
                    entries.Add(new JsonObject().Typed(RichDto, "ScmHistoryEntry")
                        .Add("predecessorChangeSetIds", i > 0 ? new List<object> { history[i - 1].ItemId } : new List<object>())
                        .Add("changeSetItemId", history[i].ItemId)
                        .Add("dateAdded", history[i].Added.ToString("o", CultureInfo.InvariantCulture))
                        .Add("addedById", history[i].AuthorId));
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmComponentHistory")
                    .Add("componentItemId", p["componentItemId"])
                    .Add("context", new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", p["contextItemId"])
                        .Add("itemType", p["contextItemType"]).Add("itemNamespace", p["contextItemNamespace"]))
                    .Add("historyEntries", entries));
            }
        }

        /// <summary>
        /// The change sets asked for, each in the workspace or stream it was first added to (its
        /// context), with its changes there (unless excluded) and, when asked for and a work item
        /// service is given, the work items linked to it as its reasons.
        /// </summary>
        private ServiceAnswer GetChangeSets(ServiceCall call)
        {
            lock (stateLock)
            {
                List<JsonObject> found = new List<JsonObject>();
                foreach (string id in call.Parameters.GetValues("changeSetItemIds") ?? new string[0])
                {
                    StoredChangeSet cs = changeSets.FirstOrDefault(c => c.ItemId == id);
                    if (cs == null)
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No change set " + id);
                    }
                    JsonObject dto = new JsonObject().Typed(RichDto, "ScmChangeSet").Add("itemId", cs.ItemId).Add("comment", cs.Comment)
                        .Add("dateModified", (cs.Modified > cs.Added ? cs.Modified : cs.Added).ToString("o", CultureInfo.InvariantCulture)).Add("componentItemId", cs.ComponentId).Add("authorId", cs.AuthorId)
                        .Add("context", ScmHandle(cs.WorkspaceId, "Workspace", Scm));
                    if (!IsTrue(call.Parameters["excludeChanges"]))
                    {
                        dto.Add("changes", ChangesOf(cs));
                    }
                    if (IsTrue(call.Parameters["includeReasons"]) && WorkItems != null)
                    {
                        dto.Add("reasons", WorkItems.LinkedTo(cs.ItemId).Select(w => (object)new JsonObject().Typed(RichDto, "ScmReason").Add("label", w.Value)
                            .Add("location", server.ItemUri("com.ibm.team.workitem.WorkItem", w.Key))).ToList());
                    }
                    found.Add(dto);
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmChangeSetList").Add("changeSets", found));
            }
        }

        /// <summary>
        /// The files a change set changed in its workspace or stream: the state before it (none
        /// where it added the file) and the last state it made.
        /// </summary>
        private List<object> ChangesOf(StoredChangeSet cs)
        {
            List<object> changes = new List<object>();
            foreach (StoredVersionable file in versionables.Values.Where(v => !v.Folder))
            {
                List<StoredVersion> there = file.Versions.Where(v => v.WorkspaceId == cs.WorkspaceId).ToList();
                int first = there.FindIndex(v => v.ChangeSetId == cs.ItemId);
                if (first >= 0)
                {
                    changes.Add(new JsonObject().Typed(RichDto, "ScmChange").Add("beforeStateId", first > 0 ? there[first - 1].StateId : null)
                        .Add("afterStateId", there.Last(v => v.ChangeSetId == cs.ItemId).StateId).Add("item", ScmHandle(file.ItemId, "FileItem", Filesystem)));
                }
            }
            return changes;
        }

        /// <summary>The contributors (the server's users) with the given item ids.</summary>
        private ServiceAnswer GetContributors(ServiceCall call)
        {
            string[] ids = call.Parameters.GetValues("contributorItemIds") ?? new string[0];
            List<JsonObject> found = ids.Distinct().Select(server.ContributorObjectByItemId).Where(c => c != null)
                .Select(c => new JsonObject().Typed(RichDto, "ScmContributor").Add("itemId", c["itemId"]).Add("userId", c["userId"])
                    .Add("name", c["name"]).Add("emailAddress", c["emailAddress"]))
                .ToList();
            return ServiceAnswer.Value(new JsonObject().Typed(RichDto, "ScmContributorList").Add("contributors", found));
        }

        private List<StoredWorkspace> Matching(NameValueCollection p)
        {
            string[] ids = p.GetValues("workspaceItemIds");
            lock (stateLock)
            {
                return workspaces.Values
                    .Where(w => p["ownerItemId"] == null || (!w.Stream && w.OwnerId == p["ownerItemId"]))
                    .Where(w => p["projectAreaItemId"] == null || (w.Stream && w.OwnerId == p["projectAreaItemId"]))
                    .Where(w => ids == null || ids.Contains(w.ItemId))
                    .ToList();
            }
        }

        private JsonObject WorkspaceList(List<StoredWorkspace> found)
        {
            return new JsonObject().Typed(ScmRestDto, "WorkspaceListDTO").Add("items", found.Select(w => new JsonObject()
                .Typed(ScmRestDto, "WorkspaceListItemDTO").Add("workspace", WorkspaceObject(w))).ToList());
        }

        private JsonObject WorkspaceDto(StoredWorkspace ws)
        {
            return new JsonObject().Typed(ScmRestDto, "WorkspaceDTO")
                .Add("workspace", WorkspaceObject(ws))
                .Add("components", ws.Components.Keys.Select(id => new JsonObject()
                    .Typed(Scm, "Component").Add("itemId", id).Add("name", components[id].Name).Add("rootFolder", Handle(Scm, "FolderHandle", Root(id).ItemId))).ToList());
        }

        private static JsonObject WorkspaceObject(StoredWorkspace ws)
        {
            return new JsonObject().Typed(Scm, "Workspace")
                .Add("itemId", ws.ItemId).Add("stateId", ws.StateId).Add("name", ws.Name)
                .Add("stream", ws.Stream).Add("description", ws.Description).Add("properties", new List<object>())
                .Add("owner", ws.OwnerType != "Contributor" ? Handle("com.ibm.team.process", ws.OwnerType == "TeamArea" ? "TeamAreaHandle" : "ProjectAreaHandle", ws.OwnerId)
                    : Handle(Repository, "ContributorHandle", ws.OwnerId));
        }

        private static JsonObject ComponentObject(StoredComponent c)
        {
            return new JsonObject().Typed(RichDto, "ScmComponent2")
                .Add("itemId", c.ItemId).Add("name", c.Name)
                .Add("owner", new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", c.OwnerId).Add("itemType", c.OwnerType).Add("itemNamespace", c.OwnerNamespace))
                .Add("dateModified", c.Modified.ToString("o", CultureInfo.InvariantCulture)).Add("readScope", c.ReadScope)
                .Add("readDefersTo", c.ReadDefersToId == null ? null : new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", c.ReadDefersToId));
        }

        private JsonObject ScmWorkspaceObject(StoredWorkspace ws)
        {
            bool contributor = ws.OwnerType == "Contributor";
            return new JsonObject().Typed(RichDto, "ScmWorkspace")
                .Add("name", ws.Name)
                .Add("owner", new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", ws.OwnerId).Add("itemType", ws.OwnerType)
                    .Add("itemNamespace", contributor ? Repository : "com.ibm.team.process"))
                .Add("dateModified", ws.Modified.ToString("o", CultureInfo.InvariantCulture))
                .Add("description", ws.Description).Add("itemId", ws.ItemId).Add("stream", ws.Stream);
        }

        private JsonObject SnapshotObject(StoredSnapshot s)
        {
            return new JsonObject().Typed(RichDto, "ScmSnapshot").Add("name", s.Name)
                .Add("creator", ScmContributorObject(s.CreatorId))
                .Add("creationDate", s.Created.ToString("o", CultureInfo.InvariantCulture))
                .Add("modificationDate", s.Modified.ToString("o", CultureInfo.InvariantCulture))
                .Add("baselineItemIds", s.BaselineIds.Cast<object>().ToList()).Add("comment", s.Comment).Add("itemId", s.ItemId)
                .Add("owner", ScmWorkspaceObject(workspaces[s.WorkspaceId]));
        }

        private JsonObject BaselineObject(StoredBaseline b)
        {
            return new JsonObject().Typed(RichDto, "ScmBaseline").Add("id", b.Id.ToString(CultureInfo.InvariantCulture))
                .Add("component", ComponentObject(components[b.ComponentId]))
                .Add("creationDate", Millis(b.Created)).Add("modificationDate", Millis(b.Modified)).Add("creator", ScmContributorObject(b.CreatorId))
                .Add("modifier", ScmContributorObject(b.ModifierId)).Add("itemId", b.ItemId).Add("name", b.Name).Add("comment", b.Comment);
        }

        /// <summary>A contributor by item id, with the name of the user the server knows by it.</summary>
        private JsonObject ScmContributorObject(string itemId)
        {
            if (itemId == null)
            {
                return null;
            }
            JsonObject user = server.ContributorObjectByItemId(itemId);
            return new JsonObject().Typed(RichDto, "ScmContributor").Add("itemId", itemId)
                .Add("userId", user == null ? null : user["userId"]).Add("name", user == null ? null : user["name"]);
        }

        /// <summary>A saved query with its criteria lines given back as the criteria object of its result type.</summary>
        private static JsonObject QueryObject(StoredQuery q)
        {
            string error;
            QueryCriteria c = QueryCriteria.Parse(q.Criteria, out error);
            JsonObject name = c.NamePattern == null ? null
                : new JsonObject().Typed(RichDto, "ScmNameFilter").Add("pattern", c.NamePattern).Add("matchKind", c.NameKind);
            List<object> owners = c.OwnerId == null ? null
                : new List<object> { new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", c.OwnerId).Add("itemType", c.OwnerKind) };
            JsonObject criteria;
            if (q.ResultType == Scm + ".Workspace")
            {
                criteria = new JsonObject().Typed(RichDto, "ScmWorkspaceQueryCriteria").Add("nameFilter", name)
                    .Add("componentFilter", c.ComponentId == null ? null : new JsonObject().Typed(RichDto, "ScmComponentFilter")
                        .Add("componentItemId", c.ComponentId).Add("baselineItemIds", c.BaselineIds.Cast<object>().ToList()))
                    .Add("ownerFilters", owners).Add("kindFilter", c.Kind);
            }
            else if (q.ResultType == Scm + ".BaselineSet")
            {
                criteria = new JsonObject().Typed(RichDto, "ScmSnapshotQueryCriteria").Add("nameFilter", name).Add("ownerFilters", owners);
            }
            else
            {
                criteria = new JsonObject().Typed(RichDto, "ScmBaselineQueryCriteria").Add("componentItemId", c.ComponentId)
                    .Add("nameFilter", name).Add("creatorItemId", c.CreatorId)
                    .Add("modifiedAfterFilter", c.After == null ? null : Epoch.AddMilliseconds(c.After.Value).ToString("o", CultureInfo.InvariantCulture))
                    .Add("modifiedBeforeFilter", c.Before == null ? null : Epoch.AddMilliseconds(c.Before.Value).ToString("o", CultureInfo.InvariantCulture));
            }
            return new JsonObject().Typed(RichDto, "ScmQueryItem").Add("name", q.Name).Add("itemId", q.ItemId).Add("stateId", q.StateId)
                .Add("owner", new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", q.OwnerId).Add("itemType", q.OwnerType).Add("itemNamespace", q.OwnerNamespace))
                .Add("dateModified", q.Modified.ToString("o", CultureInfo.InvariantCulture))
                .Add("readScope", q.ReadScope)
                .Add("readDefersTo", string.IsNullOrEmpty(q.ReadScopeContextId) ? null : new JsonObject().Typed(RichDto, "ScmHandle").Add("itemId", q.ReadScopeContextId))
                .Add("resultType", q.ResultType).Add("criteria", criteria).Add("description", q.Description);
        }

        private static long Millis(DateTime time)
        {
            return (long)(time - Epoch).TotalMilliseconds;
        }

        /// <summary>A handle ("…Handle" type) with the item type name of what it names (e.g. com.ibm.team.process.TeamArea).</summary>
        private static JsonObject Handle(string ns, string type, string itemId)
        {
            return new JsonObject().Typed(ns, type).Add("itemId", itemId).Add("com.ibm.team.repository.typeName", ns + "." + type.Substring(0, type.Length - "Handle".Length));
        }

        /// <summary>The string, number, boolean and null members of a flat JSON object.</summary>
        private static Dictionary<string, string> FlatObject(string json)
        {
            Dictionary<string, string> members = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(json ?? string.Empty, "\"((?:\\\\.|[^\"\\\\])*)\"\\s*:\\s*(?:\"((?:\\\\.|[^\"\\\\])*)\"|(null)|([^,}\\s]+))"))
            {
                members[Regex.Unescape(m.Groups[1].Value)] = m.Groups[3].Success ? null
                    : m.Groups[2].Success ? Regex.Unescape(m.Groups[2].Value) : m.Groups[4].Value;
            }
            return members;
        }

        /// <summary>The present time to the millisecond, a millisecond past the last stamp where that is not later.</summary>
        private DateTime Tick()
        {
            DateTime now = DateTime.UtcNow;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
            clock = now > clock ? now : clock.AddMilliseconds(1);
            return clock;
        }

        /// <summary>
        /// Item ids made here are a prefix such as "_c" or "_ss" followed by 32 hex digits of a new
        /// GUID, unlike the repository server's, which are an underscore followed by 22
        /// base64-style characters, so code that checks an id's length or form sees different ids
        /// here.
        /// </summary>
        private static string NewId(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N");
        }

        private static bool IsTrue(string flag)
        {
            bool value;
            return flag != null && bool.TryParse(flag, out value) && value;
        }

        private class StoredWorkspace
        {
            public string ItemId, StateId, Name, Description, OwnerId, OwnerType;
            public bool Stream;
            public DateTime Modified;
            // component id -> seed ("Type:id") or null
            public readonly Dictionary<string, string> Components = new Dictionary<string, string>();
        }

        private class StoredComponent
        {
            public string ItemId, Name, OwnerNamespace, OwnerType, OwnerId, ReadScope, ReadDefersToId;
            public DateTime Modified;
        }

        private class StoredSnapshot
        {
            public string ItemId, Name, WorkspaceId, CreatorId, Comment;
            public DateTime Created, Modified; // Modified: its last change (rename, comment, owner, custom attributes)
            public readonly List<string> BaselineIds = new List<string>();
        }

        private class StoredBaseline
        {
            public string ItemId, Name, ComponentId, CreatorId, ModifierId, Comment;
            public int Id;
            public DateTime Created, Modified; // Modified (by ModifierId): its last change (rename, comment, custom attributes)
        }

        private class StoredQuery
        {
            public string ItemId, StateId, Name, Description, ResultType, OwnerNamespace, OwnerType, OwnerId, ReadScope, ReadScopeContextId;
            public string[] Criteria;
            public DateTime Modified;
        }

        /// <summary>
        /// The criteria lines of an item query ("Key:value", further values on lines of their own):
        /// Owner (kind, item id), Name (match kind, pattern with * and ?), WorkspaceKind, Component
        /// (item id, baseline ids), Creator, DateRange (after, before; milliseconds, either empty).
        /// </summary>
        private class QueryCriteria
        {
            public string OwnerKind, OwnerId, NameKind, NamePattern, Kind, ComponentId, CreatorId;
            public string[] BaselineIds = new string[0];
            public long? After, Before;

            public static QueryCriteria Parse(string[] lines, out string error)
            {
                QueryCriteria q = new QueryCriteria();
                error = null;
                foreach (string line in lines ?? new string[0])
                {
                    int colon = line.IndexOf(':');
                    string key = colon < 0 ? line : line.Substring(0, colon);
                    string[] v = colon < 0 ? new string[0] : line.Substring(colon + 1).Split('\n');
                    string second = v.Length > 1 ? v[1] : null;
                    if (key == "Owner" && second != null)
                    {
                        q.OwnerKind = v[0];
                        q.OwnerId = second;
                    }
                    else if (key == "Name" && second != null)
                    {
                        q.NameKind = v[0];
                        q.NamePattern = second;
                    }
                    else if (key == "WorkspaceKind" && v.Length == 1)
                    {
                        q.Kind = v[0];
                    }
                    else if (key == "Component" && v.Length > 0)
                    {
                        q.ComponentId = v[0];
                        q.BaselineIds = v.Skip(1).ToArray();
                    }
                    else if (key == "Creator" && v.Length == 1)
                    {
                        q.CreatorId = v[0];
                    }
                    else if (key == "DateRange" && v.Length == 2)
                    {
                        q.After = v[0].Length == 0 ? (long?)null : long.Parse(v[0], CultureInfo.InvariantCulture);
                        q.Before = v[1].Length == 0 ? (long?)null : long.Parse(v[1], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        error = "No query criterion kept here is written as " + line;
                        return null;
                    }
                }
                return q;
            }

            /// <summary>Whether an item (owner ids, component ids and creator where it has them) meets every criterion.</summary>
            public bool Matches(string name, string[] owners, IEnumerable<string> comps, string creator, DateTime date, bool? stream)
            {
                long time = Millis(date);
                return (OwnerId == null || (owners != null && owners.Contains(OwnerId)))
                    && (ComponentId == null || (comps != null && comps.Contains(ComponentId)))
                    && (CreatorId == null || CreatorId == creator)
                    && (After == null || time >= After) && (Before == null || time <= Before)
                    && (Kind == null || Kind == "both" || stream == null || stream == (Kind == "streams"))
                    && (NamePattern == null || NameMatches(name, NamePattern, NameKind.StartsWith("partial"), NameKind.EndsWith("ignorecase")));
            }
        }

        /// <summary>Whether a name matches a pattern (* and ? as wildcards): all of the name, or a part of it when partial.</summary>
        private static bool NameMatches(string name, string pattern, bool partial, bool ignoreCase)
        {
            return Regex.IsMatch(name, (partial ? "" : "^") + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + (partial ? "" : "$"),
                ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }

        private class StoredChangeSet
        {
            public string ItemId, WorkspaceId, ComponentId, Comment, AuthorId;
            public DateTime Added, Modified; // Modified: its last check-in through the daemon, if later
        }

        private class StoredLock
        {
            public string StreamId, ComponentId, ContributorId, VersionableId;
        }
    }
}
