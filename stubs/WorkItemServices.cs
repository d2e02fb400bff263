// Stand-in work item services of the repository server (registered on a RepositoryServer): the
// work item service (read a work item or a new one, save, bulk change, the values attributes may
// take, editable properties, the results of saved queries) and the value set service. It keeps the
// work items saved through it (with the link commands saved with them) and the values, workflow
// actions, resolutions and saved queries a test declares, and answers from them; a work item is
// answered with the links its addLink commands made, by link type, and an attribute whose value is
// a contributor's item id (owner, creator) as that contributor, and with its address on the server
// (resource/itemOid/com.ibm.team.workitem.WorkItem/<item id>). Written from the client's callers
// only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Script.Serialization;

namespace Stubs
{
    public partial class WorkItemServices
    {
        public const string WorkItemService = "com.ibm.team.workitem.rest.IWorkItemRestService";
        public const string ValueSetService = "com.ibm.team.workitem.rest.IValueSetRestService";
        private const string RestDto = "com.ibm.team.workitem.rest.dto";
        private const string QueryDto = "com.ibm.team.workitem.query.rest.dto";
        private const string StateGroup = "stateGroup";
        private const string ActionValues = "actionValues";
        private const string Resolution = "internalResolution";

        private readonly RepositoryServer server;
        private readonly object stateLock = new object();
        private readonly Dictionary<string, StoredWorkItem> workItems = new Dictionary<string, StoredWorkItem>();
        // attribute id -> (value id -> label)
        private readonly Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();
        private readonly List<WorkflowAction> actions = new List<WorkflowAction>();
        // query item id -> the attribute values a work item must have
        private readonly Dictionary<string, Dictionary<string, string>> queries = new Dictionary<string, Dictionary<string, string>>();
        private int lastId;

        public WorkItemServices(RepositoryServer server)
        {
            this.server = server;
            InitialStateGroup = "open";
            server.RegisterService(WorkItemService, "WorkItemDTO2", GetWorkItem);
            server.RegisterService(WorkItemService, "WorkItem2", SaveWorkItem);
            server.RegisterService(WorkItemService, "BulkChangeWorkItems", BulkChange);
            server.RegisterService(WorkItemService, "GetAllValues", call => ServiceAnswer.Values(ItemSets(call)));
            server.RegisterService(WorkItemService, "WorkItemEditableProperties", call => ServiceAnswer.Value(new JsonObject()
                .Typed(RestDto, "WorkItemEditableProperties").Add("allValues", ItemSets(call))));
            server.RegisterService(WorkItemService, "Values", GetValues);
            server.RegisterService(WorkItemService, "GetResultSetByQueryItemId", GetResultSet);
            server.RegisterService(ValueSetService, "ValueSet", GetValueSet);
            server.RegisterService(WorkItemService, "EditorPresentation", GetEditorPresentation);
        }

        /// <summary>The state group a new work item starts in.</summary>
        public string InitialStateGroup { get; set; }

        /// <summary>Declares a value an attribute may take.</summary>
        public void AddValue(string attributeId, string valueId, string label)
        {
            lock (stateLock)
            {
                Dictionary<string, string> known;
                if (!values.TryGetValue(attributeId, out known))
                {
                    values[attributeId] = known = new Dictionary<string, string>();
                }
                known[valueId] = label;
            }
        }

        /// <summary>
        /// Declares a workflow action offered to work items in the source state group: saving with
        /// it moves the work item into the target state group; its resolutions are the values of
        /// "internalResolution" offered for it.
        /// </summary>
        public void AddAction(string actionId, string label, string sourceStateGroup, string targetStateGroup, params string[] resolutions)
        {
            lock (stateLock)
            {
                actions.Add(new WorkflowAction { Id = actionId, Label = label, Source = sourceStateGroup, Target = targetStateGroup, Resolutions = resolutions });
            }
        }

        /// <summary>
        /// Declares a saved query: it finds the work items whose attributes have all these values
        /// (attribute id, value id, attribute id, value id…).
        /// </summary>
        public void AddQuery(string queryItemId, params string[] attributeValues)
        {
            Dictionary<string, string> conditions = new Dictionary<string, string>();
            for (int i = 0; i + 1 < attributeValues.Length; i += 2)
            {
                conditions[attributeValues[i]] = attributeValues[i + 1];
            }
            lock (stateLock)
            {
                queries[queryItemId] = conditions;
            }
        }

        /// <summary>The state group of a saved work item, or null.</summary>
        public string StateGroupOf(string itemId)
        {
            lock (stateLock)
            {
                StoredWorkItem item;
                return workItems.TryGetValue(itemId, out item) ? item.StateGroup : null;
            }
        }

        /// <summary>The link commands saved with a work item (as sent), or null.</summary>
        public IList<string> LinksOf(string itemId)
        {
            lock (stateLock)
            {
                StoredWorkItem item;
                return workItems.TryGetValue(itemId, out item) ? item.Links.ToList() : null;
            }
        }

        /// <summary>The attribute values of a saved work item, or null.</summary>
        public IDictionary<string, string> AttributesOf(string itemId)
        {
            lock (stateLock)
            {
                StoredWorkItem item;
                return workItems.TryGetValue(itemId, out item) ? new Dictionary<string, string>(item.Attributes) : null;
            }
        }

        private ServiceAnswer GetWorkItem(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            StoredWorkItem item;
            lock (stateLock)
            {
                if (!string.IsNullOrEmpty(p["itemId"]))
                {
                    workItems.TryGetValue(p["itemId"], out item);
                }
                else if (!string.IsNullOrEmpty(p["id"]))
                {
                    item = workItems.Values.FirstOrDefault(w => w.Id.ToString() == p["id"]);
                }
                else if (!string.IsNullOrEmpty(p["projectAreaItemId"]) && !string.IsNullOrEmpty(p["typeId"]))
                {
                    // A new work item, not saved: only its project area, type and state group.
                    item = new StoredWorkItem { StateGroup = InitialStateGroup };
                    item.Attributes["projectArea"] = p["projectAreaItemId"];
                    item.Attributes["workItemType"] = p["typeId"];
                }
                else
                {
                    return ServiceAnswer.Error(400, "IllegalArgumentException", "Neither itemId, id nor projectAreaItemId and typeId given");
                }
                if (item == null)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No work item " + (p["itemId"] ?? p["id"]));
                }
                bool includeAttributes = !IsFalse(p["includeAttributes"]);
                string[] only = p.GetValues("attributes");
                JsonObject dto = WorkItemObject(item, includeAttributes, only);
                return ServiceAnswer.Value(IsFalse(p["includeLinks"]) ? dto : dto.Add("linkTypes", LinkTypes(item)));
            }
        }

        /// <summary>
        /// Saves a new work item (no itemId: it needs a project area) or an existing one (its state
        /// id must be the current one); applies the attribute values and the workflow action.
        /// </summary>
        private ServiceAnswer SaveWorkItem(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string[] ids = p.GetValues("attributeIdentifiers") ?? new string[0];
            string[] vals = p.GetValues("attributeValues") ?? new string[0];
            if (ids.Length != vals.Length)
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "attributeIdentifiers and attributeValues differ in length");
            }
            lock (stateLock)
            {
                StoredWorkItem item;
                string itemId = p["itemId"];
                if (string.IsNullOrEmpty(itemId))
                {
                    if (string.IsNullOrEmpty(p["projectAreaItemId"]))
                    {
                        return ServiceAnswer.Error(400, "IllegalArgumentException", "A new work item needs a project area");
                    }
                    item = new StoredWorkItem { ItemId = "_wi" + Guid.NewGuid().ToString("N"), Id = ++lastId, StateGroup = InitialStateGroup };
                    item.Attributes["projectArea"] = p["projectAreaItemId"];
                }
                else
                {
                    if (!workItems.TryGetValue(itemId, out item))
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No work item " + itemId);
                    }
                    if (p["stateId"] != item.StateId)
                    {
                        return ServiceAnswer.Error(409, "StaleDataException", "Work item " + item.Id + " was changed by someone else");
                    }
                }
                string error = Apply(item, ids, vals, p["action"]);
                if (error != null)
                {
                    return ServiceAnswer.Error(400, "IllegalArgumentException", error);
                }
                UpdateLinks(item, p.GetValues("updateLinks") ?? new string[0]);
                item.StateId = "_s" + Guid.NewGuid().ToString("N");
                workItems[item.ItemId] = item;
                return ServiceAnswer.Value(Report(0, WorkItemObject(item, true, null)));
            }
        }

        /// <summary>
        /// The same values on each listed work item; an unknown item gets an error report
        /// (severity 4) that names it.
        /// </summary>
        private ServiceAnswer BulkChange(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string[] ids = p.GetValues("attributeIdentifiers") ?? new string[0];
            string[] vals = p.GetValues("attributeValues") ?? new string[0];
            List<JsonObject> reports = new List<JsonObject>();
            lock (stateLock)
            {
                foreach (string itemId in p.GetValues("itemIds") ?? new string[0])
                {
                    StoredWorkItem item;
                    if (!workItems.TryGetValue(itemId, out item) || ids.Length != vals.Length || Apply(item, ids, vals, null) != null)
                    {
                        reports.Add(Report(4, new JsonObject().Typed(RestDto, "WorkItemDTO").Add("itemId", itemId)));
                        continue;
                    }
                    item.StateId = "_s" + Guid.NewGuid().ToString("N");
                    reports.Add(Report(0, WorkItemObject(item, false, null)));
                }
            }
            return ServiceAnswer.Values(reports);
        }

        /// <summary>
        /// The work items the saved query finds, by number, from startIndex on and at most
        /// maxResults of them.
        /// </summary>
        private ServiceAnswer GetResultSet(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                Dictionary<string, string> conditions;
                if (p["queryItemId"] == null || !queries.TryGetValue(p["queryItemId"], out conditions))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No query " + p["queryItemId"]);
                }
                int start = p["startIndex"] != null ? int.Parse(p["startIndex"]) : 0;
                int max = p["maxResults"] != null ? int.Parse(p["maxResults"]) : int.MaxValue;
                List<object> rows = workItems.Values
                    .Where(w => conditions.All(c => w.Attributes.ContainsKey(c.Key) && w.Attributes[c.Key] == c.Value))
                    .OrderBy(w => w.Id).Skip(start).Take(max)
                    .Select(w => (object)new JsonObject().Typed(QueryDto, "ResultRowDTO").Add("id", w.Id.ToString()).Add("itemId", w.ItemId))
                    .ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(QueryDto, "ResultSetDTO").Add("rows", rows));
            }
        }

        private ServiceAnswer GetValues(ServiceCall call)
        {
            string attribute = call.Parameters["attributeName"];
            if (string.IsNullOrEmpty(attribute))
            {
                return ServiceAnswer.Error(400, "IllegalArgumentException", "No attributeName given");
            }
            lock (stateLock)
            {
                if (attribute == Resolution && !string.IsNullOrEmpty(call.Parameters["actionId"]))
                {
                    WorkflowAction action = actions.FirstOrDefault(a => a.Id == call.Parameters["actionId"]);
                    return ServiceAnswer.Values(action == null ? new List<JsonObject>()
                        : action.Resolutions.Select(r => Item(r, LabelOf(Resolution, r))).ToList());
                }
                return ServiceAnswer.Values(ItemsOf(attribute));
            }
        }

        private ServiceAnswer GetValueSet(ServiceCall call)
        {
            string attribute = call.Parameters["attributeId"];
            lock (stateLock)
            {
                if (string.IsNullOrEmpty(attribute) || !values.ContainsKey(attribute))
                {
                    return ServiceAnswer.Error(404, "IllegalArgumentException", "No value set for attribute " + attribute);
                }
            }
            return ServiceAnswer.Value(new JsonObject().Typed("com.ibm.team.workitem.valueset.rest.dto", "ValueSetDTO"));
        }

        /// <summary>
        /// One item set per attribute id asked for ("ids"), in the order asked; the actions are
        /// those offered in the state group of the work item named by "itemId" (a new one when
        /// none is named).
        /// </summary>
        private List<JsonObject> ItemSets(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredWorkItem item;
                string group = call.Parameters["itemId"] != null && workItems.TryGetValue(call.Parameters["itemId"], out item)
                    ? item.StateGroup : InitialStateGroup;
                return (call.Parameters.GetValues("ids") ?? new string[0])
                    .Select(id => new JsonObject().Typed(QueryDto, "UIItemSetDTO").Add("uiItems", ItemsOf(id, group)))
                    .ToList();
            }
        }

        private List<JsonObject> ItemsOf(string attributeId, string stateGroup = null)
        {
            if (attributeId == ActionValues)
            {
                return actions.Where(a => a.Source == stateGroup).Select(a => Item(a.Id, a.Label)).ToList();
            }
            Dictionary<string, string> known;
            return values.TryGetValue(attributeId, out known) ? known.Select(v => Item(v.Key, v.Value)).ToList() : new List<JsonObject>();
        }

        private string Apply(StoredWorkItem item, string[] ids, string[] vals, string actionId)
        {
            WorkflowAction action = null;
            if (!string.IsNullOrEmpty(actionId))
            {
                action = actions.FirstOrDefault(a => a.Id == actionId && a.Source == item.StateGroup);
                if (action == null)
                {
                    return "No workflow action " + actionId + " from state group " + item.StateGroup;
                }
            }
            for (int i = 0; i < ids.Length; i++)
            {
                item.Attributes[ids[i]] = vals[i];
            }
            if (action != null)
            {
                item.StateGroup = action.Target;
            }
            return null;
        }

        private JsonObject WorkItemObject(StoredWorkItem item, bool includeAttributes, string[] only)
        {
            JsonObject dto = new JsonObject().Typed(RestDto, "WorkItemDTO")
                .Add("itemId", item.ItemId)
                .Add("stateId", item.StateId)
                .Add("id", item.Id)
                .Add("locationUri", item.ItemId == null ? null : server.ItemUri("com.ibm.team.workitem.WorkItem", item.ItemId));
            if (includeAttributes)
            {
                Dictionary<string, string> all = new Dictionary<string, string>(item.Attributes);
                all[StateGroup] = item.StateGroup;
                all["id"] = item.Id.ToString();
                dto.Add("attributes", all
                    .Where(a => only == null || only.Contains(a.Key))
                    .Select(a => new JsonObject().Typed(RestDto, "AttributeEntry").Add("key", a.Key).Add("value", ContributorOf(a.Value) ?? Item(a.Value, LabelOf(a.Key, a.Value))))
                    .ToList());
            }
            return dto;
        }

        /// <summary>
        /// The links the work item's addLink commands made (type, end, itemId, uri, comment),
        /// grouped by link type; a link's item type is the one its item URI names
        /// (".../resource/itemOid/com.example.ChangeSet/id" gives "ChangeSet").
        /// </summary>
        private static List<JsonObject> LinkTypes(StoredWorkItem item)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return item.Links.Select(l => serializer.DeserializeObject(l) as Dictionary<string, object>)
                .Where(l => l != null && "addLink".Equals(Member(l, "cmd")))
                .GroupBy(l => Member(l, "type"))
                .Select(g => new JsonObject().Typed(RestDto, "LinkTypeDTO").Add("id", g.Key).Add("itemType", ItemTypeOf(Member(g.First(), "uri")))
                    .Add("linkDTOs", g.Select(l => (object)new JsonObject().Typed(RestDto, "LinkDTO")
                        .Add("itemId", Member(l, "itemId")).Add("comment", Member(l, "comment")).Add("url", Member(l, "uri"))).ToList()))
                .ToList();
        }

        private static string Member(Dictionary<string, object> json, string name)
        {
            object value;
            return json.TryGetValue(name, out value) && value != null ? value.ToString() : null;
        }

        private static string ItemTypeOf(string uri)
        {
            const string marker = "resource/itemOid/";
            int at = uri != null ? uri.IndexOf(marker, StringComparison.Ordinal) : -1;
            if (at < 0)
            {
                return null;
            }
            string type = uri.Substring(at + marker.Length).Split('/')[0];
            return type.Substring(type.LastIndexOf('.') + 1);
        }

        private string LabelOf(string attributeId, string valueId)
        {
            Dictionary<string, string> known;
            string label;
            return values.TryGetValue(attributeId, out known) && valueId != null && known.TryGetValue(valueId, out label) ? label : valueId;
        }

        /// <summary>
        /// A value that is a contributor's item id (an owner, a creator) as a contributor DTO, or
        /// null.
        /// </summary>
        private JsonObject ContributorOf(string value)
        {
            JsonObject user = server.ContributorObjectByItemId(value);
            return user == null ? null : new JsonObject().Typed(RestDto, "ContributorDTO").Add("itemId", user["itemId"])
                .Add("userId", user["userId"]).Add("name", user["name"]).Add("label", user["name"]).Add("emailAddress", user["emailAddress"]);
        }

        private static JsonObject Item(string id, string label)
        {
            return new JsonObject().Typed(QueryDto, "UIItemDTO").Add("id", id).Add("label", label);
        }

        private static JsonObject Report(int severity, JsonObject workItem)
        {
            return new JsonObject().Typed(RestDto, "OperationReportDTO").Add("severity", severity).Add("workItem", workItem);
        }

        private static bool IsFalse(string flag)
        {
            bool value;
            return flag != null && bool.TryParse(flag, out value) && !value;
        }

        private class StoredWorkItem
        {
            public string ItemId;
            public int Id;
            public string StateId;
            public string StateGroup;
            public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
            public readonly List<string> Links = new List<string>();
        }

        private class WorkflowAction
        {
            public string Id;
            public string Label;
            public string Source;
            public string Target;
            public string[] Resolutions;
        }
    }
}
