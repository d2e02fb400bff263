// Stand-in owner and visibility lookups of the rich SCM service, part of ProcessServices (registered
// with it): GetProcessAreas2, the names (and project areas) of the project and team areas that own
// or scope SCM items, read from the areas ProcessServices keeps; AccessGroups, the access groups a
// test declares (name, description), by id and by name pattern (* and ?, ignoring case). Ids not
// kept are answered as unreadable. It keeps the access groups. Written from the client's callers
// only.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Stubs
{
    public partial class ProcessServices
    {
        // access group id -> name, description
        private readonly Dictionary<string, string[]> accessGroups = new Dictionary<string, string[]>();

        /// <summary>Declares an access group; returns its id (the group context id).</summary>
        public string AddAccessGroup(string name, string description = null)
        {
            lock (stateLock)
            {
                string id = NewId();
                accessGroups[id] = new[] { name, description };
                return id;
            }
        }

        private void RegisterScmServices(RepositoryServer server)
        {
            server.RegisterService(ScmServices.RichService, "GetProcessAreas2", call => Locked(() =>
            {
                string[] ids = call.Parameters.GetValues("processAreaItemIds") ?? new string[0];
                List<Area> found = ids.Select(FindArea).Where(a => a != null).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed("com.ibm.team.scm.rich.rest.dto", "ScmProcessAreaResult")
                    .Add("processAreas", found.Select(a => (object)new JsonObject().Typed("com.ibm.team.scm.rich.rest.dto", "ScmProcessArea")
                        .Add("itemId", a.Id).Add("itemType", a.ParentId == null ? "ProjectArea" : "TeamArea").Add("itemNamespace", "com.ibm.team.process")
                        .Add("projectAreaId", a.ProjectAreaId).Add("name", a.Name)).ToList())
                    .Add("unreadableProcessAreas", ids.Where(id => FindArea(id) == null).Cast<object>().ToList()));
            }));
            server.RegisterService(ScmServices.RichService, "AccessGroups", call => Locked(() =>
            {
                string[] ids = call.Parameters.GetValues("groupContextIds");
                string filter = call.Parameters["nameFilter"];
                Regex pattern = string.IsNullOrEmpty(filter) ? null
                    : new Regex("^" + Regex.Escape(filter).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                return ServiceAnswer.Value(new JsonObject().Typed("com.ibm.team.scm.rich.rest.dto", "ScmAccessGroupList")
                    .Add("accessGroups", accessGroups.Where(g => (ids == null || ids.Contains(g.Key)) && (pattern == null || pattern.IsMatch(g.Value[0])))
                        .OrderBy(g => g.Value[0]).Select(g => (object)new JsonObject().Typed("com.ibm.team.scm.rich.rest.dto", "ScmAccessGroup")
                            .Add("name", g.Value[0]).Add("description", g.Value[1]).Add("groupContextId", g.Key)).ToList())
                    .Add("unreadableAccessGroups", (ids ?? new string[0]).Where(id => !accessGroups.ContainsKey(id)).Cast<object>().ToList()));
            }));
        }
    }
}
