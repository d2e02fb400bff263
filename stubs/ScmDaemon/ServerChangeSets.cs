// Stand-in daemon: the change sets asked for that the store doesn't hold, read from the login's
// repository server (the client's rich change set, component and contributor requests) and
// answered as the daemon answers its own: comment, component (id and name), author (name and id),
// last change date. It keeps nothing of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        static IEnumerable<Dictionary<string, object>> ServerChangeSets(string repo, IEnumerable<string> ids)
        {
            foreach (string id in ids)
            {
                var cs = Objs(ServerValue(repo, "GET", RichService + "/GetChangeSets", Form("changeSetItemIds", id)), "changeSets").FirstOrDefault();
                if (cs == null) continue;
                string component = Str(cs, "componentItemId"), author = Str(cs, "authorId");
                var comp = Objs(ServerValue(repo, "GET", RichService + "/GetComponents2", Form("componentItemIds", component, "skipComponentsNotFound", "true")), "components").FirstOrDefault();
                var who = Objs(ServerValue(repo, "GET", RichService + "/Contributors", Form("contributorItemIds", author)), "contributors").FirstOrDefault();
                DateTime modified;
                long date = DateTime.TryParse(Str(cs, "dateModified"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out modified)
                    ? (long)(modified - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds : 0;
                yield return new Dictionary<string, object>
                {
                    { "changeSetItemId", id }, { "componentItemId", component }, { "componentName", Str(comp, "name") }, { "changeSetComment", Str(cs, "comment") },
                    { "authorContributorItemId", author }, { "authorContributorName", Str(who, "name") }, { "lastChangeDate", date }, { "repositoryUrl", repo },
                    { "workItems", new List<object>() }, { "changes", new List<object>() },
                };
            }
        }
    }
}
