/*
 * Wraps filesystem REST client calls for editing workspaces and streams, reading and updating
 * snapshots (baseline sets), and fetching change sets. Each public method starts its progress
 * monitor with ProgressMonitorUtil.BeginWork and gets an IFilesystemRestClient from
 * FSServiceInterfaceManager.DefaultInstance. It then fills Parms request objects, posts them, and
 * ends the monitor in a finally block so it completes even when a call throws.
 * SaveChangesToWorkspace does the most work. It may first create the workspace, then sends custom
 * attributes, component renames and owner changes as separate calls. Everything else goes in one
 * postPutWorkspace request. Results are returned either as the server's DTOs or as working-copy
 * objects built from them.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.resources;
using System.Collections;
using com.ibm.team.foundation.core.operationrunner;
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using System;
using com.ibm.team.foundation.common.util;
using com.ibm.team.scm;
using com.ibm.team.repository;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.filesystem.rest.client.workspace;
using com.ibm.team.scm.common.editors;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.common.exception;
using System.ComponentModel;
using com.ibm.team.foundation.common;

namespace com.ibm.team.filesystem.client
{
	public partial class FilesystemClient
	{

		// ------------------------------------------------------------------
		// ------------------------------------------------------------------
		// Component level variability Services
		// ------------------------------------------------------------------
		// ------------------------------------------------------------------




		public List<IHierarchicalComponentWorkingCopy> RemoveAsSubcomponent(ITeamRepository repository, Workspace workspace, String parentComponentId, String[] subcomponentId, IProgressMonitor monitor)

		{
			// Detaches the given subcomponents from one parent component in a single put-workspace
			// request. It returns the rebuilt component hierarchy, or an empty list when the
			// server sends no workspace details. The 10 monitor units are spent as 1 up front, 2
			// for the client lookup, 6 for the put and 1 in the finally block.
			String taskLabel = FilesystemClientResources.RemovingAsSubcomponent;
			monitor = ProgressMonitorUtil.BeginWork(monitor, taskLabel, 10);
			try
			{

				monitor.Worked(1);

				// call the REST services on the server to unset subcomponents
				{

					ParmsPutWorkspace parms = new ParmsPutWorkspace();
					parms.workspace = new ParmsWorkspace { repositoryUrl = repository.ConnectionInfo.RepositoryURI, workspaceItemId = workspace.ItemId };
					// Only the removal list is filled on the hierarchy change, so no subcomponents
					// are added. Every id in subcomponentId is removed from the parent
					// parentComponentId.
					parms.componentHierarchyChanges = new ParmsComponentHierarchyChange { parentComponentUuid = parentComponentId, subcomponentsToRemoveUuids = subcomponentId };

					// Only the Workspace part of the put result is used. It carries the components
					// and hierarchies as the server sees them after the removal.
					WorkspaceDetailsDTO workspaceDTO = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2)).postPutWorkspace(parms, new SubProgressMonitor(monitor, 6)).Workspace;

					// build return result
					if (workspaceDTO != null)
					{
						// The arrays are copied into lists, but a missing array stays null instead
						// of becoming empty. CreateComponentHierarchy therefore receives null when
						// the server sent no components or hierarchies.
						List<WorkspaceComponentDTO> componentsDTO = (workspaceDTO.Components != null) ? new List<WorkspaceComponentDTO>(workspaceDTO.Components) : null;
						List<ComponentHierarchyDTO> componentHierarchiesDTO = (workspaceDTO.ComponentHierarchies != null) ? new List<ComponentHierarchyDTO>(workspaceDTO.ComponentHierarchies) : null;
						return SubcomponentsUtil.CreateComponentHierarchy(repository, workspace, componentsDTO, componentHierarchiesDTO);
					}
				}

				// Callers get an empty list, not null, when the server returned no workspace
				// details.
				return new List<IHierarchicalComponentWorkingCopy>(0);




			}
			finally
			{
				// The final unit is charged in the finally block, so the monitor reaches its full
				// 10 units on both the success and the exception path.
				monitor.Worked(1);
				monitor.Done();
			}

		}


		public WorkspaceDetailsDTO SaveChangesToWorkspace(ITeamRepository repository, String workspaceId, String newName, String newDescription, bool isStream, Object newOwner,
				String newReadScope, String newReadScopeDefersToItemId, List<ComponentWorkingCopy> existingComponents, ComponentEditChanges componentEditChanges,
				List<FlowTargetWorkingCopy> existingFlowTargets, FlowTargetEditChanges flowTargetChanges, String exclusiveFileLockPatterns, IProgressMonitor monitor)
		{
			// Forwards with null custom attribute changes, so this overload never makes the custom
			// attribute call.
			return SaveChangesToWorkspace(repository, workspaceId, newName, newDescription, isStream, newOwner, newReadScope,
				newReadScopeDefersToItemId, existingComponents, componentEditChanges,
				existingFlowTargets, flowTargetChanges, exclusiveFileLockPatterns, null, monitor);
		}

		public WorkspaceDetailsDTO SaveChangesToWorkspace(ITeamRepository repository, String workspaceId, String newName, String newDescription, bool isStream, Object newOwner,
				String newReadScope, String newReadScopeDefersToItemId, List<ComponentWorkingCopy> existingComponents, ComponentEditChanges componentEditChanges,
				List<FlowTargetWorkingCopy> existingFlowTargets, FlowTargetEditChanges flowTargetChanges, String exclusiveFileLockPatterns, CustomAttributeChanges customAttributeChanges, IProgressMonitor monitor)

		{

			// Creates a workspace or stream when workspaceId is null, otherwise updates the
			// existing one, and returns the server's workspace details. Monitor shares out of the
			// 100 units: 10 at start, 10 for the client, 20 for creation, 5 for custom attributes,
			// 20 for renames, 20 for owner changes, 20 for the put and 10 in finally. Shares whose
			// step does not run are never handed out.
			monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(FilesystemClientResources.FilesystemClient_operation_saving_changes, newName), 100);
			try
			{

				monitor.Worked(10);


				IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 10));


				bool createWorkspace = false;
				// A null workspaceId is the only signal for creation. An empty string is treated
				// as an existing id.
				if (workspaceId == null)
				{
					createWorkspace = true;


				}



				PutWorkspaceResultDTO patchResult = null;

				// get the owner properties that we will need
				String newOwnerItemId = null;
				String newOwnerItemType = null;
				// Resolves the owner into an item id and an owner type. A project area gives
				// PROJECT_AREA and a team area gives TEAM_AREA. A contributor sets only the id and
				// leaves the type null. Any other object leaves both null, as if no owner were
				// given.
				if (newOwner != null)
				{
					if (newOwner is ProjectAreaWorkingCopy)
					{
						// The project area id comes from its DTO, while team areas and
						// contributors expose ItemId directly.
						newOwnerItemId = (newOwner as ProjectAreaWorkingCopy).DTO.ItemId;
						newOwnerItemType = PROJECT_AREA;
					}
					else if (newOwner is TeamAreaWorkingCopy)
					{
						newOwnerItemId = (newOwner as TeamAreaWorkingCopy).ItemId;
						newOwnerItemType = TEAM_AREA;
					}
					else if (newOwner is ContributorWorkingCopy)
					{
						newOwnerItemId = (newOwner as ContributorWorkingCopy).ItemId;
					}

				}





				if (createWorkspace)
				{



					// determine the ReadScope variable object
					VisibilityData newReadScopeData = null;
					// A read scope object is built only when a scope value is given. The defers-to
					// id is attached only inside that case, so a defers-to id without a scope is
					// dropped on creation.
					if (!String.IsNullOrEmpty(newReadScope))
					{
						newReadScopeData = new VisibilityData();
						newReadScopeData.Visibility = newReadScope;
						if (!String.IsNullOrEmpty(newReadScopeDefersToItemId))
						{
							newReadScopeData.DefersToItemId = newReadScopeDefersToItemId;

						}
					}



					// call the API to create a new stream
					{
						// The new workspace's ItemId overwrites workspaceId, so the custom
						// attribute call and the put below target the workspace just created.
						// Name, description, owner and read scope are supplied here, which is why
						// the property block further down is skipped on creation.
						workspaceId = CreateWorkspaceDetails(repository, newName, newDescription, isStream, newOwnerItemId, newOwnerItemType, newReadScopeData, null, false, new List<String>(0), exclusiveFileLockPatterns, new SubProgressMonitor(monitor, 20)).ItemId;
					}

				}



				// This single workspace reference is shared by the custom attribute request and
				// the put request.
				ParmsWorkspace parmsWorkspaceID = new ParmsWorkspace();
				parmsWorkspaceID.workspaceItemId = workspaceId;
				parmsWorkspaceID.repositoryUrl = repository.ConnectionInfo.RepositoryURI;



				if (customAttributeChanges != null)
				{
					// The custom attribute call happens before the put and only when at least one
					// attribute is added or removed. For example, two additions and one removal
					// give setCustomAttrs a length of 2 and unsetCustomAttrs one entry.
					if (customAttributeChanges.CustomAttributedToAdd.Count > 0 || customAttributeChanges.CustomAttributedToRemove.Count > 0)
					{
						ParmsWorkspaceCustomAttributes parmsCA = new ParmsWorkspaceCustomAttributes();
						parmsCA.workspace = parmsWorkspaceID;
						parmsCA.unsetCustomAttrs = customAttributeChanges.CustomAttributedToRemove.ToArray();
						parmsCA.setCustomAttrs = new ParmsProperty[customAttributeChanges.CustomAttributedToAdd.Count];

						// The counter fills the array sized to the number of additions, one slot
						// per attribute, in enumeration order.
						int i = 0;
						foreach (Property customAttribute in customAttributeChanges.CustomAttributedToAdd)
						{
							ParmsProperty propParam = new ParmsProperty();
							propParam.propertyName = customAttribute.Key;
							propParam.propertyValue = customAttribute.Value;
							parmsCA.setCustomAttrs[i++] = propParam;

						}

						fsClient.postWorkspaceCustomAttributes(parmsCA, new SubProgressMonitor(monitor, 5));
					}
				}


				// Every remaining change is collected into this one request and sent by the put
				// near the end.
				ParmsPutWorkspace parms = new ParmsPutWorkspace();
				parms.workspace = parmsWorkspaceID;


				// Name, description, owner and read scope are written only for an existing
				// workspace. A new one already received them at creation.
				if (!createWorkspace)
				{




					// the various updates to workspace properties
					parms.name = newName;                        // workspace name
					// The name and description are always sent on update, even when null.
					parms.description = newDescription;          // workspace description
					// The owner fields are set only when resolved. A contributor owner therefore
					// sends an id with no type.
					if (newOwnerItemId != null)
					{
						parms.newOwnerItemId = newOwnerItemId;    // workspace new owner item ID for Project or Team
					}
					if (newOwnerItemType != null)
					{
						parms.newOwnerItemType = newOwnerItemType;   // workspace new owner item ID for Project or Team
					}

					// A read scope object is always attached on update. Its scope and defer_to
					// stay unset when the inputs are empty.
					parms.readScope = new ParmsReadScope();
					if (!String.IsNullOrEmpty(newReadScope))
					{
						parms.readScope.scope = newReadScope;            // workspace read scope values
					}
					if (!String.IsNullOrEmpty(newReadScopeDefersToItemId))
					{
						parms.readScope.defer_to = newReadScopeDefersToItemId;      // workspace read scope deferral item ID if defering to a Project or Team Area
					}

				}

				// Additions/Deletions to the list of Components in the workspace
				if (componentEditChanges != null && componentEditChanges.ComponentChangesPresent)
				{



					// First, Renames! (for some reason this needs to be done in a separate step)
					if (componentEditChanges.RenamedComponents != null && componentEditChanges.RenamedComponents.Count > 0)
					{
						// Renames go through RenameComponent, one call per component, before the
						// put request is sent. The 20-unit sub-monitor is split one unit per
						// renamed component, so four renames advance it by a quarter each.
						SubProgressMonitor renameMonitor = new SubProgressMonitor(monitor, 20);
						renameMonitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_rename_component, componentEditChanges.RenamedComponents.Count);


						foreach (ComponentWorkingCopy updatedComponent in componentEditChanges.RenamedComponents)
						{
							RenameComponent(repository, updatedComponent.ItemId, updatedComponent.Name, new SubProgressMonitor(renameMonitor, 1));
						}

					}

					// The configuration changes are attached only when component changes are
					// present, and they carry the caller's hierarchical operation setting.
					ParmsConfigurationChanges parmsConfigurationChanges = new ParmsConfigurationChanges();
					parmsConfigurationChanges.hierarchicalOperation = componentEditChanges.HierarchicalOperation;
					parms.configurationChanges = parmsConfigurationChanges;
					List<ParmsComponentChange> componentParms = new List<ParmsComponentChange>();

					// This check always passes here, because the enclosing condition already
					// required a non-null componentEditChanges.
					if (componentEditChanges != null)
					{



						// New Component Support
						if (componentEditChanges.NewComponents != null)
						{
							// A new component is requested by name only, with ADD_COMPONENT and no
							// item id or seed.
							foreach (String newComponentName in componentEditChanges.NewComponents)
							{
								ParmsComponentChange cp = new ParmsComponentChange();
								componentParms.Add(cp);
								cp.cmd = ADD_COMPONENT;
								cp.name = newComponentName;
							}
						}


						// add baselined components
						if (componentEditChanges.BaselinedComponentsToBeAdded != null && componentEditChanges.BaselinedComponentsToBeAdded.Count > 0)
						{
							foreach (BaselinedComponent baselinedComponent in componentEditChanges.BaselinedComponentsToBeAdded)
							{


								// The baseline id becomes the seed, while the component id decides
								// between add and replace.
								String itemId = baselinedComponent.BaselineItemId;

								// determine if this is an ADD or a REPLACE
								String newComponentAction = ADD_COMPONENT;
								// A linear scan over existingComponents picks the command. If
								// baselined component C1 is already in the list, the command is
								// REPLACE_COMPONENT; otherwise, or when the list is null, it is
								// ADD_COMPONENT.
								if (existingComponents != null)
								{
									foreach (ComponentWorkingCopy existingComponent in existingComponents)
									{
										if (existingComponent.ItemId.Equals(baselinedComponent.ComponentId))
										{
											newComponentAction = REPLACE_COMPONENT;
											break;

										}
									}
								}




								{

									// build the new component change object
									ParmsComponentChange change = new ParmsComponentChange();
									componentParms.Add(change);
									change.cmd = newComponentAction;
									change.componentItemId = baselinedComponent.ComponentId;

									// The seed points at the baseline, typed BASELINE, in the
									// repository recorded on the baselined component.
									ParmsComponentSeed seed = new ParmsComponentSeed { repositoryUrl = baselinedComponent.RepositoryUrl, itemId = itemId, itemTypeId = BASELINE };
									change.seed = seed;

								}


							}
						}



						// add components from another workspace
						if (componentEditChanges.ComponentsToBeAddedFromAnotherWorkspace != null && componentEditChanges.ComponentsToBeAddedFromAnotherWorkspace.Count > 0)
						{
							// Same add-or-replace rule as the baselined case, keyed on the
							// component's own ItemId.
							foreach (ComponentWorkingCopy newComponent in componentEditChanges.ComponentsToBeAddedFromAnotherWorkspace)
							{



								// determine if this is an ADD or a REPLACE
								String newComponentAction = ADD_COMPONENT;
								if (existingComponents != null)
								{
									foreach (ComponentWorkingCopy existingComponent in existingComponents)
									{
										if (existingComponent.ItemId.Equals(newComponent.ItemId))
										{
											newComponentAction = REPLACE_COMPONENT;
											break;

										}
									}
								}




								{
									// build the new component change object
									ParmsComponentChange change = new ParmsComponentChange();
									componentParms.Add(change);
									change.cmd = newComponentAction;
									change.componentItemId = newComponent.ItemId;

									// The seed is the component's parent, typed WORKSPACE, in that
									// component's repository. The contents are taken from the
									// other workspace's configuration of the component.
									ParmsComponentSeed seed = new ParmsComponentSeed { repositoryUrl = newComponent.Repository.ConnectionInfo.RepositoryURI, itemId = newComponent.Parent.ItemId, itemTypeId = WORKSPACE };
									change.seed = seed;

								}

							}

						}






						// components that changed the owner
						// NOTE - this is processed in a separate API
						if (componentEditChanges.ComponentsThatChangedOwner != null && componentEditChanges.ComponentsThatChangedOwner.Count > 0)
						{
							// Owner changes go through ChangeComponentOwner, one call per
							// component, before the put request. Each call gets one unit of this
							// 20-unit sub-monitor.
							SubProgressMonitor changeOwnerMonitor = new SubProgressMonitor(monitor, 20);
							changeOwnerMonitor.BeginWork(FilesystemClientResources.FilesystemClient_operation_change_component_owner, componentEditChanges.ComponentsThatChangedOwner.Count);


							foreach (ComponentOwnerChange ownerChange in componentEditChanges.ComponentsThatChangedOwner)
							{

								// The owner type is chosen in order: contributor first, then team
								// area, else project area. A change that has neither a contributor
								// nor a team area is always sent as a project area.
								String owningType = null;
								if (ownerChange.OwningContributor != null)
								{
									owningType = CONTRIBUTOR;
								}
								else if (ownerChange.OwningTeamArea != null)
								{
									owningType = TEAM_AREA;
								}
								else
								{
									owningType = PROJECT_AREA;
								}

								// The owner id and visibility are read from the component working
								// copy itself, not from the OwningContributor or OwningTeamArea
								// fields tested above.
								ChangeComponentOwner(repository, ownerChange.Component.ItemId, ownerChange.Component.Name, ownerChange.Component.Owner.OwnerId, owningType, ownerChange.Component.Visibility, new SubProgressMonitor(changeOwnerMonitor, 1));
							}

						}





						// Component Deletions
						if (componentEditChanges.ComponentsToBeDeleted != null && componentEditChanges.ComponentsToBeDeleted.Count > 0)
						{
							foreach (ComponentWorkingCopy newComponent in componentEditChanges.ComponentsToBeDeleted)
							{
								// build the new component change object
								ParmsComponentChange change = new ParmsComponentChange();
								// Removals need only the component id, with no seed.
								change.cmd = REMOVE_COMPONENT;
								change.componentItemId = newComponent.ItemId;
								componentParms.Add(change);
							}
						}


						// The array is assigned once, holding new components first, then baselined
						// additions, then additions from other workspaces, then removals.
						parmsConfigurationChanges.components = componentParms.ToArray();




					}

				}




				// Additions/Deletions to the list of FlowTargets in the workspace
				if (flowTargetChanges != null && flowTargetChanges.FlowTargetChangesPresent)
				{

					// Scope changes and directional changes have to be aggregated together before being sent to the server
					IDictionary<String, ParmsFlowTargetChange> incomingFlowTargetArray = new Dictionary<String, ParmsFlowTargetChange>();


					// The dictionary keyed by flow target item id merges scope and direction
					// changes for the same target into one change entry. Within the scope list,
					// only the first entry per id is kept and later duplicates are skipped.
					if (flowTargetChanges.FlowTargetScopeChanges != null && flowTargetChanges.FlowTargetScopeChanges.Count > 0)
					{
						foreach (FlowTargetWorkingCopy flowTarget in flowTargetChanges.FlowTargetScopeChanges)
						{
							if (!incomingFlowTargetArray.ContainsKey(flowTarget.ItemId))
							{
								ParmsFlowTargetChange change = new ParmsFlowTargetChange();

								ParmsWorkspace flowTargetWorkspace = new ParmsWorkspace();
								flowTargetWorkspace.workspaceItemId = flowTarget.ItemId;
								flowTargetWorkspace.repositoryUrl = flowTarget.RepositoryUri;
								change.workspace = flowTargetWorkspace;
								// The scoped component ids are copied into an array when the
								// change is built.
								change.scopedComponentItemIds = flowTarget.ScopedComponentItemIds.ToArray();
								incomingFlowTargetArray.Add(flowTarget.ItemId, change);
							}
						}
					}



					if (flowTargetChanges.FlowTargetDirectionChanges != null && flowTargetChanges.FlowTargetDirectionChanges.Count > 0)
					{

						foreach (FlowTargetWorkingCopy flowTarget in flowTargetChanges.FlowTargetDirectionChanges)
						{


							// process ParmsFlowTargetChange
							String flowDirection = null;
							// Both flags give incoming_outgoing, and a single flag gives its own
							// direction. With neither flag set, flowDirection stays null and is
							// still written into the change.
							if (flowTarget.IncomingFlow && flowTarget.OutgoingFlow)
							{
								flowDirection = "incoming_outgoing";
							}
							else if (flowTarget.IncomingFlow)
							{
								flowDirection = "incoming";
							}
							else if (flowTarget.OutgoingFlow)
							{
								flowDirection = "outgoing";
							}

							ParmsFlowTargetChange change = null;
							// A target only in the direction list gets a new entry with no scoped
							// components. A target already added from the scope list has its
							// direction set on the existing entry. For example, target W1 in both
							// lists yields one entry with W1's scoped component ids and its
							// direction.
							if (!incomingFlowTargetArray.ContainsKey(flowTarget.ItemId))
							{
								// if this is a new change, add that, otherwise add a new value (update properties)

								ParmsWorkspace flowTargetWorkspace = new ParmsWorkspace();
								flowTargetWorkspace.workspaceItemId = flowTarget.ItemId;
								flowTargetWorkspace.repositoryUrl = flowTarget.RepositoryUri;

								change = new ParmsFlowTargetChange();
								change.workspace = flowTargetWorkspace;
								change.flowDirection = flowDirection;

								incomingFlowTargetArray.Add(flowTarget.ItemId, change);
							}
							else
							{
								change = incomingFlowTargetArray[flowTarget.ItemId];
								change.flowDirection = flowDirection;
								incomingFlowTargetArray[flowTarget.ItemId] = change;
							}



						}

					}



					// now process the combined scope and directional changes for operation 1 and 2


					// set the ParmsFlowTargetChange[] in the overall Parms
					if (incomingFlowTargetArray.Count > 0)
					{
						// Flow target changes are attached only when at least one scope or
						// direction change was collected. Otherwise parms.flowTargets stays unset.
						parms.flowTargets = new ParmsFlowTargetChange[incomingFlowTargetArray.Count];
						incomingFlowTargetArray.Values.CopyTo(parms.flowTargets, 0);
					}



					// Removals are sent as bare workspace references of item id and repository URL
					// in a separate array from the changes.
					if (flowTargetChanges.FlowTargetsToRemove != null && flowTargetChanges.FlowTargetsToRemove.Count > 0)
					{
						// operation 3 - remove flow targets from the list


						List<ParmsWorkspace> workspaceList = new List<ParmsWorkspace>();


						foreach (FlowTargetWorkingCopy flowTarget in flowTargetChanges.FlowTargetsToRemove)
						{
							ParmsWorkspace removeFlowTargetChangeWorkspace = new ParmsWorkspace();
							removeFlowTargetChangeWorkspace.workspaceItemId = flowTarget.ItemId;
							removeFlowTargetChangeWorkspace.repositoryUrl = flowTarget.RepositoryUri;
							workspaceList.Add(removeFlowTargetChangeWorkspace);
						}

						parms.flowTargetsToRemove = workspaceList.ToArray();
					}





					// Current FlowTargets
					// Operation 4 - Update the current incoming Flow Target
					if (flowTargetChanges.NewCurrentIncomingFlowTarget != null)
					{

						// build a complete parm
						ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
						// The current incoming flow target is sent as a workspace reference. It is
						// set only when a new one was chosen.
						parmsWorkspace.workspaceItemId = flowTargetChanges.NewCurrentIncomingFlowTarget.ItemId;
						parmsWorkspace.repositoryUrl = flowTargetChanges.NewCurrentIncomingFlowTarget.RepositoryUri;
						parms.currentIncomingFlowTarget = parmsWorkspace;
					}


					// Operation 5 - Update the current outgoing Flow Target
					if (flowTargetChanges.NewCurrentOutgoingFlowTarget != null)
					{
						// build a complete parm
						ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
						// The current outgoing target is handled the same way as the incoming one.
						parmsWorkspace.workspaceItemId = flowTargetChanges.NewCurrentOutgoingFlowTarget.ItemId;
						parmsWorkspace.repositoryUrl = flowTargetChanges.NewCurrentOutgoingFlowTarget.RepositoryUri;
						parms.currentOutgoingFlowTarget = parmsWorkspace;
					}


					// Operation 6 - Update the default incoming flow target
					if (flowTargetChanges.NewDefaultIncomingFlowTarget != null)
					{

						ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
						// The default incoming target is sent as its own reference, independent of
						// the current targets.
						parmsWorkspace.workspaceItemId = flowTargetChanges.NewDefaultIncomingFlowTarget.ItemId;
						parmsWorkspace.repositoryUrl = flowTargetChanges.NewDefaultIncomingFlowTarget.RepositoryUri;

						parms.defaultIncomingFlowTarget = parmsWorkspace;

					}


					// Operation 7 - Update the default outgoing flow target
					if (flowTargetChanges.NewDefaultOutgoingFlowTarget != null)
					{

						ParmsWorkspace parmsWorkspace = new ParmsWorkspace();
						// The default outgoing target is set only when a new default was chosen.
						parmsWorkspace.workspaceItemId = flowTargetChanges.NewDefaultOutgoingFlowTarget.ItemId;
						parmsWorkspace.repositoryUrl = flowTargetChanges.NewDefaultOutgoingFlowTarget.RepositoryUri;

						parms.defaultOutgoingFlowTarget = parmsWorkspace;
					}







				}


				// The lock patterns are written on both paths. On creation they were also passed
				// to CreateWorkspaceDetails.
				parms.exclusiveFileLockPatterns = exclusiveFileLockPatterns;



				{
					// One request carries the property updates, component changes and flow target
					// changes. It is sent even when none of them changed, on creation as well.
					patchResult = fsClient.postPutWorkspace(parms, new SubProgressMonitor(monitor, 20));
				}





				// A null put result makes the method return null instead of throwing.
				if (patchResult != null)
				{
					return patchResult.Workspace;
				}
				else
				{
					return null;
				}



			}
			finally
			{
				// The last 10 units are charged on both the success and the exception path.
				monitor.Worked(10);
				monitor.Done();
			}

		}

		public GetBaselineSetsDTO GetSnapshots(ParmsWorkspace parms, IProgressMonitor monitor)
		{


			// Returns the raw baseline set DTO for an already built workspace reference. The 12
			// units are spent as 1 at start, 2 for the client, 8 for the fetch and 1 in finally.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_snapshots, 12);
			try
			{
				monitor.Worked(1);

				IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));




				return fsClient.getBaselineSets(parms, new SubProgressMonitor(monitor, 8));

			}
			finally
			{
				monitor.Worked(1);
				monitor.Done();
			}

		}

		public List<BaselineSetWorkingCopy> GetSnapshots(ITeamRepository repository, Workspace workspace, IProgressMonitor monitor)
		{

			// Fetches the workspace's snapshots and converts them into working copies. The 10
			// units are used entirely by the client lookup (2) and the fetch (8).
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_fetching_snapshots, 10);
			try
			{
				IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));


				var parmsWorkspace = new ParmsWorkspace
				{
					repositoryUrl = repository.ConnectionInfo.RepositoryURI,
					workspaceItemId = workspace.ItemId
				};
				// Only the BaselineSets array of the response is kept.
				var baselineSetsDto = fsClient.getBaselineSets(parmsWorkspace, new SubProgressMonitor(monitor, 8)).BaselineSets;






				List<BaselineSetWorkingCopy> baselineSets = new List<BaselineSetWorkingCopy>();
				// A null or empty array gives an empty list, never null.
				if (baselineSetsDto != null && baselineSetsDto.Length > 0)
				{

					foreach (BaselineSetDTO baselineSetDTO in baselineSetsDto)
					{

						// Each snapshot working copy is tied to the workspace and repository
						// passed in, not to values from the DTO.
						BaselineSetWorkingCopy baselineSet = new BaselineSetWorkingCopy(baselineSetDTO.ItemId, baselineSetDTO.Name, workspace, repository);
						baselineSets.Add(baselineSet);

						string[] baselineIdStrings = baselineSetDTO.BaselineItemIds;
						if (baselineIdStrings != null)
						{
							foreach (string idString in baselineIdStrings)
							{
								// Each baseline gets only its item id, the repository, and the
								// workspace as owner.
								BaselineWorkingCopy baseline = new BaselineWorkingCopy();
								baseline.ItemId = idString;
								// Note: we do not have the other details right now, so could fetch it as needed.
								// The snapshot editor needs the baseline item id; addition of more info would need changes to the dto
								baseline.Repository = repository;
								baseline.Owner = workspace;


								baselineSet.Baselines.Add(baseline);
							}
						}
					}
				}


				return baselineSets;

			}
			finally
			{
				monitor.Done();
			}
		}


		public void UpdateBaselineSet(String name, String comment, String baselineSetItemId, String repositoryUrl, ParmsWorkspace promotionWorkspace, CustomAttributeChanges customAttributeChanges, IProgressMonitor monitor)
		{

			// Updates a snapshot's name, comment and promotion workspace, with custom attributes
			// first when any change. With attribute changes the 15 units are split as 2 for the
			// client, 5 for attributes and 8 for the update.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FilesystemClient_operation_update_snapshot, 15);
			try
			{

				var parmsBaselineSet = new ParmsBaselineSet
				{
					repositoryUrl = repositoryUrl,
					baselineSetItemId = baselineSetItemId
				};


				var baselinesTagsPutParms = new ParmsUpdateBaselineSet
				{
					baselineSet = parmsBaselineSet,
					name = name,
					comment = comment,
					promotionWorkspace = promotionWorkspace
				};

				IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

				// Custom attributes are posted before the update call, and only when something is
				// added or removed.
				if (customAttributeChanges != null)
				{
					if (customAttributeChanges.CustomAttributedToAdd.Count > 0 || customAttributeChanges.CustomAttributedToRemove.Count > 0)
					{
						ParmsBaselineSetCustomAttributes parmsCA = new ParmsBaselineSetCustomAttributes();
						// The attribute request gets its own baseline set reference built from the
						// same url and id, rather than sharing parmsBaselineSet.
						parmsCA.baselineSet = new ParmsBaselineSet { repositoryUrl = repositoryUrl, baselineSetItemId = baselineSetItemId };
						parmsCA.unsetCustomAttrs = customAttributeChanges.CustomAttributedToRemove.ToArray();
						parmsCA.setCustomAttrs = new ParmsProperty[customAttributeChanges.CustomAttributedToAdd.Count];

						// The additions fill the array one slot per attribute, in enumeration
						// order.
						int i = 0;
						foreach (Property customAttribute in customAttributeChanges.CustomAttributedToAdd)
						{
							ParmsProperty propParam = new ParmsProperty();
							propParam.propertyName = customAttribute.Key;
							propParam.propertyValue = customAttribute.Value;
							parmsCA.setCustomAttrs[i++] = propParam;

						}

						fsClient.postSetBaselineSetCustomAttributes(parmsCA, new SubProgressMonitor(monitor, 5));
					}
				}

				// The update request is sent whether or not attributes changed.
				fsClient.postUpdateBaselineSet(baselinesTagsPutParms, new SubProgressMonitor(monitor, 8));




			}
			finally
			{
				monitor.Done();
			}


		}

		public ChangeSetSyncDTO[] GetChangeSetDTOs(ParmsGetChangeSets parms, IProgressMonitor monitor)
		{
			// Passes the caller's change set parameters straight to the server and returns the DTO
			// array unchanged. The 10 units are split as 2 for the client and 8 for the fetch.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.FetchingChangeSetDetails_Progress, 10);
			try
			{
				IFilesystemRestClient fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

				ChangeSetSyncDTO[] changeSets = fsClient.getChangeSets(parms, new SubProgressMonitor(monitor, 8));

				return changeSets;

			}
			finally
			{
				monitor.Done();
			}

		}

		public ChangeSetSyncDTO GetChangeSetInWorkspace(ITeamRepository repository, String workspaceId, String changeSetId, IProgressMonitor monitor)
		{
			// Looks up one change set through GetChangeSetsInWorkspace using a one-element id
			// array. The caller's monitor is passed straight through.
			ChangeSetSyncDTO[] changeSets = GetChangeSetsInWorkspace(repository, workspaceId, new string[] { changeSetId }, monitor);

			// The first element is returned. A null or empty result gives null.
			if (changeSets != null && changeSets.Length > 0)
			{
				return changeSets[0];
			}

			return null;
		}

	}
}
