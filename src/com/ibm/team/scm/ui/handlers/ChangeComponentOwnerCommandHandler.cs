/*
 * Opens the owner picker for the components selected in the SCM tree and builds an operation that
 * reassigns them to a contributor, team area or project area. The constructor captures the
 * selection. CreateOperation checks that all selected components share one repository, asks for
 * confirmation, shows the picker, and stores the chosen owner in fields. PostRun reads those
 * fields back to update each component's owner, visibility and project area name in the tree
 * model. It then raises the owner-changed event with the previous owners, so it depends on
 * CreateOperation having filled the fields first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.process.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.util;
using com.ibm.team.vs.@internal.service.dto;
using System.Collections.Specialized;

using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.handlers
{
   class ChangeComponentOwnerCommandHandler : OperationCommandHandler
   {
      private TreeView parent = null;
      private List<ComponentWorkingCopy> components = null;
      /// <summary>
      /// Maps each selected component's item ID to its owner ID from before the change. It is
      /// filled in CreateOperation and passed to the owner-changed event in PostRun; a component
      /// listed twice just overwrites its own entry.
      /// </summary>
      private StringDictionary oldOwnerIds = new StringDictionary();

      private ContributorDTO selectedContributor = null;
      private ProjectAreaWorkingCopy selectedProjectArea = null;
      private TeamAreaWorkingCopy selectedTeamArea = null;
      /// <summary>
      /// The new-owner fields below are written in CreateOperation once the picker closes with OK,
      /// and read back in PostRun to rebuild each component's owner in the model.
      /// </summary>
      private string newOwnerId = null;
      private string newProjectAreaId = null;
      private string newOwnerName = null;
      private bool isContributor;
      private ITeamRepository repository = null;
      private string ownerType = null;
      private bool teamAreaPrivateVisibility;

      public ChangeComponentOwnerCommandHandler(CustomTreeView parentUI) :
         base(parentUI, SCMUILibraryCommands.ChangeComponentOwner)
      {
         this.parent = parentUI;

         this.components = new List<ComponentWorkingCopy>();
         // The component list is fixed here from the selection at construction time; selected
         // items whose handle is not a component, such as workspaces, are skipped.
         foreach (TreeItem item in parentUI.GetSelectedItems())
         {
            if (item.Handle is ComponentWorkingCopy)
            {
               components.Add(item.Handle as ComponentWorkingCopy);
            }
         }

         base.OperationContext = new OperationContext();
      }

      override protected AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
      {
         // A selection spanning more than one repository gets an info message and no operation.
         if (CheckIfDifferentRepositries())
         {
            MessageDialog.Info(ScmUILibrary_VSResources.COMPONENT_CHANGEOWNER__WITH_DIFFERENT_REPOSITORIES_TITLE, ScmUILibrary_VSResources.COMPONENT_CHANGEOWNER_WITH_DIFFERENT_REPOSITORIES_MESSAGE);
            return null;
         }

         // The repository comes from the focused item's parent container (workspace, stream or
         // component folder), falling back to the focused component itself; any other parent
         // yields no operation. After the repository check above, this one repository stands for
         // all selected components.
         TreeItem item = (TreeItem)parent.SelectedItem;

         TreeItem parentTreeItem = item.Parent;

         if (parentTreeItem.Handle is WorkspaceWorkingCopy)
         {
            WorkspaceWorkingCopy wkspace = parentTreeItem.Handle as WorkspaceWorkingCopy;
            repository = wkspace.Parent;
         }
         else if (parentTreeItem.Handle is StreamWorkingCopy)
         {
            StreamWorkingCopy stream = parentTreeItem.Handle as StreamWorkingCopy;
            repository = stream.Repository;
         }
         else if (parentTreeItem.Handle is ComponentFolderWorkingCopy)
         {
            ComponentFolderWorkingCopy compFolder = parentTreeItem.Handle as ComponentFolderWorkingCopy;
            repository = compFolder.Repository;
         }
         else if (item.Handle is ComponentWorkingCopy)
         {
            ComponentWorkingCopy selected = item.Handle as ComponentWorkingCopy;
            repository = selected.Repository;
         }
         else
         {
            return null;
         }
         

         string confirm = ScmUILibrary_VSResources.CONFIRM_CHANGE_COMPONENT_OWNER_MESSAGE;

         if (MessageDialog.OkCancel(parent, ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNERSHIP_TITLE, confirm, MessageBoxResult.OK) == MessageBoxResult.OK)
         {
            
            // The picker is told whether exactly one component is selected and, if so, gets its
            // name; for several components the name is null.
            ComponentOwnerPickerDialog dialog = new ComponentOwnerPickerDialog(parent, repository,
               (components.Count == 1),
               (components.Count == 1) ? components[0].Name : null);
            if (WPFUtil.ShowModalDialog(dialog) == true)
            {
               // save the old owners
               foreach (ComponentWorkingCopy component in components)
               {
                  // The old owners are recorded only after the user accepts the picker, so
                  // cancelling leaves the map as it was.
                  oldOwnerIds[component.ItemId] = component.OwnerId;
               }

               // The choices are tested in this order: contributor, then team area, then project
               // area, and the project area is assumed when neither of the first two is set. A
               // team-area owner also records its parent project area ID, and its private
               // visibility follows the dialog's restriction flag.
               if (dialog.SelectedContributor != null)
               {
                  selectedContributor = dialog.SelectedContributor;
                  newOwnerId = selectedContributor.ItemId;
                  ownerType = FilesystemClient.CONTRIBUTOR;
                  newOwnerName = selectedContributor.Name;
                  isContributor = true;
               }
               else if (dialog.SelectedTeamArea != null)
               {
                  selectedTeamArea = dialog.SelectedTeamArea;
                  newOwnerId = selectedTeamArea.ItemId;
                  ownerType = FilesystemClient.TEAM_AREA;
                  newOwnerName = selectedTeamArea.Name;
                  newProjectAreaId = selectedTeamArea.Parent.DTO.ItemId;
                  if (dialog.RestrictedToTeamArea)
                  {
                     teamAreaPrivateVisibility = true;
                  }
                  else
                  {
                     teamAreaPrivateVisibility = false;
                  }
               }
               else
               {
                  // For a project-area owner, the owner ID doubles as the project area ID.
                  selectedProjectArea = dialog.SelectedProjectArea;
                  newOwnerId = selectedProjectArea.DTO.ItemId;
                  ownerType = FilesystemClient.PROJECT_AREA;
                  newProjectAreaId = newOwnerId;
                  newOwnerName = selectedProjectArea.DTO.Name;
                  teamAreaPrivateVisibility = false;
               }

               return new ChangeComponentOwnerOperation(repository, components, newOwnerId, ownerType, teamAreaPrivateVisibility);
            } 
         }

         return null;
      }

      override public string ActionTitle
      {
         get
         {
            return "ChangeComponentOwner";
         }
      }

      override protected string ErrorMessage
      {
         get
         {
            // The failure message names the component only when exactly one is selected; otherwise
            // a generic plural message is used.
            if (components.Count == 1)
            {
               string name = components[0].Name;
               return string.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_FAILED_MESSAGE, name);
            }
            else
            {
               return ScmUILibrary_VSResources.CHANGE_MULTIPLE_COMPONENT_OWNER_FAILED_MESSAGE;
            }
         }
      }


      override public bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
      {
         ChangeComponentOwnerOperation changeComponentOwner = operation as ChangeComponentOwnerOperation;
         ScmEventMediator eventMediator = ScmEventMediator.DefaultInstance;

         List<ComponentWorkingCopy> retainedComponentOwnerList = new List<ComponentWorkingCopy>();

         foreach (ComponentWorkingCopy component in changeComponentOwner.Components)
         {
            // The model is changed only when the run ended without error or cancellation and the
            // operation reports that it is not cancellable.
            if (changeComponentOwner != null
            && !exceptionOrCancelled
            && (!changeComponentOwner.IsCancellable)
            )
            {
               // update model
               component.Owner = new ComponentOwnerWorkingCopy(newOwnerId, newOwnerName, ownerType);

               // The project area name is first taken from the team area's parent or from the
               // chosen project area. For a contributor it is not set here.
               if (ownerType.Equals(FilesystemClient.TEAM_AREA))
               {
                  component.Owner.OptionalProjectAreaName = selectedTeamArea.Parent.DTO.Name;
               }
               else if (ownerType.Equals(FilesystemClient.PROJECT_AREA))
               {
                  component.Owner.OptionalProjectAreaName = selectedProjectArea.DTO.Name;
               }
               
               // Visibility follows the owner kind. A team area restricted in the dialog gets
               // team-area private scope, any other team or project area gets project scope, and a
               // contributor gets private scope.
               if (teamAreaPrivateVisibility)
               {
                  component.SetVisibility(new SourceArtifactVisibility(
                     VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE,
                      null
                     ));
               }
               else if (!isContributor)
               {
                  component.SetVisibility(new SourceArtifactVisibility(
                     VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE,
                     null
                     ));
   
               }
               else if (isContributor)
               {
                  component.SetVisibility(new SourceArtifactVisibility(
                       VisibilityData.PRIVATE_SCOPE,
                       null
                       ));
               }

               component.OwnerId = newOwnerId;

               // When a project area ID is known, the name set above is replaced by the name of
               // the connected project area with a matching ID. If none matches, the earlier name
               // stays.
               if (newProjectAreaId != null)
               {
                  foreach (ProjectAreaWorkingCopy projectArea in ProcessClient.DefaultInstance.GetConnectedProjectAreas())
                  {
                     if (projectArea.DTO.ItemId.Equals(newProjectAreaId))
                     {
                        string projectAreaName = projectArea.DTO.Name;
                        component.Owner.OptionalProjectAreaName = projectAreaName;
                        break;
                     }
                  }
               }
          
               retainedComponentOwnerList.Add(component);
            }
         }

         // Listeners receive the old owner map together with the new owner details, so they can
         // refresh every view showing these components; the event is raised whenever the run did
         // not fail or get cancelled.
         if (!exceptionOrCancelled)
         {
            eventMediator.OnComponentOwnerChanged(ParentControl, repository, changeComponentOwner.Components as List<ComponentWorkingCopy>, oldOwnerIds, newOwnerId, newOwnerName, isContributor, newProjectAreaId);
         }

         return true;
      }

      private bool CheckIfDifferentRepositries()
      {
         // Every component's repository URI is compared with the first one's, and C# string !=
         // compares text, so equal URIs held in distinct objects still match. An empty selection
         // returns false. Example: URIs A, A, B give false, false, then true for the third.
         string repo = null;
         if (components.Count > 0)
         {
            repo = components[0].Repository.ConnectionInfo.RepositoryURI;
         }
         foreach (ComponentWorkingCopy component in components)
         {
            if (repo != component.Repository.ConnectionInfo.RepositoryURI)
            {
               return true;
            }
         } 
         return false;
      }
   }
}
