/*
 * Runs a file-name search over one workspace and fills an observable list with one view object per
 * file or symbolic link found. Compute drives GetFiles, which loads the workspace and builds the
 * name-pattern query from the stored criteria. It then asks the server for matching entries and
 * fetches version identifiers for all matches in one call. For each component that has entries it
 * caches that component's locks, and only then builds the view objects for those entries. The lock
 * cache created for a run is handed to every result of that run, so results read and refresh their
 * lock state through it.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace com.ibm.team.scm.ui.searchdata
{
	public class FileSearchData : ISearchInput
	{	
		private readonly string id;
		private readonly string rURL;
		/// <summary>
		/// Holds the results of the latest run. GetFiles clears it first, so a second Compute
		/// replaces the results rather than appending to them, and observers see items added one at
		/// a time.
		/// </summary>
		private readonly ObservableCollection<ISearchResultObject> resultCollection = new ObservableCollection<ISearchResultObject>();
		
		private readonly ParmsFileSearchCriteria searchCriteria;
		
		private readonly ITeamRepository repository;
		/// <summary>
		/// Replaced by a new cache on every run that finds the workspace. Each FileViewObject from
		/// that run keeps a reference to this same instance.
		/// </summary>
		public LockedRepositoryItemsCache LockedItemsCache;
		
		public FileSearchData(string id, ParmsFileSearchCriteria searchCriteria, ITeamRepository repository)
		{
			this.id = id;
			rURL = repository.ConnectionInfo.RepositoryURI;
		this.searchCriteria = searchCriteria;
		this.repository = repository;
		}
		
		public string Description
		{
			get { return id; }
		}
		
		public ObservableCollection<ISearchResultObject> SearchEntries 
		{
			get { return resultCollection; }
		}

		/// <summary>
		/// Reserves 70 units, reports 10 at once and gives 50 to GetFiles. Cancellation is checked
		/// here only after GetFiles has returned.
		/// </summary>
		public void Compute(IProgressMonitor topMonitor)
		{
			IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, SCMUILibraryResources.FetchingFiles, 70);
			monitor.Worked(10);

			GetFiles(new SubProgressMonitor(monitor, 50));
			ProgressMonitorUtil.CheckCancel(monitor);
			monitor.Done();
			
		}
		
		private void GetFiles(IProgressMonitor topMonitor)
		{
			// Cleared before any server call, so a failed run leaves the list empty or holding
			// only what was added before the failure.
			resultCollection.Clear();			
			IProgressMonitor monitor = ProgressMonitorUtil.BeginWork(topMonitor, SCMUILibraryResources.FetchingFiles, 100);
			try{
				ScmClient scmClient = ScmClient.DefaultInstance;
				
				// The search location is used as a workspace id. When this lookup returns null,
				// the search ends with no results and no error.
				WorkspaceDTO workspace = scmClient.GetWorkspace(this.repository, searchCriteria.locationItemId, new SubProgressMonitor(monitor, 10));
				if(workspace != null){
					// The cache is keyed by this workspace. It must exist before the per-component
					// lock caching and the view-object creation below, because both read it.
					LockedItemsCache = new LockedRepositoryItemsCache(this.repository, workspace.Workspace.ItemId);
					ItemHandle contextItem = new ItemHandle();
					contextItem.StateId = workspace.Workspace.StateId;
					contextItem.ItemId = workspace.Workspace.ItemId;
					contextItem.TypeName = "Workspace";

					// The context handle supplies the item id and type of the workspace being
					// searched. Its state id is set but is not copied into the query by
					// createVersionalChildren.
					ParmsGetWorkspaceFindVersionablesByNamePattern paramsGetWorkspaceFindVersionablesByNamePattern = createVersionalChildren(workspace, contextItem);

					ScmComponentFolderEntryReportList scmComponentFolderEntryReportList = scmClient.getWorkspaceFindVersionablesByNamePattern(this.repository, paramsGetWorkspaceFindVersionablesByNamePattern, new SubProgressMonitor(monitor, 30));
					// Nothing further runs when the server returns no report list, no report
					// array, or an empty one.
					if(scmComponentFolderEntryReportList != null && scmComponentFolderEntryReportList.FolderEntryReports != null && scmComponentFolderEntryReportList.FolderEntryReports.Length > 0){

						//get versionableIdentifier
						Dictionary<String, ScmVersionableIdentifier> versionableIdentifiers = getAllVersionablesMap(scmComponentFolderEntryReportList.FolderEntryReports, scmClient, new SubProgressMonitor(monitor, 10));

						foreach(ScmComponentFolderEntryReport scmComponentFolderEntryReport in scmComponentFolderEntryReportList.FolderEntryReports)
						{
							if(scmComponentFolderEntryReport.Entries != null){

								// A component's locks are cached before its entries become view
								// objects, because each view object reads its lock state from the
								// cache when it is created. The 50 progress units are split by
								// integer division: for example, three reports get 16 units each,
								// 48 in total.
								LockedItemsCache.CacheLocksForComponent(scmComponentFolderEntryReport.ComponentItemId, new SubProgressMonitor(monitor, 50 / scmComponentFolderEntryReportList.FolderEntryReports.Length));
								
								foreach(ScmFolderEntry entry in scmComponentFolderEntryReport.Entries){

									// The entry key serves both as the displayed path and as the
									// source of the file name. The version identifier is looked up
									// by the entry's state id in the map built above.
									resultCollection.Add(createViewObject(entry, workspace, getComponent(workspace, scmComponentFolderEntryReport.ComponentItemId), entry.Key, versionableIdentifiers[entry.Value.StateId]));
								}
							}
							
						}
					}
				}
				
				ProgressMonitorUtil.CheckCancel(monitor);
			}catch(Exception e){
				// Any exception raised in the try block is only traced as a warning and is not
				// rethrown, so Compute completes normally even when the search failed.
				RTCTrace.Msg(TraceLevel.Warning, "FileSearchData::GetFiles: error " + e);
			} finally{
				monitor.Done();
			}
			
		}
		
		/// <summary>
		/// Collects the state id of every entry across all reports and resolves them all in one
		/// server request, returning a map from state id to identifier. Reports with no entries add
		/// nothing, and a null reply or an empty identifier array gives an empty map.
		/// </summary>
		private Dictionary<String, ScmVersionableIdentifier> getAllVersionablesMap(ScmComponentFolderEntryReport[] entryReport, ScmClient scmClient, IProgressMonitor monitor)
		{
	    		ParmsGetVersionableIdentifiers versionableParams = new ParmsGetVersionableIdentifiers();
			
			Dictionary<String, ScmVersionableIdentifier> versionableIdentifiers = new Dictionary<String, ScmVersionableIdentifier>();
			List<string> uuidList = new List<string>();
			
			foreach(ScmComponentFolderEntryReport sfeport in entryReport)
			{
				if(sfeport.Entries != null){
					
					foreach(ScmFolderEntry entry in sfeport.Entries){									
						uuidList.Add(entry.Value.StateId);
					}
				}					
			}
			
			versionableParams.versionableStateIds = uuidList.Select(e => e.ToString()).ToArray();
			
			ScmVersionableIdentifierList scmVersionableIdentifierList = scmClient.postGetVersionableIdentifiers(this.repository, versionableParams, new SubProgressMonitor(monitor, 10));
			
			if(scmVersionableIdentifierList != null && scmVersionableIdentifierList.VersionableIdentifiers.Length > 0)
			{
				
				foreach(ScmVersionableIdentifier scmVersionableIdentifier in scmVersionableIdentifierList.VersionableIdentifiers)
				{
					// The reply must contain each state id only once, because Dictionary.Add
					// throws on a repeated key.
					versionableIdentifiers.Add(scmVersionableIdentifier.StateId, scmVersionableIdentifier);
				}
			}

			return versionableIdentifiers;		
		}
		
		/// <summary>
		/// Builds the query in the workspace context. The scope is every component of the workspace
		/// when the criteria name none, and only the named component otherwise. The name pattern,
		/// case sensitivity and result limit are copied directly from the criteria.
		/// </summary>
		private ParmsGetWorkspaceFindVersionablesByNamePattern createVersionalChildren(WorkspaceDTO workspace, ItemHandle contextItem)
		{	
			ParmsGetWorkspaceFindVersionablesByNamePattern paramsGetWorkspaceFindVersionablesByNamePattern = new ParmsGetWorkspaceFindVersionablesByNamePattern();
			paramsGetWorkspaceFindVersionablesByNamePattern.contextItemId = contextItem.ItemId;
			paramsGetWorkspaceFindVersionablesByNamePattern.contextItemType = contextItem.TypeName;
			paramsGetWorkspaceFindVersionablesByNamePattern.contextItemNamespace = "com.ibm.team.scm";
			List<string> paths = new List<string>();
			
			if(searchCriteria.componentItemId == null){
				foreach (Component component in workspace.Components)
				{
					paths.Add(component.ItemId);
				}
				
			} else {
				paths.Add(searchCriteria.componentItemId);
			}
			paramsGetWorkspaceFindVersionablesByNamePattern.componentItemIds = paths.ToArray();
			paramsGetWorkspaceFindVersionablesByNamePattern.namePattern = searchCriteria.name;
			paramsGetWorkspaceFindVersionablesByNamePattern.isNamePatternCaseSensitive = searchCriteria.isNameCaseSensitive;
			paramsGetWorkspaceFindVersionablesByNamePattern.maxResult = searchCriteria.length;
			return paramsGetWorkspaceFindVersionablesByNamePattern;
		}

		/// <summary>
		/// Searches the workspace's components linearly by item id and returns null when none
		/// matches.
		/// </summary>
		private Component getComponent(WorkspaceDTO workspace, string componentId)
		{
			foreach (Component component in workspace.Components)
			{
				if (component.ItemId.Equals(componentId))
					return component;
			}

			return null;
		}

		/// <summary>
		/// Only entries whose type name is exactly the file item type become FILE results; every
		/// other type becomes SYM_LINK. Both branches fill the same fields. updateForLock runs last
		/// because it reads the item id, which comes from the FileItem or SymLinkItem assignment.
		/// </summary>
		private FileViewObject createViewObject(ScmFolderEntry entry, WorkspaceDTO workspace, Component component, string path, ScmVersionableIdentifier versionableIdentifiers)
		{
			if (entry.Value.TypeName.Equals("com.ibm.team.filesystem.FileItem"))
			{
				// file result

				ComponentWrapper compWrapper = GetComponentWrapper(workspace.Workspace, component);
				FileViewObject fileData = new FileViewObject(repository, entry, compWrapper, FileViewObject.ItemType.FILE, workspace.Workspace.Stream, LockedItemsCache);	
				fileData.FileItem = getVersionable(entry) as FileItem;
				fileData.FileName = fileData.FileItem.Name;
				fileData.LocationName = workspace.Workspace.Name;
				fileData.Component = component.Name;
				fileData.Path = path;
				fileData.workspaceId = workspace.Workspace.ItemId;
				fileData.VersionDto = versionableIdentifiers;
				fileData.updateForLock();
				

				return fileData;
			} else {
				// symlink result

				ComponentWrapper compWrapper = GetComponentWrapper(workspace.Workspace, component);
				FileViewObject fileData = new FileViewObject(repository, entry, compWrapper, FileViewObject.ItemType.SYM_LINK, workspace.Workspace.Stream, LockedItemsCache);
				fileData.SymLinkItem = getVersionable(entry) as SymbolicLink;
				fileData.FileName = fileData.SymLinkItem.Name;
				fileData.LocationName = workspace.Workspace.Name;
				fileData.Component = component.Name;
				fileData.Path = path;
				fileData.workspaceId = workspace.Workspace.ItemId;
				fileData.VersionDto = versionableIdentifiers;
				fileData.updateForLock();
				

				return fileData;
			}
		}

		/// <summary>
		/// Builds a local versionable from the entry's ids and type and names it after the last
		/// path segment of the key. For example, "/src/a.txt" gives "a.txt". A key with no slash
		/// gives the whole key, because LastIndexOf returns -1 and the substring starts at 0.
		/// </summary>
		private Versionable getVersionable(ScmFolderEntry entry)
		{
			Versionable tempVersionable = null;

			if (entry.Value.TypeName.Equals("com.ibm.team.filesystem.FileItem"))
			{
				tempVersionable = new FileItem();
			} else{
				tempVersionable = new SymbolicLink();
			}

			tempVersionable.ItemId = entry.Value.ItemId;
			tempVersionable.StateId = entry.Value.StateId;
			tempVersionable.TypeName = entry.Value.TypeName;
			string rs = entry.Key;
			
			tempVersionable.Name = rs.Substring(entry.Key.LastIndexOf("/") + 1);

			return tempVersionable;

		}

		/// <summary>
		/// Pairs the workspace wrapper with the component's sync data when the wrapper's describing
		/// DTO is a workspace sync DTO that lists this component. Otherwise the component wrapper
		/// receives null sync data.
		/// </summary>
		private ComponentWrapper GetComponentWrapper(Workspace workspace, Component component)
		{
			WorkspaceWrapper workspaceWrapper = GetWorkspaceWrapper(workspace);

			WorkspaceSyncDTO workspaceDTO = workspaceWrapper.DescribingDTO as WorkspaceSyncDTO;
			ComponentSyncDTO componentDTO = null;
			if (workspaceDTO != null && workspaceDTO.Components != null)
			{
				foreach (ComponentSyncDTO dto in workspaceDTO.Components)
				{
					if (component.ItemId.Equals(dto.ComponentItemId))
					{
						componentDTO = dto;
						break;
					}
				}
			}

			ComponentWrapper wrapper = new ComponentWrapper(workspaceWrapper, component.ItemId, component.Name, componentDTO, searchCriteria.contextType);
			wrapper.ViewHint = WrapperViewContext.All;
			return wrapper;
		}

		/// <summary>
		/// Returns null when the criteria carry no location id. Otherwise the wrapper takes its id
		/// from the criteria's location id, not from the workspace item.
		/// </summary>
		private WorkspaceWrapper GetWorkspaceWrapper(Workspace workspace)
		{
			if (searchCriteria.locationItemId == null)
			{
				return null;
			}
			WorkspaceWrapper wrapper = new WorkspaceWrapper(rURL, searchCriteria.locationItemId, workspace.Name, workspace, null, workspace.Stream);
			wrapper.ViewHint = WrapperViewContext.All;
			return wrapper;
		}
	}
}
