// Stand-in build services of the repository server, for the tests. It keeps the build folders,
// definitions, engines (with the definitions they support), requests and results it is given or
// sent, registers on a RepositoryServer the resource paths the client's build client calls
// (resource/virtual/build...: a project area's uncategorized folder and a folder's children,
// definition, definition status records, engine status records, request check, request, results
// and result records, queue, state, tags, delete; resource/itemOid/com.ibm.team.build.
// BuildResultContributions: a result's contributions with their items and contents;
// resource/content/<id>: the contents of logs and artifacts) and answers each from what it holds.
// A request of a definition adds a pending result to it, with the definition's properties as the
// request changed them; each change of a result's state (a build started, completed or abandoned)
// is written as a build event to the feed service registered on the same server (where one is),
// for the requestor's build feed. A result record names the requestor as the server knows the user
// and, while the build runs, its activities not yet complete and its time so far against the
// average time of the definition's completed builds.
// Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Stubs
{
    public partial class BuildServices
    {
        private const string Build = "com.ibm.team.build";
        private const string BuildRest = "com.ibm.team.build.rest";

        private readonly object stateLock = new object();
        private readonly List<Definition> definitions = new List<Definition>();
        private readonly List<Engine> engines = new List<Engine>();
        private readonly List<Result> results = new List<Result>();
        private readonly List<Folder> folders = new List<Folder>();
        private readonly Dictionary<string, string> contents = new Dictionary<string, string>();
        private int counter;
        private RepositoryServer server;

        private class Folder
        {
            public string ItemId, Name, ProjectAreaId, ParentId;
        }

        private class Definition
        {
            public string ItemId, Id, ProjectAreaId, FolderId;
            public Dictionary<string, string> Properties = new Dictionary<string, string>();
        }

        private class Engine
        {
            public string ItemId, Id;
            public List<string> Supported = new List<string>();
        }

        public class Result
        {
            public string ItemId, DefinitionId, Label, State, Status, Tags, Requestor, ProjectAreaId;
            public bool Personal;
            public long StartTime, TimeTaken;
            public Dictionary<string, string> Properties = new Dictionary<string, string>();
            // name -> the property as the request sent it (description, kind, ...)
            public Dictionary<string, Dictionary<string, object>> Requested = new Dictionary<string, Dictionary<string, object>>();
            public List<Contribution> Contributions = new List<Contribution>();
        }

        public class Contribution
        {
            public string Type, Label, ComponentName, ItemType, ItemId, ContentId;
            public Dictionary<string, string> Properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds a contribution (type id, label, properties) to a result, with the content the
        /// build stored for it (a log's or artifact's text) and the item it names ("namespace:Type"
        /// and item id, e.g. the build's workspace or snapshot).
        /// </summary>
        public void AddContribution(string resultItemId, string type, string label, IDictionary<string, string> properties,
            string content = null, string itemType = null, string itemId = null, string componentName = null)
        {
            lock (stateLock)
            {
                Contribution c = new Contribution { Type = type, Label = label, ItemType = itemType, ItemId = itemId, ComponentName = componentName };
                c.ContentId = Store(content);
                foreach (KeyValuePair<string, string> p in properties ?? new Dictionary<string, string>())
                {
                    c.Properties[p.Key] = p.Value;
                }
                results.First(r => r.ItemId == resultItemId).Contributions.Add(c);
            }
        }

        private string NewId(string prefix)
        {
            return "_" + prefix + (++counter);
        }

        /// <summary>A folder of a project area, at its top or in another folder; returns its item id.</summary>
        public string AddFolder(string name, string projectAreaId, string parentFolderItemId = null)
        {
            lock (stateLock)
            {
                Folder f = new Folder { ItemId = NewId("folder"), Name = name, ProjectAreaId = projectAreaId, ParentId = parentFolderItemId };
                folders.Add(f);
                return f.ItemId;
            }
        }

        /// <summary>A definition (id = its name) of a project area, with its build properties (name,
        /// value), at the area's top or in a folder; returns its item id.</summary>
        public string AddDefinition(string id, string projectAreaId, IDictionary<string, string> properties = null, string folderItemId = null)
        {
            lock (stateLock)
            {
                Definition d = new Definition { ItemId = NewId("def"), Id = id, ProjectAreaId = projectAreaId, FolderId = folderItemId };
                foreach (KeyValuePair<string, string> p in properties ?? new Dictionary<string, string>())
                {
                    d.Properties[p.Key] = p.Value;
                }
                definitions.Add(d);
                return d.ItemId;
            }
        }

        /// <summary>An engine supporting the given definitions (item ids); returns its item id.</summary>
        public string AddEngine(string id, params string[] supportedDefinitions)
        {
            lock (stateLock)
            {
                Engine e = new Engine { ItemId = NewId("eng"), Id = id };
                e.Supported.AddRange(supportedDefinitions);
                engines.Add(e);
                return e.ItemId;
            }
        }

        /// <summary>
        /// What a build engine does when it starts a build (at a time in milliseconds since 1970):
        /// the result is in progress, and the change is written as a build event.
        /// </summary>
        public void Start(string resultItemId, long startTime)
        {
            lock (stateLock)
            {
                Result r = results.First(x => x.ItemId == resultItemId);
                string oldState = r.State;
                r.State = "IN_PROGRESS";
                r.StartTime = startTime;
                WriteEvent(r, oldState);
            }
        }

        /// <summary>
        /// What a build engine does when it finishes a build: the result is completed with its
        /// status and label (and, when it was started, the time it took), and the change is
        /// written as a build event.
        /// </summary>
        public void Complete(string resultItemId, string status, string label)
        {
            lock (stateLock)
            {
                Result r = results.First(x => x.ItemId == resultItemId);
                string oldState = r.State;
                if (r.State == "IN_PROGRESS")
                {
                    r.TimeTaken = Now() - r.StartTime;
                }
                r.State = "COMPLETED";
                r.Status = status;
                r.Label = label;
                WriteEvent(r, oldState);
            }
        }

        /// <summary>The results held, oldest first (copies of their state).</summary>
        public IList<Result> Results
        {
            get { lock (stateLock) { return results.ToList(); } }
        }

        public void Register(RepositoryServer server)
        {
            this.server = server;
            server.RegisterResource("resource/virtual/build/definition", call => Locked(() => RequestCheck(call)));
            server.RegisterResource("resource/virtual/build", call => Locked(() => BuildSystem(call)));
            server.RegisterResource("resource/virtual/build/result", call => Locked(() => ResultCall(call)));
            server.RegisterResource("resource/itemOid/com.ibm.team.build.BuildResultContributions", call => Locked(() => Contributions(call)));
            server.RegisterResource("resource/virtual/build/folder", call => Locked(() => FolderCall(call)));
            server.RegisterResource("resource/content", call => Locked(() => contents.ContainsKey(call.MethodName)
                ? ServiceAnswer.Raw("application/octet-stream", contents[call.MethodName]) : NotFound("Content " + call.MethodName)));
            RegisterResultDetails(server);
        }

        private ServiceAnswer Locked(Func<ServiceAnswer> f)
        {
            lock (stateLock)
            {
                return f();
            }
        }

        // Resource calls answer plain JSON, no service envelope; null gives an empty body.
        private static ServiceAnswer Plain(object value)
        {
            return ServiceAnswer.Raw("text/json", value == null ? string.Empty : Json.Write(value));
        }

        private static ServiceAnswer NotFound(string what)
        {
            return ServiceAnswer.Error(404, "com.ibm.team.repository.common.ItemNotFoundException", what + " not found");
        }

        // definition/<itemId> (the definition with its properties) and definition/<itemId>/requestcheck
        private ServiceAnswer RequestCheck(ServiceCall call)
        {
            string[] parts = call.MethodName.Split('/');
            Definition d = definitions.FirstOrDefault(x => x.ItemId == parts[0]);
            if (d == null)
            {
                return NotFound("Build definition " + parts[0]);
            }
            if (parts.Length == 1)
            {
                return Plain(new JsonObject().Typed(Build, "BuildDefinition").Add("itemId", d.ItemId).Add("id", d.Id)
                    .Add("properties", d.Properties.Select(p => (object)new JsonObject().Typed(Build, "BuildProperty")
                        .Add("name", p.Key).Add("value", p.Value).Add("genericEditAllowed", true)).ToList()));
            }
            if (parts.Length != 2 || parts[1] != "requestcheck")
            {
                return NotFound(call.MethodName);
            }
            string result = "OK";
            List<string> codes = new List<string>();
            if (!engines.Any(e => e.Supported.Contains(d.ItemId)))
            {
                result = "ERROR";
                codes.Add("NO_SUPPORT_ENGINES");
            }
            else if (results.Any(r => r.DefinitionId == d.ItemId && r.State == "NOT_STARTED"))
            {
                result = "WARNING";
                codes.Add("REQUEST_ALREADY_IN_QUEUE");
            }
            return Plain(new JsonObject().Typed(BuildRest, "BuildRequestCheckingResultDTO")
                .Add("checkingResult", result).Add("errorCodes", codes.Cast<object>().ToList()).Add("buildDefinitionItemId", d.ItemId));
        }

        private ServiceAnswer BuildSystem(ServiceCall call)
        {
            switch (call.MethodName)
            {
                case "requests":
                    return PostRequest(call);
                case "results":
                    return Plain(Matching(call).Select(r => (object)ResultObject(r)).ToList());
                case "resultrecords":
                    return Plain(Matching(call).Select(r => (object)Record(r)).ToList());
                case "definitionstatusrecords":
                    return Plain((call.Parameters.GetValues("uuid") ?? new string[0]).Select(id => definitions.FirstOrDefault(d => d.ItemId == id))
                        .Where(d => d != null).Select(d => (object)StatusRecord(d)).ToList());
                case "enginestatusrecords":
                    return Plain(new JsonObject().Typed(BuildRest, "BuildEngineStatusRecordsDTO").Add("engineStatusRecords", engines
                        .Where(e => definitions.Any(d => e.Supported.Contains(d.ItemId) && d.ProjectAreaId == call.Parameters["projectAreaUUID"]))
                        .Select(e => (object)new JsonObject().Typed(BuildRest, "BuildEngineStatusRecordDTO")
                            // The engines held are the ones running: active, none past its monitoring threshold.
                            .Add("buildEngine", new JsonObject().Typed(Build, "BuildEngine").Add("itemId", e.ItemId).Add("id", e.Id).Add("active", true))
                            .Add("monitoringThresholdExceeded", false)).ToList()));
                case "queue":
                    return Plain(results.Where(r => r.State == "NOT_STARTED" || r.State == "IN_PROGRESS")
                        .Where(r => call.Parameters["projectAreaUUID"] == null || r.ProjectAreaId == call.Parameters["projectAreaUUID"])
                        .Where(r => call.Parameters["engineUUID"] == null || engines.Any(e => e.ItemId == call.Parameters["engineUUID"] && e.Supported.Contains(r.DefinitionId)))
                        .Select(r => (object)Record(r)).ToList());
                default:
                    return NotFound(call.MethodName);
            }
        }

        private ServiceAnswer PostRequest(ServiceCall call)
        {
            // The body is the request data itself (the client sends its parameter's value).
            Dictionary<string, object> data = new JavaScriptSerializer().DeserializeObject(call.Body ?? string.Empty) as Dictionary<string, object>;
            string definitionId = data != null && data.ContainsKey("definition") ? data["definition"] as string : null;
            // The request names the definition by its id.
            Definition d = definitions.FirstOrDefault(x => x.Id == definitionId);
            if (d == null)
            {
                return NotFound("Build definition " + definitionId);
            }
            Result r = new Result
            {
                ItemId = NewId("res"),
                DefinitionId = d.ItemId,
                ProjectAreaId = d.ProjectAreaId,
                State = "NOT_STARTED",
                Requestor = call.UserId,
                Personal = data.ContainsKey("personalBuild") && data["personalBuild"] is bool && (bool)data["personalBuild"]
            };
            foreach (KeyValuePair<string, string> p in d.Properties)
            {
                r.Properties[p.Key] = p.Value;
            }
            object[] props = data.ContainsKey("newOrModifiedProperties") ? data["newOrModifiedProperties"] as object[] : null;
            foreach (Dictionary<string, object> p in (props ?? new object[0]).OfType<Dictionary<string, object>>())
            {
                r.Properties[(string)p["name"]] = p.ContainsKey("value") ? p["value"] as string : null;
                r.Requested[(string)p["name"]] = p;
            }
            object[] deleted = data.ContainsKey("deletedProperties") ? data["deletedProperties"] as object[] : null;
            foreach (Dictionary<string, object> p in (deleted ?? new object[0]).OfType<Dictionary<string, object>>())
            {
                r.Properties.Remove((string)p["name"]);
            }
            results.Add(r);
            return Plain(null);
        }

        // A definition with the status of its newest completed result (none before its first).
        private JsonObject StatusRecord(Definition d)
        {
            Result last = results.LastOrDefault(r => r.DefinitionId == d.ItemId && r.State == "COMPLETED");
            return new JsonObject().Typed(BuildRest, "BuildDefinitionStatusRecordDTO")
                .Add("buildDefinition", new JsonObject().Typed(Build, "BuildDefinition").Add("itemId", d.ItemId).Add("id", d.Id))
                .Add("lastCompletedBuildStatus", last == null ? null : last.Status);
        }

        // folder/uncategorized/children?projectAreaUUID=... (the top of a project area) and
        // folder/<itemId>/children: the folders and definitions in it, as item and name pairs.
        private ServiceAnswer FolderChildren(ServiceCall call)
        {
            string[] parts = call.MethodName.Split('/');
            if (parts.Length != 2 || parts[1] != "children")
            {
                return NotFound(call.MethodName);
            }
            string parent = parts[0] == "uncategorized" ? null : parts[0];
            string area = call.Parameters["projectAreaUUID"];
            if (parent != null && !folders.Any(f => f.ItemId == parent))
            {
                return NotFound("Build folder " + parent);
            }
            IEnumerable<object> children = folders.Where(f => f.ParentId == parent && (parent != null || f.ProjectAreaId == area))
                .Select(f => (object)Pair(f.Name, "BuildFolder", f.ItemId, f.ProjectAreaId))
                .Concat(definitions.Where(d => d.FolderId == parent && (parent != null || d.ProjectAreaId == area))
                    .Select(d => (object)Pair(d.Id, "BuildDefinition", d.ItemId, d.ProjectAreaId)));
            return Plain(children.ToList());
        }

        private static JsonObject Pair(string name, string type, string itemId, string projectAreaId)
        {
            return new JsonObject().Typed(BuildRest, "BuildItemNamePairDTO").Add("name", name)
                .Add("item", new JsonObject().Typed(Build, type).Add("itemId", itemId))
                .Add("processArea", new JsonObject().Typed("com.ibm.team.process", "ProjectArea").Add("itemId", projectAreaId));
        }

        // Newest first; by definition or engine, narrowed to the item ids asked for.
        private IEnumerable<Result> Matching(ServiceCall call)
        {
            string def = call.Parameters["definitionUUID"];
            string engine = call.Parameters["engineUUID"];
            string[] ids = call.Parameters.GetValues("uuid");
            IEnumerable<Result> found = results.AsEnumerable().Reverse();
            if (def != null)
            {
                found = found.Where(r => r.DefinitionId == def);
            }
            if (engine != null)
            {
                found = found.Where(r => engines.Any(e => e.ItemId == engine && e.Supported.Contains(r.DefinitionId)));
            }
            if (ids != null)
            {
                found = found.Where(r => ids.Contains(r.ItemId));
            }
            return found.ToList();
        }

        private JsonObject ResultObject(Result r)
        {
            return new JsonObject().Typed(Build, "BuildResult")
                .Add("itemId", r.ItemId)
                .Add("buildStatus", r.Status ?? "OK").Add("buildState", r.State).Add("label", r.Label)
                .Add("buildTimeTaken", r.TimeTaken).Add("buildStartTime", r.StartTime)
                .Add("buildDefinition", new JsonObject().Typed(Build, "BuildDefinitionHandle").Add("itemId", r.DefinitionId))
                .Add("tags", r.Tags).Add("deleteAllowed", true).Add("personalBuild", r.Personal)
                .Add("buildResultContributions", new JsonObject().Typed(Build, "BuildResultContributionsHandle").Add("itemId", ContributionsId(r)))
                .Add("buildActivities", Handle("BuildActivitiesHandle", ActivitiesId(r)));
        }

        // A result's contributions item is named after the result.
        private static string ContributionsId(Result r)
        {
            return "_contribs" + r.ItemId;
        }

        // itemOid/com.ibm.team.build.BuildResultContributions/<contributions item id>
        private ServiceAnswer Contributions(ServiceCall call)
        {
            Result r = results.FirstOrDefault(x => ContributionsId(x) == call.MethodName);
            if (r == null)
            {
                return NotFound("Build result contributions " + call.MethodName);
            }
            return Plain(new JsonObject().Typed(Build, "BuildResultContributions").Add("itemId", ContributionsId(r))
                .Add("contributions", r.Contributions.Select(c => (object)new JsonObject().Typed(Build, "BuildResultContribution")
                    .Add("label", c.Label).Add("extendedContributionTypeId", c.Type).Add("componentName", c.ComponentName)
                    .Add("extendedContribution", c.ItemId == null ? null : ItemObject(c.ItemType, c.ItemId))
                    .Add("extendedContributionData", ContentObject(c.ContentId))
                    .Add("extendedContributionProperties", c.Properties.Select(p => (object)new JsonObject().Typed(Build, "ContributionProperty")
                        .Add("name", p.Key).Add("value", p.Value)).ToList())).ToList()));
        }

        // An item named by "namespace:Type" and its id.
        private static JsonObject ItemObject(string type, string itemId)
        {
            int colon = type.LastIndexOf(':');
            return new JsonObject().Typed(type.Substring(0, colon), type.Substring(colon + 1)).Add("itemId", itemId);
        }

        // A result's state changed (from oldState): the event a build writes to the requestor's build feed.
        private void WriteEvent(Result r, string oldState)
        {
            FeedServices feeds = server.Feeds;
            if (feeds == null)
            {
                return;
            }
            Definition d = definitions.First(x => x.ItemId == r.DefinitionId);
            feeds.AddEvent("build", new Dictionary<string, string> { { "user", r.Requestor } }, NewId("event"),
                d.Id + " " + (r.Label ?? r.ItemId) + ": " + r.State + " " + (r.Status ?? "OK"), "com.ibm.team.build.category.BuildResultChanged",
                r.ItemId, DateTime.UtcNow, string.Empty, new Dictionary<string, string>
                {
                    { "build.IBuildResult.state", r.State }, { "build.IBuildResult.state.old", oldState },
                    { "build.IBuildResult.status", r.Status ?? "OK" }, { "build.IBuildResult.buildDefinitionId", d.Id },
                    { "build.IBuildResult.label", r.Label },
                }, Build + ".BuildResult");
        }

        private JsonObject Record(Result r)
        {
            Definition d = definitions.First(x => x.ItemId == r.DefinitionId);
            return new JsonObject().Typed(BuildRest, "BuildResultRecordDTO")
                .Add("buildDefinition", new JsonObject().Typed(Build, "BuildDefinition").Add("itemId", d.ItemId).Add("id", d.Id))
                .Add("requestor", server.ContributorObject(r.Requestor))
                .Add("buildRequests", new List<object> { new JsonObject().Typed(Build, "BuildRequest").Add("buildDefinitionInstance", new JsonObject()
                    .Typed(Build, "BuildDefinitionInstance").Add("buildDefinitionId", d.Id).Add("properties", r.Properties.Select(p => (object)PropertyObject(r, p.Key)).ToList())) })
                .Add("percentComplete", PercentComplete(r))
                .Add("buildAverageData", AverageData(r))
                .Add("currentBuildActivities", activities.Where(a => r.State == "IN_PROGRESS" && a.ResultId == r.ItemId && a.TimeTaken == 0)
                    .Select(a => (object)new JsonObject().Typed(Build, "BuildActivity").Add("uniqueId", a.Id).Add("label", a.Label).Add("startTime", a.StartTime)).ToList())
                .Add("buildResult", ResultObject(r));
        }

        // A property the build runs with: as the request sent it, or the definition's (its name and value).
        private static JsonObject PropertyObject(Result r, string name)
        {
            Dictionary<string, object> requested;
            r.Requested.TryGetValue(name, out requested);
            JsonObject p = new JsonObject().Typed(Build, "BuildProperty").Add("name", name).Add("value", r.Properties[name]);
            if (requested == null)
            {
                return p.Add("genericEditAllowed", true);
            }
            foreach (KeyValuePair<string, object> member in requested.Where(m => m.Key != "name" && m.Key != "value"))
            {
                p.Add(member.Key, member.Value);
            }
            return p;
        }

        // How far a running build is: its time so far against the average time of the definition's
        // completed builds (none: 0), short of 100 until it completes.
        private int PercentComplete(Result r)
        {
            double average = AverageTimeTaken(r);
            if (r.State != "IN_PROGRESS" || average == 0)
            {
                return 0;
            }
            return (int)Math.Min(99, Math.Round(100.0 * (Now() - r.StartTime) / average));
        }

        // The average time the definition's completed builds took, where any completed.
        private JsonObject AverageData(Result r)
        {
            double average = AverageTimeTaken(r);
            return average == 0 ? null : new JsonObject().Typed(Build, "BuildAverageData").Add("averageBuildTimeTaken", (long)average);
        }

        // The average time the definition's completed builds took (none: 0).
        private double AverageTimeTaken(Result r)
        {
            List<Result> done = results.Where(x => x.DefinitionId == r.DefinitionId && x.State == "COMPLETED" && x.TimeTaken > 0).ToList();
            return done.Count == 0 ? 0 : done.Average(x => x.TimeTaken);
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        // result/<itemId>[/buildstate]: PUT state or tags, DELETE the result.
        private ServiceAnswer ResultCall(ServiceCall call)
        {
            string[] parts = call.MethodName.Split('/');
            Result r = results.FirstOrDefault(x => x.ItemId == parts[0]);
            if (r == null)
            {
                return NotFound("Build result " + parts[0]);
            }
            if (call.HttpMethod == "DELETE")
            {
                results.Remove(r);
                return Plain(null);
            }
            Dictionary<string, object> body = new JavaScriptSerializer().DeserializeObject(call.Body) as Dictionary<string, object> ?? new Dictionary<string, object>();
            if (parts.Length > 1 && parts[1] == "buildstate" && body.ContainsKey("buildState"))
            {
                string oldState = r.State;
                r.State = (string)body["buildState"];
                WriteEvent(r, oldState);
            }
            else if (body.ContainsKey("tags"))
            {
                r.Tags = (string)body["tags"];
            }
            return Plain(null);
        }
    }
}
