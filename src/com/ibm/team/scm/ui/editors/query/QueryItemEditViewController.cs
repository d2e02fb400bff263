using System;
using com.ibm.team.foundation.core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.scm.ui.util;
using com.ibm.team.vs.@internal.service.dto;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.scm.ui.editors.query
{
	/// <summary>
	/// This is used to edit queries and saved queries
	/// </summary>
	public abstract class QueryItemEditViewController : RtcEditViewController
	{
		/// <summary>
		/// The editor input for the query
		/// </summary>
		public QueryItemEditorInput Input { get; private set; }

		private bool saveSucceeded = false;

		private TabbedEditorDefaultCaption captionControl;

		private QueryEditorOwnerAndVisibilityTab ownerTab;

		private UserControl criteriaTab;

		private QueryEditorData editorData;

		public QueryEditorData EditorData
		{
			get
			{
				return editorData;
			}

			private set
			{
				editorData = value;
				editorData.WorkingCopy.PropertyChanged += HandleWorkingCopyChange;
			}
		}

		// The container from which we opened the query ... can be null
		private ScmTreeItem containerNode;

		// The query from which we opened the query - can be null
		private ScmTreeItem selectedQuery;

		// The ID of the editor artifact
		private string itemId;

		public QueryItemEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
			: base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
		{
			// Check if we came here from All Queries or regular container. 

			// Always create a new Scm Query inside the corresponding container (or package)
			// Found a way to find the selected node (it's in the tree view !)

			// Came here by selecting a query and then pressing 'Edit'. 
			// Clicked on the + next to the query in repo browse area and then selected a child query. 
			// Selected an individual query and added to container.

			if (parent is CustomTreeView)
			{
				setQueryOrContainer(parent as CustomTreeView);
			}
		}

		private void setQueryOrContainer(CustomTreeView treeView)
		{
			if (treeView != null)
			{
				List<object> objs = treeView.GetSelectedItems();
				if ((objs.Count == 1) && (objs[0] is ScmTreeItem))
				{
					ScmTreeItem node = objs[0] as ScmTreeItem;
					if (node.Type == ScmTreeItemType.CONTAINER)
					{
						containerNode = node;
					}
					else if (node.Type == ScmTreeItemType.SCM_QUERY_STREAM_ITEM || node.Type == ScmTreeItemType.SCM_SNAPSHOT_QUERY_ITEM || node.Type == ScmTreeItemType.SCM_BASELINE_QUERY_ITEM)
					{
						// We have a selection ... see if this is a query ... 
						selectedQuery = node;
					}
				}
			}
		}

		protected override string EditedArtifactId
		{
			get
			{
				return itemId;
			}

			set
			{
				itemId = value;
			}
		}

		/// <summary>
		/// Get the name of the query being edited
		/// </summary>
		/// <returns></returns>
		private string GetQueryName()
		{
			if (EditorData == null)
			{
				return "";
			}

			return EditorData.WorkingCopy.Name;
		}

		/// <summary>
		/// Set Editor data
		/// </summary>
		/// <param name="editorData"></param>
		public override void SetEditorData(object editorData)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Entering SetEditorData");
			this.Input = editorData as QueryItemEditorInput;
			if (Input != null)
			{
				EditedArtifactId = Input.QueryItemId;
			}
			RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Exiting SetEditorData");
		}

		/// <summary>
		/// Check if the mandatory fields have been filled in.
		/// </summary>
		/// <returns></returns>
		public override bool CheckMandatoryFields()
		{
			if (string.IsNullOrEmpty(GetQueryName()))
			{
				return false;
			}

			if (EditorData.WorkingCopy.Owner.ItemId == null)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Event listener for a query name change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NameChanged(object sender, EventArgs e)
		{
			string name = captionControl.ItemName;

			if (!string.IsNullOrEmpty(name))
			{
				name = name.Trim();
			}

			EditorData.WorkingCopy.Name = name;
		}

		private void HandleWorkingCopyChange(object sender, EventArgs e)
		{
			this.RaisePageDirty(this, e);
		}

		protected override void Cleanup()
		{
			if (captionControl != null)
			{
				captionControl.CaptionChangedEvent -= NameChanged;
			}

			if (editorData != null)
			{
				editorData.WorkingCopy.PropertyChanged -= HandleWorkingCopyChange;
			}

			base.Cleanup();
		}
			
		/// <summary>
		/// Retrieve the saved query
		/// </summary>
		/// <param name="monitor"></param>
		/// <returns></returns>
		protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Entering FetchEditDataOperation");
			// A new query is built entirely from Input, so no repository fetch or tab disabling is
			// needed; an existing one is loaded under a 100-unit monitor and the tabs are
			// re-enabled in the finally block even when loading fails.
			if (NewFlag)
			{
				QueryItemWorkingCopy workingCopy = new QueryItemWorkingCopy(Input.Repository, Input.Owner, Input.ResultType);
				InitializeSearchCriteria(workingCopy, monitor);
				EditorData = new QueryEditorData(workingCopy);
			}
            else
			{
				DisableEditorTabs();
				monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.LOAD_QUERY_MESSAGE, 100);
				try
				{
					monitor.Worked(10);
					// When the repository is missing or not logged in, the method returns without
					// setting EditorData, so GetQueryName keeps returning an empty name and the
					// caption stays on the loading message.
					if (Input.Repository == null || Input.Repository.State != TeamRepositoryState.LOGGED_IN)
					{
						return null;
					}
					ScmQueryItem itemState = FetchQueryItem(Input.Repository, Input.QueryItemId, new SubProgressMonitor(monitor, 20));
					// A missing query is reported by throwing, so the editor's fetch operation
					// fails rather than opening an empty editor for an existing ID.
					if (itemState == null)
					{
						RTCTrace.Msg(TraceLevel.Warning, string.Format("WorkspaceQueryEditViewController: Could not find query with ID {0} in repository {1}", Input.QueryItemId, Input.Repository.ConnectionInfo.RepositoryURI));
						throw new TeamRepositoryException(ScmUILibrary_VSResources.NOT_FOUND_QUERY);
					}

					SourceArtifactVisibility visibility;
					// Without a defers-to item the visibility needs no display name, so the
					// repository round trip in fetchVisibility is skipped.
					if (itemState.ReadDefersTo == null)
					{
						visibility = new SourceArtifactVisibility(itemState.ReadScope, null, null);
					}
					else 
					{
						visibility = fetchVisibility(Input.Repository, new SourceArtifactVisibility(itemState.ReadScope, itemState.ReadDefersTo.ItemId, null), new SubProgressMonitor(monitor, 10));
					}

					// Reuse existing owner input if possible
					OwnerEditorInput owner;
					// The owner from Input is reused only when it has the same item ID as the
					// stored owner and already has a name; otherwise the owner is fetched, which
					// costs a repository call.
					if (Input.Owner != null && itemState.Owner.ItemId.Equals(Input.Owner.ItemId) && Input.Owner.Name != null)
					{
						owner = Input.Owner;
					}
					else
					{
						owner = FetchOwner(Input.Repository, itemState.Owner, new SubProgressMonitor(monitor, 10));
					}

					QueryItemWorkingCopy workingCopy = new QueryItemWorkingCopy(Input.Repository, itemState, owner, visibility);
					// Search criteria are initialized after the working copy exists, and
					// EditorData is assigned last, because its setter subscribes to the working
					// copy's PropertyChanged for dirty tracking.
					InitializeSearchCriteria(workingCopy, new SubProgressMonitor(monitor, 1));
					EditorData = new QueryEditorData(workingCopy);
					RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Exiting FetchEditDataOperation");
				}
				finally
				{
					monitor.Worked(10);
					monitor.Done();
					EnableEditorTabs();
				}
			}

			return null;
		}

		/// <summary>
		/// Retrieve query item state from the repository and return the first result
		/// </summary>
		/// <param name="monitor"></param>
		/// <returns></returns>
		private ScmQueryItem FetchQueryItem(ITeamRepository repository, string queryItemId, IProgressMonitor monitor)
		{
			// One ID is requested, so the first element of the result is the requested query; this
			// indexing assumes FetchQueryItems returns at least one entry.
			return ScmClient.DefaultInstance.FetchQueryItems(repository, new string[] { queryItemId }, monitor)[0];
		}

		protected OwnerEditorInput FetchOwner(ITeamRepository repository, ScmHandle ownerHandle, IProgressMonitor monitor)
		{
			// An owner type outside the four known ones, or a project or team area lookup that
			// returns null, falls through to an UNDEFINED owner input that keeps only the item ID.
			OwnerType type = GetOwnerType(ownerHandle.ItemType);

			if (type == OwnerType.CONTRIBUTOR)
			{
				ContributorWorkingCopy handle = AdminClient.DefaultInstance.GetContributorByUUID(repository, ownerHandle.ItemId,
					new SubProgressMonitor(monitor, 40));
				return new OwnerEditorInput(handle);
			}
			else if (type == OwnerType.PROJECT_AREA)
			{
				ProjectAreaWorkingCopy projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, ownerHandle.ItemId,
					new SubProgressMonitor(monitor, 80));
				if (projectArea != null)
				{
					return new OwnerEditorInput(projectArea);
				}
			}
			else if (type == OwnerType.TEAM_AREA)
			{
				TeamAreaDTO teamArea = ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, ownerHandle.ItemId,
					new SubProgressMonitor(monitor, 80));
				if (teamArea != null)
				{
					return new OwnerEditorInput(teamArea);
				}
			}
			else if (type == OwnerType.WORKSPACE)
			{
				return new OwnerEditorInput(ScmClient.DefaultInstance.GetWorkspace(repository, ownerHandle.ItemId,
					new SubProgressMonitor(monitor, 80)));
			}

			return new OwnerEditorInput(ownerHandle.ItemId, null, null, OwnerType.UNKNOWN);
		}

		/// <summary>
		/// Load the stored query visibility given the read scope and defersTo item Id 
		/// </summary>
		/// <param name="monitor"></param>
		/// <returns></returns>
		private SourceArtifactVisibility fetchVisibility(ITeamRepository repository, SourceArtifactVisibility visibility, IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Entering FetchVisibility");
			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.FETCHING_QUERY_VISIBILITY, 100);
			try
			{
				monitor.Worked(10);
				string visibilityObjectName = null;
				// The name starts as the unknown-visibility text, so any lookup that fails or
				// returns nothing still shows a label instead of a blank.
				if (visibility.DefersToItemId != null)
				{
					visibilityObjectName = ScmUILibrary_VSResources.UNKNOWN_VISIBILITY;
					IProcessClient processClient = ProcessClient.DefaultInstance;
					// Each lookup catches and logs its own exception, so a missing or unreadable
					// process area or access group never stops the query from loading.
					if (visibility.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) || visibility.Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
					{
						// Fetch the process area
						try
						{
							ProjectAreaWorkingCopy pa = processClient.GetProjectAreaByUUID(repository, visibility.DefersToItemId, new SubProgressMonitor(monitor, 80));
							if (pa != null)
							{
								visibilityObjectName = pa.DTO.Name;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching project area in FetchComponentVisibility. " + e);
						}
					}
					else if (visibility.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
					{
						// Fetch the team area
						try
						{
							TeamAreaDTO teamArea = processClient.GetTeamAreaByUUID(repository, visibility.DefersToItemId, new SubProgressMonitor(monitor, 80));
							if (teamArea != null)
							{
								visibilityObjectName = teamArea.Name;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching team area in FetchComponentVisibility. " + e);
						}
					}
					else if (visibility.Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
					{
						// Fetch the access group
						try
						{
							List<String> ids = new List<String>();
							ids.Add(visibility.DefersToItemId);
							ScmAccessGroupList groupList = ScmClient.DefaultInstance.GetAccessGroups(repository, ids, null, new SubProgressMonitor(monitor, 80));
							if ((groupList != null) && (groupList.AccessGroups != null) && (groupList.AccessGroups.Length > 0))
							{
								visibilityObjectName = groupList.AccessGroups[0].Name;
							}
						}
						catch (Exception e)
						{
							RTCTrace.Msg(TraceLevel.Info, "ComponentEditViewController: Exception fetching access group in FetchComponentVisibility. " + e);
						}
					}
				}
				// A fresh visibility is returned instead of changing the argument, copying the
				// scope and defers-to ID and adding the resolved name, which may be null when
				// nothing defers.
				return new SourceArtifactVisibility(visibility.Visibility, visibility.DefersToItemId, visibilityObjectName);
			}
			finally
			{
				RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Exiting FetchVisibility");
				monitor.Done();
			}
		}

		/// <summary>
		/// Construct a Query editor page and add it to the UI.
		/// </summary>
		protected override void LayoutEditor()
		{
			RTCTrace.Msg(TraceLevel.Info, "Laying out the query editor");

			string name = GetQueryName();
			if (name == null)
			{
				name = "";
			}

			captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, name);
			captionControl.CaptionChangedEvent += NameChanged;

			AddCustomButtonPanel(new QueryItemEditorRunButtonControl(this));

			// Add the Criteria tab
			criteriaTab = CreateCriteriaTab();
			AddTab(ScmUILibrary_VSResources.CRITERIA_TAB_CAPTION, criteriaTab);
			DisableCriteriaTabAtStartup();

			ownerTab = new QueryEditorOwnerAndVisibilityTab(this);
			AddTab(ScmUILibrary_VSResources.OWNER_TAB_CAPTION, ownerTab);

			RTCTrace.Msg(TraceLevel.Info, "Done laying out the workspace query editor");
		}

		protected abstract UserControl CreateCriteriaTab();

		protected abstract void DisableCriteriaTabAtStartup();

		/// <summary>
		/// Display initial data in the UI
		/// </summary>
		protected override void DisplayInitialEditData()
		{
			RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Entering DisplayInitialEditData");
			if (!NewFlag)
			{
				// JustLoaded is set before the info panel is updated, so the name pushed in from
				// the loaded query is told apart from a user edit in the caption control.
				captionControl.JustLoaded = true;
				editor.UpdateDefaultInfoPanel(GetQueryName());
			}

			SetCaption(GetCaption());

			InitializeTabData();

			// This handler is attached only after the initial data is displayed, so filling in the
			// tabs does not produce validation messages.
			editor.PropertyChanged += HandleEditorPropertyChange;

			RTCTrace.Msg(TraceLevel.Verbose, "QueryItemEditViewController: Entering DisplayInitialEditData");
		}

		protected virtual void InitializeTabData()
		{
			ownerTab.InitializeData(EditorData);
		}

		/// <summary>
		/// Get the support New query name
		/// </summary>
		/// <returns></returns>
		protected abstract string GetNewQueryName();

		public override string GetCaption()
		{
			string qName = GetQueryName();
			// The caption falls back to the new-query name for a new editor, or to the loading
			// message while an existing query has not loaded yet.
			if (qName != null && qName.Length > 0)
			{
				return qName;
			}
			else
			{
				if (NewFlag)
				{
					return GetNewQueryName();
				}
				else
				{
					return CommonMessages.LOADING_MESSAGE;
				}
			}
		}

		/// <summary>
		/// Initialize the search criteria of the working copy
		/// </summary>
		/// <param name="workingCopy"></param>
		/// <param name="monitor"></param>
		protected abstract void InitializeSearchCriteria(QueryItemWorkingCopy workingCopy, IProgressMonitor monitor);

		/// <summary>
		/// Save the editor
		/// </summary>
		/// <param name="monitor"></param>
		/// <returns></returns>
		protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
		{
			RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceQueryEditViewController: Entering RunSaveOperation");
			monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(CommonMessages.Saving_Message, GetQueryName()), 20);
			ScmQueryItem savedQuery = new ScmQueryItem();
			try
			{
				// saveSucceeded is reset before every attempt and set only once SaveQuery returns;
				// DoPostSave uses it to tell a failed save apart from a saved query whose folder
				// add failed.
				saveSucceeded = false;
				DisableEditorTabs();
				savedQuery = ScmClient.DefaultInstance.SaveQuery(EditorData.Repository, EditorData.WorkingCopy.GetSaveParms(), new SubProgressMonitor(monitor, 10));
				saveSucceeded = true;

				// New Query Saved .... Add to container ... if container node selected. 
				if (NewFlag && (containerNode != null))
				{
					ScmTreeItem item = containerNode;
					ContainerWrapper containerWrapper = item.Handle as ContainerWrapper;
					string containerID = containerWrapper.ItemId;
					ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(containerWrapper.RepositoryURL);

					// Use the container data connection code to add this to the container
					List<string> queryID = new List<string>();
					queryID.Add(savedQuery.ItemId);

					List<string> namespaceURI = new List<string>();
					namespaceURI.Add("com.ibm.team.scm");

					List<string> namespaceVersions = new List<string>();
					namespaceVersions.Add("QueryItem");

					ContainerDataProvider.DefaultInstance.addToContainerHelper(containerID, queryID, namespaceURI, namespaceVersions, repo, new SubProgressMonitor(monitor, 10));
				}

				return savedQuery;
			}
			finally
			{
				RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceQueryEditViewController: Exiting RunSaveOperation");
				monitor.Done();
			}
		}

		/// <summary>
		/// Do the clean up after the save operation
		/// </summary>
		/// <param name="arg"></param>
		/// <param name="result"></param>
		/// <param name="error"></param>
		protected override void DoPostSave(object arg, object result, bool isCancelled, Exception error)
		{
			try
			{
				RTCTrace.Msg(TraceLevel.Verbose, "WorkspacQueryeEditViewController: Entering DoPostSave");
				if (isCancelled)
				{
					return;
				}

				if (error != null)
				{
					// Any failure other than a refused permission is reported in the else
					// branch below, which re-enables the editor.
					if (error is TeamRepositoryException && (error as TeamRepositoryException).RemoteExceptionType.Equals("com.ibm.team.repository.common.PermissionDeniedException"))
					{
						// Close the editor if the query was saved
						if (saveSucceeded)
						{
							CloseEditor(false);
						}

						// Show the user a huge, obnoxious error dialog that the save failed
						if (NewFlag && !saveSucceeded)
						{
							WPFUtil.ShowModalDialog(new ErrorDialog(editor, ScmUILibrary_VSResources.Query_Permission_Changed_Visibility_Error_Title, new Status(Severity.ERROR, error.Message)));
						}
						else if (NewFlag && (containerNode != null) && saveSucceeded)
						{
							// Let the user know that they don't have permissions to add the query to the container ... but query has been saved. 
							WPFUtil.ShowModalDialog(new ErrorDialog(editor, ScmUILibrary_VSResources.NO_FOLDER_PERMISSIONS_TITLE, new Status(Severity.ERROR, string.Format(ScmUILibrary_VSResources.CANNOT_CREATE_QUERY_UNDER_FOLDER_MESSAGE, GetQueryName()))));
						}
						else
						{
							MessageDialog.Warn(editor, ScmUILibrary_VSResources.Query_Permission_Changed_Visibility_Error_Title, ScmUILibrary_VSResources.Query_Permission_Changed_Visibility_Error);
							RTCTrace.Msg(TraceLevel.Warning, "Error editing query " + error);
						}
					}
					else
					{
						// This allows the save button to be enabled again, but leaves the editor open on the off chance that the problem 
						// was just some kind of conflict problem.
						editor.Dirty = true;
						EnableEditorTabs();

						string title = ScmUILibrary_VSResources.Save_Query_Failed_Title;
						string message = string.Format(ScmUILibrary_VSResources.Save_Query_Failed_Message, GetQueryName());
						ExceptionHandler.Handle(Parent, title, message, error);
					}
				}
				else
				{
                    // Query saved successfully ...
					if (editor.Dirty)
					{
						SetCaption(GetQueryName());
						// Once the data has been saved, we need to update the UI with the final revisions of the saved items
						ScmQueryItem queryItem = (ScmQueryItem)result;

						// Working copy and Input both take the saved item's final state before the
						// views are refreshed, so later saves work from the server's current
						// revision.
						EditorData.UpdateAfterSave(queryItem);
						Input.UpdateAfterSave(queryItem, EditorData.WorkingCopy.Owner);
						// For a query that was new, the artifact ID is empty until the first
						// successful save and is taken from the saved working copy.
						if (EditedArtifactId == null)
						{
							EditedArtifactId = EditorData.WorkingCopy.ItemId;
						}
						// If we had opened the editor under a container ..., refresh the container.
						Boolean allQueriesRefreshed = true;
						if (containerNode != null)
						{
							new OperationRunner<object, object>(new HiddenProgressViewer()).
										Run((os, monitor) =>
												{
													ContainerDataProvider.DefaultInstance.refresh_container(containerNode, monitor);
													return null;
												}, null, null);
						}
						else if (selectedQuery != null)
						{
							// Update the selected query in the view ...
							new OperationRunner<object, object>(new HiddenProgressViewer()).
										Run((os, monitor) =>
										{
											ScmQueryDataProvider.DefaultInstance.UpdateTANViewAfterEditOrRenameQuery(selectedQuery, queryItem, true, monitor);
											return null;
										}, null, null);
							allQueriesRefreshed = false;
						}

						// Check if the All Source Control Queries node in the tree is loaded ... and refresh that one too !
						if (allQueriesRefreshed)
						{
							TreeItem allQueriesRootNode = ScmQueryDataProvider.DefaultInstance.getAllSourceControlQueriesNode(queryItem);
							// The root node is null when that part of the tree has not been
							// loaded, and then nothing is refreshed.
							if (allQueriesRootNode != null)
							{
								new OperationRunner<object, object>(new HiddenProgressViewer()).
											Run((os, monitor) =>
													{
														ContainerDataProvider.DefaultInstance.refresh_container(allQueriesRootNode, monitor);
														return null;
													}, null, null);
							}
						}
					}
					EnableEditorTabs();
					editor.Dirty = false;
				} // end of else

			}
			catch (Exception e)
			{
				RTCTrace.Msg(TraceLevel.Info, "WorkspaceQueryEditViewController: Exception running DoPostSave " + e);
			}
			finally
			{
				RTCTrace.Msg(TraceLevel.Verbose, "WorkspaceQueryEditViewController: Exiting DoPostSave");
			}
		}

		/// <summary>
		/// Given an owner type as defined by the repository string, convert it into the java 
		/// like class that the search query users
		/// </summary>
		/// <returns>OwnerType</returns>
		private static OwnerType GetOwnerType(string itemType)
		{
			// Matching ignores case, so "TeamArea" and "teamarea" both map to TEAM; a null
			// itemType would throw here.
			if (itemType.Equals("teamarea", StringComparison.OrdinalIgnoreCase))
			{
				return OwnerType.TEAM_AREA;
			}
			else if (itemType.Equals("projectarea", StringComparison.OrdinalIgnoreCase))
			{
				return OwnerType.PROJECT_AREA;
			}
			else if (itemType.Equals("contributor", StringComparison.OrdinalIgnoreCase))
			{
				return OwnerType.CONTRIBUTOR;
			}
			else if (itemType.Equals("Workspace", StringComparison.OrdinalIgnoreCase))
			{
				return OwnerType.WORKSPACE;
			}
			else
			{
				return OwnerType.UNKNOWN;
			}
		}

		/// <summary>
		/// Determine if the save button should be enabled or not
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected void HandleEditorPropertyChange(Object sender, PropertyChangedEventArgs args)
		{
			// The validation message tracks EnableSave: with saving enabled it is cleared, and
			// with saving disabled a missing owner is the only cause named, any other cause
			// showing no message.
			if (sender == editor && args.PropertyName.Equals("EnableSave"))
			{
				if (editor.EnableSave)
				{
					SetValidationError(null);
					return;
				}

				if (EditorData.WorkingCopy.Owner.ItemId == null)
				{
					SetValidationError(ScmUILibrary_VSResources.NO_OWNER_SPECIFIED);
				}
				else
				{
					SetValidationError(null);
				}
			}
		}

		protected abstract void EnableEditorTabs();

		protected abstract void DisableEditorTabs();

		public void RunQuery()
		{
			// The query runs with the working copy's current criteria, including edits not yet
			// saved.
			Input.QueryRunner.RunQuery(EditorData.Repository, EditorData.WorkingCopy.SearchCriteria);
		}
	}
}
