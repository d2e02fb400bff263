namespace com.ibm.team.reports.commands
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.process.common;
    using com.ibm.team.reports.client;
    using com.ibm.team.reports.client.wrappers;
    using com.ibm.team.reports.data;
    using com.ibm.team.reports.resources;
    using com.ibm.team.reports.ui;
    using com.ibm.team.reports.util;
    using com.ibm.team.repository.client;
    using com.ibm.team.repository.common;

    /// <summary>
    /// The bindings of ReportsUICommands. Commands given the tree view act on its selected node;
    /// the others get the report itself. Server changes run through the reports client with a
    /// progress dialog, and the tree is changed when they succeed.
    /// </summary>
    public static class ReportsUICommandHandlers
    {
        public static CommandBinding CreateOpenReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.OpenReport, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportsTreeViewItem item = SelectedItem(e.Parameter);
                if (item != null)
                {
                    ReportsUtil.ShowReportsPage(item);
                }
            }, CanExecuteOnSelection);
        }

        public static CommandBinding CreateSetDefaultReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.SetReportAsDefault, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportWrapper report = e.Parameter as ReportWrapper;
                if (report != null)
                {
                    Run(sender as DependencyObject, ReportsUIResources.SetDefaultReport, report, delegate(ReportWrapper r, IProgressMonitor monitor)
                    {
                        ReportsClient.DefaultInstance.SetReportAsDefault(Repository(r.RepositoryURL), r.QueryUUID, monitor);
                    }, null);
                }
            }, delegate(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = e.Parameter is ReportWrapper; });
        }

        public static CommandBinding CreateRenameReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.RenameReport, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportsTreeViewItem item = SelectedItem(e.Parameter);
                ReportWrapper report = item == null ? null : item.Handle as ReportWrapper;
                string newName = report == null ? null : AskName((DependencyObject)e.Parameter);
                if (newName == null)
                {
                    return;
                }
                ReportItemWrapper rename = new ReportItemWrapper(report, item) { NewName = newName };
                Run((DependencyObject)e.Parameter, ReportsUIResources.RenameReport, rename, delegate(ReportItemWrapper r, IProgressMonitor monitor)
                {
                    ReportsClient.DefaultInstance.RenameReport(Repository(r.Wrapper.RepositoryURL), r.NewName, r.Wrapper.QueryUUID, monitor);
                }, delegate(ReportItemWrapper r)
                {
                    r.Wrapper.Name = r.NewName;
                    Renamed(r.TreeItem, r.NewName);
                });
            }, CanExecuteOnSelection);
        }

        public static CommandBinding CreateDeleteReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.DeleteReport, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportsTreeViewItem item = SelectedItem(e.Parameter);
                ReportWrapper report = item == null ? null : item.Handle as ReportWrapper;
                if (report == null || !Confirmed((DependencyObject)e.Parameter, string.Format(ReportsUIResources.DeleteReportMsg, report.Name)))
                {
                    return;
                }
                Run((DependencyObject)e.Parameter, ReportsUIResources.DeleteReport, new ReportItemWrapper(report, item), delegate(ReportItemWrapper r, IProgressMonitor monitor)
                {
                    ReportsClient.DefaultInstance.DeleteReport(Repository(r.Wrapper.RepositoryURL), r.Wrapper.QueryUUID, monitor);
                }, delegate(ReportItemWrapper r) { Removed(r.TreeItem); });
            }, CanExecuteOnSelection);
        }

        public static CommandBinding CreateRenameFolderCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.RenameFolder, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportsTreeViewItem item = SelectedItem(e.Parameter);
                ReportsFolderWrapper folder = item == null ? null : item.Handle as ReportsFolderWrapper;
                string newName = folder == null ? null : AskName((DependencyObject)e.Parameter);
                if (newName == null)
                {
                    return;
                }
                ReportFolderItemWrapper rename = new ReportFolderItemWrapper(folder, item) { NewName = newName };
                Run((DependencyObject)e.Parameter, ReportsUIResources.RenameReport, rename, delegate(ReportFolderItemWrapper r, IProgressMonitor monitor)
                {
                    ReportsClient.DefaultInstance.RenameFolder(Repository(r.Wrapper.RepositoryURL), r.NewName, r.Wrapper.FolderUUID, monitor);
                }, delegate(ReportFolderItemWrapper r)
                {
                    r.Wrapper.Name = r.NewName;
                    Renamed(r.TreeItem, r.NewName);
                });
            }, CanExecuteOnSelection);
        }

        public static CommandBinding CreateDeleteFolderCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.DeleteFolder, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportsTreeViewItem item = SelectedItem(e.Parameter);
                ReportsFolderWrapper folder = item == null ? null : item.Handle as ReportsFolderWrapper;
                if (folder == null || !Confirmed((DependencyObject)e.Parameter, string.Format(ReportsUIResources.DeleteFolderMsg, folder.Name)))
                {
                    return;
                }
                Run((DependencyObject)e.Parameter, ReportsUIResources.DeleteReport, new ReportFolderItemWrapper(folder, item), delegate(ReportFolderItemWrapper r, IProgressMonitor monitor)
                {
                    ReportsClient.DefaultInstance.DeleteFolder(Repository(r.Wrapper.RepositoryURL), r.Wrapper.FolderUUID, monitor);
                }, delegate(ReportFolderItemWrapper r) { Removed(r.TreeItem); });
            }, CanExecuteOnSelection);
        }

        public static CommandBinding CreateCopyURLCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.CopyURL, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportWrapper report = e.Parameter as ReportWrapper;
                if (report != null)
                {
                    Clipboard.SetText(report.WebURI);
                }
            }, delegate(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = e.Parameter is ReportWrapper; });
        }

        /// <summary>Reports are made in the web client: opens the project area's page there.</summary>
        public static CommandBinding CreateNewReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.CreateReport, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ProjectAreaWorkingCopy projectArea = ReportsUtil.GetProjectArea(SelectedItem(e.Parameter));
                if (projectArea != null && projectArea.Parent != null)
                {
                    string repositoryUri = projectArea.Parent.ConnectionInfo.RepositoryURI;
                    ReportsUtil.OpenInWebBrowser(repositoryUri + (repositoryUri.EndsWith("/") ? string.Empty : "/")
                        + "web/projects/" + Uri.EscapeDataString(projectArea.DTO.Name));
                }
            }, CanExecuteOnSelection);
        }

        public static CommandBinding CreateRefreshCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.Refresh, delegate(object sender, ExecutedRoutedEventArgs e)
            {
                ReportsTreeViewItem item = SelectedItem(e.Parameter);
                if (item != null)
                {
                    ReportsUtil.Refresh(item, ReportsUtil.GetDataProvider(item), ((TreeView)e.Parameter).Dispatcher);
                }
            }, CanExecuteOnSelection);
        }

        private static void CanExecuteOnSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedItem(e.Parameter) != null;
        }

        private static ReportsTreeViewItem SelectedItem(object parameter)
        {
            TreeView tree = parameter as TreeView;
            return tree == null ? null : tree.SelectedItem as ReportsTreeViewItem;
        }

        private static ITeamRepository Repository(string repositoryUrl)
        {
            return TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryUrl);
        }

        private static string AskName(DependencyObject parent)
        {
            RenameReportDialog dialog = new RenameReportDialog(parent);
            return dialog.ShowDialog() == true ? dialog.GetName() : null;
        }

        private static bool Confirmed(DependencyObject parent, string message)
        {
            return MessageDialog.OkCancel(parent, ReportsUIResources.ConfirmDeleteDlgTitle, message, MessageBoxResult.Cancel) == MessageBoxResult.OK;
        }

        private static void Renamed(TreeItem item, string newName)
        {
            item.Name = newName;
            ReportsUtil.SetSortAttribute((ReportsTreeViewItem)item);
        }

        private static void Removed(TreeItem item)
        {
            if (item.Parent != null)
            {
                item.Parent.Remove(item);
            }
        }

        /// <summary>Runs the server change in the background; on success the tree is updated, on failure the error is shown.</summary>
        private static void Run<T>(DependencyObject parent, string title, T argument, Action<T, IProgressMonitor> change, Action<T> succeeded) where T : class
        {
            OperationRunner<T, object> runner = new OperationRunner<T, object>(new ProgressMonitorDialog(parent, title));
            runner.Run(delegate(T arg, IProgressMonitor monitor)
            {
                change(arg, monitor);
                return null;
            }, argument, delegate(T arg, object result, bool isCanceled, Exception exception)
            {
                if (exception != null)
                {
                    MessageDialog.Error(title, new MessageDetails(exception.InnerException != null ? exception.InnerException.Message : exception.Message));
                }
                else if (!isCanceled && succeeded != null)
                {
                    succeeded(arg);
                }
            });
        }
    }
}
