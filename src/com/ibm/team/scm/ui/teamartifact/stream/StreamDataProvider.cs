/*
 * Builds and keeps current the Streams subtree of one project area in a team artifact tree view.
 * That subtree is a root node whose children are folders for all components, all streams and
 * source control queries, plus container nodes, and whose stream nodes expand into their component
 * hierarchies. Content is produced lazily: nodes start with an unresolved-children placeholder,
 * and PopulateInBackground or the Repopulate methods compute real children from the shared
 * workspace registry when a node is expanded. The constructor subscribes to process, SCM and sync
 * event mediators. Each handler filters events to this project area or its repository, updates the
 * registry first, then patches matching tree nodes, often in a background OperationRunner with a
 * hidden progress viewer. RemoveSubscriptions must be called when the provider is discarded, or
 * the singleton mediators keep its handlers attached.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.baseline;


namespace com.ibm.team.scm.ui.teamartifact.stream
{
	public class StreamDataProvider
	{
		/// <summary>
		/// Labels for the Streams root node and the All Streams folder, read from the resource
		/// library when the type is initialized.
		/// </summary>
		static internal string STREAMS = SCMUILibraryResources.STREAMS;
		static internal string ALLSTREAMS = SCMUILibraryResources.All_Streams;

		/// <summary>
		/// Singleton mediators and registry shared with the rest of the client; the registry is the
		/// cache that handlers update before touching tree nodes, and tree children are rebuilt
		/// from it.
		/// </summary>
		private ProcessEventMediator mediator = ProcessEventMediator.DefaultInstance;
		private ScmEventMediator scmEventMediator = ScmEventMediator.DefaultInstance;
		private WorkspaceRegistry registry = WorkspaceRegistry.DefaultInstance;
		/// <summary>
		/// Set in the constructor only when the tree item's handle is a ProjectAreaWorkingCopy;
		/// handlers below compare events against it and read its DTO directly.
		/// </summary>
		private ProjectAreaWorkingCopy projectArea;
		private ScmTreeViewItems items;
		/// <summary>
		/// PopulateStreams replaces this with a new instance, so a reference obtained earlier from
		/// GetRootStreamItem keeps pointing at the replaced node.
		/// </summary>
		private TreeItem rootItem;
		/// <summary>
		/// True until RepopulateStreamsAndComponents has fetched streams from the repository once;
		/// ProjectAreas_Refreshed sets it back so the next population fetches again instead of
		/// reading the registry.
		/// </summary>
		private bool firstTimeStreamsFetch = true;
		/// <summary>
		/// Whether this is non-null decides if the dirty-components sync event is subscribed in the
		/// constructor and unsubscribed in RemoveSubscriptions.
		/// </summary>
		private static SyncCache syncCache = SyncCache.Instance;
		
		public StreamDataProvider(TATreeItem projectAreaItem, IProgressMonitor monitor)
		{
			items = new ScmTreeViewItems();
			// The root starts with a single placeholder child so the tree shows it as expandable;
			// real children are computed on expansion.
			rootItem = new ScmTreeItem(StreamDataProvider.STREAMS, ScmTreeItemType.STREAMS, projectAreaItem, ScmTreeItem.StreamsDummyHandle);
			rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
			Object obj = projectAreaItem.Handle;
			// Most handlers below read projectArea directly, so they expect this branch to have
			// run; registering the area lets the registry cache its streams and components.
			if(obj is ProjectAreaWorkingCopy)
			{
				this.projectArea = obj as ProjectAreaWorkingCopy;
				registry.AddProjectArea(this.projectArea, monitor);
			}
				
			// Every subscription here has a matching removal in RemoveSubscriptions; a handler
			// added here but not removed there stays attached to the singleton mediator.
			mediator.ProjectAreasLoggedIn +=new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_LoggedIn);
			mediator.ProjectAreasRefreshed +=new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_Refreshed);

			scmEventMediator.ComponentCreated +=new EventHandler<ComponentOperationEventArgs>(Component_Created);
			scmEventMediator.ComponentAdded +=new EventHandler<ComponentOperationEventArgs>(Component_Added);
			scmEventMediator.ComponentRenamed +=new EventHandler<ComponentOperationEventArgs>(Component_Updated);
			scmEventMediator.ComponentDeleted +=new EventHandler<ComponentOperationEventArgs>(Component_Deleted);
			scmEventMediator.ComponentOwnerChanged +=new EventHandler<ChangeComponentOwnerOperationEventArgs>(Component_OwnerChanged);
			scmEventMediator.ComponentAccessChanged +=new EventHandler<ChangeComponentAccessOperationEventArgs>(Component_AccessChanged);
			scmEventMediator.ComponentHierarchyChanged += new EventHandler<ComponentOperationEventArgs>(Component_HierarchyChanged);

			scmEventMediator.RefreshComponentsForStream += new EventHandler<StreamOperationEventArgs>(RefreshComponentsForStream);

			scmEventMediator.StreamCreated +=new EventHandler<StreamOperationEventArgs>(Stream_Added);
			scmEventMediator.StreamDeleted +=new EventHandler<StreamOperationEventArgs>(Stream_Deleted);
			scmEventMediator.StreamRefreshed +=new EventHandler<StreamOperationEventArgs>(Stream_Refreshed);
			scmEventMediator.StreamRenamed +=new EventHandler<StreamOperationEventArgs>(Stream_Renamed);
			scmEventMediator.StreamOwnerChanged +=new EventHandler<StreamOwnerChangedEventArgs>(Stream_OwnerChanged);
			scmEventMediator.StreamsRefreshed +=new EventHandler<ProjectAreaOperationEventArgs>(Streams_Refreshed);
			scmEventMediator.BaselineUpdated += new EventHandler<BaselineUpdateArgs>(Baseline_Updated);
			
			if (syncCache != null)
				SyncEventsMediator.DefaultInstance.DirtyComponentsEvent += new SyncEventsMediator.DirtyComponentsHandler(Components_DirtyBaselineEvent);
		}


		/// <summary>
		/// Moves a stream node when the stream changes owner between project areas. Example: this
		/// provider serves area A and the stream moves from A to B, so the first test matches and
		/// the stream is removed with force set, because its parent is no longer A and
		/// RemoveStream's own check would skip it. A move from B to A matches the second test and
		/// adds it with an empty component list but refreshHierarchy set. A move within A matches
		/// neither.
		/// </summary>
		private void Stream_OwnerChanged(object sender, StreamOwnerChangedEventArgs e)
		{
			if(e.stream == null || e.oldProjectArea == null)
			{
				//if any of this is null we cannot remove the object from the correct treeitem
				return;	
			}

			if (projectArea.DTO.ItemId.Equals(e.oldProjectArea.DTO.ItemId) && 
				!projectArea.DTO.ItemId.Equals(e.stream.ParentProjectArea.DTO.ItemId))
			{
				RemoveStream(e.stream, true);
			}

			if (!projectArea.DTO.ItemId.Equals(e.oldProjectArea.DTO.ItemId) && 
				projectArea.DTO.ItemId.Equals(e.stream.ParentProjectArea.DTO.ItemId))
			{
				AddStream(e.stream, new List<ComponentWorkingCopy>(), true);
			}
		}

		/// <summary>
		/// Returns the current root node; after PopulateStreams this is the newly created instance.
		/// </summary>
		public TreeItem GetRootStreamItem()
		{
			return this.rootItem;
		}

		/// <summary>
		/// Clears the old root and swaps in a fresh one with a placeholder, holding the old root's
		/// lock; the new root is a different object, so later locks on rootItem lock the new
		/// instance.
		/// </summary>
		public void PopulateStreams(TreeItem projectAreaItem)
		{
			lock (rootItem)
			{
				rootItem.Clear();
				rootItem = new ScmTreeItem(StreamDataProvider.STREAMS, ScmTreeItemType.STREAMS, projectAreaItem, ScmTreeItem.StreamsDummyHandle);
				rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
			}
		}
		
		
		/// <summary>
		/// Rebuilds component children of every node showing the stream, in the background. Only
		/// the first non-null node uses the caller's refresh flag; it is then cleared so later
		/// nodes reuse the fetched hierarchy. Example: refresh true with two nodes refreshes once
		/// from the repository, then reads the cache. Each node gets 50 / count units by integer
		/// division, 16 each for three nodes; the division runs only inside the loop, so an empty
		/// list never divides by zero.
		/// </summary>
		private void PopulateChildrenComponentsInBackground(StreamWorkingCopy streamWorkingCopy, bool refresh)
		{
				lock (streamWorkingCopy)
				{
					List<ScmTreeItem> streamItems = ScmTreeItemUtil.FindStream(CreateAllStreamsFolder(rootItem), streamWorkingCopy);

					OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
					operationRunner.Run((input, monitor) =>
					{
						monitor = ProgressMonitorUtil.BeginWork (monitor,SCMUILibraryResources.FETCHING_COMPONENTS, 100);
						try
						{

							foreach (ScmTreeItem item in streamItems)
							{
								if (item != null)
								{
									PopulateChildrenComponentItems (item, refresh, new SubProgressMonitor (monitor, (50 / streamItems.Count)));
									refresh = false;
								}
							}

							return null;
						}
						finally
						{
							monitor.Worked (10);
							monitor.Done ();
						}
					}, new Object(), null);
				}
		}

		private void PopulateChildrenComponentItems(ScmTreeItem streamTreeItem, IProgressMonitor monitor)
		{
			PopulateChildrenComponentItems(streamTreeItem, false, monitor);
		}
		
		/// <summary>
		/// Fetches the stream's hierarchy from the registry, from the repository when refresh is
		/// true, builds it under a detached copy of the stream node, then syncs that copy into the
		/// visible node. The displayed node is therefore updated rather than cleared and refilled.
		/// Work is 10 up front, 80 for the fetch and 10 at the end, out of 100.
		/// </summary>
		private void PopulateChildrenComponentItems(ScmTreeItem streamTreeItem, bool refresh, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork (monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);

			try {
				monitor.Worked (10);

				List<IHierarchicalComponentWorkingCopy> componentWorkingCopies = registry.GetComponentHierarchyForStream(projectArea, (StreamWorkingCopy)streamTreeItem.Handle, refresh, new SubProgressMonitor(monitor, 80));
				
				ScmTreeItem stream = new ScmTreeItem (streamTreeItem.Name, streamTreeItem.Type, streamTreeItem.Handle);
				CreateComponentTree(componentWorkingCopies, stream);
					
				DataProviderUtil.SyncExistingComponentTreeWithNewTree(streamTreeItem, stream, true);
			} finally {
				monitor.Worked (10);
				monitor.Done ();
			}
		}
		
		
		/// <summary>
		/// On login, refreshes the registry's stream list for this provider's project area only, in
		/// the background, without touching tree nodes; areas in the event are compared with
		/// projectArea by reference.
		/// </summary>
		private void ProjectAreas_LoggedIn(object sender, ProjectAreaOperationEventArgs e)
		{
			List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
			
			OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
			operationRunner.Run((input, monitor) =>
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_STREAMS, 100);
				try
				{
					foreach (ProjectAreaWorkingCopy pa in projectAreas)
					{
						if (this.projectArea == pa)
						{
							//this will refresh the registery with 
							//all the streams for the correct project area
							registry.RefreshStreams(pa, new SubProgressMonitor(monitor, 80));
						}
					}
				
					return null;
				}
				finally
				{
					monitor.Worked(10);
					monitor.Done();
				}
			}, new Object(), null);
		}

		/// <summary>
		/// When this project area is refreshed, collapses the root back to one placeholder and sets
		/// firstTimeStreamsFetch, so the next expansion fetches streams from the repository instead
		/// of the cache; the loop stops at the first match.
		/// </summary>
		private void ProjectAreas_Refreshed(object sender, ProjectAreaOperationEventArgs e)
		{
			List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
			foreach(ProjectAreaWorkingCopy pa in projectAreas)
			{
				if (this.projectArea == pa)
				{
					rootItem.Clear();
					rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
					firstTimeStreamsFetch = true;
					break;
				}
			}			
		}
		
		/// <summary>
		/// Events without a stream are ignored; the event's components seed the registry entry for
		/// the new stream.
		/// </summary>
		private void Stream_Added(object sender, StreamOperationEventArgs e)
		{
			if(e.stream != null)
			{
				AddStream(e.stream, e.components, false);
			}
		}

		/// <summary>
		/// Acts only when the stream's parent equals this project area per ProjectAreaComparer. The
		/// registry is updated first, and the hierarchy is fetched in the background only when
		/// asked or when components were supplied; a stream with zero components and
		/// refreshHierarchy false skips that fetch. The node goes under the All Streams folder if
		/// the root has one, otherwise directly under the root.
		/// </summary>
		private void AddStream(StreamWorkingCopy stream, List<ComponentWorkingCopy> components, bool refreshHierarchy)
		{					
			ProjectAreaWorkingCopy parentProjectArea = stream.ParentProjectArea;
			ProjectAreaComparer comparer = new ProjectAreaComparer();

			if (comparer.Equals(parentProjectArea, this.projectArea))
			{
				registry.AddNewStream(this.projectArea, stream, components);
				if (refreshHierarchy|| components.Count > 0)
				{
					OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
					operationRunner.Run((input, monitor) =>
					{
						monitor.BeginWork (SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 10);
						try 
						{
							registry.RefreshComponentHierarchyForStream(this.projectArea, stream, new SubProgressMonitor(monitor, 8));
						} 
						finally
						{
	                    	monitor.Done (); 
						}
						return null;
					}, null, (input, result, cancel, ex) => 
				    { 
					});
				}
				
				//find root stream item
				IEnumerator<TreeItem> iterator = rootItem.GetEnumerator();

				// Only direct children of the root are scanned, matched by reference against the
				// All Streams dummy handle.
				ScmTreeItem rootStreamTreeItem = null;
				while (iterator.MoveNext())
				{
					ScmTreeItem item = iterator.Current as ScmTreeItem;
					if(item != null && item.Handle == ScmTreeItem.AllStreamsDummyHandle)
					{
						rootStreamTreeItem = item;
						break;
					}
				}

				if (rootStreamTreeItem == null)
				{
					rootStreamTreeItem = rootItem as ScmTreeItem;
				}

				// A folder that still holds unresolved children has not been expanded, so nothing
				// is inserted and its children come from the registry on expansion; otherwise the
				// new node gets its own placeholder and is inserted in sorted position.
				if (rootStreamTreeItem != null && !PendingChildrenComputer.HasUnresolvedChildren(rootStreamTreeItem))
				{
					//add the stream object to the root stream item
					ScmTreeItem item = 
						new ScmTreeItem(stream.DisplayName, ScmTreeItemType.STREAM, rootStreamTreeItem, stream);
					item.Clear ();
					item.Add(new UnresolvedChildrenPlaceholderItem(item));
					//sort
					rootStreamTreeItem.InsertBySortAttribute (item);
				}
			}
		}

		/// <summary>
		/// Re-reads a changed stream and its components, then updates every node showing it.
		/// Nothing changes unless the stream id is known in the registry for this area and the
		/// event's repository is this area's repository. Work is 40 for the stream, 30 for its
		/// components, 30 shared among matching nodes and 10 at the end.
		/// </summary>
		private void Stream_Refreshed(object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null || e.streamId != null)
			{
				OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
				operationRunner.Run((input, monitor) =>
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.REFRESHING_STREAMS, 100);
					try
					{
						StreamWorkingCopy streamWc = registry.GetStreamInProjectArea(projectArea, e.streamId);
						if (streamWc == null)
						{
							return null;
						}

						if (e.repository != null && new RepositoryComparer().Equals(e.repository, projectArea.Parent))
						{
							StreamWorkingCopy workingCopy = registry.RefreshSteam(projectArea, e.streamId, new SubProgressMonitor(monitor, 40));

							if (workingCopy != null)
							{
								lock (workingCopy)
								{
									registry.RefreshComponentsForStream(workingCopy, new SubProgressMonitor(monitor, 30));

									//find all trees where stream object is thrue and all treessforstream where the object id is the same

									List<ScmTreeItem> streamItems = ScmTreeItemUtil.FindStream(CreateAllStreamsFolder(rootItem), workingCopy);
									foreach (ScmTreeItem item in streamItems)
									{
										if (item != null)
										{
											String oldName = item.Name;
											// A rename is applied only when the event carries a
											// stream object and the displayed name differs;
											// removing and reinserting moves the node to its
											// sorted place. Tooltips and component children are
											// refreshed for every node regardless.
											if (e.stream != null && !oldName.Equals(workingCopy.DisplayName))
											{
												registry.UpdateStream(workingCopy);

												item.Name = workingCopy.DisplayName;

												TreeItem parent = item.Parent;
												parent.Remove(item);
												parent.InsertBySortAttribute(item);
											}
											item.SetTooltip();

											// Each node gets 30 / count units by integer division,
											// 15 each for two nodes.
											PopulateChildrenComponentItems(item, new SubProgressMonitor(monitor, (30 / streamItems.Count)));
										}
									}
								}
							}
						}

						return null;
					}
					finally
					{
						monitor.Worked(10);
						monitor.Done();
					}
				}, new Object(), null);
			}
		}
		
		/// <summary>
		/// Called without force, so deleted streams belonging to other project areas are ignored.
		/// </summary>
		private void Stream_Deleted(object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				RemoveStream(e.stream, false);
			}
		}

		/// <summary>
		/// Removes the stream from the registry and from every node showing it, either when the
		/// stream belongs to this project area or unconditionally when force is set by an owner
		/// change away from this area.
		/// </summary>
		private void RemoveStream(StreamWorkingCopy stream, bool force)
		{
			ProjectAreaComparer comparer = new ProjectAreaComparer();
		
			if (comparer.Equals(stream.ParentProjectArea, this.projectArea) || force)
			{
				registry.RemoveStream(this.projectArea, stream);

				List<ScmTreeItem> streamItems = ScmTreeItemUtil.FindStream(CreateAllStreamsFolder(rootItem), stream);

				foreach (ScmTreeItem item in streamItems)
				{
					item.Parent.Remove(item);
				}
			}
		}

		/// <summary>
		/// The registry entry is updated once, then each node showing the stream is renamed and
		/// resorted.
		/// </summary>
		private void Stream_Renamed(object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				List<ScmTreeItem> streamItems = ScmTreeItemUtil.FindStream(CreateAllStreamsFolder(rootItem), e.stream);
				if (streamItems != null)
				{
					//update the object with the new display name in all workspaces
					registry.UpdateStream(e.stream);
						
					foreach (ScmTreeItem item in streamItems)
					{
				        //watch out because the display name is computed for the project area context
				        //this means the prefix will be stripped and a display name will be wrong
						e.stream.UpdateDisplayName();
						item.Name = e.stream.DisplayName;
						//resort parent children
						TreeItem parent = item.Parent;
						parent.Remove(item);
						parent.InsertBySortAttribute(item);
						item.SetTooltip();
					}
				}
			}
		}
		
		/// <summary>
		/// Handles a streams refresh raised from a TreeView; only the first project area in the
		/// event is checked. With the Streams root selected, the whole root is reset to a
		/// placeholder and recomputed. With All Streams selected, only that folder is reset and
		/// recomputed. Any other selection changes nothing. PopulateInBackground supplies the
		/// recomputed children in both cases.
		/// </summary>
		private void Streams_Refreshed(object sender, ProjectAreaOperationEventArgs e)
		{
			lock (rootItem)
			{
				List<ProjectAreaWorkingCopy> projectAreas = e.GetProjectAreas();
				ProjectAreaWorkingCopy pa = null;
				if (projectAreas!= null && projectAreas.Count > 0)
				{
					pa = projectAreas[0];
					if(new ProjectAreaComparer().Equals(pa, projectArea) && sender is TreeView)
					{
						//repopulate the streams if the root stream is selected
						TreeView treeView = sender as TreeView;
						PendingChildrenComputer computer =
							new PendingChildrenComputer(treeView.Dispatcher);
	
						computer.ChildrenProviders += PopulateInBackground;

						TreeItem item = treeView.SelectedItem as TreeItem;
    					if (item.Handle == ScmTreeItem.StreamsDummyHandle)
						{
							rootItem.Clear ();
							rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
							
							computer.StartPendingChildrenComputation(rootItem);
						}
						else if (item.Handle == ScmTreeItem.AllStreamsDummyHandle)
						{
							TreeItem allStreams = null;
							foreach(TreeItem subItem in rootItem.SubItems)
							{
								if(subItem.Handle == ScmTreeItem.AllStreamsDummyHandle)
								{
									allStreams = subItem;
									allStreams.Clear ();
									allStreams.Add(new UnresolvedChildrenPlaceholderItem(allStreams));
									break;
								}
							}
							computer.StartPendingChildrenComputation(allStreams);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Computes real children for a placeholder node, chosen by the node's handle. The Streams
		/// root gets the folders and container nodes after its components are refreshed. The All
		/// Streams folder gets one expandable node per refreshed stream whose owner passes the
		/// process area filter. A stream node gets its cached component hierarchy. Any other handle
		/// yields an empty list. Progress is 120 units: 10 up front, the branch's share, and 10 in
		/// finally.
		/// </summary>
		private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
		{
			List<TreeItem> computedItems = new List<TreeItem>();
			try
			{
				monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
				monitor.Worked(10);
				
				Object o = parent.Handle;
				if (o == ScmTreeItem.StreamsDummyHandle)
				{
					registry.RefreshComponentsForProjectArea(projectArea, new SubProgressMonitor(monitor, 40));
					
					List<TreeItem> items = RepopulateFoldersAndComponents(parent as ScmTreeItem, true, new SubProgressMonitor(monitor, 40));
					foreach (TreeItem item in items)
					{
						computedItems.Add(item);		
					}
				}
				else if (o == ScmTreeItem.AllStreamsDummyHandle)
				{
					List<StreamWorkingCopy> streamWorkingCopies = registry.RefreshStreams(projectArea, new SubProgressMonitor(monitor, 35));
					//iterate through the new local streams and add them to the new list
					var processAreaFilterManager = com.ibm.team.process.client.TANFilterManager.GetInstance();
					IList<String> oldFilteredItemIds, filteredItemIds;
					// The filter manager returns the old and current filtered process area ids for
					// the repository; ShouldNotFilter then decides per stream owner whether the
					// stream is listed.
					processAreaFilterManager.GetFilteredProcessAreas(projectArea.Parent, out oldFilteredItemIds, out filteredItemIds, new SubProgressMonitor(monitor, 5));
					
					foreach (StreamWorkingCopy workingCopy in streamWorkingCopies)
					{
						if(processAreaFilterManager.ShouldNotFilter(workingCopy.DTO.Owner.ItemId, oldFilteredItemIds, filteredItemIds))
						{
							ScmTreeItem item = new ScmTreeItem(workingCopy.DisplayName, ScmTreeItemType.STREAM, parent, workingCopy);
							//populate root with the dummy handles		
							item.Add(new UnresolvedChildrenPlaceholderItem(item));
							computedItems.Add(item);
						}
					}
				}
				else if (o is StreamWorkingCopy)
				{
					StreamWorkingCopy streamWorkingCopy = o as StreamWorkingCopy;
					List<IHierarchicalComponentWorkingCopy> componentWorkingCopies = registry.GetComponentHierarchyForStream(projectArea, streamWorkingCopy, false, new SubProgressMonitor(monitor, 20));
					
					List<ScmTreeItem> comps = CreateComponentTree(componentWorkingCopies, parent);
					foreach (ScmTreeItem comp in comps)
					{
						computedItems.Add(comp);
					}
				}
				return computedItems;
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Every call from this file builds the component tree through DataProviderUtil with the
		/// last argument set to true.
		/// </summary>
		private static List<ScmTreeItem> CreateComponentTree(List<IHierarchicalComponentWorkingCopy> componentWorkingCopies, TreeItem parent)
		{
			return DataProviderUtil.CreateComponentTree(componentWorkingCopies, parent, true);
			
		}
		
		/// <summary>
		/// Lists every component cached for the project area as a flat, sorted set of nodes
		/// labelled with their visibility, or an empty list when projectArea is null. Handlers call
		/// it after clearing the All Components folder so the folder matches the registry.
		/// </summary>
		public List<TreeItem> PopulateComponentsForFolder(ScmTreeItem parentItem, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 120);
			try
			{
				monitor.Worked(10);
	 			List<TreeItem> computedItems = new List<TreeItem>();
	 
				if (this.projectArea != null)
				{	
					List<ComponentWorkingCopy> componentWorkingCopies = registry.GetComponentsForProjectArea(projectArea, new SubProgressMonitor(monitor, 80));
					
					foreach (ComponentWorkingCopy component in componentWorkingCopies)
					{
						ScmTreeItem item = new ScmTreeItem(component.DisplayNameWithVisibility, ScmTreeItemType.COMPONENT, parentItem, component);
						item.Icon = ScmTreeItemUtil.GetIconUri("compont_obj.gif");
						item.SetTooltip();
						computedItems.Add(item);
					}
				}
				computedItems.Sort(new TreeItemComparator());
				return computedItems;
			}
			finally
			{
				monitor.Worked(10);
				monitor.Done();
			}
		}
		
		/// <summary>
		/// Its ComponentFolderWorkingCopy handle is what GetComponentFolder and UpdateComponent use
		/// to recognise the folder. The project area is taken from the grandparent's handle with
		/// as, so a grandparent of another type yields null.
		/// </summary>
		private TreeItem CreateComponentsFolder(TreeItem parent)
		{
			ProjectAreaWorkingCopy pa = parent.Parent.Handle as ProjectAreaWorkingCopy;
			
			ScmTreeItem componentFolder = new ScmTreeItem(SCMUILibraryResources.ALL_COMPONENTS, ScmTreeItemType.COMPONENT_FOLDER, parent, new ComponentFolderWorkingCopy(pa));
			componentFolder.Clear();
			componentFolder.Add(new UnresolvedChildrenPlaceholderItem(componentFolder));
			return componentFolder;
		}


		/// <summary>
		/// Builds a new All Streams folder holding a placeholder, recognised elsewhere by the
		/// shared dummy handle rather than by object identity.
		/// </summary>
		private TreeItem CreateAllStreamsFolder(TreeItem parent)
		{
			ProjectAreaWorkingCopy pa = parent.Parent.Handle as ProjectAreaWorkingCopy;
			
			ScmTreeItem allStreamsFolder = new ScmTreeItem(StreamDataProvider.ALLSTREAMS, ScmTreeItemType.STREAMS, 
			                                              parent, ScmTreeItem.AllStreamsDummyHandle);
			allStreamsFolder.Clear();
			allStreamsFolder.Add(new UnresolvedChildrenPlaceholderItem(allStreamsFolder));
			return allStreamsFolder;
		}

		/// <summary>
		/// Static, so it holds the folder created most recently by any provider instance;
		/// getAllSourceControlQueriesNode returns that one, or null before any was built.
		/// </summary>
		static private ScmTreeItem allSourceControlQueriesFolder;

		private TreeItem CreateAllSourceControlQueriesFolder(TreeItem parent)
		{
			ProjectAreaWorkingCopy pa = parent.Parent.Handle as ProjectAreaWorkingCopy;

			allSourceControlQueriesFolder = new ScmFolderOrQueryTreeItem(SCMUILibraryResources.All_Source_Control_Queries_Folder, 
			                                              ScmTreeItemType.SCM_QUERIES_FOLDER, parent, ScmTreeItem.AllScmQueriesContainerDummyHandle);
			allSourceControlQueriesFolder.Clear();
			allSourceControlQueriesFolder.Add(new UnresolvedChildrenPlaceholderItem(allSourceControlQueriesFolder));
			return allSourceControlQueriesFolder;
		}

		public static TreeItem getAllSourceControlQueriesNode()
		{
			return allSourceControlQueriesFolder;
		}

		/// <summary>
		/// Handles component creation in this area's repository. When the event names a workspace
		/// and does not come from an editor context, the stream's cached component list is replaced
		/// from the event and its nodes rebuilt in the background; a workspace that is not a stream
		/// in this area is skipped. The All Components folder is updated either way.
		/// </summary>
		private void Component_Created(object sender, ComponentOperationEventArgs e)
		{
			if (e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				if (e.workspace != null && !e.optionalEditorContext)
				{
					OperationRunner<Object, Object> opRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
					opRunner.Run((input, monitor) =>
					{
						monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
						try
						{
							StreamWorkingCopy streamWorkingCopy = registry.GetStreamInProjectArea(projectArea, e.workspace.ItemId);
					
							if (streamWorkingCopy != null)
							{
								lock (streamWorkingCopy)
								{
									//update the registry with the correct list for this workspace
									registry.SetAllComponentsForStream(streamWorkingCopy, e.componentsWithHierarchy);
								
									List<ScmTreeItem> streamItems = ScmTreeItemUtil.FindStream(CreateAllStreamsFolder(rootItem), streamWorkingCopy);
									foreach (ScmTreeItem item in streamItems)
									{
										if (item != null)
										{
											// Each node gets 80 / count units by integer division.
											PopulateChildrenComponentItems(item, new SubProgressMonitor(monitor, 80 / streamItems.Count));
										}
									}
								}
							}

							return null;
						}
						finally
						{
							monitor.Worked(10);
							monitor.Done();
						}
					}, new Object(), null);
				}
				//in all cases we need to refresh the contents of the "Components" folder
				AddNewComponentsToFolder(e.components);
			}
			
		}

		/// <summary>
		/// Keeps only components owned by this project area or one of its child team areas, adds
		/// them to the registry, then clears and refills the All Components folder from the
		/// registry in the background if the folder exists. Example: of components owned by this
		/// area, a child team area and another area, only the first two are cached.
		/// </summary>
		private void AddNewComponentsToFolder(List<ComponentWorkingCopy> comps)
		{
			List<ComponentWorkingCopy> newLocalComponentListForProjectArea = new List<ComponentWorkingCopy>();
			//iterate through result and make sure only local are deail with

			foreach (ComponentWorkingCopy newcomp in comps)
			{
			    if (projectArea.DTO.ItemId.Equals(newcomp.OwnerId) || IsChildTeamArea (newcomp.OwnerId))
					newLocalComponentListForProjectArea.Add(newcomp);
			}
				
			//add to cache
			registry.AddComponentsForProjectArea(this.projectArea, newLocalComponentListForProjectArea);

			ScmTreeItem folderItem = GetComponentFolder();
			if (folderItem != null)
			{
				OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object> (new HiddenProgressViewer ());
				operationRunner.Run ((input, monitor) => {
					monitor = ProgressMonitorUtil.BeginWork (monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
					try {
						folderItem.Clear ();

						//compute new listitems from cache
						//this way we make sure the components folder children is in sync with cached results
						List<TreeItem> items = PopulateComponentsForFolder (folderItem, new NullProgressMonitor ());
						items.Sort (new TreeItemComparator ());
						foreach (TreeItem item in items) {
							folderItem.Add (item);
						}

						return null;
					} finally {
						monitor.Worked (10);
						monitor.Done ();
					}
				}, new Object (), null);
			}
		}

		/// <summary>
		/// Replaces the cached component list of the affected stream with the event's hierarchy and
		/// rebuilds its nodes from that cache, without a repository refresh.
		/// </summary>
		private void Component_Added(object sender, ComponentOperationEventArgs e)
		{
			if (e.workspace != null && e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				StreamWorkingCopy streamWorkingCopy = registry.GetStreamInProjectArea(this.projectArea, e.workspace.ItemId);
				if (streamWorkingCopy != null)
				{
					lock (streamWorkingCopy)
					{
						//update the registry with the correct list for this workspace
						registry.SetAllComponentsForStream(streamWorkingCopy, e.componentsWithHierarchy);				
						PopulateChildrenComponentsInBackground(streamWorkingCopy, false);
					}
				}
			}
		}

		/// <summary>
		/// Removals carrying full data update the cache and rebuild from it; removals carrying only
		/// ids rebuild with refresh set, so the hierarchy is fetched from the repository instead.
		/// </summary>
		private void Component_Deleted(object sender, ComponentOperationEventArgs e)
		{
			if (e.workspace != null && e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				StreamWorkingCopy streamWorkingCopy = registry.GetStreamInProjectArea(this.projectArea, e.workspace.ItemId);
				if (streamWorkingCopy != null)
				{
					lock (streamWorkingCopy)
					{
						//update the registry with the correct list for this workspace, not if it is local, since local would result in null
						if (!e.IdsOnly)
						{
							registry.SetAllComponentsForStream(streamWorkingCopy, e.componentsWithHierarchy);
							PopulateChildrenComponentsInBackground(streamWorkingCopy, false);
                        }
						else
                        {
							PopulateChildrenComponentsInBackground(streamWorkingCopy, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles component renames: the copies cached in all streams of this area are updated,
		/// then every matching component node is renamed.
		/// </summary>
		private void Component_Updated(object sender, ComponentOperationEventArgs e)
		{
			if (e.components != null && e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				registry.UpdateComponentsInAllStreams(projectArea, e.components);
				foreach (ComponentWorkingCopy component in e.components)
				{
					UpdateComponent(e.repository, component);
				}
			}
		}

		/// <summary>
		/// Same flow as Component_Added: the event's hierarchy replaces the cached list, then nodes
		/// are rebuilt without a repository refresh.
		/// </summary>
		private void Component_HierarchyChanged(object sender, ComponentOperationEventArgs e)
		{
			if (e.workspace != null && e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				StreamWorkingCopy streamWorkingCopy = registry.GetStreamInProjectArea(this.projectArea, e.workspace.ItemId);
				if (streamWorkingCopy != null)
				{
					lock (streamWorkingCopy)
					{
						//update the registry with the correct list for this workspace
						registry.SetAllComponentsForStream(streamWorkingCopy, e.componentsWithHierarchy);				
						PopulateChildrenComponentsInBackground(streamWorkingCopy, false);
					}
				}
			}
		}

		/// <summary>
		/// Forces a repository refresh of the stream's hierarchy for all its nodes; the stream
		/// comes straight from the event, with no registry lookup or project area check.
		/// </summary>
		private void RefreshComponentsForStream(object sender, StreamOperationEventArgs e)
		{
			if (e.stream != null)
			{
				StreamWorkingCopy streamWorkingCopy = e.stream;

				lock (streamWorkingCopy)
				{
					PopulateChildrenComponentsInBackground(streamWorkingCopy, true);
				}
			}
		}

		/// <summary>
		/// Walks the root's direct children and, within each, every descendant component node with
		/// the component's id. Under the All Components folder the label includes visibility,
		/// elsewhere it is the plain display name. Each node is reinserted to keep sort order. The
		/// repository parameter is not read.
		/// </summary>
		private void UpdateComponent(ITeamRepository repository, ComponentWorkingCopy component)
		{
			IEnumerator<TreeItem> tabContentsIterator = rootItem.GetEnumerator();
			tabContentsIterator.Reset();
			while (tabContentsIterator.MoveNext())
			{
				Object obj = tabContentsIterator.Current;
				ScmTreeItem item = obj as ScmTreeItem;
				if(item != null)
				{
					List<ScmTreeItem> allChildComponents = item.FindAllChildComponentsMatchingId(component.ItemId);
					foreach (ScmTreeItem comp in allChildComponents)
					{
						if (comp != null)
						{
							if (item.Handle is ComponentFolderWorkingCopy)
								comp.Name = component.DisplayNameWithVisibility;
							else
								comp.Name = component.DisplayName;

							comp.SetTooltip();
							TreeItem compParent = comp.Parent;
							compParent.Remove(comp);

							compParent.InsertBySortAttribute(comp);
							item.SetTooltip();
						}
	                }
				}
			}
		}

		/// <summary>
		/// Updates cached copies in all workspaces and streams. The project-area cache is updated
		/// only when the All Components folder exists, and then the folder is refilled from that
		/// cache in the background, 80 of 100 units going to the rebuild.
		/// </summary>
		private void Component_AccessChanged(object sender, ChangeComponentAccessOperationEventArgs e)
		{
			if (e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				registry.UpdateComponentsInAllWorkspaces(e.components);
				registry.UpdateComponentsInAllStreams(this.projectArea, e.components);

				//check if we have the folder, otherwise dont bother
				ScmTreeItem folderItem = GetComponentFolder();
				if (folderItem != null)
				{
					registry.UpdateComponentInProjectArea(this.projectArea, e.components);
					
					OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
					operationRunner.Run((input, monitor) =>
					{
						monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
						try
						{
							monitor.Worked(10);
							folderItem.Clear();
							
							//compute new listitems from cache
							//this way we make sure the components folder children is in sync with cached results
							List<TreeItem> items = PopulateComponentsForFolder(folderItem, new SubProgressMonitor(monitor, 80));

							items.Sort(new TreeItemComparator());

							foreach (TreeItem item in items)
							{
								folderItem.Add(item);
							}

							return null;
						}
						finally
						{
							monitor.Worked(10);
							monitor.Done();
						}
					}, new Object(), null);
				}
			}
		}

		/// <summary>
		/// Handles an ownership change, where oldOwnerIds is looked up by component id to get each
		/// previous owner id and projectAreaForNewOwner identifies the new owner's project area.
		/// </summary>
		private void Component_OwnerChanged(object sender, ChangeComponentOwnerOperationEventArgs e)
		{
			if (e.repository != null && 
			    new RepositoryComparer().Equals(e.repository, projectArea.Parent))
			{
				registry.UpdateComponentsInAllWorkspaces(e.components);
				registry.UpdateComponentsInAllStreams(projectArea, e.components);
				
				//Update the tree items that are the components on the 'All Components' Folder in this project area if they are the components that changed.
				foreach (ComponentWorkingCopy comp in e.components)
				{
				    // When this area is neither the new owner nor any component's old owner, and
				    // the component's previous owner is not one of its team areas, the handler
				    // returns at once, skipping the remaining components and the background
				    // rebuild.
				    if (!projectArea.DTO.ItemId.Equals(e.projectAreaForNewOwner) &&
				        !e.oldOwnerIds.ContainsValue(projectArea.DTO.ItemId) &&
						!IsChildTeamArea(e.oldOwnerIds[comp.ItemId]))
						return;

					// When the component stays within this area (new owner here, old owner here or
					// in a child team area), the existing folder node is retargeted and relabelled
					// in place.
					if(projectArea.DTO.ItemId.Equals(e.projectAreaForNewOwner))
					{
						if(e.oldOwnerIds.ContainsValue(projectArea.DTO.ItemId) ||
							IsChildTeamArea(e.oldOwnerIds[comp.ItemId]))
						{
							ScmTreeItem item = FindComponentTreeItemInFolder(comp.ItemId);
							if (item != null)
							{
								item.Handle = comp;
								item.Name = comp.DisplayNameWithVisibility;
								item.SetTooltip();
							}
						}
					}
				}

				// In the background, components leaving this area are removed from its cache and
				// arriving ones are added, each followed by a folder rebuild if the folder exists.
				// Both blocks run when a component moves within the area, each taking 40 of the
				// 100 units.
				OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
				operationRunner.Run((input, monitor) =>
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 100);
					try
					{
						if(e.oldOwnerIds.ContainsValue(projectArea.DTO.ItemId))
						{
							registry.RemoveComponentsForProjectArea(projectArea, e.components);
							ScmTreeItem compFolder = GetComponentFolder();

							//check if we have the folder, otherwise dont bother
							if(compFolder != null)
							{
								compFolder.Clear();

								//compute new listitems from cache
								//this way we make sure the components folder children is in sync with cached results
								List<TreeItem> items = PopulateComponentsForFolder(compFolder, new SubProgressMonitor(monitor, 40));
								items.Sort(new TreeItemComparator());
								foreach (TreeItem item in items)
								{
									compFolder.Add(item);
								}
							}
						}

						if(projectArea.DTO.ItemId.Equals(e.projectAreaForNewOwner))
						{
							registry.AddComponentsForProjectArea(projectArea, e.components);
							ScmTreeItem compFolder = GetComponentFolder();

							//check if we have the folder, otherwise dont bother
							if(compFolder != null)
							{
								compFolder.Clear();

								//compute new listitems from cache
								//this way we make sure the components folder children is in sync with cached results
								List<TreeItem> items = PopulateComponentsForFolder(compFolder, new SubProgressMonitor(monitor, 40));
								items.Sort(new TreeItemComparator());
								foreach (TreeItem item in items)
								{
									compFolder.Add(item);
								}
							}
						}

						return null;
					}
					finally
					{
						monitor.Worked(10);
						monitor.Done();
					}
				}, new Object(), null);
			}
		}

		/// <summary>
		/// True when the id matches one of this project area's team areas; only the team area list
		/// on projectArea is checked.
		/// </summary>
		private bool IsChildTeamArea(String teamAreaId)
		{
			var teamAreas = projectArea.teamAreas;
			foreach (var child in teamAreas)
			{
				if (child.ItemId.Equals(teamAreaId))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first direct child of the root whose handle is a ComponentFolderWorkingCopy,
		/// or null when there is none.
		/// </summary>
		private ScmTreeItem GetComponentFolder()
		{
			IEnumerator<TreeItem> iterator = rootItem.GetEnumerator();
			iterator.Reset();
			while (iterator.MoveNext())
			{
				ScmTreeItem item = iterator.Current as ScmTreeItem;
				if (item != null && item.Handle is ComponentFolderWorkingCopy)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Only renames are applied: component labels showing the baseline and the baseline nodes
		/// managed by BaselineDataProvider are updated under this root.
		/// </summary>
		private void Baseline_Updated(object sender, BaselineUpdateArgs e)
		{
			if (e.NewName != null)
			{
				ScmTreeItemUtil.UpdateComponentsWithBaseline(rootItem.GetEnumerator(), e.BaselineDTO, e.NewName);
				BaselineDataProvider.DefaultInstance.UpdateBaselinesInTanView(rootItem, e.BaselineDTO, e.NewName);
			}
		}

		/// <summary>
		/// Detaches every handler attached in the constructor; removal works with new delegate
		/// instances because delegates with the same target and method compare equal.
		/// </summary>
		public void RemoveSubscriptions()
		{
			mediator.ProjectAreasLoggedIn -=new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_LoggedIn);
			mediator.ProjectAreasRefreshed -=new EventHandler<ProjectAreaOperationEventArgs>(ProjectAreas_Refreshed);

			scmEventMediator.ComponentCreated -=new EventHandler<ComponentOperationEventArgs>(Component_Created);
			scmEventMediator.ComponentAdded -=new EventHandler<ComponentOperationEventArgs>(Component_Added);
			scmEventMediator.ComponentRenamed -=new EventHandler<ComponentOperationEventArgs>(Component_Updated);
			scmEventMediator.ComponentDeleted -=new EventHandler<ComponentOperationEventArgs>(Component_Deleted);
			scmEventMediator.ComponentOwnerChanged -=new EventHandler<ChangeComponentOwnerOperationEventArgs>(Component_OwnerChanged);
			scmEventMediator.ComponentAccessChanged -=new EventHandler<ChangeComponentAccessOperationEventArgs>(Component_AccessChanged);
			scmEventMediator.ComponentHierarchyChanged -= new EventHandler<ComponentOperationEventArgs>(Component_HierarchyChanged);

			scmEventMediator.RefreshComponentsForStream -= new EventHandler<StreamOperationEventArgs>(RefreshComponentsForStream);

			scmEventMediator.StreamCreated -=new EventHandler<StreamOperationEventArgs>(Stream_Added);
			scmEventMediator.StreamDeleted -=new EventHandler<StreamOperationEventArgs>(Stream_Deleted);
			scmEventMediator.StreamRefreshed -=new EventHandler<StreamOperationEventArgs>(Stream_Refreshed);
			scmEventMediator.StreamRenamed -=new EventHandler<StreamOperationEventArgs>(Stream_Renamed);
			scmEventMediator.StreamOwnerChanged -=new EventHandler<StreamOwnerChangedEventArgs>(Stream_OwnerChanged);
			scmEventMediator.StreamsRefreshed -=new EventHandler<ProjectAreaOperationEventArgs>(Streams_Refreshed);
			scmEventMediator.BaselineUpdated -= new EventHandler<BaselineUpdateArgs>(Baseline_Updated);
			
			if (syncCache != null)
				SyncEventsMediator.DefaultInstance.DirtyComponentsEvent -= new SyncEventsMediator.DirtyComponentsHandler(Components_DirtyBaselineEvent);

		}


		/// <summary>
		/// Clears the stream node and rebuilds its component children from the registry's cached
		/// hierarchy, then reads them back by enumerating the node and returns them sorted. A null
		/// hierarchy leaves the node empty and returns an empty list.
		/// </summary>
		public List<TreeItem> RepopulateStream(ScmTreeItem streamTreeItem, IProgressMonitor monitor)
		{
			List<IHierarchicalComponentWorkingCopy> basicComponentWorkingCopies = registry.GetComponentHierarchyForStream(this.projectArea, (StreamWorkingCopy)streamTreeItem.Handle, false, monitor);
			List<TreeItem> items = new List<TreeItem>();
			streamTreeItem.Clear();
			
			if (basicComponentWorkingCopies != null)
			{
				CreateComponentTree(basicComponentWorkingCopies, streamTreeItem);
			}
			
			foreach (TreeItem item in streamTreeItem)
			{
				items.Add(item);
			}
			
			items.Sort(new TreeItemComparator());
			return items;
		}

		public List<TreeItem> RepopulateStreamsAndComponents(ScmTreeItem streamsTreeItem, IProgressMonitor monitor)
		{
			return RepopulateStreamsAndComponents(streamsTreeItem, true, monitor);
		}

		/// <summary>
		/// Returns one expandable node per stream whose owner passes the process area filter, plus
		/// the All Components folder when componentFolder is true, sorted. The first call after
		/// construction or a project area refresh fetches streams from the repository; later calls
		/// use the registry. Work is 10, 60 for streams and 20 for the filter, out of 120.
		/// </summary>
		public List<TreeItem> RepopulateStreamsAndComponents(ScmTreeItem streamsTreeItem, Boolean componentFolder, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING, 120);
			try
			{
				List<TreeItem> items = new List<TreeItem>();
				monitor.Worked(10);
				List<StreamWorkingCopy> streamWorkingCopies;
				
				if(firstTimeStreamsFetch)
				{
					//fetch all streams
					streamWorkingCopies = registry.RefreshStreams(projectArea, new SubProgressMonitor(monitor, 60));
					firstTimeStreamsFetch = false;
				}
				else
				{
					//get the stream objects fromt the registry
					streamWorkingCopies = registry.GetStreamsInProjectArea(projectArea, new SubProgressMonitor(monitor, 60));
				}
				
				List<TreeItem> computedItems = new List<TreeItem>();
				//iterate through the registry streamobject result and add to 
				//the new computed items, styled as streams
				var processAreaFilterManager = com.ibm.team.process.client.TANFilterManager.GetInstance();
				IList<String> oldFilteredItemIds, filteredItemIds;
				processAreaFilterManager.GetFilteredProcessAreas(projectArea.Parent, out oldFilteredItemIds, out filteredItemIds, new SubProgressMonitor(monitor, 20));
				
				foreach (StreamWorkingCopy workingCopy in streamWorkingCopies)
				{
					if(processAreaFilterManager.ShouldNotFilter(workingCopy.DTO.Owner.ItemId, oldFilteredItemIds, filteredItemIds))
					{
						ScmTreeItem stream = 
							new ScmTreeItem(workingCopy.DisplayName, ScmTreeItemType.STREAM, streamsTreeItem, workingCopy);
	
						//populate root with the dummy handles
						stream.Clear();
						stream.Add(new UnresolvedChildrenPlaceholderItem(stream));
						
						computedItems.Add(stream);
					}
	 			}
				items.AddRange(computedItems);
				if(componentFolder)
					items.Add(CreateComponentsFolder (streamsTreeItem));				
				items.Sort(new TreeItemComparator());
				return items;
			}
			finally
			{
				ProgressMonitorUtil.Done(monitor);
			}
		}
		
		/// <summary>
		/// Builds the Streams root's fixed children, All Components, All Streams and the queries
		/// folder, in that order without sorting. Container nodes from ContainerDataProvider are
		/// appended after the root's parent has been registered with it as this area's root.
		/// </summary>
		public List<TreeItem> RepopulateFoldersAndComponents(ScmTreeItem streamsTreeItem, Boolean componentFolder, IProgressMonitor monitor)
		{
			List<TreeItem> items = new List<TreeItem>();
			items.Add(CreateComponentsFolder(streamsTreeItem));
			items.Add(CreateAllStreamsFolder(streamsTreeItem));
			items.Add(CreateAllSourceControlQueriesFolder(streamsTreeItem));
			ContainerDataProvider.DefaultInstance.setRootItemForPA(projectArea,GetRootStreamItem().Parent);
			items.AddRange(ContainerDataProvider.DefaultInstance.populateContainerChildrenNodes(streamsTreeItem, monitor));
			return items;
		}

		/// <summary>
		/// Redecorates component labels in streams touched by a sync change, in the background.
		/// Stream sources and all targets are handled only when their repository URL resolves to
		/// this area's repository and their id is a stream in this area. Work is two units per
		/// source and target, so one source and two targets give 6 units.
		/// </summary>
		void Components_DirtyBaselineEvent(Object sender, SyncEventsMediator.DirtyComponentsEventArgs e)
		{
			List<LoadedComponent> dirtyComponents = e.DirtyComponents;
			List<WorkspaceWrapper> dirtySources = e.ComponentSourceList;
			List<TargetWorkspace> dirtyTargets = e.ComponentTargetList;
			
			OperationRunner<Object, Object> operationRunner = new OperationRunner<Object, Object> (new HiddenProgressViewer ());
			operationRunner.Run ((input, monitor) => {
				monitor = ProgressMonitorUtil.BeginWork (monitor, SCMUILibraryResources.FETCHING_COMPONENTS, 
				                                         (dirtySources.Count + dirtyTargets.Count) * 2);
				try {
					foreach (WorkspaceWrapper dirtySource in dirtySources) {
						if (!dirtySource.IsStream)
							continue;
						
						ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository (dirtySource.RepositoryURL);
						if (repo == null || !projectArea.Parent.RepositoryId.Equals (repo.RepositoryId))
							continue;
						
						StreamWorkingCopy workingCopy = registry.GetStreamInProjectArea (projectArea, dirtySource.ItemId);
						if (workingCopy == null)
							continue;
						
						HandleComponentBaselineDecorationinStream (workingCopy, dirtyComponents, new SubProgressMonitor (monitor, 2));
					}
					
					foreach (TargetWorkspace dirtyTarget in dirtyTargets) {
						ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository (dirtyTarget.RepositoryUrl);
						if (repo == null || !projectArea.Parent.RepositoryId.Equals (repo.RepositoryId))
							continue;
						
						StreamWorkingCopy workingCopy = registry.GetStreamInProjectArea (projectArea, dirtyTarget.WorkspaceItemId);
						if (workingCopy == null)
							continue;
						
						HandleComponentBaselineDecorationinStream (workingCopy, dirtyComponents, new SubProgressMonitor (monitor, 2));
					}
					
					return null;
				} finally {
					monitor.Worked (2);
					monitor.Done ();
				}
			}, new Object (), null);
		}
		
		private void HandleComponentBaselineDecorationinStream(StreamWorkingCopy workingCopy, 
		                                                       List<LoadedComponent> dirtyComponents, IProgressMonitor monitor)
		{
			if (workingCopy == null || workingCopy.DTO == null ||
			    dirtyComponents == null)
				return;

			// Stream nodes are looked up directly under the root first, then inside All Streams.
			ScmTreeItem streamTreeItem = FindStreamTreeItem (workingCopy.DTO.ItemId);
			if (streamTreeItem == null)
				streamTreeItem = FindStreamTreeItemInAllStreams (workingCopy.DTO.ItemId);
			if (streamTreeItem == null)
				return;
			
			List<ComponentWorkingCopy> componentWcs = registry.GetComponentsForStream (workingCopy, new SubProgressMonitor (monitor, 1));
			if (componentWcs == null)
				return;
			
			foreach (ComponentWorkingCopy comp in componentWcs) {
				String decoratedNodeName = String.Format(ScmCommonConstants.ComponentNonDirtyBaselineFormat, comp.Name, 
				                                         comp.BaselineId, comp.BaselineName, '\u200E');
				List<ScmTreeItem> compItems = streamTreeItem.FindAllChildComponentsMatchingId(comp.ItemId);

				foreach( ScmTreeItem compItem in compItems) {
					// IsAtBaseline is reset to true for each node before the dirty check, so the
					// last matching node's result is what the component keeps.
					comp.IsAtBaseline = true;
					if (dirtyComponents.Exists (dirtyComp => dirtyComp.workspaceItemId == workingCopy.DTO.ItemId &&
					                            dirtyComp.componentItemId == comp.ItemId &&
					                            dirtyComp.repositoryUrl == workingCopy.Repository.ConnectionInfo.RepositoryURI)) {
						decoratedNodeName = String.Format(ScmCommonConstants.ComponentDirtyBaselineFormat, comp.Name, 
						                                         comp.BaselineId, comp.BaselineName, '\u200E');
						comp.IsAtBaseline = false;
					}
					compItem.Name = decoratedNodeName;
					compItem.SetTooltip();
				}
			}
		}
		
		/// <summary>
		/// Searches only the root's direct children, matching stream handles by DTO item id;
		/// streams inside the All Streams folder need FindStreamTreeItemInAllStreams.
		/// </summary>
		public ScmTreeItem FindStreamTreeItem(String itemId)
		{
			return FindStreamTreeItem(rootItem, itemId);
		}
		
		private static ScmTreeItem FindStreamTreeItem(TreeItem parent, String itemId)
		{
			IEnumerator<TreeItem> iterator = parent.GetEnumerator ();
			iterator.Reset ();
			while (iterator.MoveNext ()) {
				TreeItem item = iterator.Current;
				ScmTreeItem streamItem = item as ScmTreeItem;
				if (streamItem != null && streamItem.Handle is StreamWorkingCopy) {
					StreamWorkingCopy streamWc = streamItem.Handle as StreamWorkingCopy;
					if(streamWc.DTO.ItemId.Equals(itemId))
					{
						return streamItem;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Searches only the first All Streams folder under the root, and returns null when the
		/// root has no such folder.
		/// </summary>
		private ScmTreeItem FindStreamTreeItemInAllStreams(String itemId)
		{
			foreach (TreeItem subItem in rootItem.SubItems)
			{
				if (subItem.Handle == ScmTreeItem.AllStreamsDummyHandle)
					return FindStreamTreeItem(subItem, itemId);
			}
			return null;
		}
		
		/// <summary>
		/// Returns the node in the All Components folder whose component id matches, or null when
		/// the folder or the node is absent.
		/// </summary>
		public ScmTreeItem FindComponentTreeItemInFolder(String itemId)
		{
			ScmTreeItem folderItem = GetComponentFolder ();
			if (folderItem == null)
				return null;
			
			IEnumerator<TreeItem> tabContentsIterator = folderItem.GetEnumerator ();
			tabContentsIterator.Reset ();
			while (tabContentsIterator.MoveNext ()) {
				TreeItem item = tabContentsIterator.Current;
				ScmTreeItem component = item as ScmTreeItem;
				if (component != null && component.Handle is ComponentWorkingCopy) {
					ComponentWorkingCopy comp = component.Handle as ComponentWorkingCopy;
					if(comp.ItemId.Equals(itemId))
					{
						return component;
					}
				}
			}
			return null;
		}
	}
}
