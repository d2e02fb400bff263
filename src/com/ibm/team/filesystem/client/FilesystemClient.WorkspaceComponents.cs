/*
 * Reads and changes the components of a workspace for the filesystem client. Read paths call
 * GetWorkspaceDetails and return the component DTOs as they are, or build them into a hierarchy
 * through SubcomponentsUtil. Change paths build a ParmsPutWorkspace request, post it with
 * postPutWorkspace and turn the workspace details in the result into working copies or a component
 * hierarchy. The request always names the target workspace id and repository URL, plus either
 * component changes or a hierarchy change. Methods that take a monitor either pass it on to
 * another method here or start it with BeginWork, hand slices to SubProgressMonitor and call Done
 * in a finally block, so progress ends even when a call throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;

using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using ComponentDTO = com.ibm.team.filesystem.rest.client.core.ComponentDTO;

namespace com.ibm.team.filesystem.client {

    public partial class FilesystemClient {

        /// <summary>
        /// Get the list of components in a workspace.  Items may be null if it was not requested (due to huge number of components in repository for example)
        /// </summary> 
        public List<WorkspaceComponentDTO> GetComponentsWithHierarchyForWorkspace(ITeamRepository repository, String workspaceID, out List<ComponentHierarchyDTO> hierarchy, IProgressMonitor monitor) {
            // The budget of 12 units splits into 1 at the start, 8 for the details fetch and 1 in
            // the finally block; Done settles whatever is left.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 12);
            try {
                monitor.Worked(1);
                // An out parameter must be assigned before any normal return. Setting it here
                // means callers get null, not an empty list, whenever the workspace is missing or
                // has no hierarchies.
                hierarchy = null;
                List<WorkspaceComponentDTO> components = new List<WorkspaceComponentDTO>();
				WorkspaceDetailsDTO workspace = GetWorkspaceDetails(repository, workspaceID, true, true, false, new SubProgressMonitor(monitor, 8));
                // A null result from GetWorkspaceDetails yields an empty component list and a null
                // hierarchy.
                if (workspace != null){
                    WorkspaceComponentDTO[] workspaceComponentArr = workspace.Components;
                    // A null or empty array leaves the list empty but never null, so callers can
                    // iterate the return value without a check, unlike the hierarchy out
                    // parameter.
                    if (workspaceComponentArr != null && workspaceComponentArr.Length > 0){
                        components.AddRange(workspaceComponentArr);
                    }
                    ComponentHierarchyDTO[] componentHierarchyArr = workspace.ComponentHierarchies;
					if (componentHierarchyArr != null && componentHierarchyArr.Length > 0){
						// The capacity is preset to the array length because the whole array is
						// copied in the next step.
						hierarchy = new List<ComponentHierarchyDTO>(componentHierarchyArr.Length);
						hierarchy.AddRange(componentHierarchyArr);
					}
				}
                return components;
            } finally {
                // This runs on both return and exception, so the monitor is always finished.
                monitor.Worked(1);
                monitor.Done();
            }
        }
        /// <summary>
        /// Get a single component of a workspace by its id. Returns null if the workspace does not contain it.
        /// </summary> 
        public ComponentWorkingCopy GetComponentForWorkspace(ITeamRepository repository, Workspace workspace, String componentID, bool refresh, IProgressMonitor monitor) {
            // This uses the same 12-unit budget as GetComponentsWithHierarchyForWorkspace.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_components, 12);
            try {
                monitor.Worked(1);
                WorkspaceDetailsDTO workspaceDTO = GetWorkspaceDetails(repository, workspace.ItemId, true, true, false, new SubProgressMonitor(monitor, 8));
                if (workspaceDTO != null) {
                    // A missing array becomes null rather than an empty list and is passed that
                    // way to CreateComponentHierarchy.
                    List<WorkspaceComponentDTO> components = workspaceDTO.Components != null ? new List<WorkspaceComponentDTO>(workspaceDTO.Components) : null;
                    List<ComponentHierarchyDTO> componentHierarchies = workspaceDTO.ComponentHierarchies != null ? new List<ComponentHierarchyDTO>(workspaceDTO.ComponentHierarchies) : null;
                    List<IHierarchicalComponentWorkingCopy> hierarchyList = SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, components, componentHierarchies);
                    // The hierarchy is flattened so the loop below checks every working copy that
                    // ConvertComponentTreeToFlatList returns in one pass.
                    List<ComponentWorkingCopy> collapsedList = SubcomponentsUtil.ConvertComponentTreeToFlatList(hierarchyList);
                    foreach (ComponentWorkingCopy wc in collapsedList) {
                        // componentID must not be null because Equals is called on it. The first
                        // working copy whose ItemId matches is returned, and no match falls
                        // through to null.
                        if (componentID.Equals(wc.ItemId)) {
                            return wc;
                        }    
                    }
                }
                return null;
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Add baselines to a workspace
        /// </summary>
        public List<ComponentWorkingCopy> AddSnapshotToWorkspace(ITeamRepository repository, String targetWorkspaceId, List<String> existingComponentIds, List<BaselinedComponent> componentsToAdd, IProgressMonitor monitor) {
            // The slices are 10 for the start, 10 for the client, 30 for the PUT and 20 for the
            // re-fetch, 70 in total; Done covers the other 30.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_add_components, 100);
            try {
                monitor.Worked(10);
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
                //First we need to issue the PUT to add the baselines to the workspace
                ParmsPutWorkspace parmsPutWorkspace = new ParmsPutWorkspace();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsPutWorkspace.workspace = parmsWorkspace;
                parmsWorkspace.workspaceItemId = targetWorkspaceId;
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                ParmsConfigurationChanges configurationChanges = new ParmsConfigurationChanges();
                parmsPutWorkspace.configurationChanges = configurationChanges;
                List<ParmsComponentChange> componentChanges = new List<ParmsComponentChange>();
                // Each baselined component becomes one change entry, and the add or replace choice
                // is made separately for each.
                foreach (BaselinedComponent baselinedComponent in componentsToAdd) {
                    string addCommand = FilesystemClient.ADD_COMPONENT;
                    // A null list of existing ids makes every entry an add. Otherwise the list is
                    // scanned linearly for each component, so n components against m ids cost up
                    // to n times m comparisons.
                    if (existingComponentIds != null) {
                        foreach (string existingId in existingComponentIds) {
                            // Equals is called on each existing id, so that list must not contain
                            // null.
                            if (existingId.Equals(baselinedComponent.ComponentId)) {
                                addCommand = FilesystemClient.REPLACE_COMPONENT; //If the component alredy exists then this should be a replace instead of an add
                                break;
                            }
                        }
                    }

                    // The change is put in the list before its fields are set. This works because
                    // the list holds a reference to the same object.
                    ParmsComponentChange parmsComponentChange = new ParmsComponentChange();
                    componentChanges.Add(parmsComponentChange);
                    parmsComponentChange.cmd = addCommand;
                    parmsComponentChange.componentItemId = baselinedComponent.ComponentId;
                    ParmsComponentSeed seed = new ParmsComponentSeed();
                    seed.repositoryUrl = baselinedComponent.RepositoryUrl;
                    seed.itemId = baselinedComponent.BaselineItemId;
                    // The seed points at the component's own baseline and repository URL, so one
                    // call can mix baselines from different repositories.
                    seed.itemTypeId = FilesystemClient.BASELINE;
                    parmsComponentChange.seed = seed;
                }
                // Unlike AddComponentsToWorkspaceFromSeed, this request leaves
                // hierarchicalOperation at its default.
                configurationChanges.components = componentChanges.ToArray();
                PutWorkspaceResultDTO result = fsClient.postPutWorkspace(parmsPutWorkspace, new SubProgressMonitor(monitor, 30));

                //Now that we added the baselines to the workspace we need to re-fetch the workspace to get the latest changes
				WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(repository, targetWorkspaceId, new SubProgressMonitor(monitor, 20));

                // A result without workspace details, or with no components, gives an empty list
                // rather than null.
                WorkspaceDetailsDTO workspace = result.Workspace;
				if (workspace != null) {
                    WorkspaceComponentDTO[] workspaceComponentArr = workspace.Components;
					if (workspaceComponentArr != null && workspaceComponentArr.Length > 0) {
                        // Components whose baseline is null are dropped here, so the list can be
                        // shorter than the workspace's component array.
                        return CreateComponentWorkingCopyList(repository, workspaceDTO.Workspace, workspaceComponentArr);
                    }
                }
                return new List<ComponentWorkingCopy>();
            } finally {
                monitor.Done();
            }
        }

		/// <summary>
		/// Wraps the single component id in a list and seeds it from the baseline's item id and
		/// repository URL, with the BASELINE seed type.
		/// </summary>
		public List<ComponentWorkingCopy> AddBaselinedComponentWorkspace(ITeamRepository repository, string targetWorkspaceId, List<String> existingComponentIds, BaselineDTO baselineDTO, string componentId, IProgressMonitor monitor) {
			List<string> componentIds = new List<string>();
			componentIds.Add(componentId);
			return AddComponentsToWorkspaceFromSeed(repository, targetWorkspaceId, existingComponentIds, baselineDTO.ItemId, BASELINE, baselineDTO.RepositoryURL, componentIds, monitor);
		}

        /// <summary>
        /// Add components from another workspace to this workspace, if the workspace already contains one of the components it will be replaced with the one from the source workspace
        /// </summary>
        public List<ComponentWorkingCopy> AddComponentsToWorkspace(ITeamRepository repository, String targetWorkspaceId, List<String> existingComponentIds, String seedWorkspaceId, List<ComponentWorkingCopy> componentsToAdd, IProgressMonitor monitor) {
			// An empty componentsToAdd returns an empty list at once, with no monitor work and no
			// server call.
			List<string> componentIds = new List<string>();
			if (componentsToAdd.Count > 0) {
				// The first working copy's repository supplies the seed URL for all of them, so
				// every component in the list is sent with that one URL.
				ITeamRepository seedRepo = componentsToAdd[0].Repository;
				foreach (ComponentWorkingCopy wc in componentsToAdd) {
					componentIds.Add(wc.ItemId);
				}
				return AddComponentsToWorkspaceFromSeed(repository, targetWorkspaceId, existingComponentIds, seedWorkspaceId, WORKSPACE, seedRepo.ConnectionInfo.RepositoryURI, componentIds, monitor);
			}
			return new List<ComponentWorkingCopy>();
		}

		/// <summary>
		/// Add components to the workspace based on a "seed", the seed can be an existing workspace or a previous baseline.
		/// If the workspace already contains one of the components it will be replaced with the one from the source workspace/baseline
		/// </summary>
		public List<ComponentWorkingCopy> AddComponentsToWorkspaceFromSeed(ITeamRepository repository, String targetWorkspaceId, List<String> existingComponentIds,
																 String seedId, String seedType, String seedRepositoryURI, List<String> componentsToAdd, IProgressMonitor monitor) {
			// The budget matches AddSnapshotToWorkspace: 10, 10, 30 and 20 units out of 100, with
			// Done settling the rest.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_add_components, 100);
			try {
				monitor.Worked(10);
				IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));
				//First we need to issue the PUT to add the components from the seedWorkspace to the target workspace
				ParmsPutWorkspace parmsPutWorkspace = new ParmsPutWorkspace();
				ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
				parmsPutWorkspace.workspace = parmsWorkspace;
				parmsWorkspace.workspaceItemId = targetWorkspaceId;
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
				ParmsConfigurationChanges configurationChanges = new ParmsConfigurationChanges();
                // The request is marked as a hierarchical operation.
                configurationChanges.hierarchicalOperation = true;
				parmsPutWorkspace.configurationChanges = configurationChanges;
				List<ParmsComponentChange> componentChanges = new List<ParmsComponentChange>();
				// Every component change here shares the same seed id, seed type and seed
				// repository URL. Only the component id and the add or replace command vary.
				foreach (string componentId in componentsToAdd) {
					string addCommand = FilesystemClient.ADD_COMPONENT;
					// Ids already in the workspace turn the command into REPLACE_COMPONENT. With a
					// null list every id is added.
					if (existingComponentIds != null) {
						foreach (string existingId in existingComponentIds) {
							if (existingId.Equals(componentId)) {
								addCommand = FilesystemClient.REPLACE_COMPONENT; //If the component alredy exists then this should be a replace instead of an add
								break;
							}
						}
					}
					ParmsComponentChange parmsComponentChange = new ParmsComponentChange();
					componentChanges.Add(parmsComponentChange);
					parmsComponentChange.cmd = addCommand;
					parmsComponentChange.componentItemId = componentId;
					ParmsComponentSeed seed = new ParmsComponentSeed();
					// For example, seeding from a workspace puts the source workspace id and
					// WORKSPACE here, while seeding from a baseline puts the baseline item id and
					// BASELINE.
					seed.repositoryUrl = seedRepositoryURI;
					seed.itemId = seedId;
					seed.itemTypeId = seedType;
					parmsComponentChange.seed = seed;
				}
				configurationChanges.components = componentChanges.ToArray();
				// The PUT is sent once with all the component changes in a single array.
				PutWorkspaceResultDTO result = fsClient.postPutWorkspace(parmsPutWorkspace, new SubProgressMonitor(monitor, 30));
                //Now that we added the components to the workspace we need to re-fetch the workspace to get the latest changes
				WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(repository, targetWorkspaceId, new SubProgressMonitor(monitor, 20));
				// Missing workspace details or an empty component array give an empty list rather
				// than null.
				WorkspaceDetailsDTO workspace = result.Workspace;
				if (workspace != null) {
					WorkspaceComponentDTO[] workspaceComponentArr = workspace.Components;
					if (workspaceComponentArr != null && workspaceComponentArr.Length > 0) {
						return CreateComponentWorkingCopyList(repository, workspaceDTO.Workspace, workspaceComponentArr);
					}
				}
				return new List<ComponentWorkingCopy>();
			} finally {
				monitor.Done();
			}
		}



        /// <summary>
        /// Create a new component in a workspace and return the resulting component hierarchy. Return value is always populated and may be empty.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> CreateNewComponentForWorkspace(ITeamRepository repository, Workspace workspace, String componentName, IProgressMonitor monitor) {
            // The created component is discarded, and a null scope means no access change is
            // requested.
            ComponentDTO componentCreated;
            return CreateNewComponentForWorkspace(repository, workspace, componentName, null, out componentCreated, monitor);
        }

        /// <summary>
        /// Passing a non-null scope makes the private overload issue an access change for each new
        /// component after creation.
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> CreateNewComponentForWorkspace(ITeamRepository repository, Workspace workspace, String componentName, SourceArtifactVisibility componentScope, IProgressMonitor monitor) {
            ComponentDTO componentCreated;
            return CreateNewComponentForWorkspace(repository, workspace, componentName, componentScope, out componentCreated, monitor);
        }

        /// <summary>
        /// Create a new component in a workspace and return the resulting component hierarchy.  The return value is always populated and may be empty. 
        /// The componentCreated will be populated only if the create is successful
        /// </summary>
        private List<IHierarchicalComponentWorkingCopy> CreateNewComponentForWorkspace(ITeamRepository repository, Workspace workspace, String componentName, SourceArtifactVisibility componentScope, out ComponentDTO componentCreated, IProgressMonitor monitor) {
            // This starts as null, so it stays null when the result lists no created components.
            componentCreated = null;
            // The component name is formatted into the task label shown by the monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_operation_create_new_component, componentName), 12);
            try {
                monitor.Worked(1);
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ParmsPutWorkspace parmsPutWorkspace = new ParmsPutWorkspace();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsPutWorkspace.workspace = parmsWorkspace;
                parmsWorkspace.workspaceItemId = workspace.ItemId;
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                ParmsConfigurationChanges configurationChanges = new ParmsConfigurationChanges();
                parmsPutWorkspace.configurationChanges = configurationChanges;
                ParmsComponentChange componentChange = new ParmsComponentChange();
                // The request carries exactly one change, held in a one-element array.
                configurationChanges.components = new ParmsComponentChange[1];
                configurationChanges.components[0] = componentChange;
                configurationChanges.hierarchicalOperation = true;
                // Only a command and a name are set, with no componentItemId or seed, unlike the
                // add and replace requests above.
                componentChange.cmd = FilesystemClient.ADD_COMPONENT;
                componentChange.name = componentName;
                PutWorkspaceResultDTO result = fsClient.postPutWorkspace(parmsPutWorkspace, new SubProgressMonitor(monitor, 6));
                ComponentDTO[] componentsCreated = result.ComponentsCreated;
                //If we are asked to change the scope then issue an additional request to change scope for all of the new components)
                if (componentScope != null && componentsCreated != null && componentsCreated.Length > 0) {
                    // The 2 units are shared by all created components, one share each. For
                    // example, three components get a third of the 2 units apiece.
                    SubProgressMonitor subProgressMonitor = new SubProgressMonitor(monitor, 2);
                    subProgressMonitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_change_component_access, componentsCreated.Length);
                    foreach (ComponentDTO createdComponent in componentsCreated) {
                        ChangeComponentAccess(repository, createdComponent.ItemId, componentScope.Visibility, componentScope.DefersToItemId, new SubProgressMonitor(subProgressMonitor, 1));
                    }
                }
                if (componentsCreated != null && componentsCreated.Length > 0) {
                    // Only the first created component is reported through the out parameter, even
                    // if the result lists several.
                    componentCreated = componentsCreated[0];
                }
                // The hierarchy comes from the PUT result's workspace details, with no separate
                // re-fetch.
                WorkspaceDetailsDTO workspaceDTO = result.Workspace;
                if (workspaceDTO != null) {
                    List<WorkspaceComponentDTO> components = workspaceDTO.Components != null ? new List<WorkspaceComponentDTO>(workspaceDTO.Components) : null;
                    List<ComponentHierarchyDTO> componentHierarchies = workspaceDTO.ComponentHierarchies != null ? new List<ComponentHierarchyDTO>(workspaceDTO.ComponentHierarchies) : null;
                    List<IHierarchicalComponentWorkingCopy> hierarchyList = SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, components, componentHierarchies);
                    return hierarchyList;
                }

                // Missing workspace details give an empty list, so callers never receive null.
                return new List<IHierarchicalComponentWorkingCopy>(0);
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Builds one working copy per component that has a baseline. Owner and ReadScope are
        /// dereferenced without checks, so every component reaching this method must carry them.
        /// </summary>
        public List<ComponentWorkingCopy> CreateComponentWorkingCopyList(ITeamRepository repository, Workspace workspace, WorkspaceComponentDTO[] components) {
            List<ComponentWorkingCopy> workingCopies = new List<ComponentWorkingCopy>();
            foreach (WorkspaceComponentDTO componentInfo in components) {
                BaselineDTO baseline = componentInfo.Baseline;
                if (baseline != null) {
                    // Baseline id and name, the AtBaseline flag and the read scope go into the
                    // working copy. A ReadScope with no DefersTo becomes a visibility whose
                    // defers-to id is null.
                    ComponentWorkingCopy wc = new ComponentWorkingCopy(componentInfo.ItemId, componentInfo.Name
                        , workspace, repository, componentInfo.Owner.ItemId
                        , baseline.Id, baseline.Name, componentInfo.AtBaseline, new SourceArtifactVisibility(componentInfo.ReadScope.ReadScope, componentInfo.ReadScope.DefersTo == null ? null : componentInfo.ReadScope.DefersTo.ItemId));
                    workingCopies.Add(wc);
                } else {
                    // Components without a baseline are skipped with a warning trace instead of
                    // failing the whole list.
                    RTCTrace.Msg(TraceLevel.Warning, "Null baseline info for component " + componentInfo.Name);
                }
            }
            return workingCopies;
        }



        /// <summary>
        /// Delete a component from a work space.  The return value is always populated and may be empty
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> DeleteComponentFromWorkspace(ITeamRepository repository, Workspace workspace, String componentId, IProgressMonitor monitor) {
            // Like the add methods, this sends one PUT to the workspace and builds the returned
            // hierarchy from the result.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_Operation_delete_component, 5);
            try {
                monitor.Worked(1);
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                ParmsPutWorkspace parmsPutWorkspace = new ParmsPutWorkspace();
                ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
                parmsPutWorkspace.workspace = parmsWorkspace;
                parmsWorkspace.workspaceItemId = workspace.ItemId;
                parmsWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                ParmsConfigurationChanges configurationChanges = new ParmsConfigurationChanges();
                parmsPutWorkspace.configurationChanges = configurationChanges;
                // The array is created first and filled with the single change once its fields are
                // set below.
                configurationChanges.components = new ParmsComponentChange[1];
                configurationChanges.hierarchicalOperation = true;
                ParmsComponentChange componentChange = new ParmsComponentChange();
                // A removal names only the component id and has no seed.
                componentChange.cmd = FilesystemClient.REMOVE_COMPONENT;
                componentChange.componentItemId = componentId;
                configurationChanges.components[0] = componentChange;

                PutWorkspaceResultDTO result = fsClient.postPutWorkspace(parmsPutWorkspace, new SubProgressMonitor(monitor, 6));
                // The hierarchy is rebuilt from the PUT result, so it shows the workspace after
                // the removal. Missing details give an empty list.
                WorkspaceDetailsDTO workspaceDTO = result.Workspace;
                if (workspaceDTO != null) {
                    List<WorkspaceComponentDTO> components = workspaceDTO.Components != null ? new List<WorkspaceComponentDTO>(workspaceDTO.Components) : null;
                    List<ComponentHierarchyDTO> componentHierarchies = workspaceDTO.ComponentHierarchies != null ? new List<ComponentHierarchyDTO>(workspaceDTO.ComponentHierarchies) : null;
                    List<IHierarchicalComponentWorkingCopy> hierarchyList = SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, components, componentHierarchies);
                    return hierarchyList;
                }

                return new List<IHierarchicalComponentWorkingCopy>(0);
            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }


        /// <summary>
        /// Add subcomponents to an existing parent component
        /// </summary>
        public List<IHierarchicalComponentWorkingCopy> AddSubcomponents(ITeamRepository repository, Workspace workspace, String parentComponentId, String[] subcomponentIds, IProgressMonitor monitor) {
            // subcomponentIds must not be null because its length picks the task label: plural for
            // more than one id, singular otherwise, including zero.
            String operationDescription = (subcomponentIds.Length > 1) ? FilesystemClientResources.AddingMultipleSubcomponents : FilesystemClientResources.AddingSingleSubcomponent;
            monitor = ProgressMonitorUtil.BeginWork(monitor, operationDescription, 10);
            try {
                monitor.Worked(1);
                ParmsPutWorkspace parmsPutWorkspace = new ParmsPutWorkspace();

                // The request carries no configurationChanges. It is built from the workspace
                // reference and a hierarchy change only.
                parmsPutWorkspace.workspace = new ParmsWorkspace() { repositoryUrl = repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace.ItemId };
                // All the given subcomponent ids go under the one parent id in a single hierarchy
                // change.
                parmsPutWorkspace.componentHierarchyChanges = new ParmsComponentHierarchyChange() { parentComponentUuid = parentComponentId, subcomponentsToAddUuids = subcomponentIds };
                IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));
                // The request is sent in one call, and its result replaces any hierarchy the
                // caller held.
                PutWorkspaceResultDTO result = fsClient.postPutWorkspace(parmsPutWorkspace, new SubProgressMonitor(monitor, 6));
                WorkspaceDetailsDTO workspaceDTO = result.Workspace;
                if (workspaceDTO != null) {
                    List<WorkspaceComponentDTO> components = workspaceDTO.Components != null ? new List<WorkspaceComponentDTO>(workspaceDTO.Components) : null;
                    List<ComponentHierarchyDTO> componentHierarchies = workspaceDTO.ComponentHierarchies != null ? new List<ComponentHierarchyDTO>(workspaceDTO.ComponentHierarchies) : null;
                    List<IHierarchicalComponentWorkingCopy> hierarchyList = SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, components, componentHierarchies);
                    return hierarchyList;
                }
                // Missing workspace details in the result give an empty hierarchy list rather than
                // null.
                return new List<IHierarchicalComponentWorkingCopy>(0);

            } finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
