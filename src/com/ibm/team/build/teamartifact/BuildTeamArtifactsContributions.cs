/*
 * Hooks the build node into the team artifacts tree and keeps one build data provider for each
 * repository and project area. The constructor subscribes to UI events (project area expansion,
 * context menu, double-click, Enter key) and to process events (disconnect, logout, refresh).
 * Expanding a logged-in project area asks its provider for the builds folder node once and then
 * reuses it. A refresh drops that cached node so the next expansion rebuilds it, while disconnect
 * and logout also discard the provider. The context menu and activation handlers choose their
 * behavior from the selected build node's type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.build.data;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.menucontributions;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.build.teamartifact
{
	public class BuildTeamArtifactsContributions 
	{
	    /// <summary>
	    /// Keyed by repository URI followed by project area item id. Every access locks the
	    /// dictionary itself, because expansion runs as a background child computation.
	    /// </summary>
	    readonly Dictionary<string, BuildTreeViewDataProvider> _buildDataProviders = new Dictionary<string, BuildTreeViewDataProvider>();

		internal BuildTeamArtifactsContributions() {
			ProcessUIEventMediator.DefaultInstance.ProjectAreaNodeExpanded += new PendingChildrenComputer.GetChildrenInBackground (TeamArtifacts_ProjectAreaNodeExpanded);
			ProcessUIEventMediator.DefaultInstance.ContextMenuOpening += new ContextMenuEventHandler(BuildNodes_ContextMenuOpening);
			ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeDoubleClicked += new System.Windows.Input.MouseButtonEventHandler(BuildNodes_DoubleOrEnterClicked);
			ProcessUIEventMediator.DefaultInstance.TeamArtifactsNodeEnterKeyClicked += new KeyEventHandler(BuildNodes_DoubleOrEnterClicked);
			ProcessEventMediator.DefaultInstance.ProjectAreaDisconnected += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Disconnected);
			ProcessEventMediator.DefaultInstance.ProjectAreaLoggedOut += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Loggedout);
			ProcessEventMediator.DefaultInstance.ProjectAreasRefreshed += new EventHandler<ProjectAreaOperationEventArgs>(ProjectArea_Refreshed);
		}

		/**
		 * Only one BuildTreeViewDataProvider for each repository/project area combination.
		 */
		internal BuildTreeViewDataProvider GetDataProvider(ProjectAreaWorkingCopy projectAreaWorkingCopy) {
		    // A null project area yields null instead of a provider.
		    if (projectAreaWorkingCopy == null) {
		        return null;
		    }
		    BuildTreeViewDataProvider provider;
		    // Lookup and creation share one lock, so concurrent requests for the same key receive
		    // the same provider.
		    String key = GetDataProviderKey(projectAreaWorkingCopy);
			lock (_buildDataProviders) {
			if (_buildDataProviders.ContainsKey(key))
			{
				provider = _buildDataProviders[key];
			}
			else
			{
				provider = new BuildTreeViewDataProvider(projectAreaWorkingCopy);
				_buildDataProviders[key] = provider;
			}
			}
			return provider;
		}

		private string GetDataProviderKey ( ProjectAreaWorkingCopy pACopy ) {
            // Plain concatenation without a separator. The key includes the repository, so the
            // same item id in two repositories gets two providers.
            return pACopy.Parent.ConnectionInfo.RepositoryURI + pACopy.DTO.ItemId;
        }

		internal BuildTreeViewDataProvider GetDataProvider(BuildTreeViewItem item) {
		    return GetDataProvider(BuildUtil.GetProjectArea(item));
		}

		/**
		 * The ProjectAreaNodeExpanded event 
		 */
		private List<TreeItem> TeamArtifacts_ProjectAreaNodeExpanded(TreeItem parent, IProgressMonitor monitor) {
			// Capacity one, since at most the single builds folder node is returned.
			List<TreeItem> result = new List<TreeItem>(1);
			// Progress adds up to 100: 20 after resolving the project area, 30 once the lock is
			// held, and 50 after the provider work.
			monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
		    try {
		        if (parent is TATreeItem) {
		            var pa = BuildUtil.GetProjectArea(parent);
		            monitor.Worked(20);
		            // A parent that is not a project area node, an unresolved project area, or a
		            // repository that is not logged in all yield an empty list.
		            if (pa != null && pa.Parent != null && pa.Parent.State == TeamRepositoryState.LOGGED_IN) {
		                // Locking the working copy keeps two expansions of it from both creating
		                // the builds folder node.
		                lock (pa) {  
		                    monitor.Worked(30);
		                    var provider = GetDataProvider(pa);
		                    // A null BuildContributions means nothing is cached yet, so the node
		                    // is created and then handed to the provider.
		                    if (provider.BuildContributions == null) {
		                        var buildContributionsTreeItem = provider.GetRootItem(BuildUIResources.BuildFolder, BuildTreeItemType.BUILDS_FOLDER);
		                        if (buildContributionsTreeItem != null) {
		                            result.Add(buildContributionsTreeItem);
		                            buildContributionsTreeItem.Parent = parent; // This allows us to keep a record of the project in the tree view item that is created. (i.e. the new BuildTreeViewItem) 
		                        }
		                        provider.SetBuildContribution(buildContributionsTreeItem);
		                    } else {
		                        // The cached node is returned in a fresh list.
		                        result = new List<TreeItem>{provider.BuildContributions};
		                    }
		                }
		                monitor.Worked(50);
		            }
		        }
		    } finally {
		        // Runs even when a step above throws, so the monitor is always closed.
		        ProgressMonitorUtil.Done(monitor);
		    }

		    return result;
		}

		private static void BuildNodes_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
			var tree = (CustomTreeView)e.Source;

			// Empty or multiple selections return without marking the event handled.
			if (tree.GetSelectedItems().Count != 1) {
				return;
			}

			var item = tree.SelectedItem as TreeItem;
			if (item == null) {
				return;
			}

			lock (item) {
				if (item is BuildTreeViewItem) {
					var buildTreeViewItem = (BuildTreeViewItem)item;

					IBuildItemContributions contributionItem = null;
					// Each node type maps to its own contribution class, and a build folder node
					// uses the child folder contribution. Any type not listed gets no menu from
					// here.
					switch (buildTreeViewItem.Type) {
						case BuildTreeItemType.BUILDS_FOLDER:
							contributionItem = new BuildsFolderMenuContributions();
							break;
						case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                            contributionItem = new BuildEngineFolderMenuContribution();
							break;
						case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                            contributionItem = new BuildDefinitonFolderMenuContribution();
							break;
						case BuildTreeItemType.BUILD_ENGINE:
                            contributionItem = new BuildEngineMenuContribution();
							break;
						case BuildTreeItemType.BUILD_DEFINITION:
                            contributionItem = new BuildDefinitionInternalMenuContribution();
							break;
						case BuildTreeItemType.BUILD_QUEUE:
                            contributionItem = new BuildQueueMenuContribution();
							break;
						case BuildTreeItemType.BUILD_FOLDER:
                            contributionItem = new BuildDefinitionChildFolderMenuContribution();
							break;
					}
					if (contributionItem != null) {
						// The build folder contribution, for example, attaches the menu to the
						// tree view item, opens it and marks the event handled.
						contributionItem.AddContextMenu(e,tree,buildTreeViewItem.Handle);						
					}
				}
			}
		}


		private static void BuildNodes_DoubleOrEnterClicked(object sender, System.Windows.RoutedEventArgs e) {
			var item = ((TreeView) e.Source).SelectedItem as TreeItem;
			if (item == null) {
				return;
			}

            lock (item) {
                if (item is BuildTreeViewItem) {
                    var buildTreeViewItem = (BuildTreeViewItem)item;

                    // Root folders do nothing. Queues, engines and definitions open their own
                    // views, but only a definition marks the event handled, so the event keeps
                    // routing for the others.
                    switch (buildTreeViewItem.Type) {
                        case BuildTreeItemType.BUILDS_FOLDER:
                        case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                        case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                            return;
                        case BuildTreeItemType.BUILD_QUEUE:
                            BuildUtil.ShowBuildQueue(buildTreeViewItem);
                            return;
                        case BuildTreeItemType.BUILD_ENGINE:
                            BuildUtil.ShowBuildActivity(buildTreeViewItem);
                            return;
                        case BuildTreeItemType.BUILD_DEFINITION:
                            BuildUtil.ShowBuildResults(buildTreeViewItem);
                            e.Handled = true;
                            return;
                    }
                }
            }
        }

	    private void ProjectArea_Disconnected( object sender, ProjectAreaOperationEventArgs e ) {
	        ClearDataProviders( e.GetProjectAreas() );
	    }

        private void ProjectArea_Loggedout( object sender, ProjectAreaOperationEventArgs e ) {
            ClearDataProviders( e.GetProjectAreas() );
        }

        /// <summary>
        /// Keeps the provider but clears its cached builds folder node, so the next expansion
        /// builds a new one.
        /// </summary>
        private void ProjectArea_Refreshed( object sender, ProjectAreaOperationEventArgs e ) {
            var projectAreas = e.GetProjectAreas();
            if (e.GetProjectAreas() != null && projectAreas.Count > 0) {
                foreach (ProjectAreaWorkingCopy pACopy in projectAreas) {
                    var key = GetDataProviderKey( pACopy );
                    lock (_buildDataProviders) {
                    if (_buildDataProviders.ContainsKey(key)) {
                        _buildDataProviders[key].RemoveBuildContribution();
                    }
                    }
                }
            }
        }

	    /// <summary>
	    /// Clears the cached node and removes the provider, so a later expansion creates a fresh
	    /// provider for that key. A null or empty collection is ignored.
	    /// </summary>
	    private void ClearDataProviders( ICollection<ProjectAreaWorkingCopy> disconnectedProjectAreas ) {
	        if (disconnectedProjectAreas != null && disconnectedProjectAreas.Count > 0) {
	            foreach (ProjectAreaWorkingCopy pACopy in disconnectedProjectAreas) {
	                var key = GetDataProviderKey( pACopy );
	                lock (_buildDataProviders) {
	                if (_buildDataProviders.ContainsKey( key )) {
	                    _buildDataProviders[key].RemoveBuildContribution();
	                    _buildDataProviders.Remove( key );
	                }
	                }
	            }
	        }
	    }
    }
}
