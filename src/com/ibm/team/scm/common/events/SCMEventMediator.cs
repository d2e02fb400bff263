/*
 * Serves as one shared hub through which client code announces workspace, stream, component,
 * snapshot, change set, resource, folder, baseline and preference operations. Interested views
 * subscribe to the public events, reaching the single lazily created instance through
 * DefaultInstance. A caller runs the matching On... method after an operation, which builds the
 * argument object and raises the event only when a handler is attached. Most raisers invoke the
 * delegate directly, so a throwing handler stops the rest. The change set, resource unlock,
 * resource transfer and component rename raisers call each handler separately and trace failures.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.common.events
{
	/// <summary>
	/// Simplistic mediator support to notify interested parties of specific workspace operations.
	/// </summary>
	public class ScmEventMediator
	{
		/// <summary>
		/// Created on the first read of DefaultInstance. The private constructor means no other
		/// code can create a second instance.
		/// </summary>
		private static ScmEventMediator instance = null;
		/// <summary>
		/// Guards only the null check and the creation. Two threads reading DefaultInstance at once
		/// still get one instance, and the constructor's process-event subscription is made once.
		/// </summary>
		private static object lockInstance = new object();

		public static ScmEventMediator DefaultInstance
		{
			get
			{
				// Takes the lock on every read, not just the first. Creation therefore stays
				// single even under concurrent first access. The return after the lock reads a
				// field that nothing here clears once it is set.
				lock (lockInstance)
				{
					if (instance == null)
						instance = new ScmEventMediator();
				}
				return instance;
			}
		}


		/// <summary>
		/// Each event below is raised only through its matching On... method. Subscribers stay
		/// referenced by this long-lived singleton until they unsubscribe.
		/// </summary>
		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceCreated;

		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceDeleted;

		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceRefreshed;

		public event EventHandler<WorkspaceOperationEventArgs> WorkspaceRenamed;

		public event EventHandler<WorkspaceOwnerChangedEventArgs> WorkspaceOwnerChanged;

		public event EventHandler<WorkspaceOperationEventArgs> RefreshComponentsForWorkspace;

		public event EventHandler<WorkspaceRepositoryEventArgs> WorkspaceGroupRefreshed;

		public event EventHandler<EventArgs> WorkspaceGroupsRefreshed;

		public event EventHandler<EventArgs> AllRepoWorkspacesNodeRefreshed;

		/// <summary>
		/// Raised by OnLCSOpen, always with the mediator as sender and empty EventArgs.
		/// </summary>
		public event EventHandler<EventArgs> LCSOpenClicked;

		public event EventHandler<ComponentOperationEventArgs> ComponentCreated;

		public event EventHandler<ComponentOperationEventArgs> ComponentAdded;

		public event EventHandler<ComponentOperationEventArgs> ComponentDeleted;

		public event EventHandler<ComponentOperationEventArgs> ComponentRenamed;

		public event EventHandler<ChangeComponentOwnerOperationEventArgs> ComponentOwnerChanged;

		public event EventHandler<ChangeComponentAccessOperationEventArgs> ComponentAccessChanged;

		public event EventHandler<ComponentOperationEventArgs> ComponentHierarchyChanged;

		public event EventHandler<AddBaselinedComponentInEditorEventArgs> BaselinedComponentAddedInEditor;

		public event EventHandler<AddSnapshotInEditorEventArgs> SnapshotAddedInEditor;

		public event EventHandler<AddWorkspaceComponentsInEditorEventArgs> WorkspaceComponentsAddedInEditor;

		/// <summary>
		/// Separate from ComponentOwnerChanged. Its arguments are built by the constructor overload
		/// that takes no editorContext argument.
		/// </summary>
		public event EventHandler<ChangeComponentOwnerOperationEventArgs> ComponentOwnerChangedInEditor;

		public event EventHandler<SnapshotDeleteEventArgs> SnapshotDeleted;

		public event EventHandler<StreamOperationEventArgs> StreamCreated;

		public event EventHandler<StreamOperationEventArgs> StreamRefreshed;
		
		public event EventHandler<StreamOperationEventArgs> StreamRenamed;

		public event EventHandler<StreamOperationEventArgs> StreamDeleted;

		public event EventHandler<StreamOwnerChangedEventArgs> StreamOwnerChanged;

		public event EventHandler<StreamOperationEventArgs> RefreshComponentsForStream;

		public event EventHandler<ProjectAreaOperationEventArgs> StreamsRefreshed;

		public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsRefreshed;

		public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsResumed;
		
		public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsSuspended;
		
		public event EventHandler<ChangeSetOperationEventArgs> ChangeSetsDiscarded;

		public event EventHandler<ChangeSetOperationEventArgs> SuspendedChangeSetsDiscarded;

		public event EventHandler<ResourceUnlockEventArgs> ResourceUnlocked;

		public event EventHandler<ResourceTransferEventArgs> ResourceTransferred;

		public event EventHandler<ScmPreferencesEventArgs> ScmPreferencesChanged;

		public event EventHandler<EventArgs> VersionIdPreferencesChanged;

        public event EventHandler<ShareDisconnectFolderEventArgs> FoldersShared;
        
        public event EventHandler<ShareDisconnectFolderEventArgs> FoldersDisconnected;

        public event EventHandler<ResourcesOutOfSyncEventArgs> ResourcesOutOfSync;

        public event EventHandler<BaselineUpdateArgs> BaselineUpdated;

        public event EventHandler<ComponentLockStatusChangeEventArgs> ComponentLockStatusChanged;

        public event EventHandler<FlowTargetAddedEventArgs> FlowTargetsAdded;

        /// <summary>
        /// Runs once, from DefaultInstance. No code here removes the subscription, so process-side
        /// workspace group refreshes are re-raised as WorkspaceGroupsRefreshed for as long as the
        /// subscription lasts.
        /// </summary>
        private ScmEventMediator()
		{
			//Listen to process util's events for workspace group refresh notifications.
			ProcessEventMediator.WorkspaceGroupsRefreshed += new Action(OnWorkspaceGroupsRefreshed);
		}

		// non-thread-safe; for client side use only
		public void OnWorkspaceCreated(object sender, WorkspaceWorkingCopy workspace)
		{
			// A field-like event with no handlers is null. The test skips both the call and
			// building the argument object when nobody listens.
			if (WorkspaceCreated != null)
                WorkspaceCreated(sender, new WorkspaceOperationEventArgs(workspace));
		}

		// non-thread-safe; for client side use only
		public void OnWorkspaceDeleted(object sender, List<WorkspaceWorkingCopy> workspaces)
		{
			if (WorkspaceDeleted != null)
			{
				// Raises one event per workspace in list order, each with its own argument object.
				// An empty list raises nothing. A null list throws from foreach, but only when a
				// handler is attached.
				foreach (WorkspaceWorkingCopy workspace in workspaces)
				{
                    WorkspaceDeleted(sender, new WorkspaceOperationEventArgs(workspace));
				}
			}
		}

        /// <summary>
        /// Overload for a new workspace that comes with components. A null component list leaves
        /// the arguments' empty default list in place.
        /// </summary>
        public void OnWorkspaceCreated(object sender, WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components)
        {
            if (WorkspaceCreated != null)
                WorkspaceCreated(sender, new WorkspaceOperationEventArgs(workspace, components));
        }

        public void OnWorkspaceRefreshed(object sender, WorkspaceWorkingCopy workspace)
        {
            if (WorkspaceRefreshed != null)
                WorkspaceRefreshed(sender, new WorkspaceOperationEventArgs(workspace));
        }

        /// <summary>
        /// Sender-less variant, so subscribers see the mediator itself as sender. The same applies
        /// to every overload below that omits a sender parameter.
        /// </summary>
        public void OnWorkspaceRefreshed(WorkspaceWorkingCopy workspace)
		{
			if (WorkspaceRefreshed != null)
				WorkspaceRefreshed(this, new WorkspaceOperationEventArgs(workspace));
		}

		public void OnRefreshComponentsForWorkspace(object sender, WorkspaceWorkingCopy workspace)
		{
			if (RefreshComponentsForWorkspace != null)
				RefreshComponentsForWorkspace(sender, new WorkspaceOperationEventArgs(workspace));
		}

		/// <summary>
		/// The previous contributor travels with the workspace in the arguments. The sender is
		/// always the mediator.
		/// </summary>
		public void OnWorkspaceOwnerChanged(
			WorkspaceWorkingCopy workspace,
			ContributorWorkingCopy oldContributor)
		{
			if (WorkspaceOwnerChanged != null)
				WorkspaceOwnerChanged(this, new WorkspaceOwnerChangedEventArgs(workspace, oldContributor));
		}

		public void OnAllRepoWorkspacesNodeRefreshed(object sender)
		{
			if (AllRepoWorkspacesNodeRefreshed != null)
				AllRepoWorkspacesNodeRefreshed(sender, new EventArgs());
		}

		/// <summary>
		/// Carries only the repository, wrapped in WorkspaceRepositoryEventArgs. It raises a
		/// different event from the WorkspaceGroupsRefreshed methods below.
		/// </summary>
		public void OnWorkspaceGroupRefreshed(object sender, ITeamRepository repository)
		{
			if (WorkspaceGroupRefreshed != null)
				WorkspaceGroupRefreshed(sender, new WorkspaceRepositoryEventArgs(repository));
		}

		/// <summary>
		/// Target of the process mediator subscription made in the constructor. The mediator is the
		/// sender because that process event supplies none.
		/// </summary>
		public void OnWorkspaceGroupsRefreshed()
		{
			if (WorkspaceGroupsRefreshed != null)
				WorkspaceGroupsRefreshed(this, new EventArgs());
		}
        
        /// <summary>
        /// Only the workspace item id travels with the event. A handler needing more workspace data
        /// has to look it up from that id.
        /// </summary>
        public void OnFlowTargetsAdded(string workspaceItemId)
        {
            if (FlowTargetsAdded != null)
                FlowTargetsAdded(this, new FlowTargetAddedEventArgs(workspaceItemId));
        }

		public void OnLCSOpen()
		{
			if (LCSOpenClicked != null)
				LCSOpenClicked(this, new EventArgs());
		}

		/// <summary>
		/// Raises the same event as the parameterless overload, but with the caller as sender. A
		/// handler can compare sender to tell this call from one forwarded by the process
		/// subscription.
		/// </summary>
		public void OnWorkspaceGroupsRefreshed(object sender)
		{
			if (WorkspaceGroupsRefreshed != null)
				WorkspaceGroupsRefreshed(sender, new EventArgs());
		}

		public void OnWorkspaceRenamed(object sender, WorkspaceWorkingCopy workspace)
		{
			if (WorkspaceRenamed != null)
				WorkspaceRenamed(sender, new WorkspaceOperationEventArgs(workspace));
        }

		/// <summary>
		/// Passes the repository, workspace and component list unchanged to
		/// ComponentOperationEventArgs; this overload takes no editorContext flag.
		/// </summary>
		public void OnComponentAdded(
			object sender, 
			ITeamRepository repository,
			Workspace workspace,
			List<ComponentWorkingCopy> components)
		{
			if (ComponentAdded != null)
				ComponentAdded(sender, new ComponentOperationEventArgs(repository, workspace, components));
		}

		/// <summary>
		/// Forwards to the five-argument overload with editorContext set to false.
		/// </summary>
		public void OnComponentCreated(
            object sender,
            ITeamRepository repository,
            Workspace workspace,
            List<ComponentWorkingCopy> components)
        {
            OnComponentCreated(sender, repository, workspace, components, false);
		}

        /// <summary>
        /// Full overload that the four-argument form delegates to. The editorContext value is
        /// handed to the arguments so handlers can read it.
        /// </summary>
        public void OnComponentCreated(
            object sender,
            ITeamRepository repository,
            Workspace workspace,
            List<ComponentWorkingCopy> components,
	        bool editorContext)
        {
            if (ComponentCreated != null)
                ComponentCreated(sender, new ComponentOperationEventArgs(repository, workspace, components, editorContext));
        }

		/// <summary>
		/// Hierarchical overload. It builds the arguments from IHierarchicalComponentWorkingCopy
		/// items through a constructor that takes no editorContext.
		/// </summary>
		public void OnComponentCreated(
			object sender, 
			ITeamRepository repository,
			Workspace workspace,
			List<IHierarchicalComponentWorkingCopy> hComponents)
		{
			if (ComponentCreated != null)
				ComponentCreated(sender, new ComponentOperationEventArgs(repository, workspace, hComponents));
		}

		// non-thread-safe; for client side use only
		public void OnComponentDeleted(
			object sender, 
			ITeamRepository repository,
			Workspace workspace,
			List<ComponentWorkingCopy> components)
		{
            // Same delegation as OnComponentCreated: editorContext defaults to false.
            OnComponentDeleted(sender, repository, workspace, components, false);
        }

		// non-thread-safe; for client side use only
		public void OnComponentDeleted(
            object sender,
            ITeamRepository repository,
            Workspace workspace,
            List<ComponentWorkingCopy> components,
	        bool editorContext)
        {
            if (ComponentDeleted != null)
                ComponentDeleted(sender, new ComponentOperationEventArgs(repository, workspace, components, editorContext));
		}

		/// <summary>
		/// Hierarchical counterpart of the deletion raiser, built from
		/// IHierarchicalComponentWorkingCopy items.
		/// </summary>
		public void OnComponentDeleted(
			object sender, 
			ITeamRepository repository,
			Workspace workspace,
			List<IHierarchicalComponentWorkingCopy> hComponents)
		{	
			if (ComponentDeleted != null)
				ComponentDeleted(sender, new ComponentOperationEventArgs(repository, workspace, hComponents));
		}

		/// <summary>
		/// Id-only variant. The mediator is the sender, and the arguments carry component id
		/// strings instead of working copies.
		/// </summary>
		public void OnComponentDeleted(
			ITeamRepository repository,
			Workspace workspace,
			List<string> componentIds)
		{
			if (ComponentDeleted != null)
				ComponentDeleted(this, new ComponentOperationEventArgs(repository, workspace, componentIds));
		}

		public void OnComponentRenamed(
			object sender,
			ITeamRepository repository,
			Workspace workspace,
			List<ComponentWorkingCopy> components)
		{
            // Delegates with editorContext false, so the guarded per-handler loop below handles
            // both forms.
            OnComponentRenamed(sender, repository, workspace, components, false);
		}
	
		public void OnComponentRenamed(
            object sender,
            ITeamRepository repository,
            Workspace workspace,
            List<ComponentWorkingCopy> components,
	        bool editorContext)
        {
            if (ComponentRenamed != null)
            {
                // Copies the invocation list so each handler is called on its own. A handler that
                // throws is traced at warning level, and the remaining handlers still run.
                Delegate[] delegates = ComponentRenamed.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        // Rebuilds the argument object for each handler, though the component list
                        // inside it is the caller's same instance. DynamicInvoke wraps a handler's
                        // exception in TargetInvocationException, whose message is the one traced.
                        del.DynamicInvoke(
                            new object[] 
                            { 
                                sender, new ComponentOperationEventArgs(repository, workspace, components, editorContext)
                            });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to component update : " + e.Message);
                    }
                }
            }
		}

		public void OnComponentOwnerChanged(
			object sender,
			ITeamRepository repository,
			List<ComponentWorkingCopy> components,
			StringDictionary oldOwnerId,
			string newOwnerId,
			string newOwnerName,
			bool isContributor,
			string newProjectAreaId)
		{
            // Forwards every owner detail unchanged, with editorContext false.
            OnComponentOwnerChanged(sender, repository, components, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId, false);
		}

        public void OnComponentOwnerChanged(
            object sender,
            ITeamRepository repository,
            List<ComponentWorkingCopy> components,
            StringDictionary oldOwnerId,
            string newOwnerId,
            string newOwnerName,
            bool isContributor,
            string newProjectAreaId,
	        bool editorContext)
        {
            // Builds ChangeComponentOwnerOperationEventArgs with the editorContext argument.
            // OnComponentOwnerChangedInEditor below uses the constructor without it.
            if (ComponentOwnerChanged != null)
                ComponentOwnerChanged(sender, new ChangeComponentOwnerOperationEventArgs(repository, components, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId, editorContext));
        }

		public void OnComponentAccessChanged(
			object sender,
			ITeamRepository repository,
			List<ComponentWorkingCopy> components,
			string newVisibility,
			string newDefersToItemId)
		{
			// Visibility and defers-to item id are passed to the arguments as given, with no
			// checking here.
			if (ComponentAccessChanged != null)
				ComponentAccessChanged(sender, new ChangeComponentAccessOperationEventArgs(repository, components, newVisibility, newDefersToItemId));
		}

		public void OnComponentHierarchyChanged(
			object sender, 
			ITeamRepository repository,
			Workspace workspace,
			List<IHierarchicalComponentWorkingCopy> hComponents)
		{
			// Reuses ComponentOperationEventArgs with hierarchical working copies. Handlers of
			// this event therefore read the same argument type as creation and deletion.
			if (ComponentHierarchyChanged != null)
				ComponentHierarchyChanged(sender, new ComponentOperationEventArgs(repository, workspace, hComponents));
		}

        public void OnBaselinedComponentAddedInEditor(
            object sender,
            string repositoryUri,
            BasicWorkspaceDetails workspace,
            com.ibm.team.filesystem.rest.client.core.BaselineDTO baseline,
            string componentId,
            string componentName,
            List<BaselinedComponent> baselinedComponentsToAdd,
            List<BaselinedComponent> baselinedComponentsToReplaceAndAdd,
            bool replace,
	        bool isHierarchicalOperation,
			string eventsKey,
			bool isAddAndReplace)
		{
            // This method only raises the event and performs no add or replace itself. All lists
            // and flags, including replace, isHierarchicalOperation and isAddAndReplace, go to the
            // argument constructor unchanged.
            if (BaselinedComponentAddedInEditor != null)
            {
			    BaselinedComponentAddedInEditor(
			        sender, 
			        new AddBaselinedComponentInEditorEventArgs(
                        repositoryUri,
                        workspace,
                        baseline,
                        componentId,
                        componentName,
                        baselinedComponentsToAdd,
                        baselinedComponentsToReplaceAndAdd,
                        replace,
				        isHierarchicalOperation,
						eventsKey,
						isAddAndReplace));
            }
		}

        public void OnSnapshotAddedInEditor(
            object sender,
            ITeamRepository repository,
            BasicWorkspaceDetails workspace,
            List<BaselinedComponent> baselinedComponents,
            List<BaselinedComponent> baselinedComponentsToReplaceAndAdd,
            bool replace,
	        bool isHierarchicalOperation,
	        string eventsKey)
		{
            // Like the baselined component raiser, but takes a repository object rather than a
            // URI. It has no componentId or isAddAndReplace parameters.
            if (SnapshotAddedInEditor != null)
            {
			    SnapshotAddedInEditor(
			        sender, 
			        new AddSnapshotInEditorEventArgs(
                        repository,
                        workspace,
                        baselinedComponents,
                        baselinedComponentsToReplaceAndAdd,
                        replace,
				        isHierarchicalOperation,
				        eventsKey));
            }
		}

		public void OnSnapshotDeleted(
			object sender,
			SnapshotWrapper wrapper)
		{
			// Passes the snapshot wrapper straight to SnapshotDeleteEventArgs.
			if (SnapshotDeleted != null)
				SnapshotDeleted(sender, new SnapshotDeleteEventArgs(wrapper));
		}

        public void OnWorkspaceComponentsAddedInEditor(
            object sender,
            ITeamRepository repository,
            BasicWorkspaceDetails workspace,
            BasicWorkspaceDetails seedWorkspace,
            List<ComponentWorkingCopy> components,
            List<ComponentWorkingCopy> componentsToAdd,
            List<ComponentWorkingCopy> componentsToReplaceAndAdd,
            bool replace,
            bool isHierarchicalOperation,
            string eventsKey,
            bool isAddAndReplace)
        {
            // Hands seedWorkspace and all three component lists, together with the flags and
            // eventsKey, to the argument constructor in the order received.
            if (WorkspaceComponentsAddedInEditor != null)
                WorkspaceComponentsAddedInEditor(sender, new AddWorkspaceComponentsInEditorEventArgs(repository, workspace, seedWorkspace, 
								components, componentsToAdd, componentsToReplaceAndAdd, replace, isHierarchicalOperation, eventsKey, isAddAndReplace));
        }

		public void OnComponentOwnerChangedInEditor(
			object sender,
			ITeamRepository repository,
			List<ComponentWorkingCopy> components,
			StringDictionary oldOwnerId,
			string newOwnerId,
			string newOwnerName,
			bool isContributor,
			string newProjectAreaId)
		{
			// Raises a separate event from OnComponentOwnerChanged. Handlers of
			// ComponentOwnerChanged are not called here.
			if (ComponentOwnerChangedInEditor != null)
				ComponentOwnerChangedInEditor(sender, new ChangeComponentOwnerOperationEventArgs(repository, components, oldOwnerId, newOwnerId, newOwnerName, isContributor, newProjectAreaId));
		}

        public void OnChangeSetsRefreshed(
            object sender,
            string repositoryURL,
            List<string> changesetIdList)
        {
            if (ChangeSetsRefreshed != null)
            {
                // Uses the same per-handler guard as OnComponentRenamed. Each handler gets a fresh
                // ChangeSetOperationEventArgs, and a failure is traced with a refresh message
                // before the next handler runs.
                Delegate[] delegates = ChangeSetsRefreshed.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to changeset refresh : " + e.Message);
                    }
                }
            }
        }
 
        public void OnChangeSetsResumed(
            object sender,
            string repositoryURL,
            List<string> changesetIdList)
        {
            if (ChangeSetsResumed != null)
            {
                // Uses the same guarded loop, so one failing handler cannot stop the others from
                // seeing the resumed change sets.
                Delegate[] delegates = ChangeSetsResumed.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] {sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList)});
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to changeset resume : " + e.Message);
                    }
                }
            }
        }

        public void OnChangeSetsSuspended(
            object sender,
            string repositoryURL,
            List<string> changesetIdList)
        {
            if (ChangeSetsSuspended != null)
            {
                // Uses the same guarded loop. Only the traced message differs from the resume and
                // refresh raisers.
                Delegate[] delegates = ChangeSetsSuspended.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to changeset suspend: " + e.Message);
                    }
                }
            }
        }

        public void OnChangeSetsDiscarded(
            object sender,
            string repositoryURL,
            List<string> changesetIdList)
        {
            if (ChangeSetsDiscarded != null)
            {
                // Uses the same guarded loop, this time for discarded change sets.
                Delegate[] delegates = ChangeSetsDiscarded.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { sender,  new ChangeSetOperationEventArgs(repositoryURL, changesetIdList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to changeset discard : " + e.Message);
                    }
                }
            }
        }

        public void OnSuspendedChangeSetsDiscarded(
            object sender,
            string repositoryURL,
            List<string> changesetIdList)
        {
            if (SuspendedChangeSetsDiscarded != null)
            {
                // Uses the same guarded loop for change sets discarded while suspended. This is a
                // separate event from ChangeSetsDiscarded.
                Delegate[] delegates = SuspendedChangeSetsDiscarded.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { sender, new ChangeSetOperationEventArgs(repositoryURL, changesetIdList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to suspended changeset discard : " + e.Message);
                    }
                }
            }
        }

        public void OnResourcesUnlocked(
            object sender, 
            List<ResourceUnlockEventArgs.ResourceData> resourcesList)
        {
            if (ResourceUnlocked != null)
            {
                // Calls handlers one by one. Each handler gets a new ResourceUnlockEventArgs
                // around the same resource list, and failures are traced.
                Delegate[] delegates = ResourceUnlocked.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { sender, new ResourceUnlockEventArgs(resourcesList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to resource unlock : " + e.Message);
                    }
                }
            }
        }

        public void OnResourcesTransferred(object sender, List<ResourceTransferEventArgs.ResourceData> resourcesList)
        {
            if (ResourceTransferred != null)
            {
                // Uses the same guarded loop as the unlock raiser, with ResourceTransferEventArgs.
                Delegate[] delegates = ResourceTransferred.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { sender, new ResourceTransferEventArgs(resourcesList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to resource transfer : " + e.Message);
                    }
                }
            }
        }

        public void OnStreamCreated(object sender, StreamWorkingCopy stream)
        {
            // The argument constructor reads stream.DTO.ItemId, so stream must not be null even
            // when handlers are attached.
            if (StreamCreated != null)
                StreamCreated(sender, new StreamOperationEventArgs(stream));
        }

        public void OnStreamCreated(object sender, StreamWorkingCopy stream, List<ComponentWorkingCopy> components)
        {
            // A null component list leaves the arguments' empty default list in place.
            if (StreamCreated != null)
                StreamCreated(sender, new StreamOperationEventArgs(stream, components));
        }


        public void OnStreamRefreshed(object sender, StreamWorkingCopy stream)
        {
            if (StreamRefreshed != null)
                StreamRefreshed(sender, new StreamOperationEventArgs(stream));
		}

		public void OnStreamRefreshed(StreamWorkingCopy stream)
		{
			if (StreamRefreshed != null)
				StreamRefreshed(this, new StreamOperationEventArgs(stream));
		}

		/// <summary>
		/// Id-based variant. The arguments carry the repository and stream id but no working copy,
		/// so their stream field stays null.
		/// </summary>
		public void OnStreamRefreshed(ITeamRepository repository, string streamId)
		{
			if (StreamRefreshed != null)
				StreamRefreshed(this, new StreamOperationEventArgs(repository, streamId));
		}

        public void OnRefreshComponentsForStream(object sender, StreamWorkingCopy stream)
		{
            if (RefreshComponentsForStream != null)
                RefreshComponentsForStream(sender, new StreamOperationEventArgs(stream));
		}

		public void OnStreamOwnerChanged(StreamWorkingCopy stream,
			ProjectAreaWorkingCopy oldProjectArea)
		{
			// The previous project area travels with the stream. The sender is always the
			// mediator.
			if (StreamOwnerChanged != null)
				StreamOwnerChanged(this, new StreamOwnerChangedEventArgs(stream, oldProjectArea));
		}

        public void OnStreamsRefreshed(object sender, ProjectAreaWorkingCopy projectArea)
        {
            if (StreamsRefreshed != null)
            {
                // Wraps the single project area in a new one-element list, because
                // ProjectAreaOperationEventArgs takes a list.
                List<ProjectAreaWorkingCopy> linkedProjectAreaList = new List<ProjectAreaWorkingCopy>();
                linkedProjectAreaList.Add(projectArea);
                StreamsRefreshed(sender, new ProjectAreaOperationEventArgs(linkedProjectAreaList));
            }
        }

        public void OnStreamRenamed(object sender, StreamWorkingCopy stream)
        {
            if (StreamRenamed != null)
                StreamRenamed(sender, new StreamOperationEventArgs(stream));
        }

		// non-thread-safe; for client side use only
        public void OnStreamDeleted(object sender, List<StreamWorkingCopy> streams)
		{
			if (StreamDeleted != null)
			{
				// Raises one event per stream. An empty list raises nothing, and a null list
				// throws only when a handler is attached.
				foreach (StreamWorkingCopy stream in streams)
				{
                    StreamDeleted(sender, new StreamOperationEventArgs(stream));
				}
			}
		}

        public void OnScmPreferencesChanged(object sender, ScmPreferencesEventArgs args)
        {
            // Re-raises the caller's own argument object rather than building one.
            if (ScmPreferencesChanged != null)
                ScmPreferencesChanged(sender, args);
        }

        public void OnVersionIdPreferencesChangedEvent(object sender, EventArgs args)
        {
            // Like the preferences raiser, passes the caller's args through unchanged.
            if (VersionIdPreferencesChanged != null)
                VersionIdPreferencesChanged(sender, args);
        }

        public void OnResourcesOutOfSync(string sandbox, List<string> resources){
            if( ResourcesOutOfSync != null){
                // Calls each handler through the invocation list with a fresh argument object, but
                // without try/catch. A handler exception, wrapped by DynamicInvoke, stops the
                // remaining handlers and propagates to the caller.
                Delegate[] delegates = ResourcesOutOfSync.GetInvocationList();
                foreach( Delegate del in delegates ){
                    del.DynamicInvoke(new object[] { this, new ResourcesOutOfSyncEventArgs( sandbox, resources ) });
                }
            }
        }

		public void OnFoldersShared(string sandbox, List<string> folders)
		{
			// The mediator is the sender. The sandbox string and folder list go to
			// ShareDisconnectFolderEventArgs as given.
			if (FoldersShared != null)
				FoldersShared(this, new ShareDisconnectFolderEventArgs(sandbox, folders));
		}

		public void OnFoldersDisconnected(string sandbox, List<string> folders)
		{
			// Uses the same argument type as OnFoldersShared, so handlers tell the two apart only
			// by which event fired.
			if (FoldersDisconnected != null)
				FoldersDisconnected(this, new ShareDisconnectFolderEventArgs(sandbox, folders));
		}

        public void OnComponentLockedOrUnlocked(object sender, ITeamRepository repository, string streamId, string componentId)
        {
            // Carries only the repository and ids, not working copies. The caller chooses the
            // sender.
            if (ComponentLockStatusChanged != null)
                ComponentLockStatusChanged(sender, new ComponentLockStatusChangeEventArgs(repository, streamId, componentId));
        }

        public void OnBaselineUpdated(object sender, com.ibm.team.filesystem.rest.client.core.BaselineDTO baselineDTO, string newName, string newDescription)
        {
            // Passes the baseline DTO with its new name and description, so handlers can compare
            // old and new values.
            if (BaselineUpdated != null)
                BaselineUpdated(sender, new BaselineUpdateArgs(baselineDTO, newName, newDescription));
        }
	}


	/// <summary>
	/// Identifies a stream either by working copy or by repository plus item id. Public fields let
	/// handlers read them directly.
	/// </summary>
	public class StreamOperationEventArgs : EventArgs
	{
        /// <summary>
        /// Null when the arguments are built from a repository and id alone.
        /// </summary>
        public readonly StreamWorkingCopy stream;

        /// <summary>
        /// Set by every constructor, either copied from stream.DTO.ItemId or taken from the caller.
        /// </summary>
        public readonly string streamId;

		/// <summary>
		/// Taken from stream.Repository or from the caller. Unlike the other fields, it is not
		/// readonly.
		/// </summary>
		public ITeamRepository repository;

        /// <summary>
        /// Starts as an empty list, so handlers can enumerate it without a null check when no
        /// components were supplied.
        /// </summary>
        public readonly List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

        public StreamOperationEventArgs(StreamWorkingCopy stream)
        {
            this.stream = stream;
            this.streamId = stream.DTO.ItemId;
            this.repository = stream.Repository;
        }

		public StreamOperationEventArgs(ITeamRepository repository, string streamId)
		{
			this.repository = repository;
			this.streamId = streamId;
		}

        public StreamOperationEventArgs(StreamWorkingCopy stream, List<ComponentWorkingCopy> components)
        {
            this.stream = stream;
            this.streamId = stream.DTO.ItemId;
            this.repository = stream.Repository;
            // A null list keeps the empty default. Otherwise the caller's list itself is stored,
            // not a copy, so later changes by the caller show through.
            if (components != null)
                this.components = components;
        }
	}
    
    /// <summary>
    /// Carries the affected workspace and, optionally, its components.
    /// </summary>
    public class WorkspaceOperationEventArgs : EventArgs
    {
        public readonly WorkspaceWorkingCopy workspace;

        /// <summary>
        /// Empty by default, so handlers always receive a non-null list.
        /// </summary>
        public readonly List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

        public WorkspaceOperationEventArgs(WorkspaceWorkingCopy workspace)
        {
            this.workspace = workspace;
        }

        public WorkspaceOperationEventArgs(WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components)
        {
            this.workspace = workspace;
            // The caller's list is stored by reference when it is non-null. A null list falls back
            // to the empty default.
            if (components != null)
                this.components = components;
        }
    }

}
