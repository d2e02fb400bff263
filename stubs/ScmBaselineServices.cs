// Stand-in SCM services of the repository server for baselines, snapshots, components and custom
// attributes as the stand-in daemon makes and changes them (part of ScmServices, registered by
// RegisterBaselineServices). The client sends none of these requests to the server itself (it
// sends them to its daemon): they are requests the stand-ins invent between themselves, daemon ->
// server, named "StandIn..." on the SCM service. It keeps, with the state of ScmServices: the
// baselines each workspace's components stood at, in order (who entered each and when; a
// component made through PutWorkspace starts at its initial baseline, one added from a seed at the
// seed workspace's current one (with the seed's change sets, folders and files of it) or the seed
// baseline, else at its newest one; one delivered or accepted at a baseline at it), baseline comments,
// the change sets of the workspace's component a baseline was made of, the snapshots made of a workspace's current baselines,
// components' read scopes and the items they defer to (answered with the component) and the custom attributes of workspaces, baselines and snapshots;
// a baseline's or snapshot's modification date is the time of its last change (rename, comment, owner, custom attributes),
// and a baseline's modifier the contributor who made that change (its creator until then).
// Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace Stubs
{
    public partial class ScmServices
    {
        private readonly List<BaselineEntry> baselineEntries = new List<BaselineEntry>();
        private readonly Dictionary<string, Dictionary<string, string>> customAttributes = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, List<string>> baselineChangeSets = new Dictionary<string, List<string>>();

        private void RegisterBaselineServices()
        {
            server.RegisterService(ScmService, "StandInWorkspaceBaselines", WorkspaceBaselines);
            server.RegisterService(ScmService, "StandInCreateBaseline", CreateBaseline);
            server.RegisterService(ScmService, "StandInUpdateBaseline", UpdateBaseline);
            server.RegisterService(ScmService, "StandInEnterBaseline", EnterBaseline);
            server.RegisterService(ScmService, "StandInReplaceComponent", ReplaceComponent);
            server.RegisterService(ScmService, "StandInReplaceWithWorkspace", ReplaceWithWorkspace);
            server.RegisterService(ScmService, "StandInCreateSnapshot", CreateSnapshot);
            server.RegisterService(ScmService, "StandInUpdateSnapshot", UpdateSnapshot);
            server.RegisterService(ScmService, "StandInDeleteSnapshot", DeleteSnapshot);
            server.RegisterService(ScmService, "StandInDeleteWorkspace", DeleteWorkspace);
            server.RegisterService(ScmService, "StandInPutComponent", PutComponent);
            server.RegisterService(ScmService, "StandInCustomAttributes", call => call.HttpMethod == "POST" ? SetCustomAttributes(call) : GetCustomAttributes(call));
        }

        /// <summary>
        /// A component added to a workspace stands at the seed workspace's current baseline of it,
        /// else at its newest baseline (none when it has none); from a seed workspace or stream it
        /// starts with the seed's change sets, folders and files of it.
        /// </summary>
        private void EnterComponent(StoredWorkspace ws, string componentId, string seed, string seedId, string userId)
        {
            string kind = seed == null ? null : seed.ToLowerInvariant();
            BaselineEntry from = kind == "workspace" ? Current(seedId, componentId) : null;
            if (kind == "workspace")
            {
                CopyComponent(seedId, ws.ItemId, componentId);
            }
            string baselineId = kind == "baseline" ? seedId : from != null ? from.BaselineId : null;
            StoredBaseline b = baselineId != null ? baselines.FirstOrDefault(x => x.ItemId == baselineId && x.ComponentId == componentId)
                : baselines.LastOrDefault(x => x.ComponentId == componentId);
            if (b != null)
            {
                baselineEntries.Add(new BaselineEntry { WorkspaceId = ws.ItemId, ComponentId = componentId, BaselineId = b.ItemId, ById = ContributorId(userId), Added = Tick() });
            }
        }

        private BaselineEntry Current(string workspaceId, string componentId)
        {
            return baselineEntries.LastOrDefault(e => e.WorkspaceId == workspaceId && e.ComponentId == componentId);
        }

        private string ContributorId(string userId)
        {
            return userId == null ? null : (string)server.ContributorObject(userId)["itemId"];
        }

        /// <summary>The baselines a workspace's components stood at, oldest first, each with who entered it and when (and the change sets it was made of).</summary>
        private ServiceAnswer WorkspaceBaselines(ServiceCall call)
        {
            lock (stateLock)
            {
                string ws = call.Parameters["workspaceItemId"];
                return ServiceAnswer.Value(new JsonObject().Add("entries", baselineEntries.Where(e => e.WorkspaceId == ws).Select(e => (object)new JsonObject()
                    .Add("componentItemId", e.ComponentId).Add("baseline", BaselineObject(baselines.First(b => b.ItemId == e.BaselineId)))
                    .Add("addedById", e.ById).Add("dateAdded", Millis(e.Added))
                    .Add("changeSetItemIds", baselineChangeSets.ContainsKey(e.BaselineId) ? baselineChangeSets[e.BaselineId] : new List<string>())).ToList()));
            }
        }

        /// <summary>A new baseline of a component as a workspace holds it; the workspace's component then stands at it.</summary>
        private ServiceAnswer CreateBaseline(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                StoredWorkspace ws;
                if (!workspaces.TryGetValue(p["workspaceItemId"] ?? string.Empty, out ws) || !ws.Components.ContainsKey(p["componentItemId"] ?? string.Empty))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No component " + p["componentItemId"] + " in workspace " + p["workspaceItemId"]);
                }
                string component = p["componentItemId"];
                AddBaseline(component, p["name"], ContributorId(call.UserId));
                StoredBaseline b = baselines.Last();
                b.Comment = p["comment"];
                baselineChangeSets[b.ItemId] = HeldChangeSets(ws.ItemId, component);
                baselineEntries.Add(new BaselineEntry { WorkspaceId = ws.ItemId, ComponentId = component, BaselineId = b.ItemId, ById = b.CreatorId, Added = b.Created });
                return ServiceAnswer.Value(BaselineObject(b));
            }
        }

        /// <summary>
        /// A workspace's component put at a baseline of it (delivered or accepted there), answered
        /// with the change sets the baseline was made of.
        /// </summary>
        private ServiceAnswer EnterBaseline(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredWorkspace ws;
                StoredBaseline b = baselines.FirstOrDefault(x => x.ItemId == call.Parameters["baselineItemId"]);
                if (b == null || !workspaces.TryGetValue(call.Parameters["workspaceItemId"] ?? string.Empty, out ws) || !ws.Components.ContainsKey(b.ComponentId))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No baseline " + call.Parameters["baselineItemId"] + " of a component in workspace " + call.Parameters["workspaceItemId"]);
                }
                baselineEntries.Add(new BaselineEntry { WorkspaceId = ws.ItemId, ComponentId = b.ComponentId, BaselineId = b.ItemId, ById = ContributorId(call.UserId), Added = Tick() });
                List<string> held;
                return ServiceAnswer.Value(BaselineObject(b).Add("changeSetItemIds", baselineChangeSets.TryGetValue(b.ItemId, out held) ? held : new List<string>()));
            }
        }

        /// <summary>A baseline's new name and comment (each only when given).</summary>
        private ServiceAnswer UpdateBaseline(ServiceCall call)
        {
            lock (stateLock)
            {
                StoredBaseline b = baselines.FirstOrDefault(x => x.ItemId == call.Parameters["baselineItemId"]);
                if (b == null)
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No baseline " + call.Parameters["baselineItemId"]);
                }
                b.Name = call.Parameters["name"] ?? b.Name;
                b.Comment = call.Parameters["comment"] ?? b.Comment;
                b.Modified = Tick();
                b.ModifierId = ContributorId(call.UserId);
                return ServiceAnswer.Value(BaselineObject(b));
            }
        }

        /// <summary>A snapshot of a workspace: the baselines its components stand at (those named, or all but those named).</summary>
        private ServiceAnswer CreateSnapshot(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            string[] named = p.GetValues("componentItemIds") ?? new string[0];
            bool includes = IsTrue(p["includes"]);
            lock (stateLock)
            {
                StoredWorkspace ws;
                if (!workspaces.TryGetValue(p["workspaceItemId"] ?? string.Empty, out ws))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + p["workspaceItemId"]);
                }
                StoredSnapshot s = new StoredSnapshot { ItemId = NewId("_ss"), Name = p["name"], Comment = p["comment"], WorkspaceId = ws.ItemId, CreatorId = ContributorId(call.UserId), Created = Tick() };
                s.Modified = s.Created;
                s.BaselineIds.AddRange(ws.Components.Keys.Where(c => named.Contains(c) == includes).Select(c => Current(ws.ItemId, c)).Where(e => e != null).Select(e => e.BaselineId));
                snapshots[s.ItemId] = s;
                return ServiceAnswer.Value(SnapshotObject(s));
            }
        }

        /// <summary>A snapshot's new name, comment and owning workspace (each only when given).</summary>
        private ServiceAnswer UpdateSnapshot(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                StoredSnapshot s;
                if (!snapshots.TryGetValue(p["snapshotItemId"] ?? string.Empty, out s))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No snapshot " + p["snapshotItemId"]);
                }
                if (p["ownerItemId"] != null && !workspaces.ContainsKey(p["ownerItemId"]))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + p["ownerItemId"]);
                }
                s.Name = p["name"] ?? s.Name;
                s.Comment = p["comment"] ?? s.Comment;
                s.WorkspaceId = p["ownerItemId"] ?? s.WorkspaceId;
                s.Modified = Tick();
                return ServiceAnswer.Value(SnapshotObject(s));
            }
        }

        private ServiceAnswer DeleteSnapshot(ServiceCall call)
        {
            lock (stateLock)
            {
                if (!snapshots.Remove(call.Parameters["snapshotItemId"] ?? string.Empty))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No snapshot " + call.Parameters["snapshotItemId"]);
                }
                customAttributes.Remove(call.Parameters["snapshotItemId"]);
                return ServiceAnswer.Null();
            }
        }

        /// <summary>A workspace or stream deleted, with the snapshots it still owns and its baseline history.</summary>
        private ServiceAnswer DeleteWorkspace(ServiceCall call)
        {
            string id = call.Parameters["workspaceItemId"] ?? string.Empty;
            lock (stateLock)
            {
                if (!workspaces.Remove(id))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No workspace " + id);
                }
                foreach (string s in snapshots.Values.Where(s => s.WorkspaceId == id).Select(s => s.ItemId).ToList())
                {
                    snapshots.Remove(s);
                }
                baselineEntries.RemoveAll(e => e.WorkspaceId == id);
                customAttributes.Remove(id);
                return ServiceAnswer.Null();
            }
        }

        /// <summary>A component's new name, owner and read scope with the item it defers to (each only when given).</summary>
        private ServiceAnswer PutComponent(ServiceCall call)
        {
            NameValueCollection p = call.Parameters;
            lock (stateLock)
            {
                StoredComponent c;
                if (!components.TryGetValue(p["componentItemId"] ?? string.Empty, out c))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No component " + p["componentItemId"]);
                }
                c.Name = p["name"] ?? c.Name;
                if (p["ownerItemId"] != null)
                {
                    c.OwnerId = p["ownerItemId"];
                    c.OwnerType = p["ownerItemType"] ?? c.OwnerType;
                    c.OwnerNamespace = c.OwnerType == "Contributor" ? Repository : "com.ibm.team.process";
                }
                if (p["readScope"] != null)
                {
                    c.ReadScope = p["readScope"];
                    c.ReadDefersToId = p["readDefersTo"];
                }
                c.Modified = Tick();
                return ServiceAnswer.Value(ComponentObject(c));
            }
        }

        /// <summary>The custom attributes of a workspace, baseline or snapshot (by item id), as key/value pairs.</summary>
        private ServiceAnswer GetCustomAttributes(ServiceCall call)
        {
            lock (stateLock)
            {
                string id = call.Parameters["itemId"] ?? string.Empty;
                if (!workspaces.ContainsKey(id) && !snapshots.ContainsKey(id) && !baselines.Any(b => b.ItemId == id))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No item " + id);
                }
                Dictionary<string, string> kept;
                customAttributes.TryGetValue(id, out kept);
                return ServiceAnswer.Value(new JsonObject().Add("attributes", (kept ?? new Dictionary<string, string>())
                    .Select(a => (object)new JsonObject().Add("key", a.Key).Add("value", a.Value)).ToList()));
            }
        }

        /// <summary>Sets ({"key":..,"value":..} each) and unsets (names) custom attributes of an item.</summary>
        private ServiceAnswer SetCustomAttributes(ServiceCall call)
        {
            lock (stateLock)
            {
                string id = call.Parameters["itemId"] ?? string.Empty;
                if (!workspaces.ContainsKey(id) && !snapshots.ContainsKey(id) && !baselines.Any(b => b.ItemId == id))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No item " + id);
                }
                Dictionary<string, string> kept;
                if (!customAttributes.TryGetValue(id, out kept))
                {
                    customAttributes[id] = kept = new Dictionary<string, string>();
                }
                foreach (string unset in call.Parameters.GetValues("unset") ?? new string[0])
                {
                    kept.Remove(unset);
                }
                foreach (string set in call.Parameters.GetValues("set") ?? new string[0])
                {
                    Dictionary<string, string> pair = FlatObject(set);
                    string value;
                    pair.TryGetValue("value", out value);
                    kept[pair["key"]] = value;
                }
                foreach (StoredBaseline b in baselines.Where(b => b.ItemId == id))
                {
                    b.Modified = Tick();
                    b.ModifierId = ContributorId(call.UserId);
                }
                if (snapshots.ContainsKey(id))
                {
                    snapshots[id].Modified = Tick();
                }
                return ServiceAnswer.Null();
            }
        }

        private class BaselineEntry
        {
            public string WorkspaceId, ComponentId, BaselineId, ById;
            public DateTime Added;
        }
    }
}
