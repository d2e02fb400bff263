// Stand-in process, admin and planning services of the repository server, for the tests. It keeps
// the project and team areas, their members, development lines, iterations, plans and planned work
// items it is given, registers on a RepositoryServer the calls the client's process, admin and plans
// clients make (IVSClientService, IAdminRestService, IVSClientPlanRestService) and answers each from
// what it holds and what the call sends (a contributor by item id also from the server's own users).
// Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Stubs
{
    public partial class ProcessServices
    {
        public const string ClientService = "com.ibm.team.vs.service.IVSClientService";
        public const string AdminService = "com.ibm.team.repository.service.rest.admin.IAdminRestService";
        public const string PlanService = "com.ibm.team.apt.rest.vsclient.IVSClientPlanRestService";
        private const string Dto = "com.ibm.team.vs.internal.service.dto";
        private const string AdminDto = "com.ibm.team.repository.service.internal.dto";
        private const string PlanDto = "com.ibm.team.apt.rest";
        private const string Backlog = "com.ibm.team.apt.plantype.product.backlog";

        private readonly object stateLock = new object();
        private readonly List<Area> areas = new List<Area>();
        private readonly List<Person> people = new List<Person>();
        private readonly List<Line> lines = new List<Line>();
        private readonly List<Iteration> iterations = new List<Iteration>();
        private readonly List<Plan> plans = new List<Plan>();
        private string repositoryUri = string.Empty;

        private class Area
        {
            public string Id, Name, ParentId, ProjectAreaId, LineId;
            public bool Archived;
            public readonly List<string> Members = new List<string>();
        }

        private class Person
        {
            public string Id, UserId, Name, Email;
            public bool Archived;
        }

        private class Line
        {
            public string Id, ProjectAreaId, Label;
            public bool Archived;
        }

        private class Iteration
        {
            public string Id, LineId, ParentId, Label;
            public bool Current, Archived;
        }

        private class Plan
        {
            public string Id, Label, PlanType, IterationId, OwnerId, ProjectAreaId;
            public readonly List<PlannedItem> Items = new List<PlannedItem>();
        }

        private class PlannedItem
        {
            public int Id;
            public string OwnerId, Summary;
        }

        private static string NewId()
        {
            return "_" + Guid.NewGuid().ToString("N");
        }

        public string AddProjectArea(string name, bool archived = false)
        {
            Area area = new Area { Id = NewId(), Name = name, Archived = archived };
            area.ProjectAreaId = area.Id;
            lock (stateLock)
            {
                areas.Add(area);
            }
            return area.Id;
        }

        /// <summary>
        /// A team area under a project area or another team area; lineId names the development
        /// line it plans on.
        /// </summary>
        public string AddTeamArea(string parentAreaId, string name, string lineId = null, bool archived = false)
        {
            lock (stateLock)
            {
                Area parent = FindArea(parentAreaId);
                Area area = new Area { Id = NewId(), Name = name, ParentId = parentAreaId, ProjectAreaId = parent.ProjectAreaId, LineId = lineId, Archived = archived };
                areas.Add(area);
                return area.Id;
            }
        }

        /// <summary>
        /// Removes an area with its team areas, as a deletion on the server does.
        /// </summary>
        public void RemoveArea(string areaId)
        {
            lock (stateLock)
            {
                foreach (Area child in areas.Where(a => a.ParentId == areaId).ToList())
                {
                    RemoveArea(child.Id);
                }
                areas.RemoveAll(a => a.Id == areaId);
            }
        }

        public void RenameArea(string areaId, string name)
        {
            lock (stateLock)
            {
                FindArea(areaId).Name = name;
            }
        }

        public string AddContributor(string userId, string name, string email, bool archived = false)
        {
            Person person = new Person { Id = NewId(), UserId = userId, Name = name, Email = email, Archived = archived };
            lock (stateLock)
            {
                people.Add(person);
            }
            return person.Id;
        }

        public void AddMember(string areaId, string contributorId)
        {
            lock (stateLock)
            {
                FindArea(areaId).Members.Add(contributorId);
            }
        }

        public string AddDevelopmentLine(string projectAreaId, string label, bool archived = false)
        {
            Line line = new Line { Id = NewId(), ProjectAreaId = projectAreaId, Label = label, Archived = archived };
            lock (stateLock)
            {
                lines.Add(line);
            }
            return line.Id;
        }

        /// <summary>
        /// An iteration directly in a development line, or under another iteration.
        /// </summary>
        public string AddIteration(string lineOrIterationId, string label, bool current = false, bool archived = false)
        {
            lock (stateLock)
            {
                Iteration parent = iterations.FirstOrDefault(i => i.Id == lineOrIterationId);
                Iteration iteration = new Iteration
                {
                    Id = NewId(), Label = label, Current = current, Archived = archived,
                    LineId = parent != null ? parent.LineId : lineOrIterationId,
                    ParentId = parent != null ? parent.Id : null,
                };
                iterations.Add(iteration);
                return iteration.Id;
            }
        }

        public string AddPlan(string iterationId, string ownerAreaId, string label, string planType)
        {
            lock (stateLock)
            {
                Plan plan = new Plan { Id = NewId(), IterationId = iterationId, OwnerId = ownerAreaId, Label = label, PlanType = planType, ProjectAreaId = FindArea(ownerAreaId).ProjectAreaId };
                plans.Add(plan);
                return plan.Id;
            }
        }

        public void AddPlannedItem(string planId, string ownerId, int workItemId, string summary)
        {
            lock (stateLock)
            {
                plans.First(p => p.Id == planId).Items.Add(new PlannedItem { Id = workItemId, OwnerId = ownerId, Summary = summary });
            }
        }

        private Area FindArea(string id)
        {
            return areas.FirstOrDefault(a => a.Id == id);
        }

        private static bool Flag(ServiceCall call, string name)
        {
            return string.Equals(call.Parameters[name], "true", StringComparison.OrdinalIgnoreCase);
        }

        private static ServiceAnswer NotFound(string what, string id)
        {
            return ServiceAnswer.Error(404, "com.ibm.team.repository.common.ItemNotFoundException", what + " " + id + " not found");
        }

        /// <summary>
        /// Answers the process, admin and planning calls on the server from now on.
        /// </summary>
        public void Register(RepositoryServer server)
        {
            repositoryUri = server.RepositoryUri;
            RegisterScmServices(server);
            server.RegisterService(ClientService, "AllProjectAreas", call => Locked(() =>
            {
                bool hide = Flag(call, "hideArchivedProjects"), only = Flag(call, "onlyArchivedProjects");
                string filter = call.Parameters["nameFilter"];
                return ServiceAnswer.Values(areas.Where(a => a.ParentId == null && !(hide && a.Archived) && !(only && !a.Archived)
                    && (string.IsNullOrEmpty(filter) || a.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0))
                    .Select(a => AreaObject(a, false)).ToList());
            }));
            server.RegisterService(ClientService, "ProjectAreaByUUID", call => Locked(() =>
            {
                Area area = FindArea(call.Parameters["uuid"]);
                return ServiceAnswer.Value(area != null && area.ParentId == null ? AreaObject(area, false) : null);
            }));
            server.RegisterService(ClientService, "TeamAreaByUUID", call => Locked(() =>
            {
                Area area = FindArea(call.Parameters["uuid"]);
                return ServiceAnswer.Value(area != null && area.ParentId != null ? AreaObject(area, false) : null);
            }));
            server.RegisterService(ClientService, "ProjectHierarchy", call => Hierarchy(call, true));
            server.RegisterService(ClientService, "HierarchyForTeamArea", call => Hierarchy(call, false));
            server.RegisterService(ClientService, "ProcessAreasForUser", call => Locked(() =>
            {
                Person person = people.FirstOrDefault(p => p.UserId == call.Parameters["userId"]);
                List<JsonObject> found = new List<JsonObject>();
                foreach (Area projectArea in areas.Where(a => a.ParentId == null))
                {
                    List<JsonObject> teams = person == null ? new List<JsonObject>() : TeamsOf(projectArea.Id, person.Id);
                    if (person != null && (projectArea.Members.Contains(person.Id) || teams.Count > 0))
                    {
                        found.Add(AreaObject(projectArea, false, teams));
                    }
                }
                return ServiceAnswer.Values(found);
            }));
            server.RegisterService(ClientService, "GetProcessAreas", call => Locked(() =>
            {
                string[] projectIds = call.Parameters.GetValues("projectAreaIds") ?? new string[0];
                string[] teamIds = call.Parameters.GetValues("teamAreaIds") ?? new string[0];
                return ServiceAnswer.Values(areas.Where(a => a.ParentId == null ? projectIds.Contains(a.Id) : teamIds.Contains(a.Id))
                    .Select(a => AreaObject(a, false)).ToList());
            }));
            server.RegisterService(ClientService, "Contributors", call => Locked(() => Contributors(call)));
            server.RegisterService(ClientService, "ProjectDevelopmentLines", call => Locked(() =>
            {
                bool archived = Flag(call, "includeArchived");
                return ServiceAnswer.Values(lines.Where(l => l.ProjectAreaId == call.Parameters["uuid"] && (archived || !l.Archived))
                    .Select(l => new JsonObject().Typed(Dto, "DevelopmentLineDTO").Add("itemId", l.Id).Add("label", l.Label)).ToList());
            }));
            server.RegisterService(ClientService, "Iterations", call => Locked(() =>
                ServiceAnswer.Values(IterationObjects(call.Parameters["uuid"], null, Flag(call, "includeArchived")))));
            server.RegisterService(ClientService, "TeamAreaIterations", call => Locked(() =>
            {
                Area team = FindArea(call.Parameters["uuid"]);
                if (team == null)
                {
                    return NotFound("Team area", call.Parameters["uuid"]);
                }
                return ServiceAnswer.Values(team.LineId == null ? new List<JsonObject>() : IterationObjects(team.LineId, null, Flag(call, "includeArchived")));
            }));

            server.RegisterService(AdminService, "ContributorByUUID", call => Locked(() =>
            {
                // The people given here, else the server's own users by the item ids its services hand out.
                Person person = people.FirstOrDefault(p => p.Id == call.Parameters["uuid"]);
                JsonObject user = person == null ? server.ContributorObjectByItemId(call.Parameters["uuid"]) : null;
                if (user != null)
                {
                    person = new Person { Name = (string)user["name"], Email = (string)user["emailAddress"] };
                }
                if (person == null)
                {
                    return NotFound("Contributor", call.Parameters["uuid"]);
                }
                return ServiceAnswer.Value(new JsonObject().Typed(AdminDto, "ContributorDTO")
                    .Add("archived", person.Archived).Add("emailAddress", person.Email).Add("name", person.Name));
            }));

            server.RegisterService(PlanService, "PlanSearchResults", call => Locked(() => PlanSearch(call)));
            server.RegisterService(PlanService, "ProjectConfiguration", call => Locked(() =>
            {
                Area area = FindArea(call.Parameters["projectAreaId"]);
                if (area == null || area.ParentId != null)
                {
                    return NotFound("Project area", call.Parameters["projectAreaId"]);
                }
                return ServiceAnswer.Value(new JsonObject().Typed(PlanDto, "ProjectConfigurationDTO"));
            }));
            server.RegisterService(PlanService, "PlanItems", call => Locked(() =>
            {
                Plan plan = plans.FirstOrDefault(p => p.Id == call.Parameters["planItemId"]);
                if (plan == null)
                {
                    return NotFound("Plan", call.Parameters["planItemId"]);
                }
                string owner = call.Parameters["owner"];
                List<object> items = plan.Items.Where(i => string.IsNullOrEmpty(owner) || i.OwnerId == owner)
                    .Select(i => (object)new JsonObject().Typed(PlanDto, "WorkItemInfoDTO").Add("id", i.Id)).ToList();
                return ServiceAnswer.Value(new JsonObject().Typed(PlanDto, "PlanItemSearchResultDTO").Add("results", items));
            }));
        }

        private ServiceAnswer Locked(Func<ServiceAnswer> answer)
        {
            lock (stateLock)
            {
                return answer();
            }
        }

        private ServiceAnswer Hierarchy(ServiceCall call, bool projectArea)
        {
            lock (stateLock)
            {
                Area area = FindArea(call.Parameters["uuid"]);
                if (area == null || (area.ParentId == null) != projectArea)
                {
                    return NotFound(projectArea ? "Project area" : "Team area", call.Parameters["uuid"]);
                }
                return ServiceAnswer.Value(AreaObject(area, true));
            }
        }

        /// <summary>
        /// A project or team area; with the whole hierarchy below it, or with the given children.
        /// </summary>
        private JsonObject AreaObject(Area area, bool hierarchy, List<JsonObject> children = null)
        {
            if (children == null)
            {
                children = hierarchy ? areas.Where(a => a.ParentId == area.Id).Select(a => AreaObject(a, true)).ToList() : new List<JsonObject>();
            }
            JsonObject dto = area.ParentId == null ? new JsonObject().Typed(Dto, "ProjectAreaDTO")
                : new JsonObject().Typed(Dto, "TeamAreaDTO2").Add("projectAreaItemId", area.ProjectAreaId);
            return dto
                .Add("itemId", area.Id)
                .Add("name", area.Name)
                .Add("archived", area.Archived)
                .Add("children", children)
                .Add("members", area.Members.Select(id => PersonObject(people.First(p => p.Id == id), false)).ToList());
        }

        /// <summary>
        /// The team areas below parentId that the person is a member of, or that lead to one.
        /// </summary>
        private List<JsonObject> TeamsOf(string parentId, string personId)
        {
            List<JsonObject> teams = new List<JsonObject>();
            foreach (Area team in areas.Where(a => a.ParentId == parentId))
            {
                List<JsonObject> below = TeamsOf(team.Id, personId);
                if (team.Members.Contains(personId) || below.Count > 0)
                {
                    teams.Add(AreaObject(team, false, below));
                }
            }
            return teams;
        }

        private JsonObject PersonObject(Person person, bool withAreas)
        {
            JsonObject dto = new JsonObject().Typed(Dto, "ContributorDTO")
                .Add("itemId", person.Id)
                .Add("userId", person.UserId)
                .Add("name", person.Name)
                .Add("emailAddress", person.Email)
                .Add("archived", person.Archived);
            if (withAreas)
            {
                dto.Add("processAreas", areas.Where(a => a.Members.Contains(person.Id))
                    .Select(a => new JsonObject().Typed(Dto, a.ParentId == null ? "ProjectAreaDTO" : "TeamAreaDTO").Add("itemId", a.Id).Add("name", a.Name)).ToList());
            }
            return dto;
        }

        /// <summary>
        /// The contributor search: searchTerm is a LIKE pattern (% any text, _ one character) on
        /// the field searchField names (name, userId, emailaddress) or on any of them; the hide
        /// flags leave out admin and guest, users in no process area and archived users; pageSize
        /// and pageNum (from 0) cut one page of the matches, whose count comes with it.
        /// </summary>
        private ServiceAnswer Contributors(ServiceCall call)
        {
            string term = call.Parameters["searchTerm"];
            if (term == null)
            {
                return ServiceAnswer.Error(400, "java.lang.IllegalArgumentException", "searchTerm is required");
            }
            Regex like = new Regex("^" + Regex.Escape(term).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string field = call.Parameters["searchField"];
            List<Person> matches = people.Where(p =>
                    (field == "name" ? like.IsMatch(p.Name)
                    : field == "userId" ? like.IsMatch(p.UserId)
                    : field == "emailaddress" ? like.IsMatch(p.Email)
                    : like.IsMatch(p.Name) || like.IsMatch(p.UserId) || like.IsMatch(p.Email))
                    && !(Flag(call, "hideAdminGuest") && (string.Equals(p.UserId, "ADMIN", StringComparison.OrdinalIgnoreCase) || string.Equals(p.UserId, "guest", StringComparison.OrdinalIgnoreCase)))
                    && !(Flag(call, "hideUnassigned") && !areas.Any(a => a.Members.Contains(p.Id)))
                    && !(Flag(call, "hideArchivedUsers") && p.Archived))
                .OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();
            int pageSize = call.Parameters["pageSize"] != null ? int.Parse(call.Parameters["pageSize"]) : matches.Count;
            int pageNum = call.Parameters["pageNum"] != null ? int.Parse(call.Parameters["pageNum"]) : 0;
            List<object> page = matches.Skip(pageNum * pageSize).Take(pageSize).Select(p => (object)PersonObject(p, true)).ToList();
            return ServiceAnswer.Value(new JsonObject().Typed(Dto, "ResultSetDTO").Add("count", matches.Count).Add("elements", page));
        }

        private List<JsonObject> IterationObjects(string lineId, string parentId, bool includeArchived)
        {
            return iterations.Where(i => i.LineId == lineId && i.ParentId == parentId && (includeArchived || !i.Archived))
                .Select(i => new JsonObject().Typed(Dto, "IterationDTO")
                    .Add("itemId", i.Id)
                    .Add("label", i.Label)
                    .Add("iterations", IterationObjects(lineId, i.Id, includeArchived)))
                .ToList();
        }

        /// <summary>
        /// The plans of a project area, at most maxResults: of current iterations only when
        /// currentOnly, without product backlogs unless includeBacklog, related to relatedItemId as
        /// relationshipType says (relatedToContributor: owned by an area the contributor is a member
        /// of; relatedToDevLine: on an iteration of the line; relatedToTeam: owned by the area), and
        /// whose label, iteration label or a planned item's summary contains the keywords.
        /// </summary>
        private ServiceAnswer PlanSearch(ServiceCall call)
        {
            string projectAreaId = call.Parameters["projectAreaId"];
            string relation = call.Parameters["relationshipType"];
            string related = call.Parameters["relatedItemId"];
            string keywords = call.Parameters["keywords"];
            int max = call.Parameters["maxResults"] != null ? int.Parse(call.Parameters["maxResults"]) : int.MaxValue;
            List<object> found = new List<object>();
            foreach (Plan plan in plans.Where(p => p.ProjectAreaId == projectAreaId))
            {
                Iteration iteration = iterations.First(i => i.Id == plan.IterationId);
                bool relatedOk = string.IsNullOrEmpty(relation) || string.IsNullOrEmpty(related)
                    || (relation == "relatedToContributor" && areas.Any(a => a.Id == plan.OwnerId && a.Members.Contains(related)))
                    || (relation == "relatedToDevLine" && iteration.LineId == related)
                    || (relation == "relatedToTeam" && plan.OwnerId == related);
                bool keywordsOk = string.IsNullOrEmpty(keywords) || Contains(plan.Label, keywords) || Contains(iteration.Label, keywords)
                    || plan.Items.Any(i => Contains(i.Summary, keywords));
                if (relatedOk && keywordsOk && !(Flag(call, "currentOnly") && !iteration.Current)
                    && !(!Flag(call, "includeBacklog") && plan.PlanType == Backlog) && found.Count < max)
                {
                    found.Add(new JsonObject().Typed(PlanDto, "PlanDTO")
                        .Add("itemId", plan.Id)
                        .Add("label", plan.Label)
                        .Add("planType", plan.PlanType)
                        .Add("webURL", repositoryUri + "resource/itemOid/com.ibm.team.apt.IterationPlanRecord/" + plan.Id)
                        .Add("iterationItemId", plan.IterationId)
                        .Add("owner", plan.OwnerId));
                }
            }
            return ServiceAnswer.Value(new JsonObject().Typed(PlanDto, "PlanSearchResultDTO").Add("results", found));
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
