// Stand-in daemon: the change explorer's inputs (Show in Change Explorer, Open Related, Compare
// With, the change log of Change Summary). An input is set up for the change sets it is given
// (OpenCE) or for two contexts (CompareCE: workspaces or streams the store keeps; outgoing are
// the change sets only in the first, incoming those only in the second, of the component or
// components asked for) and kept in memory under the id it is answered with until it is
// deallocated. Its name, its components, its change sets with their changes (grouped by folder)
// and its change log (a text, one line per component, change set, work item and file, as the
// options ask) are answered from its change sets as the daemon answers them (ChangeSetAnswer: those
// the store keeps, else read from the login's server).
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
            string repo = One(p, "repositoryUrl");
            return NewChangeExplorerInput(new ChangeExplorerInput
            {
                RepositoryUrl = repo, Outgoing = ids.ToList(),
                Name = string.Join(", ", ids.Select(id => Str(ChangeSetAnswer(s, repo, null, id) ?? throw new Exception("No change set " + id), "changeSetComment"))),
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

        // The input's change sets (of a direction) as the daemon answers them, paths in the context
        // named (else each one's own), with their changes (a move once, at its new path).
        static List<Dictionary<string, object>> ChangeExplorerChangeSets(ChangeExplorerInput input, IEnumerable<string> ids, string context = null)
        {
            Store s = ReadStore();
            return ids.Select(id => ChangeSetAnswer(s, input.RepositoryUrl, context, id)).Where(cs => cs != null).ToList();
        }

        static IEnumerable<Dictionary<string, object>> ChangesOf(Dictionary<string, object> cs)
        {
            return Objs(cs, "changes").SelectMany(f => Objs(f, "changes"));
        }

        // A change's path from the component's root, with a leading '/'.
        static string ChangePath(Dictionary<string, object> change)
        {
            return "/" + (Str(change, "newPathHint") ?? Str(change, "pathHint") ?? "").TrimStart('/');
        }

        // The components with change sets in the input (in the direction asked, else both): all of
        // them changed ones.
        static object ChangeExplorerComponents(Dictionary<string, List<string>> p)
        {
            var input = ChangeExplorerInputOf(One(p, "inputId"));
            var changeSets = One(p, "incoming") == null ? input.Outgoing.Concat(input.Incoming) : Flag(p, "incoming") ? input.Incoming : input.Outgoing;
            return new Dictionary<string, object>
            {
                { "addedComponents", new List<string>() }, { "removedComponents", new List<string>() },
                { "changedComponents", ChangeExplorerChangeSets(input, changeSets).Select(cs => Str(cs, "componentItemId")).Distinct().ToList() },
            };
        }

        // The input's change sets with their changes, one folder entry per folder of the changed
        // files (component-relative, "/" for the component's root).
        static object ChangeExplorerStructuralChanges(Dictionary<string, List<string>> p)
        {
            var input = ChangeExplorerInputOf(One(p, "inputId"));
            string context = Str(Obj(Objects(p, "settings").FirstOrDefault(), "context"), "itemId");
            return ChangeExplorerChangeSets(input, Flag(p, "incoming") ? input.Incoming : input.Outgoing, context).Select(cs =>
            {
                cs["componentName"] = cs["componentName"] ?? cs["componentItemId"];
                cs["changes"] = ChangesOf(cs).GroupBy(c => FolderOf(ChangePath(c))).Select(f => new Dictionary<string, object>
                {
                    { "path", f.Key },
                    { "changes", f.Select(c => { c["versionableName"] = ChangePath(c).Split('/').Last(); return c; }).ToList() },
                }).ToList();
                return (object)cs;
            }).ToList();
        }

        static string FolderOf(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash <= 0 ? "/" : path.Substring(0, slash);
        }

        // The change log: per direction (when asked, of a comparison), per component, each change
        // set (with its creator when asked), its work items and its files (when asked), indented by
        // depth.
        static string ChangeLogString(Dictionary<string, List<string>> p)
        {
            var input = ChangeExplorerInputOf(One(p, "inputID"));
            string flow = One(p, "flowDirection") ?? "incoming_outgoing";
            var sb = new StringBuilder();
            Action<int, string> line = (depth, text) => sb.Append(new string(' ', depth * 2)).Append(text).Append("\n");
            foreach (bool incoming in new[] { false, true })
            {
                if (input.Compare && !flow.Contains(incoming ? "incoming" : "outgoing")) continue;
                var changeSets = ChangeExplorerChangeSets(input, incoming ? input.Incoming : input.Outgoing);
                if (changeSets.Count == 0) continue;
                int depth = 0;
                if (input.Compare && Flag(p, "showDirectionNodes")) line(depth++, incoming ? "Incoming" : "Outgoing");
                foreach (var component in changeSets.GroupBy(cs => Str(cs, "componentItemId")))
                {
                    line(depth, Str(component.First(), "componentName") ?? component.Key);
                    foreach (var cs in component)
                    {
                        line(depth + 1, Str(cs, "changeSetComment") + (Flag(p, "showChangeSetCreator") ? " (" + Str(cs, "authorContributorName") + ")" : ""));
                        if (Flag(p, "showChangeSetWorkItems"))
                            foreach (var w in Objs(cs, "workItems")) line(depth + 2, Str(w, "label") ?? Str(w, "workItemItemId"));
                        if (Flag(p, "showVersionables"))
                            foreach (var c in ChangesOf(cs)) line(depth + 2, ChangePath(c));
                    }
                }
            }
            return sb.ToString();
        }
    }
}
