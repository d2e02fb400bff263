/*
 * Deletes the components selected in the SCM tree, unloading first those that their workspace
 * still has loaded. Pre-checks in DeleteComponentHelper can stop the command or allow an immediate
 * delete. Otherwise each component is classified through the base class's NeedToUnloadComponent,
 * and only those needing unload are checked for outgoing and unresolved changes. The user then
 * confirms in up to three dialogs. Components that need no unload are deleted directly; the rest
 * are unloaded and deleted after the open solution has been closed once. The selection and change
 * counters are fields inherited from the base class.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client;
using System.Windows;
using System;

namespace com.ibm.team.scm.ui.handlers
{
   class DeleteComponentCommandHandler: RemoveComponentFunctions
   {
      
      public DeleteComponentCommandHandler(TreeView parentUI) :
         base(parentUI)
      {         
      }
      
      /// <summary>
      /// The command is disabled only when the parameter is a tree view whose selected item is not
      /// a component. Any other parameter leaves it enabled.
      /// </summary>
      public void CmdCanExecute_DeleteComponent(object sender, CanExecuteRoutedEventArgs e)
      {         
         Object target = e.Parameter;
         if (target is TreeView)
         {
            TreeItem selectedItem = ((TreeView)target).SelectedItem as TreeItem;
            if (selectedItem == null || !(selectedItem.Handle is ComponentWorkingCopy))
            {
               e.CanExecute = false;
               return;
            }
         }
        
         e.CanExecute = true;      
      }
     
      public void CmdExecuted_DeleteComponent(object sender, ExecutedRoutedEventArgs e)
      {
                  
         Object target = e.Parameter;
         bool theyAllHaveNoChanges = true;
          
         if (target is CustomTreeView)
         {
            CustomTreeView customTreeView = (CustomTreeView)target;
         
            /*
             * Get only the selected Components and their respective loaded status
             */            
             List<object> itemsSelected = customTreeView.GetSelectedItems();
             List<ComponentWorkingCopy> componentsSelected = new List<ComponentWorkingCopy>();
             List<bool> isLoadedList = new List<bool>();
			 List<bool> hasOutgoingChangesList = new List<bool>();
             List<bool> hasUnresolvedChangesList = new List<bool>();

             /*
              * Perform pre-checks
              */
             DeleteComponentHelper DCHelper = new DeleteComponentHelper(this.parent);
             bool deleteNow;
             List<ComponentWorkingCopy> nonSnapShotComponentsSelected;
             // The pre-checks can end the command, or report that the whole selection may be
             // deleted at once. In that case the components they return are deleted without the
             // per-component checks below.
             bool pass = DCHelper.RunPreChecks(itemsSelected, out deleteNow, out nonSnapShotComponentsSelected);
             if (!pass)
                return; //Exit Function

             if (deleteNow)
             {
                base.DeleteAllComponents(nonSnapShotComponentsSelected);
                return;
             }
             else
             {
                componentsSelected.Clear();
                foreach (Object item in itemsSelected)
                {

                // The three flag lists stay parallel to componentsSelected, one entry per
                // component in the same order, and the split after confirmation relies on that.
                if (item is ScmTreeItem)
                {
                   ScmTreeItem mySelected = (ScmTreeItem)item;
                   ComponentWorkingCopy theComp = mySelected.Handle as ComponentWorkingCopy;

                   if (theComp != null)
                   {
                     
                      componentsSelected.Add(theComp);

                      TreeItem compParent = mySelected.Parent;
                      bool isLoaded = true;
					  bool hasOutgoingChanges = false;
                      bool hasUnresolvedChanges = false;

                      // Only a component under a workspace can need unloading; any other component
                      // keeps isLoaded true and is not checked for changes. Here isLoaded is the
                      // negation of NeedToUnloadComponent, so false means the component must be
                      // unloaded before it is deleted.
                      if (compParent.Handle is WorkspaceWorkingCopy)
                      {
                         isLoaded = !base.NeedToUnloadComponent(compParent.Handle as WorkspaceWorkingCopy, theComp);
                         if (!isLoaded)
                         {
							// Changes are looked up only for components that must be unloaded. The
							// base-class counters decide which of the later confirmation dialogs
							// appear.
							hasOutgoingChanges = CheckLoadedComponentChangesUtility.HasOutgoingChanges(theComp);
							if (hasOutgoingChanges)
							{
								numberOfComponentsOutgoingChanges++;
							}
							hasUnresolvedChanges = CheckLoadedComponentChangesUtility.HasUnresolvedChanges(theComp);                         
                            if (hasUnresolvedChanges)
                            {
                              numberOfComponentsPendingChanges++;
                            }
						 }
                      }					       
                      isLoadedList.Add(isLoaded);					
                      hasOutgoingChangesList.Add(hasOutgoingChanges);
                      hasUnresolvedChangesList.Add(hasUnresolvedChanges);

                      // A single component needing unload switches the confirmation to the
                      // unload-and-delete dialog.
                      if (!isLoaded)
                      {
                        theyAllHaveNoChanges = false;
                      }
                   }
                }
                }

                bool doit = false;
                numberOfSelectedComponents = componentsSelected.Count;
                if (numberOfSelectedComponents == 0)
                   return;

                /*
                * Display confirm delete dialog
                */
                if (theyAllHaveNoChanges)
                {
                   // When nothing needs unloading, a plain OK/Cancel dialog with Cancel as the
                   // default is shown.
                   string msg = base.CreateComponentRemoveMessage(customTreeView);
                   if (MessageDialog.OkCancel(
                      ScmUILibrary_VSResources.CONFIRM_DELETE_TITLE,
                      msg,
                      MessageBoxResult.Cancel) == MessageBoxResult.OK)
                   {
                      doit = true;
                   }
                }
                else
                {
                   doit = base.ConfirmUnloadAndDeleteComponent(customTreeView);
                }
                
               /*
                * Confirm on pending changes
                */
                if (doit)
                {
                  // Unresolved changes are confirmed before outgoing ones, and declining either
                  // dialog stops the delete.
                  if (numberOfComponentsPendingChanges > 0)
                  {
                    doit = base.ConfirmLoseUnresolvedChanges();                
                  }                
     
                  if (doit)
                  {
                     if (numberOfComponentsOutgoingChanges > 0)
                     {
                        doit = base.ConfirmLoseOutgoingChanges();
                     }
                  }
                }

                /*
                 * Delete the Selected Components
                 */
                if (doit)
                {                    
                    int index = 0;
                    bool closedSln = false;
                    string cwd = ScmUtil.GetSolutionDirectory();
                    string sandBoxLoc = FilesystemClient.DefaultInstance.CurrentSandbox;
                    List<ComponentWorkingCopy> nonLoadedComponents = new List<ComponentWorkingCopy>();
                    List<ComponentWorkingCopy> loadedComponents = new List<ComponentWorkingCopy>();

                    foreach (ComponentWorkingCopy component in componentsSelected)
                    {
                       // An entry of true in isLoadedList (no unload needed) sends the component
                       // to nonLoadedComponents for a direct delete; false sends it to
                       // loadedComponents. Example: with three components where only the second
                       // needs unloading, the first and third are deleted directly and the second
                       // is unloaded and deleted.
                       if (isLoadedList[index])
                       {
                          nonLoadedComponents.Add(component);
                        }
                       else
                       {
                         loadedComponents.Add(component);
                       }
                       index++;
                    }
               
                   //Delete the Non Loaded Components
                    base.DeleteAllComponents(nonLoadedComponents);
               
                   //Unload and Delete Loaded Components
                    foreach (ComponentWorkingCopy loadedComponent in loadedComponents)
                    {
                       // The solution is closed at most once, just before the first unload, and
                       // only when a solution directory is open.
                       if (!string.IsNullOrEmpty(cwd) && !closedSln)
                        {
                            ScmUtil.CloseSolution();
                            closedSln = true;
                        }
                        base.UnloadAndDeleteComponent(sandBoxLoc, loadedComponent);                     
                     }
                  }
                }
            }//End if
         e.Handled = true;
      }
   }
}
