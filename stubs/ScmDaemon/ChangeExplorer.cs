// Stand-in daemon: the change explorer's inputs (Show in Change Explorer, Open Related, Compare
// With, the change log of Change Summary). An input is set up for the change sets it is given
// (OpenCE) or for two contexts (CompareCE: workspaces or streams the store keeps; outgoing are
// the change sets only in the first, incoming those only in the second, of the component or
// components asked for) and kept in memory under the id it is answered with until it is
// deallocated. Its name, its components, its change sets with their changes (grouped by folder)
// and its change log (a text, one line per component, change set, work item and file, as the
// options ask) are answered from the change sets the store keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        class ChangeExplorerInput
        {
            public string RepositoryUrl, Name;
            public List<string> Outgoing = new List<string>(), Incoming = new List<string>();
            public bool Compare;
        }

        static readonly Dictionary<string, ChangeExplorerInput> changeExplorerInputs = new Dictionary<string, ChangeExplorerInput>();

        static string OpenChangeExplorer(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            var ids = Ids(p);
            return NewChangeExplorerInput(new ChangeExplorerInput
            {
                RepositoryUrl = One(p, "repositoryUrl"), Outgoing = ids.ToList(),
                Name = string.Join(", ", ids.Select(id => Known(s, id).Comment)),
            });
        }

        static string CompareChangeExplorer(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            Func<string, Workspace> context = k =>
            {
                var c = Objects(p, k).FirstOrDefault();
                string type = Str(c, "type");
                if (type != "workspace" && type != "stream")
                    throw new NotFound("Contexts of type " + type + " are not kept by this stand-in daemon");
                if (!s.Workspaces.TryGetValue(WsKey(Str(c, "repositoryUrl"), Str(c, "itemId")), out var w)) throw new Exception("No workspace " + Str(c, "itemId"));
                return w;
            };
            Workspace a = context("context1"), b = context("context2");
            var components = p.TryGetValue("includedComponents", out var inc) ? inc.ToList() : new List<string>();
            if (One(p, "component") != null) components.Add(One(p, "component"));
            Func<string, bool> wanted = cs => s.ChangeSets.TryGetValue(cs, out var x) && (components.Count == 0 || components.Contains(x.ComponentId));
            return NewChangeExplorerInput(new ChangeExplorerInput
            {
                RepositoryUrl = a.RepositoryUrl, Compare = true, Name = a.Name + " - " + b.Name,
                Outgoing = a.ChangeSets.Where(cs => wanted(cs) && !b.ChangeSets.Contains(cs)).ToList(),
                Incoming = b.ChangeSets.Where(cs => wanted(cs) && !a.ChangeSets.Contains(cs)).ToList(),
            });
        }

        static string NewChangeExplorerInput(ChangeExplorerInput input)
        {
            string id = NewId();
            changeExplorerInputs[id] = input;
            return id;
        }

        static ChangeExplorerInput ChangeExplorerInputOf(string id)
        {
            if (id == null || !changeExplorerInputs.TryGetValue(id, out var input)) throw new Exception("No change explorer input " + id);
            return input;
        }

        // The components with change sets in the input (in the direction asked, else both): all of
        // them changed ones.
        static object ChangeExplorerComponents(Dictionary<string, List<string>> p)
        {
            var input = ChangeExplorerInputOf(One(p, "inputId"));
            Store s = ReadStore();
            var changeSets = One(p, "incoming") == null ? input.Outgoing.Concat(input.Incoming) : Flag(p, "incoming") ? input.Incoming : input.Outgoing;
            return new Dictionary<string, object>
            {
                { "addedComponents", new List<string>() }, { "removedComponents", new List<string>() },
                { "changedComponents", changeSets.Where(s.ChangeSets.ContainsKey).Select(cs => s.ChangeSets[cs].ComponentId).Distinct().ToList() },
            };
        }

        // The input's change sets with their changes, one folder entry per folder of the changed
        // files (component-relative, "/" for the component's root).
        static object ChangeExplorerStructuralChanges(Dictionary<string, List<string>> p)
        {
            var input = ChangeExplorerInputOf(One(p, "inputId"));
            Store s = ReadStore();
            return (Flag(p, "incoming") ? input.Incoming : input.Outgoing).Where(s.ChangeSets.ContainsKey).Select(id =>
            {
                var cs = s.ChangeSets[id];
                return (object)new Dictionary<string, object>
                {
                    { "changeSetItemId", cs.ItemId }, { "changeSetComment", cs.Comment }, { "authorContributorName", cs.Author }, { "isActive", cs.Active },
                    { "componentItemId", cs.ComponentId }, { "componentName", ComponentName(s, cs.ComponentId) ?? cs.ComponentId },
                    { "repositoryUrl", input.RepositoryUrl }, { "repositoryId", RepositoryId(input.RepositoryUrl) },
                    { "workItems", (cs.WorkItems ?? new List<string>()).Select(w => WorkItemSync(s, w)).ToList() },
                    { "changes", cs.Changes.GroupBy(c => FolderOf(c.Path)).Select(f => new Dictionary<string, object>
                    {
                        { "path", f.Key },
                        { "changes", f.Select(c => new Dictionary<string, object>
                        {
                            { "versionableItemId", c.ItemId }, { "versionableItemType", "file" }, { "versionableName", c.Path.Split('/').Last() },
                            { "pathHint", "/" + c.Path }, { "addType", c.Before == null }, { "deleteType", c.After == null },
                            { "modifyType", c.Before != null && c.After != null }, { "contentChange", c.Before != null && c.After != null },
                        }).ToList() },
                    }).ToList() },
                };
            }).ToList();
        }

        static string FolderOf(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? "/" : "/" + path.Substring(0, slash);
        }

        // The change log: per direction (when asked, of a comparison), per component, each change
        // set (with its creator when asked), its work items and its files (when asked), indented by
        // depth.
        static string ChangeLogString(Dictionary<string, List<string>> p)
        {
            var input = ChangeExplorerInputOf(One(p, "inputID"));
            Store s = ReadStore();
            string flow = One(p, "flowDirection") ?? "incoming_outgoing";
            var sb = new StringBuilder();
            Action<int, string> line = (depth, text) => sb.Append(new string(' ', depth * 2)).Append(text).Append("\n");
            foreach (bool incoming in new[] { false, true })
            {
                var ids = (incoming ? input.Incoming : input.Outgoing).Where(s.ChangeSets.ContainsKey).ToList();
                if (input.Compare && !flow.Contains(incoming ? "incoming" : "outgoing") || ids.Count == 0) continue;
                int depth = 0;
                if (input.Compare && Flag(p, "showDirectionNodes")) line(depth++, incoming ? "Incoming" : "Outgoing");
                foreach (var component in ids.Select(id => s.ChangeSets[id]).GroupBy(cs => cs.ComponentId))
                {
                    line(depth, ComponentName(s, component.Key) ?? component.Key);
                    foreach (var cs in component)
                    {
                        line(depth + 1, cs.Comment + (Flag(p, "showChangeSetCreator") ? " (" + cs.Author + ")" : ""));
                        if (Flag(p, "showChangeSetWorkItems"))
                            foreach (string w in cs.WorkItems ?? new List<string>())
                                line(depth + 2, (WorkItemSync(s, w).TryGetValue("label", out object label) ? label : w).ToString());
                        if (Flag(p, "showVersionables"))
                            foreach (var c in cs.Changes) line(depth + 2, "/" + c.Path);
                    }
                }
            }
            return sb.ToString();
        }
    }
}
