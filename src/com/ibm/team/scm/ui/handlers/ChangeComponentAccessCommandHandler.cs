/*
 * Lets the user change who may read the selected components, then applies the change on the
 * server. The constructor gathers the selected components and takes the repository from the first
 * selected item whose parent is a component folder. CreateOperation refuses selections that span
 * owners or contain items outside a component folder, and seeds a permission dialog from the first
 * component. It returns a ChangeComponentAccessOperation for the components whose settings differ
 * from the dialog result. The chosen values are kept in fields so that PostRun can update the
 * local components and raise a change event after the run.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using scmservice = com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.handlers
{
    class ChangeComponentAccessCommandHandler : OperationCommandHandler
    {
        private CustomTreeView parent;
        private List<ComponentWorkingCopy> components;
        /// <summary>
        /// Stays null if no selected item sits under a component folder.
        /// </summary>
        private ITeamRepository repository;
        /// <summary>
        /// Set by CreateOperation when it returns an operation, and read again by PostRun. They
        /// stay null if no operation was created.
        /// </summary>
        private String newVisibility;
        private String newDefersToItemId;
        private String newDefersToName;
        
        public ChangeComponentAccessCommandHandler(CustomTreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.ChangeComponentAccessControl)
        {
            parent = parentUI;
            components = new List<ComponentWorkingCopy>();
            // Every selected item's parent is read, so items that are not components still count
            // toward picking the repository.
            foreach (TreeItem selectedItem in parentUI.GetSelectedItems())
            {
                if (selectedItem.Handle is ComponentWorkingCopy)
                {
                    components.Add(selectedItem.Handle as ComponentWorkingCopy);
                }
                TreeItem parentItem = selectedItem.Parent;
                if (repository == null && parentItem.Handle is ComponentFolderWorkingCopy)
                {
                    repository = (parentItem.Handle as ComponentFolderWorkingCopy).Repository;
                }
            }
            OperationContext = new OperationContext();
        }

        /// <summary>
        /// Get all the process areas for the componen.
        /// </summary>
        /// <param name="repository">Team repository</param>
        /// <param name="component">Component </param>
        /// <returns>List of all process areas</returns>
        private List<VisibilityProcessArea> getProcessAreaNames(ITeamRepository repository, ComponentWorkingCopy component)
        {
            List<VisibilityProcessArea> visibilityScopes = new List<VisibilityProcessArea>();
            // The runner is set to block, and visibilityScopes is returned right after Run. The
            // delegate fills it through its processAreas argument.
            OperationRunner<List<VisibilityProcessArea>, bool> runner = new OperationRunner<List<VisibilityProcessArea>, bool>(new ProgressMonitorDialog(parent, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS)) { IsBlocking = true };
            runner.Run(delegate(List<VisibilityProcessArea> processAreas, IProgressMonitor monitor)
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.GETTING_COMPONENT_OWNERS, 100);
                try
                {
                    String ownerType = getOwnerType(component.Owner);
                    // Only a team-area owner adds entries: first the enclosing project area (flag
                    // true), then the team area itself (flag false). Each lookup gets 50 of the
                    // 100 work units. Any other owner type leaves the list empty.
                    if (filesystem.client.FilesystemClient.TEAM_AREA.Equals(ownerType))
                    {
                        ProjectAreaWorkingCopy projectAreaWC = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, component.OwnerId, new SubProgressMonitor(monitor, 50));
                        scmservice.TeamAreaDTO resolvedTeamArea = ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, component.OwnerId, new SubProgressMonitor(monitor, 50));
                        processAreas.Add(new VisibilityProcessArea(projectAreaWC.DTO.ItemId, projectAreaWC.DTO.Name, true));
                        processAreas.Add(new VisibilityProcessArea(resolvedTeamArea.ItemId, resolvedTeamArea.Name, false));
                    }

                    return true;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }

            }, visibilityScopes, null);
            return visibilityScopes;
        }

        /// <summary>
        /// Check if the selected components belong to the same project or team area.
        /// </summary>
        /// <returns>True if they do not belong to the same project or team area</returns>
        private bool CheckIfComponentsBelongsToDifferentProjectOrTeamArea()
        {
            // With no components the loop never runs, so owner stays null and the result is false.
            ComponentOwnerWorkingCopy owner = null;           
            if (components.Count > 0)
            {
                owner = components[0].Owner;
            }
            foreach (ComponentWorkingCopy component in components)
            {
                // Each component is compared with the previous component's owner. Owners A, A, B
                // return true at the third component.
                if (owner.OwnerId!= component.OwnerId)
                {
                    return true;
                }
                owner = component.Owner;
            }
            return false;
        }

        protected override AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            if (CheckIfComponentsBelongsToDifferentProjectOrTeamArea())
            {
                MessageDialog.Info(ScmUILibrary_VSResources.COMPONENT_CHANGEACCESS_WITH_DIFFERENT_PROJECTAREA_TITLE, ScmUILibrary_VSResources.COMPONENT_CHANGEACCESS_WITH_DIFFERENT_PROJECTAREA_MESSAGE);
                return null;
            }
            // Every selected item, whether or not it is a component, must sit directly under a
            // component folder. Otherwise the user is told, and no operation is created.
            var selectedComponentFolders = parent.GetSelectedItems();
            foreach (TreeItem item in selectedComponentFolders)
            {
                if (!(item.Parent.Handle is ComponentFolderWorkingCopy))
                {
                    MessageDialog.Info(ParentControl, ScmUILibrary_VSResources.CANNOT_CHANGE_ACCESS_CONTROL_TITLE, ScmUILibrary_VSResources.CANNOT_CHANGE_COMPONENT_ACCESS_MESSAGE);
                    return null;
                }
            }

            if (components.Count > 0)
            {
                // The dialog is seeded from the first component only; the earlier check has
                // already required the components to share one owner id.
                ComponentWorkingCopy component = components[0];
                VisibilityData viewData = new VisibilityData();
                viewData.Repository = repository;
                viewData.Visibility = component.Visibility;
                viewData.DefersToItemId = component.VisibilityDefersToItemId;
                viewData.DefersToName = component.VisibilityDefersToName;
                viewData.OwnerType = getOwnerType(component.Owner);
                
                // Contributor-owned components are offered every connected project area.
                // Process-area-owned components are offered only their owner's areas.
                if (component.Owner != null && component.Owner.ContributorOwned)
                {
                    viewData.ProjectAreasInScope = ProcessClient.DefaultInstance.GetConnectedProjectAreas(repository, true);
                }
                else
                {
                    String ownerType = getOwnerType(component.Owner);
                    List<VisibilityProcessArea> visibilityScopes = new List<VisibilityProcessArea>();
                    // A project-area owner offers only itself. A team-area owner offers its
                    // project area and its team area through getProcessAreaNames. Any other owner
                    // type leaves the list empty.
                    if (filesystem.client.FilesystemClient.PROJECT_AREA.Equals(ownerType))// PROJECT_AREA
                    {
                        visibilityScopes.Add(new VisibilityProcessArea(component.Owner.OwnerId, component.Owner.OwnerName, true));
                    }
                    else if (filesystem.client.FilesystemClient.TEAM_AREA.Equals(ownerType))// TEAM_AREA
                    {
                        visibilityScopes.AddRange(getProcessAreaNames(repository, component));
                    }
                    viewData.ProcessAreasInScope.AddRange(visibilityScopes);
                }
                
                ComponentPermissionDialog dialog = new ComponentPermissionDialog(ParentControl, viewData);
                WPFUtil.ShowModalDialog(dialog);
                // DialogResult is a nullable bool, so a close that is not a confirmation (null or
                // false) skips the change.
                if (true == dialog.DialogResult)
                {
                    List<ComponentWorkingCopy> changedComponents = new List<ComponentWorkingCopy>();
                    foreach (ComponentWorkingCopy component1 in components)
                    {
                        bool visibilityChanged = false;
                        // A component counts as changed when its visibility or defers-to id is set
                        // and differs from the dialog's value. A component whose two values are
                        // both null is never counted. If no component changed, null is returned.
                        if (component1.Visibility != null && !component1.Visibility.Equals(viewData.Visibility))
                        {
                            visibilityChanged = true;
                        }
                        if (component1.VisibilityDefersToItemId != null && !component1.VisibilityDefersToItemId.Equals(viewData.DefersToItemId))
                        {
                            visibilityChanged = true;
                        }
                        if (visibilityChanged)
                        {
                            changedComponents.Add(component1);
                        }
                    }
                    if (changedComponents.Count > 0)
                    {
                        // Kept for PostRun, which also needs the defers-to name; the operation
                        // does not carry that name.
                        newVisibility = viewData.Visibility;
                        newDefersToItemId = viewData.DefersToItemId;
                        newDefersToName = viewData.DefersToName;
                        return new ChangeComponentAccessOperation(repository, changedComponents, newVisibility, newDefersToItemId);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A null owner gives null. Contributor ownership wins over the stored OwnerType; otherwise
        /// OwnerType is returned as it is.
        /// </summary>
        public static String getOwnerType(ComponentOwnerWorkingCopy component)
        {
            if (component == null)
            {
                return null;
            }
            if (component.ContributorOwned)
            {
                return filesystem.client.FilesystemClient.CONTRIBUTOR;
            }
            return component.OwnerType;
        }

        public override string ActionTitle
        {
            get { return "ChangeComponentAccessControl"; }
        }

        protected override string ErrorMessage
        {
            get
            {
                // With exactly one component the message names it. Zero or several components get
                // the plural message.
                if (components.Count == 1)
                {
                    String name = components[0].Name;
                    return String.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_ACCESS_FAILED_MESSAGE, name);
                }
                else
                {
                    return ScmUILibrary_VSResources.CHANGE_MULTIPLE_COMPONENT_ACCESS_FAILED_MESSAGE;
                }
            }
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            ChangeComponentAccessOperation ccoOperation = operation as ChangeComponentAccessOperation;

            // Loops over every selected component, not only the ones sent to the operation, so
            // unchanged components also receive the new values.
            foreach (ComponentWorkingCopy modifiedComponent in components)
            {    
                if (ccoOperation != null)
                {
                    // IsCancellable stays false in the operation's shown code. This update
                    // therefore runs whenever the operation is a ChangeComponentAccessOperation,
                    // including after an exception or a cancel.
                    if (!exceptionOrCancelled || !ccoOperation.IsCancellable)
                    {
                        modifiedComponent.SetVisibility(new SourceArtifactVisibility(ccoOperation.Visibility, ccoOperation.DefersToItemId, newDefersToName));
                        // Project-scope visibilities record the defers-to name as the owner's
                        // optional project area name. Every other visibility clears that name.
                        if (VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE.Equals(newVisibility) ||
                            VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE.Equals(newVisibility))
                        {
                            modifiedComponent.Owner.OptionalProjectAreaName = newDefersToName;
                        }
                        else
                        {
                            modifiedComponent.Owner.OptionalProjectAreaName = null;
                        }
                    }
                }

            }

            // The change event is raised only when the operation finished without an exception or
            // a cancel.
            if (!exceptionOrCancelled)
            {
                ScmEventMediator.DefaultInstance.OnComponentAccessChanged(ParentControl, repository, components, newVisibility, newDefersToItemId);
            }

            return true;
        }
    }
}
