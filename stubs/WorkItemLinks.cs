// Part of the stand-in work item services (WorkItemServices): the link commands a work item save
// carries (updateLinks, JSON). An addLink is kept once per link type and linked item (the same link
// saved again adds nothing); a removeLink (the stand-ins' own command, which the stand-in daemon
// sends when a work item leaves a change set: the client sends none) takes the addLink of that type
// and item out again. Other commands are kept as sent. The work items linked to an item are
// answered for the SCM services (a change set's reasons).
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Stubs
{
    public partial class WorkItemServices
    {
        /// <summary>The work items an addLink links to the item (item id), each as its item id and label ("id: summary").</summary>
        public IList<KeyValuePair<string, string>> LinkedTo(string linkedItemId)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            lock (stateLock)
            {
                return workItems.Values.Where(w => w.Links.Select(l => serializer.DeserializeObject(l) as Dictionary<string, object>)
                        .Any(l => l != null && "addLink".Equals(Member(l, "cmd")) && Member(l, "itemId") == linkedItemId))
                    .Select(w => new KeyValuePair<string, string>(w.ItemId, w.Id + ": " + (w.Attributes.ContainsKey("summary") ? w.Attributes["summary"] : string.Empty)))
                    .ToList();
            }
        }

        private static void UpdateLinks(StoredWorkItem item, string[] commands)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            foreach (string command in commands)
            {
                Dictionary<string, object> link = serializer.DeserializeObject(command) as Dictionary<string, object>;
                string cmd = link == null ? null : Member(link, "cmd");
                if (cmd != "addLink" && cmd != "removeLink")
                {
                    item.Links.Add(command);
                    continue;
                }
                List<string> same = item.Links.Where(l =>
                {
                    Dictionary<string, object> kept = serializer.DeserializeObject(l) as Dictionary<string, object>;
                    return kept != null && "addLink".Equals(Member(kept, "cmd")) && Member(kept, "type") == Member(link, "type") && Member(kept, "itemId") == Member(link, "itemId");
                }).ToList();
                if (cmd == "removeLink")
                {
                    item.Links.RemoveAll(same.Contains);
                }
                else if (same.Count == 0)
                {
                    item.Links.Add(command);
                }
            }
        }
    }
}
