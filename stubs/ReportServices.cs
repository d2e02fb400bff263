// Stand-in report service of the repository server, for the tests. It keeps the report folders
// (system root folders and folders of project areas, nested) and the report queries in them that it
// is given, registers on a RepositoryServer the calls the client's reports client makes
// (IReportRestService) and answers each from what it holds: listing, renaming and deleting folders
// and queries, and the default query of each report. Written from the client's callers only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public class ReportServices
    {
        public const string ReportService = "com.ibm.team.reports.rest.IReportRestService";
        private const string Dto = "com.ibm.team.reports.dto";

        private readonly object stateLock = new object();
        private readonly List<Folder> folders = new List<Folder>();
        private readonly List<Query> queries = new List<Query>();
        private readonly Dictionary<string, string> defaultQueries = new Dictionary<string, string>();

        private class Folder
        {
            public string Id, Name, ParentId, ProjectAreaId;
            public bool System;
        }

        private class Query
        {
            public string Id, Name, FolderId, ReportId;
        }

        /// <summary>
        /// A folder under parentId (null: a root folder); system folders belong to no project area.
        /// </summary>
        public string AddFolder(string parentId, string name, string projectAreaId, bool system = false)
        {
            Folder folder = new Folder { Id = Guid.NewGuid().ToString("N"), Name = name, ParentId = parentId, ProjectAreaId = projectAreaId, System = system };
            lock (stateLock)
            {
                folders.Add(folder);
            }
            return folder.Id;
        }

        public string AddQuery(string folderId, string name, string reportId)
        {
            Query query = new Query { Id = Guid.NewGuid().ToString("N"), Name = name, FolderId = folderId, ReportId = reportId };
            lock (stateLock)
            {
                queries.Add(query);
            }
            return query.Id;
        }

        public IList<string> FolderNames
        {
            get { lock (stateLock) { return folders.Select(f => f.Name).ToList(); } }
        }

        public IList<string> QueryNames
        {
            get { lock (stateLock) { return queries.Select(q => q.Name).ToList(); } }
        }

        /// <summary>
        /// The query set as default for the report, or null.
        /// </summary>
        public string DefaultQuery(string reportId)
        {
            lock (stateLock)
            {
                string queryId;
                return defaultQueries.TryGetValue(reportId, out queryId) ? queryId : null;
            }
        }

        private static ServiceAnswer NotFound(string what, string id)
        {
            return ServiceAnswer.Error(404, "com.ibm.team.repository.common.ItemNotFoundException", what + " " + id + " not found");
        }

        public void Register(RepositoryServer server)
        {
            server.RegisterService(ReportService, "CanSeeReports", call => Locked(() => ServiceAnswer.Primitive(folders.Count > 0 || queries.Count > 0)));
            server.RegisterService(ReportService, "SystemRootFolderDescriptors", call => Locked(() =>
                ServiceAnswer.Values(folders.Where(f => f.ParentId == null && f.System).Select(FolderObject).ToList())));
            server.RegisterService(ReportService, "FolderDescriptors", call => Locked(() =>
            {
                string parent = call.Parameters["parentUUID"], projectArea = call.Parameters["projectAreaUUID"];
                return ServiceAnswer.Values(folders.Where(f => f.ParentId == parent && (f.System || projectArea == null || f.ProjectAreaId == projectArea))
                    .Select(FolderObject).ToList());
            }));
            server.RegisterService(ReportService, "QueryDescriptors", call => Locked(() =>
            {
                Folder folder = folders.FirstOrDefault(f => f.Id == call.Parameters["folderUUID"]);
                if (folder == null)
                {
                    return NotFound("Folder", call.Parameters["folderUUID"]);
                }
                return ServiceAnswer.Values(queries.Where(q => q.FolderId == folder.Id).Select(q => new JsonObject().Typed(Dto, "ReportQueryDescriptorDTO")
                    .Add("queryUUID", q.Id).Add("name", q.Name).Add("reportUUID", q.ReportId).Add("folderUUID", q.FolderId)).ToList());
            }));
            server.RegisterService(ReportService, "SetDefaultQueryDescriptor", call => OnQuery(call, q => defaultQueries[q.ReportId] = q.Id));
            server.RegisterService(ReportService, "RenameQueryDescriptor", call => OnQuery(call, q => q.Name = call.Parameters["name"]));
            server.RegisterService(ReportService, "DeleteQueryDescriptor", call => OnQuery(call, q => queries.Remove(q)));
            server.RegisterService(ReportService, "RenameFolderDescriptor", call => OnFolder(call, f => f.Name = call.Parameters["name"]));
            server.RegisterService(ReportService, "DeleteFolderDescriptor", call => OnFolder(call, Delete));
        }

        private ServiceAnswer Locked(Func<ServiceAnswer> answer)
        {
            lock (stateLock)
            {
                return answer();
            }
        }

        private ServiceAnswer OnQuery(ServiceCall call, Action<Query> change)
        {
            lock (stateLock)
            {
                Query query = queries.FirstOrDefault(q => q.Id == call.Parameters["queryUUID"]);
                if (query == null)
                {
                    return NotFound("Query", call.Parameters["queryUUID"]);
                }
                change(query);
                return ServiceAnswer.Null();
            }
        }

        /// <summary>
        /// System folders can be neither renamed nor deleted.
        /// </summary>
        private ServiceAnswer OnFolder(ServiceCall call, Action<Folder> change)
        {
            lock (stateLock)
            {
                Folder folder = folders.FirstOrDefault(f => f.Id == call.Parameters["folderUUID"]);
                if (folder == null)
                {
                    return NotFound("Folder", call.Parameters["folderUUID"]);
                }
                if (folder.System)
                {
                    return ServiceAnswer.Error(403, "com.ibm.team.repository.common.PermissionDeniedException", "System folder " + folder.Name + " can't be changed");
                }
                change(folder);
                return ServiceAnswer.Null();
            }
        }

        /// <summary>
        /// A folder goes with its sub-folders and the queries in them.
        /// </summary>
        private void Delete(Folder folder)
        {
            foreach (Folder child in folders.Where(f => f.ParentId == folder.Id).ToList())
            {
                Delete(child);
            }
            queries.RemoveAll(q => q.FolderId == folder.Id);
            folders.Remove(folder);
        }

        private static JsonObject FolderObject(Folder folder)
        {
            return new JsonObject().Typed(Dto, "FolderDescriptorDTO")
                .Add("folderUUID", folder.Id)
                .Add("name", folder.Name)
                .Add("parentUUID", folder.ParentId)
                .Add("system", folder.System)
                .Add("projectAreaUUID", folder.ProjectAreaId);
        }
    }
}
