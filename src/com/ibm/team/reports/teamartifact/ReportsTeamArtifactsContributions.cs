/*
 * Adds the reports tree to the team artifacts view. The constructor subscribes to the view's
 * expand, context-menu and double-click events and to project area disconnect, logout and refresh
 * events. It also registers context-menu contributions for the domain, folder and report wrappers,
 * and the favorites resolver for "rtcreport". A static cache holds one ReportsTreeViewDataProvider
 * per repository and project area. Expanding a project area node creates or reuses that provider
 * and returns its cached reports root node. Disconnect and logout drop the provider, while refresh
 * only clears its data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.data;
using com.ibm.team.reports.menucontributions;
using com.ibm.team.reports.util;
using com.ibm.team.reports.resources;
using com.ibm.team.reports.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.reports.teamartifact {
	public class ReportsTeamArtifactsContributions {
		/// <summary>
		/// The dictionary is shared by all instances because it is static, so every read and write
		/// locks on the dictionary itself.
		/// </summary>
		private static readonly Dictionary<String, ReportsTreeViewDataProvider> reportsDataProviders = new Dictionary<String, ReportsTreeViewDataProvider>();

		public ReportsTeamArtifactsContributions() {
			ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += TeamArtifacts_ProjectAreaNodeExpanded;
			ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += ReportsNodes_ContextMenuOpening;
			ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += ReportsNodes_DoubleOrEnterClicked;
			ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += ProjectArea_Disconnected;
			ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += ProjectArea_Loggedout;
			ProcessEventMediator.DefaultInstance.ProjectAreasRefreshed += ProjectArea_Refreshed;

			MenuContributionRegistry menuContributionRegistry = MenuContributionRegistry.INSTANCE;
			menuContributionRegistry.AddContextMenuContribution(typeof(ReportsDomainWrapper), new ReportsDomainMenuContribution());
			menuContributionRegistry.AddContextMenuContribution(typeof(ReportsFolderWrapper), new ReportsFolderMenuContribution());
			menuContributionRegistry.AddContextMenuContribution(typeof(ReportWrapper), new ReportItemMenuContribution());

			FavoritesObjectResolverRegistry.DefaultInstance.Register("rtcreport", new ReportFavoritesObjectsResolver());
		}

		/// <summary>
		/// Returns the ReportsTreeViewDataProvider for the given process area
		/// </summary>
		/// <param name="projectAreaWorkingCopy">the parent project area</param>
		/// <returns>the ReportsTreeViewDataProvider for the parent project area.
		/// If the providers don't exist, it will create a new one, and add it to the list.</returns>
		internal static ReportsTreeViewDataProvider GetDataProvider(ProjectAreaWorkingCopy projectAreaWorkingCopy) {
			if (projectAreaWorkingCopy == null) {
				return null;
			}

			ReportsTreeViewDataProvider provider;

			String key = GetDataProviderKey(projectAreaWorkingCopy);
			// Lookup and insertion run under one lock, so two threads asking for the same key get
			// the same provider instead of each creating one.
			lock (reportsDataProviders) {
				if (reportsDataProviders.ContainsKey(key)) {
					provider = reportsDataProviders[key];
				} else {
					provider = new ReportsTreeViewDataProvider(projectAreaWorkingCopy);
					reportsDataProviders[key] = provider;
				}
			}
			return provider;
		}

		private static String GetDataProviderKey(ProjectAreaWorkingCopy pACopy) {
			// Joins the repository URI and the project area item id with no separator, e.g. repoA
			// and id1 give repoAid1.
			return pACopy.Parent.ConnectionInfo.RepositoryURI + pACopy.DTO.ItemId;
		}

		/// <summary>
		/// In the Team Artifacts view when user clicks on an process area node, 
		/// the Reports Tree Nodes are added. After each new child is added, the nodes
		/// are sorted using comparator (by name)
		/// </summary>
		/// <param name="parent">Process Area Node</param>
		/// <param name="monitor">monitor instance</param>
		/// <returns>list of tree items to be added under the PA Node.</returns>
		private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor) {
			List<TreeItem> contributions = new List<TreeItem>(1);
			// The work is 100 units; the access check below uses 10 of them through a sub-monitor.
			monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.FetchingReportsData, 100);
			try {
				if (parent is TATreeItem) {
					ProjectAreaWorkingCopy projectAreaWorkingCopy = ReportsUtil.GetProjectArea(parent);					
					// Reports nodes are added only for project areas whose repository is
					// connected; otherwise an empty list is returned.
					if (projectAreaWorkingCopy != null && projectAreaWorkingCopy.Parent != null && projectAreaWorkingCopy.Parent.State == TeamRepositoryState.CONNECTED) {
						// Locking the working copy stops two expansions of the same project area
						// from both building and caching a root item.
						lock (projectAreaWorkingCopy) {
							ReportsTreeViewDataProvider provider = GetDataProvider(projectAreaWorkingCopy);
							// ReportsContributions is null on the first expansion of a fresh
							// provider. Once it is set, later expansions reuse the same list and
							// root node without checking access again.
							if (provider.ReportsContributions == null) {
								// check if the user has access to the reports
								if (!ReportsClient.DefaultInstance.CanSeeReports(projectAreaWorkingCopy.Parent, new SubProgressMonitor(monitor,10))) {
									// Returning here leaves ReportsContributions null, so access
									// is checked again on the next expansion. The finally block
									// still ends the monitor.
									return contributions;
								}
								TreeItem item = provider.GetRootItem(ReportsUIResources.ReportsDomain, ReportsTreeItemType.REPORTS_DOMAIN);
	 							// The handle identifies the domain by repository URI and project
	 							// area item id. Its type selects ReportsDomainMenuContribution
	 							// when a context menu opens.
	 							item.Handle = new ReportsDomainWrapper(projectAreaWorkingCopy.Parent.ConnectionInfo.RepositoryURI, projectAreaWorkingCopy.DTO.ItemId);
								contributions.Add(item);
								item.Parent = parent;
								provider.ReportsContributions = contributions;
							} else {							
								contributions = provider.ReportsContributions;
							}
						}
					} 
				}
			} finally {
				ProgressMonitorUtil.Done(monitor);
			}
			
			// When the cached list is returned, this sorts that shared list in place.
			contributions.Sort(new TreeItemComparator());			
			return contributions;
		}

		private static void ReportsNodes_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
			// e.Source is cast to CustomTreeView, and tree.Tag is cast to the clicked
			// TreeViewItem. With zero or several selected items the event is left unhandled.
			CustomTreeView tree = (CustomTreeView)e.Source;	
			if (tree.GetSelectedItems().Count != 1) {
				return;
			}
			ContextMenu cMenu = new ContextMenu();
			ReportsTreeViewItem reportsTreeItem = tree.SelectedItem as ReportsTreeViewItem;
            // Items come from the contributions registered for the handle's wrapper type, and the
            // menu is attached to the clicked node and opened. When the selection is not a report
            // item with a Wrapper handle, e.Handled stays false.
            if (reportsTreeItem != null && reportsTreeItem.Handle is com.ibm.team.foundation.core.wrappers.Wrapper) {
				ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(tree,reportsTreeItem.Handle as com.ibm.team.foundation.core.wrappers.Wrapper),cMenu);
				TreeViewItem clickedNode = (TreeViewItem)tree.Tag;
				clickedNode.ContextMenu = cMenu;
				clickedNode.ContextMenu.IsOpen = true;
				clickedNode.ContextMenu.IsEnabled = true;
				e.Handled = true;
			}
		}
		
		private static void ReportsNodes_DoubleOrEnterClicked(object sender, RoutedEventArgs e) {
			TreeItem selectedItem = ((TreeView)e.Source).SelectedItem as TreeItem;
			if (selectedItem == null) {
				return;
			}
			lock (selectedItem) {
				// Every reports tree item marks the event handled, but only a REPORT opens its
				// page; domain and folder nodes do nothing.
				if (selectedItem is ReportsTreeViewItem) {
					ReportsTreeViewItem item = (ReportsTreeViewItem)selectedItem;
					ReportsTreeItemType type = item.Type;
					switch (type) {
						case ReportsTreeItemType.REPORT:
							ReportsUtil.ShowReportsPage(item);
							break;
					}
					e.Handled = true;
				}
			}
		}

		private void ProjectArea_Disconnected(object sender, ProjectAreaOperationEventArgs e) {
			// Disconnect and logout both clear and remove the provider, so the next expansion
			// builds a new one and checks access again.
			this.ClearDataProviders(e.GetProjectAreas());
		}

		private void ProjectArea_Loggedout(object sender, ProjectAreaOperationEventArgs e) {
			this.ClearDataProviders(e.GetProjectAreas());
		}

		private void ProjectArea_Refreshed(object sender, ProjectAreaOperationEventArgs e) {
			// Unlike disconnect, refresh keeps the provider cached and only clears its data.
			ICollection<ProjectAreaWorkingCopy> pas = e.GetProjectAreas();
			if (pas != null && pas.Count > 0) {
				foreach (ProjectAreaWorkingCopy paWorkingCopy in pas) {
					String key = GetDataProviderKey(paWorkingCopy);
					lock (reportsDataProviders) {
						if (reportsDataProviders.ContainsKey(key)) {
							reportsDataProviders[key].ClearData();
						}
					}
				}
			}
		}

		private void ClearDataProviders(ICollection<ProjectAreaWorkingCopy> disconnectedProjectAreas) {
			if (disconnectedProjectAreas != null && disconnectedProjectAreas.Count > 0) {
				foreach (ProjectAreaWorkingCopy paWorkingCopy in disconnectedProjectAreas) {
					String key = GetDataProviderKey(paWorkingCopy);
					lock (reportsDataProviders) {
						if (reportsDataProviders.ContainsKey(key)) {
							reportsDataProviders[key].ClearData();
							reportsDataProviders.Remove(key);
						}
					}
				}
			}
		}
	}
}
