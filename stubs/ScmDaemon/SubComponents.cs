// Stand-in daemon: a workspace's component hierarchy changes as versions of the parent
// component's ".subcomponent_info" file (its subcomponent ids, one a line) on the login's
// repository server, and SubComponentInfo (the subcomponents added and removed between two states
// of that file, as ChangeSummaryUtil.GetSubComponentInfo asks). A hierarchy change (PutWorkspace's
// componentHierarchyChanges) is written to the server in a new change set of the workspace's parent
// component, through the stand-ins' invented check-in request (see ServerCheckIns.cs); the server
// keeps the change set and file versions, so its change summary lists the file. The change set is
// kept on the server only: the daemon's store (its sync view, delivers and accepts) is unchanged,
// its hierarchy staying in the workspace's Subcomponents. SubComponentInfo reads the two states'
// content from the server's content service; it keeps nothing itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ScmDaemon
{
    public static partial class Program
    {
        const string SubcomponentInfoFile = ".subcomponent_info";

        // The parent component's subcomponents as they now stand in the workspace, a new version
        // of its ".subcomponent_info" file (the same item as before, where the server has one).
        static void SubcomponentInfoOnServer(Workspace w, string parent)
        {
            var found = ServerValue(w.RepositoryUrl, "GET", RichService + "/Versionable",
                Form("contextItemType", "Workspace", "contextItemId", w.ItemId, "componentItemId", parent, "path", "/" + SubcomponentInfoFile));
            string itemId = Str(Obj(found, "versionable"), "itemId") ?? NewId();
            var subs = w.Subcomponents.TryGetValue(parent, out var l) ? l : new List<string>();
            string content = Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(subs.Select(c => c + "\n"))));
            CheckInOnServer(w.RepositoryUrl, w.ItemId, parent, NewId(), null,
                new[] { new Dictionary<string, object> { { "path", SubcomponentInfoFile }, { "itemId", itemId }, { "content", content } } });
        }

        // The subcomponents in the file's final state and not its initial one (added), and the
        // other way round (removed); a state the server doesn't have counts as none.
        static object SubComponentInfo(Dictionary<string, List<string>> p)
        {
            Func<string, List<string>> ids = state => state == null ? new List<string>()
                : (ServerText(One(p, "repositoryUrl"), "GET", "service/" + ContentService + "/" + One(p, "itemId"), Form("itemId", One(p, "itemId"), "stateId", state)) ?? "")
                    .Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> before = ids(One(p, "initialStateId")), after = ids(One(p, "finalStateId"));
            return new Dictionary<string, object>
            {
                { "subComponentsAdded", after.Except(before).Cast<object>().ToList() },
                { "subComponentsRemoved", before.Except(after).Cast<object>().ToList() },
            };
        }
    }
}
