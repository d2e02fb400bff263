/*
 * Builds a lazily loaded reports tree for one project area. GetRootItem makes a node and picks its
 * icon from the node's type. Domain and folder nodes get a placeholder child whose children
 * provider is GetReportSystemFolders or GetReportFoldersData, and those methods fetch from
 * ReportsClient.DefaultInstance. Each fetched child is built again through GetRootItem, so a
 * fetched folder carries its own placeholder and the tree grows one level at a time.
 * ReportsContributions is only ever set to null here, by the constructor and by ClearData.
 */
namespace com.ibm.team.reports.data
{
    using System;
    using System.Collections.Generic;

    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.process.common;
    using com.ibm.team.reports.client;
    using com.ibm.team.reports.client.wrappers;
    using com.ibm.team.reports.resources;
    using com.ibm.team.reports.util;

    public class ReportsTreeViewDataProvider
    {
        private readonly ProjectAreaWorkingCopy projectArea;

        public List<TreeItem> ReportsContributions { get; set; }

        public ReportsTreeViewDataProvider(ProjectAreaWorkingCopy projectArea)
        {
            this.projectArea = projectArea;
            ReportsContributions = null;
        }

        public String ProjectAreaUUID
        {
            // Null when the provider was built without a project area; otherwise the item id of
            // the working copy's DTO.
            get { return this.projectArea == null ? null : this.projectArea.DTO.ItemId; }
        }

        /// <summary>
        /// Returns null for any type outside the three cases. The parent passed to the node is
        /// always null, so callers must set Parent themselves, as both fetch methods do.
        /// </summary>
        public ReportsTreeViewItem GetRootItem(String name, ReportsTreeItemType type)
        {
            var treeItem = (ReportsTreeViewItem)null;
            switch (type)
            {
                case ReportsTreeItemType.REPORTS_DOMAIN:
                    treeItem = new ReportsTreeViewItem(name, type, null);
                    treeItem.Icon = ReportsImageCollection.GetImageUri(ReportsImageCollection.REPORTS_DOMAIN);
                    AddReportsDomainItemChildren(treeItem);
                    break;

                case ReportsTreeItemType.REPORTS_FOLDER:
                    treeItem = new ReportsTreeViewItem(name, type, null);
                    treeItem.Icon = ReportsImageCollection.GetImageUri(ReportsImageCollection.REPORTS_FOLDER);
                    AddReportsFolderItemChildren(treeItem);
                    break;

                case ReportsTreeItemType.REPORT:
                    treeItem = new ReportsTreeViewItem(name, type, null);
                    treeItem.Icon = ReportsImageCollection.GetImageUri(ReportsImageCollection.REPORT);
                    break;
            }
            return treeItem;
        }

        /// <summary>
        /// Puts a placeholder in place of real children and registers GetReportSystemFolders as its
        /// children provider, so nothing is fetched while the node is built.
        /// </summary>
        public void AddReportsDomainItemChildren(TreeItem rootItem)
        {
            var defMappings = new UnresolvedChildrenPlaceholderItem(rootItem);
            defMappings.ChildrenProviders += GetReportSystemFolders;
            rootItem.Add(defMappings);
        }

        /// <summary>
        /// Same deferral as for the domain, but the provider is GetReportFoldersData, which reads
        /// the folder from the parent's Handle.
        /// </summary>
        public void AddReportsFolderItemChildren(TreeItem rootItem)
        {
            var defMappings = new UnresolvedChildrenPlaceholderItem(rootItem);
            defMappings.ChildrenProviders += GetReportFoldersData;
            rootItem.Add(defMappings);
        }

        /// <summary>
        /// Fetches the root folders through the Parent of the project area found for this node.
        /// Each folder is stamped with the project area's id and marked not modifiable; the folder
        /// menu checks Modifiable, so these folders get no rename or delete items. A null reply
        /// from the client gives an empty list.
        /// </summary>
        private List<TreeItem> GetReportSystemFolders(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.FetchingReportsData, 100);  
            var projectArea = ReportsUtil.GetProjectArea(parent);
            var reportsData = new List<TreeItem>();

            monitor.Worked(25);
            var reportsFolders = ReportsClient.DefaultInstance.GetRootFolders(projectArea.Parent, new SubProgressMonitor(monitor, 25));
            monitor.Worked(25);
            if (reportsFolders != null)
            {
                foreach (var reportsFolder in reportsFolders)
                {
                    reportsFolder.ProjectAreaUUID = projectArea.DTO.ItemId;
                    reportsFolder.Modifiable = false;
                    // Built as a folder node, so it gets its own placeholder and can be expanded
                    // later.
                    var treeChild = GetRootItem(reportsFolder.Name, ReportsTreeItemType.REPORTS_FOLDER);
                    treeChild.Handle = reportsFolder;
                    treeChild.Parent = parent;
                    reportsData.Add(treeChild);
                }
            }
            monitor.Worked(50);

            return reportsData;
        }

        /// <summary>
        /// Lists the subfolders, then the reports, of the ReportsFolderWrapper held in
        /// parent.Handle. The queries use that folder's own FolderUUID and ProjectAreaUUID, which
        /// root folders received in GetReportSystemFolders. If the Handle is not a
        /// ReportsFolderWrapper, or both replies are null, an empty list is returned.
        /// </summary>
        private List<TreeItem> GetReportFoldersData(TreeItem parent, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.FetchingReportsData, 100);
            var projectArea = ReportsUtil.GetProjectArea(parent);
            var folder = parent.Handle as ReportsFolderWrapper;
            var reportsData = new List<TreeItem>();

            monitor.Worked(25);

            if (folder != null)
            {
                var folders = ReportsClient.DefaultInstance.GetFolders(projectArea.Parent, folder.FolderUUID, folder.ProjectAreaUUID, new SubProgressMonitor(monitor, 25));
                monitor.Worked(25);
                if (folders != null)
                {
                    foreach (var childFolder in folders)
                    {
                        var treeChild = GetRootItem(childFolder.Name, ReportsTreeItemType.REPORTS_FOLDER);
                        treeChild.Handle = childFolder;
                        treeChild.Parent = parent;
                        reportsData.Add(treeChild);
                    }
                }

                var reports = ReportsClient.DefaultInstance.GetReports(projectArea.Parent, folder.FolderUUID, folder.ProjectAreaUUID, new SubProgressMonitor(monitor, 25));
                monitor.Worked(25);
                if (reports != null)
                {
                    foreach (var report in reports)
                    {
                        // Reports are stamped with the project area's display name. Child folders
                        // are passed on unchanged, with no id stamp and no change to Modifiable.
                        report.PaName = projectArea.DTO.Name;
                        var treeChild = GetRootItem(report.Name, ReportsTreeItemType.REPORT);
                        treeChild.Handle = report;
                        treeChild.Parent = parent;
                        reportsData.Add(treeChild);
                    }
                }
            }
            monitor.Worked(25);

            // The combined folders and reports are sorted with TreeItemComparator, so the order
            // the server returned is not kept.
            reportsData.Sort(new TreeItemComparator());
            return reportsData;
        }

        public void ClearData()
        {
            // Only drops the contributions list; nodes already built keep their handles and
            // parents.
            this.ReportsContributions = null;
        }
    }
}
