// Stand-in daemon: the change-request links of change sets (Pending Changes' add and remove of a
// change request). The store keeps each change set's links (the change request's URI and its
// label); the sync view and the change sets answered list them by their label and URI. The back link on
// the change request is the client's own request to the change request's server.
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        static object AddOrRemoveChangeRequest(Dictionary<string, List<string>> p, bool add)
        {
            string id = One(p, "changeSetId") ?? "", uri = One(p, "targetOslcResourceUri");
            UpdateStore(s =>
            {
                var cs = Known(s, id);
                cs.ChangeRequests.RemoveAll(l => l["uri"] == uri);
                if (add) cs.ChangeRequests.Add(new Dictionary<string, string> { { "uri", uri }, { "label", One(p, "targetLabel") ?? uri } });
            });
            Notify("SyncViewDTORefreshNotification", null, null);
            return add ? new Dictionary<string, object> { { "backLinkAdded", false } } : new Dictionary<string, object>();
        }

        // A change set's change-request links as the sync view lists them.
        static List<object> ChangeRequestLinks(ChangeSet cs)
        {
            return (cs.ChangeRequests ?? new List<Dictionary<string, string>>()).Select(l => (object)new Dictionary<string, object>
                { { "localDescription", l["label"] }, { "resolvedDescription", l["label"] }, { "uri", l["uri"] } }).ToList();
        }
    }
}
