/*
 * Talks to the reports REST service of a repository for UI callers. Each public method resolves
 * the service interface for the given repository and sends one request. Read methods turn the
 * returned descriptor DTOs into wrappers stamped with the repository URI. One shared instance is
 * exposed through DefaultInstance, and the class keeps no per-repository state, so any repository
 * can be passed to any call in any order. Read methods return null rather than an empty array when
 * the service returns null, so callers must check.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.reports.dto;
using com.ibm.team.reports.rest;
using com.ibm.team.reports.client.wrappers;
using System;

namespace com.ibm.team.reports.client
{
    public class ReportsClient
    {

        /// <summary>
        /// Built once by the static constructor, which the runtime runs before DefaultInstance is
        /// first read.
        /// </summary>
        private static readonly ReportsClient instance;

        public static ReportsClient DefaultInstance { get { return instance; } }

        static ReportsClient()
        {
            instance = new ReportsClient();
        }


        /// <summary>
        /// Private so that DefaultInstance stays the only instance.
        /// </summary>
        private ReportsClient ()
        {
           //singleton
        }

        private static IReportRestService GetReportsRestService(ITeamRepository repository)
        {
            // Looked up on every call rather than cached, so each request uses whatever interface
            // manager the proxy holds for that repository at that moment.
            return RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository)
                .GetModeledRestServiceInterface<IReportRestService>();
        }

        /// <summary>
        /// Indicates if there are reports or folders that are visible to the current user.
        /// </summary>
        public bool CanSeeReports(ITeamRepository repository, IProgressMonitor monitor)
        {
            // Any failure, including a connection error, is reported as false, so a caller cannot
            // tell "nothing visible" from "service unreachable".
            try
            {
                bool seeReports = GetReportsRestService(repository).getCanSeeReports(monitor);
                return seeReports;

            }
            catch (Exception)
            {
                return false;
            }

        }

        public ReportsFolderWrapper[] GetRootFolders(ITeamRepository repository, IProgressMonitor monitor)
        {
            ReportsFolderWrapper[] folders = null;

            // Read once and copied into every wrapper, so each wrapper can build URIs without
            // holding the repository object.
            string repoURL = repository.ConnectionInfo.RepositoryURI;

            //get the folders for folderDescriptors
            FolderDescriptorDTO[] rootFolders = GetReportsRestService(repository)
                .getSystemRootFolderDescriptors(monitor);

            if (rootFolders != null)
            {
                folders = new ReportsFolderWrapper[rootFolders.Length];

                for (int i = 0; i < rootFolders.Length; i++)
                {
                    // Root folders get a null project area UUID, whereas GetFolders passes the
                    // caller's project area through.
                    folders[i] = new ReportsFolderWrapper(repoURL, rootFolders[i].Name,  null, rootFolders[i].FolderUUID);

                }
            }
            return folders;
        }


        /// <summary>
        /// Lists the reports of one folder in one project area, sending flags 16 where GetFolders
        /// sends 0. Each wrapper keeps both the query UUID and the report UUID, which ReportWrapper
        /// later combines into its item id.
        /// </summary>
        public ReportWrapper[] GetReports(ITeamRepository repository, string folderUUID, string projectAreaUUID, IProgressMonitor monitor)
        {
            ReportWrapper[] reports = null;

            string repoURL = repository.ConnectionInfo.RepositoryURI;

            //get the reports in the folder for queryDescriptors
            ReportQueryDescriptorDTO[] qds = GetReportsRestService(repository)
                .getQueryDescriptors(new ParamsGetQueryDescriptors()
                {
                    folderUUID = folderUUID,
                    projectAreaUUID = projectAreaUUID,
                    flags = 16
                }, monitor);

            // An empty array from the service yields an empty wrapper array, but null yields null.
            if (qds != null)
            {
                reports = new ReportWrapper[qds.Length];

                for (int i = 0; i < qds.Length; i++)
                {
                    reports[i] = new ReportWrapper(repoURL, qds[i].Name, projectAreaUUID, qds[i].QueryUUID, qds[i].ReportUUID);
                }
            }
            return reports;
        }

        /// <summary>
        /// This and the rename and delete methods below send only the UUID and name fields shown
        /// and return nothing. Unlike CanSeeReports, they let service exceptions reach the caller.
        /// </summary>
        public void SetReportAsDefault(ITeamRepository repository, string queryUUID, IProgressMonitor monitor)
        {
            GetReportsRestService(repository).postSetDefaultQueryDescriptor(new ParamsSetDefaultQueryDescriptor()
            {
                queryUUID = queryUUID
            }, monitor);
        }

        /// <summary>
        /// newName comes before queryUUID in the signature, so swapped string arguments would
        /// compile but rename the wrong way.
        /// </summary>
        public void RenameReport(ITeamRepository repository, string newName, string queryUUID, IProgressMonitor monitor)
        {
            GetReportsRestService(repository).postRenameQueryDescriptor(new ParamsRenameQueryDescriptor()
            {
                queryUUID = queryUUID,
                name = newName
            }, monitor);
        }

        public void DeleteReport(ITeamRepository repository, string queryUUID, IProgressMonitor monitor)
        {
            GetReportsRestService(repository).postDeleteQueryDescriptor(new ParamsDeleteQueryDescriptor()
            {
                queryUUID = queryUUID
            }, monitor);
        }

        public void RenameFolder(ITeamRepository repository, string newName, string folderUUID, IProgressMonitor monitor)
        {
            GetReportsRestService(repository).postRenameFolderDescriptor(new ParamsRenameFolderDescriptor()
            {
                folderUUID = folderUUID,
                name = newName
            }, monitor);
        }

        public void DeleteFolder(ITeamRepository repository, string folderUUID, IProgressMonitor monitor)
        {
            GetReportsRestService(repository).postDeleteFolderDescriptor(new ParamsDeleteFolderDescriptor()
            {
                folderUUID = folderUUID
            }, monitor);
        }

        /// <summary>
        /// Lists the child folders of parentUUID within one project area, and each wrapper keeps
        /// the projectAreaUUID passed in.
        /// </summary>
        public ReportsFolderWrapper[] GetFolders(ITeamRepository repository, string parentUUID, string projectAreaUUID, IProgressMonitor monitor)
        {
            ReportsFolderWrapper[] folders = null;

            string repoURL = repository.ConnectionInfo.RepositoryURI;

            //get the folders for parentUUID and projectAreaUUID
            FolderDescriptorDTO[] folderDescriptors = GetReportsRestService(repository)
                .getFolderDescriptors(new ParamsGetFolderDescriptors()
                {
                    parentUUID = parentUUID,
                    projectAreaUUID = projectAreaUUID,
                    flags = 0
                }, monitor);

            if (folderDescriptors != null)
            {
                folders = new ReportsFolderWrapper[folderDescriptors.Length];

                for (int i = 0; i < folderDescriptors.Length; i++)
                {
                    folders[i] = new ReportsFolderWrapper(repoURL, folderDescriptors[i].Name,
                        projectAreaUUID, folderDescriptors[i].FolderUUID);
                }
            }
            return folders;
        }
    }
}
