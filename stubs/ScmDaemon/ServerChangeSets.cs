// Stand-in daemon: a change set asked for that the store doesn't hold, read from the login's
// repository server (the client's rich change set, component, contributor, versionable path and
// work item requests) and answered as the daemon answers its own: comment, component (id and
// name), author (name and id), last change date (also formatted), its changes (with their states
// and paths, in the context the request names, else in the workspace or stream the server gives
// the change set) and the work items linked to it. Also the login's contributors as their server names them. It keeps
// nothing of them but the contributors read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        static readonly Dictionary<string, Dictionary<string, object>> contributors = new Dictionary<string, Dictionary<string, object>>();

        // A contributor by item id as the server gives it (its name), or null.
        static Dictionary<string, object> ContributorById(string repo, string itemId)
        {
            return Objs(ServerValue(repo, "GET", RichService + "/Contributors", Form("contributorItemIds", itemId)), "contributors").FirstOrDefault();
        }

        static Dictionary<string, object> ServerChangeSet(string repo, string context, string id)
        {
            var cs = Objs(ServerValue(repo, "GET", RichService + "/GetChangeSets", Form("changeSetItemIds", id, "includeReasons", "true")), "changeSets").FirstOrDefault();
            if (cs == null) return null;
            string component = Str(cs, "componentItemId"), author = Str(cs, "authorId");
            context = context ?? Str(Obj(cs, "context"), "itemId");
            var comp = Objs(ServerValue(repo, "GET", RichService + "/GetComponents2", Form("componentItemIds", component, "skipComponentsNotFound", "true")), "components").FirstOrDefault();
            var who = ContributorById(repo, author);
            DateTime modified;
            long date = DateTime.TryParse(Str(cs, "dateModified"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out modified) ? Millis(modified) : 0;
            var changes = Objs(cs, "changes");
            var form = new List<string> { "componentItemId", component, "contextItemNamespace", "com.ibm.team.scm", "contextItemType", "Workspace", "contextItemId", context };
            foreach (var c in changes) form.AddRange(new[] { "versionableItemIds", Str(Obj(c, "item"), "itemId"), "versionableItemNamespaces", "com.ibm.team.filesystem", "versionableItemTypes", "FileItem" });
            var paths = Objs(ServerValue(repo, "POST", RichService + "/GetVersionablePaths", Form(form.ToArray())), "paths");
            return new Dictionary<string, object>
            {
                { "changeSetItemId", id }, { "componentItemId", component }, { "componentName", Str(comp, "name") }, { "changeSetComment", Str(cs, "comment") },
                { "authorContributorItemId", author }, { "authorContributorName", Str(who, "name") }, { "lastChangeDate", date }, { "lastChangeFormattedDate", FormattedDate(date) }, { "repositoryUrl", repo }, { "repositoryId", RepositoryId(repo) },
                { "workItems", Objs(cs, "reasons").Select(r => { ServerWorkItem(repo, Str(r, "location").Split('/').Last(), out var sync); return sync; }).ToList() },
                { "changes", new List<object> { new Dictionary<string, object> { { "path", "" }, { "changes", changes.Select((c, i) => new Dictionary<string, object>
                {
                    { "versionableItemId", Str(Obj(c, "item"), "itemId") }, { "versionableItemType", "file" },
                    { "pathHint", "/" + string.Join("/", i < paths.Count ? Strs(paths[i], "segments") : new List<string>()) },
                    { "beforeStateId", Str(c, "beforeStateId") }, { "afterStateId", Str(c, "afterStateId") }, { "addType", Str(c, "beforeStateId") == null },
                    { "deleteType", Str(c, "afterStateId") == null }, { "modifyType", Str(c, "beforeStateId") != null && Str(c, "afterStateId") != null }, { "contentChange", true },
                }).ToList() } } } },
            };
        }

        // The contributor of a login's user id as its server names it (item id, name), read once;
        // null where no server answers.
        static Dictionary<string, object> Contributor(string repo, string userId)
        {
            lock (contributors)
            {
                string key = repo + "|" + userId;
                if (contributors.TryGetValue(key, out var who)) return who;
                try { who = ServerValues(repo, "com.ibm.team.repository.service.rest.IContributorRestService/Contributors", Form("userId", userId)).FirstOrDefault(); }
                catch (Exception) { who = null; } // no server answers
                return contributors[key] = who;
            }
        }

        static long Millis(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        // A change set's date as the client shows it without formatting it itself: the local
        // time's short date and time (none for no date).
        static string FormattedDate(long millis)
        {
            return millis == 0 ? null : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(millis).ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
