/*
 * Drives a multi-page wizard that picks components to add to, or replace in, a workspace or
 * stream, taking them from another stream or workspace, a single baseline, or a snapshot (baseline
 * set). CreateNextPage chooses the page order from flags in the shared SelectionWizardData. After
 * the last page, RunBeforeOperation gathers the chosen items and calls
 * RunPrechecksForAddOrReplace, which sorts them into clean additions and conflicts and fills the
 * output lists on the same data object. Confirmation prompts are pushed onto the parent's
 * dispatcher with a synchronous Invoke, and a flag captured by the lambdas carries any cancel back
 * out. RunBeforeOperationCompleted then reports errors or finishes the wizard, and the two nested
 * validators check that the component to replace exists in the chosen source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.wizards.selectionwizard
{

  public abstract class SelectionWizardController : WizardControllerWithOperationRunner
  {

    /// <summary>
    /// The one state object shared by the pages, the base controller (through WizardData) and the
    /// prechecks, which append their results to its lists.
    /// </summary>
    public SelectionWizardData data { get; private set; }

    protected bool isCancellable = true;

    /// <summary>
    /// IDs of components already in the target. They are seeded from the constructor, replaced by a
    /// server query in RunPrechecksForAddOrReplace when empty outside an editor context, and used
    /// to decide which selections conflict.
    /// </summary>
    protected List<String> existingComponents = new List<String>();

    public SelectionWizardController(DependencyObject parent, List<String> existingComponentIds, SelectionWizardData data)
      : base(parent, SCMUILibraryResources.ADD_COMPONENT_TITLE)
    {      
      // Copies the IDs instead of keeping the caller's list, so the later reassignment of this
      // field leaves the caller's list untouched; a null argument makes AddRange throw.
      existingComponents.AddRange(existingComponentIds);   
      this.data = data;
      // Pointing the base at the same instance means the WizardReturnEventArgs raised on finish
      // carries everything the prechecks filled in.
      base.WizardData = this.data;
    }

    public override Page CreateFirstPage()
    {
        return new SelectionWizard_Page1(this);
    }

    /// <summary>
    /// Routes by the current page type and the source flags. Baseline source goes Page1 → Page2_1 →
    /// Page2_1_1. Snapshot source goes Page1 → Page2_2 → Page2_2_2 (baseline set) or Page2_2_1.
    /// Contributed source ends after Page1.
    /// </summary>
    public override Page CreateNextPage(Page currentPage)
    {
      if (currentPage is SelectionWizard_Page1)
      {
        // Checked before SelectContributedAsSource, so if both flags are set the baseline path
        // wins.
        if (data.SelectBaselineAsSource)
        {
          return new SelectionWizard_Page2_1(this);
        }
        if (data.SelectContributedAsSource)
        {
          return null; //This is our last page
        }
        else //Must be a snapshot 
        {
          return new SelectionWizard_Page2_2(this);
        }
      }
      else if (currentPage is SelectionWizard_Page2_1)
      {
        return new SelectionWizard_Page2_1_1(this); //This is our last page
      }
      else if (currentPage is SelectionWizard_Page2_2)
      {
        // Chooses between the two snapshot sub-paths; any value other than the baseline-set flag
        // leads to the baseline → components page.
        if (data.SelectBaselineSetAsSource)
        {
          return new SelectionWizard_Page2_2_2(this); //This is our last page
        }
        else //BaselineAsSource, which means we select baseline -> components
        {
          return new SelectionWizard_Page2_2_1(this);
        }
      }
      // Every page not matched above, including the final pages, has no successor, which marks the
      // end of the wizard.
      return null;
    }

    /// <summary>
    /// Budgets 140 progress units: 10 up front, 40 for the snapshot lookup or 20 for the
    /// stream/workspace lookup, 40 for the prechecks and 10 in the finally block. It first loads
    /// the source items into the data, then returns the precheck result; false means the user
    /// cancelled at a prompt.
    /// </summary>
    public virtual bool RunBeforeOperation(SelectionWizardData wizardData, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 140);
      try
      {
        monitor.Worked(10);
        if (wizardData.SelectBaselineSetAsSource)
        {
          if (!wizardData.ReplaceComponent)
          {
            // When adding, every baselined component of the snapshot is appended.
            wizardData.BaselinedComponentsFromSelectedSnapshot.AddRange(GetBaselinedComponentsFromSnapshot(new SubProgressMonitor(monitor, 40)));
          }
          else
          {
            List<BaselinedComponent> baselinedComponents = GetBaselinedComponentsFromSnapshot(new SubProgressMonitor(monitor, 40));
            // When replacing, only the entry whose component ID matches ComponentToReplace is
            // kept. The break stops after the first match, so at most one is added, and none if
            // the snapshot lacks the component.
            foreach (BaselinedComponent baselinedComponent in baselinedComponents)
            {
              if (baselinedComponent.ComponentId.Equals(wizardData.ComponentToReplace.ItemId))
              {
                wizardData.BaselinedComponentsFromSelectedSnapshot.Add(baselinedComponent);
                break;
              }
            }
          }
        }
        else if (!wizardData.SelectBaselineAsSource && data.ReplaceComponent)
        {
          bool isStream;
          // Stream or workspace source in replace mode: fetches the component to replace as it
          // exists in the selected workspace, and adds nothing when the lookup returns null.
          ComponentWorkingCopy newComponentWC = GetComponentFromSelectedStreamOrWorkspace(out isStream, new SubProgressMonitor(monitor, 20));
          if (newComponentWC != null)
          {
            wizardData.SelectedComponents.Add(newComponentWC);
          }     
        }
        return RunPrechecksForAddOrReplace(new SubProgressMonitor(monitor, 40));
      }
      finally
      {
        // Runs even when a lookup throws, so the monitor is always completed.
        monitor.Worked(10);
        monitor.Done();
      }
    }

    /// <summary>
    /// Logs and shows any exception from RunBeforeOperation. Only a true result raises OnReturn
    /// with Finished; a false result from a cancelled prompt does nothing more here.
    /// </summary>
    public virtual void RunBeforeOperationCompleted(SelectionWizardData input, bool result, bool isCanceled, Exception e)
    {
      if (e != null)
      {
        RTCTrace.Msg(TraceLevel.Error, e);
        ExceptionHandler.HandleException(DialogTitle, SCMUILibraryResources.SELECT_COMPONENTS_ERROR, e);
      }
      if (result)
      {
        OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, WizardData));
      }
    }

    /**
    * <summary>The default implementation of this method always returns true, consumers should override to provide custom behavior</summary>
    */
    internal virtual bool IsValidWorkspace()
    {
      // Subclasses override this to reject a target workspace.
      return true;
    }

    /**
   * <summary>A method that consolidates all the prechecks for replacing or adding components. It sets 
   * either {componentsToAdd, componentsToReplaceAndAdd} or {componentsToAddFromBaseline, componentsToReplaceAndAddFromBaseline}</summary>
   * <returns>True if successful</returns>
   */
    protected bool RunPrechecksForAddOrReplace(IProgressMonitor monitor)
    {
      // Budgets 120 units. The three branches below are exclusive and tried in order: components
      // picked from a stream or workspace, then a single selected baseline, then a snapshot.
      monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 120);
      try
      {
        monitor.Worked(10);

        bool needPermission = false;
        bool involvesHierarchy = false;
        string confirmationMessage = null;
        bool isStream = false;
        string[] buttonLabels = null;
        List<IHierarchicalComponentWorkingCopy> expandedSelection = null;
        // These locals are captured by the dispatcher lambdas. Invoke returns only after the
        // lambda has run, so the value set inside is visible when it is read at the end.
        bool isCancelled = false;

        //Hierarchy related variables
        List<ComponentWorkingCopy> conflictComponentsContainingHierarchy = null;

        // The target's component IDs are fetched from the server only outside an editor context
        // and only when the constructor supplied none.
        if (!data.EditorContext && existingComponents.Count == 0)
        {
          existingComponents = GetComponentsForSelectedWorkspace(new SubProgressMonitor(monitor, 10));
        }
        else
        {
          // Keeps the progress total the same whether or not the fetch ran.
          monitor.Worked(10);
        }
        if (data.SelectedComponents != null && data.SelectedComponents.Count > 0)
        {
          // The expanded list holds each selected component plus all of its subcomponents, so
          // conflicts hidden inside a hierarchy are found too.
          expandedSelection = ExpandSelectionToIncludeSubcomponents(data.SelectedComponents);
          List<ComponentWorkingCopy> cleanAdd, conflictComponents, conflictSubcomponents;
          List<IHierarchicalComponentWorkingCopy> inaccessibleComponents;
          SeggregateComponentsToAddOrReplace(expandedSelection, out cleanAdd, out conflictComponents, out conflictSubcomponents, out inaccessibleComponents);
          if (conflictComponents.Count > 0)
          { //Check if any of these components have a hierarchy, get their ids and query the server
            List<String> conflictComponentIds = new List<String>(conflictComponents.Count);
            conflictComponentIds.AddRange(conflictComponents.Select((ComponentWorkingCopy component) => { return component.ItemId; }));
            // Among the conflicting components already in the workspace, finds those that have
            // subcomponents; replacing any of these triggers the no-backup-baseline warning below.
            conflictComponentsContainingHierarchy = GetComponentsContainingHierarchy(conflictComponentIds, new SubProgressMonitor(monitor, 20));
            involvesHierarchy = conflictComponentsContainingHierarchy.Count > 0;
          }
          // A missing workspace is treated as a stream, which only affects the wording of the
          // confirmation message.
          isStream = data.Workspace == null || data.Workspace.Stream;

          Parent.Dispatcher.Invoke(DispatcherPriority.Normal
           , (ThreadStart)(() =>
           {
             if (involvesHierarchy)
             {
               //Inform the user that selected components don't have an exit point in case of replace without using "--baseline[ests]"
               MessageBoxResult messageBoxResult = ShowWarningForReplaceWithoutBaseline(CreateMessageForReplaceWithoutBaseline(conflictComponentsContainingHierarchy));
               // Only an explicit No cancels; any other answer goes on to the next check.
               if (messageBoxResult == MessageBoxResult.No)
               {
                 isCancelled = true;
                 return;
               }
             }

             // Inaccessible components come only from missing-component entries in the expanded
             // selection. The user can still choose to go on with them.
             if (inaccessibleComponents.Count > 0)
             {
               string line1;
               string windowTitle;

               if (inaccessibleComponents.Count == 1)
               {
                 windowTitle = SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentTitle_single;
                 // With exactly one inaccessible component, the message shows its item ID; with
                 // several, a generic text is used.
                 line1 = string.Format(SCMUILibraryResources.WarnWorkspaceUpdate_InaccessibleComponent_Single, inaccessibleComponents[0].ItemId);
               }
               else
               {
                 windowTitle = SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentTitle_multiple;
                 line1 = SCMUILibraryResources.WarnWorkspaceUpdate_InaccessibleComponent_Multiple;
               }

               // No is the default, and any answer other than Yes cancels.
               MessageBoxResult result = MessageDialog.YesNo(Parent, windowTitle, line1, MessageBoxResult.No);
               if (result != MessageBoxResult.Yes)
               {
                 isCancelled = true;
                 return;
               }
             }

             // In replace mode no confirmation is asked. A hierarchical operation splits the items
             // into add and replace lists, while a flat one puts the original, unexpanded
             // selection in the replace list.
             if (data.ReplaceComponent)
             {
               if (data.IsHierarchicalOperation)
               {
                 data.ComponentsToAdd.AddRange(cleanAdd);
                 data.ComponentsToReplaceAndAdd.AddRange(conflictComponents);
                 data.ComponentsToReplaceAndAdd.AddRange(conflictSubcomponents);
               }
               else
               {
                 data.ComponentsToReplaceAndAdd.AddRange(data.SelectedComponents);
               }
             }
             else
             {
               // In add mode, clean components are always queued. Conflicting ones are queued for
               // replacement only after the user confirms.
               data.ComponentsToAdd.AddRange(cleanAdd);
               if (conflictComponents.Count > 0 || conflictSubcomponents.Count > 0)
               {
                 MessageBoxResult result = MessageBoxResult.Cancel;
                 confirmationMessage = CreateConfirmationMessage(ConvertToComponentIdNameTuples(conflictComponents), ConvertToComponentIdNameTuples(conflictSubcomponents), isStream, out buttonLabels);

                 result = ShowConfirmationDialog(confirmationMessage, buttonLabels);
                 // Yes (from the three-button dialog) and OK (from the two-button one) both mean
                 // replace. No means add but skip the conflicts, and anything else, including
                 // Cancel, cancels.
                 if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                 {
                   data.ComponentsToReplaceAndAdd.AddRange(conflictComponents);
                   data.ComponentsToReplaceAndAdd.AddRange(conflictSubcomponents);
                   data.IsAddAndReplace = true;
                 }
                 else if (result == MessageBoxResult.No)
                 {
                   data.IsAddAndReplace = false;
                 }
                 else
                 {
                   isCancelled = true;
                   // Returning leaves only the lambda; the cancel decision reaches the caller
                   // through isCancelled.
                   return;
                 }
               }
             }
           })
         );
        }
        else if (data.SelectedBaseline != null)
        {
          List<BaselinedComponent> cleanAdd, conflictComponents, conflictSubcomponents;
          // Fetches the full baseline hierarchy rooted at the chosen baseline and wraps it in a
          // list so the same expansion routine can be reused.
          HierarchicalBaselineWorkingCopy currentBaselineWC = GetHierarchyForBaseline(data.SelectedBaseline, new SubProgressMonitor(monitor, 10));
          List<HierarchicalBaselineWorkingCopy> expandedBaselineSelection = ExpandSelectionToIncludeSubcomponentBaselines(new List<HierarchicalBaselineWorkingCopy>() { currentBaselineWC });
          // conflictComponents can get at most the baseline of the selected baseline's own
          // component; the other existing components in the hierarchy count as subcomponent
          // conflicts.
          SeggregateBaselinesToAddOrReplace(expandedBaselineSelection, out cleanAdd, out conflictComponents, out conflictSubcomponents);
          if (conflictComponents.Count > 0)
          { //Check if any of these components have a hierarchy, get their ids and query the server
            List<String> conflictComponentIds = new List<String>(conflictComponents.Count);
            foreach (BaselinedComponent baselinedComponent in conflictComponents)
            {
              conflictComponentIds.Add(baselinedComponent.ComponentId);
            }
            conflictComponentsContainingHierarchy = GetComponentsContainingHierarchy(conflictComponentIds, new SubProgressMonitor(monitor, 20));
            involvesHierarchy = conflictComponentsContainingHierarchy.Count > 0;
          }
          bool inaccessibleBaselineInHierarchy = false;
          // Scans the whole expanded hierarchy, including the root. One inaccessible baseline is
          // enough to block the operation.
          foreach (HierarchicalBaselineWorkingCopy cleanAddBaseline in expandedBaselineSelection)
          {
            if (!cleanAddBaseline.IsAccessible)
            {
              inaccessibleBaselineInHierarchy = true;
              break;
            }
          }
          isStream = data.Workspace == null || data.Workspace.Stream;
          Parent.Dispatcher.Invoke(DispatcherPriority.Normal
            , (ThreadStart)(() =>
            {
              if (involvesHierarchy)
              {
                //Inform the user that selected components don't have an exit point in case of replace without using "--baseline[ests]"
                MessageBoxResult result = ShowWarningForReplaceWithoutBaseline(CreateMessageForReplaceWithoutBaseline(conflictComponentsContainingHierarchy));
                if (result == MessageBoxResult.No)
                {
                  isCancelled = true;
                  return;
                }
              }

              if (inaccessibleBaselineInHierarchy)
              {
                // Unlike the component path, inaccessible baselines give the user no choice: an
                // error is shown and the run is cancelled.
                MessageDialog.Error(Parent, SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentTitle_multiple, new MessageDetails(SCMUILibraryResources.WorkspaceUpdate_InaccessibleComponentsInBaselineHierarchy));
                isCancelled = true;
                return;
              }

              if (data.ReplaceComponent)
              {
                if (data.IsHierarchicalOperation)
                {
                  data.ComponentsToAddFromBaseline.AddRange(cleanAdd);
                  data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictComponents);
                  data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictSubcomponents);
                }
                else
                {
                  // A flat replace resolves the target component in order of precedence. The
                  // baseline's own component is used first, then ComponentToReplace (always
                  // applied, since this branch runs only in replace mode), then
                  // SelectedComponentForBaseline when it is set. Example: a baseline of component
                  // A while replacing B, with no SelectedComponentForBaseline, yields an entry
                  // pairing that baseline with B's ID and name.
                  BaselineDTO selectedBaselineClone = data.SelectedBaseline.Handle;
                  string newComponentId = selectedBaselineClone.ComponentItemId;
                  string newComponentName = selectedBaselineClone.ComponentName;
                  if (data.ReplaceComponent)
                  {
                    newComponentId = data.ComponentToReplace.ItemId;
                    newComponentName = data.ComponentToReplace.Name;
                  }
                  if (data.SelectedComponentForBaseline != null)
                  {
                    newComponentId = data.SelectedComponentForBaseline.ComponentId;
                    newComponentName = data.SelectedComponentForBaseline.Name;
                  }
                  data.ComponentsToReplaceAndAddFromBaseline.Add(new BaselinedComponent(selectedBaselineClone, newComponentId, newComponentName));
                }
              }
              else
              {
                // Same add-mode confirmation flow as the component branch, but it fills the
                // baseline lists.
                data.ComponentsToAddFromBaseline.AddRange(cleanAdd);
                if (conflictComponents.Count > 0 || conflictSubcomponents.Count > 0)
                {
                  MessageBoxResult result = MessageBoxResult.Cancel;
                  confirmationMessage = CreateConfirmationMessage(ConvertToComponentIdNameTuples(conflictComponents), ConvertToComponentIdNameTuples(conflictSubcomponents), isStream, out buttonLabels);
                  result = ShowConfirmationDialog(confirmationMessage, buttonLabels);
                  if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                  {
                    data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictComponents);
                    data.ComponentsToReplaceAndAddFromBaseline.AddRange(conflictSubcomponents);
                    data.IsAddAndReplace = true;
                  }
                  else if (result == MessageBoxResult.No)
                  {
                    data.IsAddAndReplace = false;
                  }
                  else
                  {
                    isCancelled = true;
                    return;
                  }
                }
              }
            })
          );

        }
        else if (data.SelectBaselineSetAsSource)
        {
          // Cleared first so the snapshot replace list holds only this run's overlaps.
          data.ComponentsToReplaceAndAddFromSnapshot.Clear();
          List<BaselinedComponent> baselinedComponentsToReplace = new List<BaselinedComponent>();
          // Collects the snapshot's components that already exist in the target; the returned flag
          // is true exactly when any were found.
          needPermission = IsReplaceNeeded(baselinedComponentsToReplace);
          if (baselinedComponentsToReplace.Count > 0)
          {
            List<string> baselinedComponentIds = new List<string>(baselinedComponentsToReplace.Count);
            foreach (BaselinedComponent baselinedComponent in baselinedComponentsToReplace)
            {
              baselinedComponentIds.Add(baselinedComponent.ComponentId);
            }
            conflictComponentsContainingHierarchy = GetComponentsContainingHierarchy(baselinedComponentIds, new SubProgressMonitor(monitor, 20));
            involvesHierarchy = conflictComponentsContainingHierarchy.Count > 0;
          }

          Parent.Dispatcher.Invoke(DispatcherPriority.Normal
            , (ThreadStart)(() =>
            {
              if (involvesHierarchy)
              {
                //Inform the user that selected components don't have an exit point in case of replace without using "--baseline[ests]"
                MessageBoxResult result = ShowWarningForReplaceWithoutBaseline(CreateMessageForReplaceWithoutBaseline(conflictComponentsContainingHierarchy));
                if (result == MessageBoxResult.No)
                {
                  isCancelled = true;
                  return;
                }
              }
              // Only in add mode is the overlap confirmed, with an OK/Cancel dialog. Only Cancel
              // aborts.
              if (!data.ReplaceComponent && needPermission)
              {
                string[] buttons = { SCMUILibraryResources.ButtonLabel_OK, SCMUILibraryResources.Cancel };
                MessageBoxResult result = ShowConfirmationDialog(SCMUILibraryResources.ComponentExistsInWorkspace_Multiple, buttons);
                if (result == MessageBoxResult.Cancel)
                {
                  isCancelled = true;
                  return;
                }
              }
            })
          );

          // Set after the prompts, whatever the answer: a snapshot addition is hierarchical and a
          // snapshot replacement is not.
          data.IsHierarchicalOperation = !data.ReplaceComponent;
          if (needPermission)
          {
            // Overlapping snapshot components go to the replace list whenever there was overlap,
            // in both add and replace modes.
            data.ComponentsToReplaceAndAddFromSnapshot.AddRange(baselinedComponentsToReplace);
          }
        }
        return !isCancelled;
      }
      finally
      {
        monitor.Worked(10);
        monitor.Done();
      }
    }

    /// <summary>
    /// Resolves the snapshot's baselines in three steps. It collects their IDs, loads the baselines
    /// from the repository, then loads their components by ID to get names, and pairs each baseline
    /// with its component. A baseline whose component is not returned is dropped, and the result is
    /// empty when the repository returns no baselines.
    /// </summary>
    protected List<BaselinedComponent> GetBaselinedComponentsFromSnapshot(IProgressMonitor monitor)
    {
      List<BaselinedComponent> result = new List<BaselinedComponent>();
      List<BaselineWorkingCopy> snapshotBaselines = data.SelectedBaselineSet.Handle.Baselines;
      List<string> baselineIdsToSearch = new List<string>();
      foreach (BaselineWorkingCopy snapshotBaseline in snapshotBaselines)
      {
        baselineIdsToSearch.Add(snapshotBaseline.ItemId);
      }
      //Search the snapshot's baselines from the repo
      GetBaselinesDTO getBaselinesDTO = FilesystemClient.DefaultInstance.GetBaselines(data.WorkspaceStreamPickerData.SearchCriteria.Repository, baselineIdsToSearch, new SubProgressMonitor(monitor, 40));
      BaselineDTO[] baselinesInRepo = getBaselinesDTO.BaselinesInRepository;

      //Find the component names
      List<string> componentIdsToSearch = new List<string>();
      if (baselinesInRepo != null && baselinesInRepo.Length > 0)
      {
        foreach (BaselineDTO baseline in baselinesInRepo)
        {
          string componentId = baseline.ComponentItemId;
          componentIdsToSearch.Add(componentId);
        }

        ScmComponent2List scmComponent2List = ScmClient.DefaultInstance.GetComponentsByIds(data.WorkspaceStreamPickerData.SearchCriteria.Repository, componentIdsToSearch.ToArray(), new SubProgressMonitor(monitor, 40));

        //Combine the results to create actual Snapshot handles per component
        foreach (BaselineDTO baseline in baselinesInRepo)
        {
          // First match wins; the nested scan costs baselines × components comparisons.
          foreach (ScmComponent2 component in scmComponent2List.Components)
          {
            if (component.ItemId.Equals(baseline.ComponentItemId))
            {
              BaselinedComponent newBaselinedComponent = new BaselinedComponent(baseline, component.ItemId, component.Name);
              result.Add(newBaselinedComponent);
              break;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// True when the selected snapshot contains a baseline of ComponentToReplace. It repeats the
    /// full snapshot lookup and serves ComponentInSnapshotValidator.
    /// </summary>
    public bool GetComponentFromSelectedSnapshot(IProgressMonitor monitor)
    {
      List<BaselinedComponent> baselinedComponents = GetBaselinedComponentsFromSnapshot(new SubProgressMonitor(monitor, 40));
      foreach (BaselinedComponent baselinedComponent in baselinedComponents)
      {
        if (baselinedComponent.ComponentId.Equals(data.ComponentToReplace.ItemId))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Budgets 100 units: 10 and 10 up front, 20 to load the selected workspace, 60 to load the
    /// component inside it and 10 in the finally block. isStream reports whether the loaded
    /// container is a stream, so callers can word messages. A null return means the component is
    /// not in that container.
    /// </summary>
    public ComponentWorkingCopy GetComponentFromSelectedStreamOrWorkspace(out bool isStream, IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SCMUILibraryResources.FETCHING_COMPONENT_MESSAGE, data.ComponentToReplace.Name), 100);
      monitor.Worked(10);
      try
      {
        monitor.Worked(10);
        // The lookups read SelectedWorkspace, not the Workspace that the prechecks use.
        ITeamRepository repo = data.WorkspaceStreamPickerData.SearchCriteria.Repository;

        WorkspaceDTO workspaceDTO = ScmClient.DefaultInstance.GetWorkspace(repo, data.SelectedWorkspace.ItemId, new SubProgressMonitor(monitor, 20));
        Workspace workspace = null;
        if (workspaceDTO != null)
        {
          workspace = workspaceDTO.Workspace;
        }

        isStream = workspace.Stream;

        return FilesystemClient.DefaultInstance.GetComponentForWorkspace(repo, workspace, data.ComponentToReplace.ItemId, false, new SubProgressMonitor(monitor, 60));

      }
      finally
      {
        monitor.Worked(10);
        monitor.Done();
      }
    }

    /// <summary>
    /// Compares every snapshot component with every existing ID and adds each match to the caller's
    /// list. Example: snapshot components {A, B} and existing {B, C} add B and return true. A
    /// duplicated ID in existingComponents would add the same entry twice.
    /// </summary>
    private bool IsReplaceNeeded(List<BaselinedComponent> baselinedComponentsToReplace)
    {
      bool result = false;
      foreach (BaselinedComponent baselinedComponent in data.BaselinedComponentsFromSelectedSnapshot)
      {
        foreach (string existingComponent in existingComponents)
        {
          if (baselinedComponent.ComponentId.Equals(existingComponent))
          {
            if (!result)
            {
              result = true;
            }
            baselinedComponentsToReplace.Add(baselinedComponent);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Requests the baseline's hierarchy by item ID and repository URL, and builds the working-copy
    /// tree from the reply. It returns null when the server sends nothing.
    /// </summary>
    protected HierarchicalBaselineWorkingCopy GetHierarchyForBaseline(ListBox_BaselineItem baseline, IProgressMonitor monitor)
    {
      ParmsBaseline targetBaselineParms = new ParmsBaseline()
      {
        baselineItemId = baseline.Handle.ItemId,
        repositoryUrl = baseline.Handle.RepositoryURL
      };

      BaselineDTO currentBaselineDTO = FilesystemClient.DefaultInstance.GetBaselineHierarchy(targetBaselineParms, monitor);
      if (currentBaselineDTO != null)
      {
        return BaselineHierarchyUtil.CreateBaselineHierarchy(data.Repository, currentBaselineDTO);
      }
      return null;
    }

    /// <summary>
    /// Names the component only when there is exactly one. A null or longer list gets the plural
    /// text.
    /// </summary>
    protected string CreateMessageForReplaceWithoutBaseline(List<ComponentWorkingCopy> components)
    {
      if (components != null && components.Count == 1)
      {
        return string.Format(SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessageSingular, components[0].Name);
      }
      return SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessagePlural;
    }

    /// <summary>
    /// Same choice for baselined components, but a null list would throw on Count.
    /// </summary>
    protected string CreateMessageForReplaceWithoutBaseline(List<BaselinedComponent> components)
    {
      if (components.Count == 1)
      {
        return string.Format(SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessageSingular, components[0].ComponentName);
      }
      return SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogMessagePlural;
    }

    /// <summary>
    /// Chooses the text by container kind and by how many top-level components and subcomponents
    /// conflict. It returns two labels (OK, Cancel) when only top-level components conflict, and
    /// three labels (add and replace, add and skip, cancel) when any subcomponent is involved.
    /// Example: in a workspace with 0 components and 2 subcomponents, the result is
    /// SubcomponentExistsInWorkspace_Multiple with three labels. When both lists are empty, the
    /// message is null and two labels are returned.
    /// </summary>
    protected string CreateConfirmationMessage(List<ComponentIdNameTuple> components, List<ComponentIdNameTuple> subcomponents, bool isStream, out string[] buttonLabels)
    {
      string confirmationMessage = null;
      bool showAddAndReplace = true;
      string[] addAndReplaceButtons = { SCMUILibraryResources.ButtonLabel_OK, SCMUILibraryResources.Cancel };
      string[] addAndReplaceOrSkipButtons = { SCMUILibraryResources.ButtonLabel_AddAndReplace, SCMUILibraryResources.ButtonLabel_AddAndSkip, SCMUILibraryResources.Cancel };
      if (isStream)
      {
        if (components.Count == 0)
        {
          if (subcomponents.Count == 1)
          {
            confirmationMessage = string.Format(SCMUILibraryResources.SubcomponentExistsInWorkspace_Single, subcomponents[0].ComponentName);
          }
          else if (subcomponents.Count > 1)
          {
            confirmationMessage = string.Format(SCMUILibraryResources.SubcomponentExistsInStream_Multiple);
          }
          showAddAndReplace = false;
        }
        else if (subcomponents.Count == 0)
        {
          if (components.Count == 1)
          {
            confirmationMessage = string.Format(SCMUILibraryResources.ComponentExistsInStream_Single, components[0].ComponentName);
          }
          else if (components.Count > 1)
          {
            confirmationMessage = SCMUILibraryResources.ComponentExistsInStream_Multiple;
          }
        }
        else if (components.Count > 0 && subcomponents.Count > 0)
        {
          confirmationMessage = SCMUILibraryResources.ComponentAndSubcomponentExistsInStream;
          showAddAndReplace = false;
        }
      }
      else //Workspace
      {
        if (components.Count == 0)
        {
          if (subcomponents.Count == 1)
          {
            confirmationMessage = string.Format(SCMUILibraryResources.SubcomponentExistsInWorkspace_Single, subcomponents[0].ComponentName);
          }
          else if (subcomponents.Count > 1)
          {
            confirmationMessage = string.Format(SCMUILibraryResources.SubcomponentExistsInWorkspace_Multiple);
          }
          showAddAndReplace = false;
        }
        else if (subcomponents.Count == 0)
        {
          if (components.Count == 1)
          {
            confirmationMessage = string.Format(SCMUILibraryResources.ComponentExistsInWorkspace_Single, components[0].ComponentName);//Single component. Pass the only component name there is.
          }
          else if (components.Count > 1)
          {
            confirmationMessage = SCMUILibraryResources.ComponentExistsInWorkspace_Multiple;
          }
        }
        else if (components.Count > 0 && subcomponents.Count > 0)
        {
          confirmationMessage = SCMUILibraryResources.ComponentAndSubcomponentExistsInWorkspace;
          showAddAndReplace = false;
        }
      }
      // True (top-level conflicts only) selects the OK/Cancel pair; false selects the three
      // labels. ShowConfirmationDialog picks its dialog kind from that count.
      buttonLabels = showAddAndReplace ? addAndReplaceButtons : addAndReplaceOrSkipButtons;
      return confirmationMessage;
    }

    protected MessageBoxResult ShowWarningForReplaceWithoutBaseline(string message)
    {
      // Yes/No dialog with Cancel passed as the default result; callers abort only on No.
      return MessageDialog.YesNo(Parent, SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForReplaceDialogTitle, message, MessageBoxResult.Cancel);
    }

    /// <summary>
    /// Picks the dialog by label count: two shows OK/Cancel and three shows Yes/No/Cancel, which
    /// callers read as replace, skip, and abort. Any other count returns Cancel without showing
    /// anything.
    /// </summary>
    protected MessageBoxResult ShowConfirmationDialog(string message, string[] buttonLabels)
    {
      if (buttonLabels.Length == 2)
      {
        return MessageDialog.OkCancel(Parent, SCMUILibraryResources.CONFIRM_REPLACE_COMPONENT_TITLE, message, System.Drawing.SystemIcons.Question, MessageBoxResult.Cancel, buttonLabels);
      }
      else if (buttonLabels.Length == 3)
      {
        return MessageDialog.YesNoCancel(Parent, SCMUILibraryResources.CONFIRM_REPLACE_COMPONENT_TITLE, message, MessageBoxResult.Cancel, buttonLabels);
      }
      return MessageBoxResult.Cancel;
    }

    /// <summary>
    /// Flattens working copies to ID/name pairs so that one message builder serves both components
    /// and baselines.
    /// </summary>
    protected List<ComponentIdNameTuple> ConvertToComponentIdNameTuples(List<ComponentWorkingCopy> input)
    {
      List<ComponentIdNameTuple> result = new List<ComponentIdNameTuple>(input.Count);
      foreach (ComponentWorkingCopy wc in input)
      {
        result.Add(new ComponentIdNameTuple(wc.ItemId, wc.Name));
      }
      return result;
    }

    protected List<ComponentIdNameTuple> ConvertToComponentIdNameTuples(List<BaselinedComponent> input)
    {
      List<ComponentIdNameTuple> result = new List<ComponentIdNameTuple>(input.Count);
      foreach (BaselinedComponent component in input)
      {
        result.Add(new ComponentIdNameTuple(component.ComponentId, component.ComponentName));
      }
      return result;
    }

    /// <summary>
    /// Immutable ID and name pair used only to build confirmation messages.
    /// </summary>
    protected class ComponentIdNameTuple
    {
      public string ComponentId { get; private set; }
      public string ComponentName { get; private set; }

      public ComponentIdNameTuple(string componentId, string componentName)
      {
        this.ComponentId = componentId;
        this.ComponentName = componentName;
      }
    }

    /*
    * <summary>Method that receives all the components that have been added to the wizard, as the user continued navigating the pages
    * and returns a reference to all of a component's subcomponents</summary>
    * <param name="selection">The delivery/selection of components selected in the wizard</param>
    * <returns>The components that have been selected to be added in the wizard</returns>
    */
    private List<IHierarchicalComponentWorkingCopy> ExpandSelectionToIncludeSubcomponents(List<ComponentWorkingCopy> selection)
    {
      // Puts each component's subcomponents ahead of the component itself and skips duplicates
      // with a linear Contains check. Example: selection [P], where P has children C1 and C2,
      // gives [C1, C2, P]. A component already added as someone's child is not expanded again, and
      // entries that are not hierarchical are dropped.
      List<IHierarchicalComponentWorkingCopy> result = new List<IHierarchicalComponentWorkingCopy>();
      if (selection != null && selection.Count > 0)
      {
        foreach (ComponentWorkingCopy component in selection)
        {
          if (component is IHierarchicalComponentWorkingCopy)
          {
            IHierarchicalComponentWorkingCopy componentWC = component as IHierarchicalComponentWorkingCopy;
            if (!result.Contains(componentWC) && componentWC.HasSubItems)
            {
              List<IHierarchicalComponentWorkingCopy> subcomponentsWC = SubcomponentsUtil.GetAllChildComponents(componentWC, false);
              foreach (IHierarchicalComponentWorkingCopy subcomponentWC in subcomponentsWC)
              {
                if (!result.Contains(subcomponentWC))
                {
                  result.Add(subcomponentWC);
                }
              }
            }
            if (!result.Contains(componentWC))
            {
              result.Add(componentWC);
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Looks up the current workspace in the local registry, lists its components, and keeps those
    /// whose ID is requested and that are hierarchical with sub-items. It returns an empty list
    /// when there is no workspace or no IDs, when the registry lacks the workspace, or when it
    /// lists no components.
    /// </summary>
    private List<ComponentWorkingCopy> GetComponentsContainingHierarchy(List<string> componentIds, IProgressMonitor monitor)
    {
      if (data.Workspace != null && componentIds.Count > 0)
      {
        bool involvesHierarchy = false;
        WorkspaceWorkingCopy workspaceWC = WorkspaceRegistry.DefaultInstance.GetWorkspace(data.Repository.ConnectionInfo.RepositoryURI, data.Workspace.ItemId);
        if (workspaceWC != null)
        {
          List<ComponentWorkingCopy> componentsInWorkspace = WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspaceWC, monitor);
          if (componentsInWorkspace != null && componentsInWorkspace.Count > 0)
          {
            List<ComponentWorkingCopy> result = new List<ComponentWorkingCopy>(componentIds.Count);
            foreach (ComponentWorkingCopy wc in componentsInWorkspace)
            {
              if (componentIds.Contains(wc.ItemId) && wc is HierarchicalComponentWorkingCopy)
              {
                HierarchicalComponentWorkingCopy hwc = wc as HierarchicalComponentWorkingCopy;
                if (hwc.HasSubItems)
                {
                  if (!involvesHierarchy)
                  {
                    involvesHierarchy = true;
                  }
                  result.Add(wc);
                }
              }
            }
            return result;
          }
        }
      }
      return new List<ComponentWorkingCopy>(0);
    }

    /// <summary>
    /// Same ordering as the component expansion: children come before the parent and duplicates are
    /// skipped. Here the Contains check comes first, so a baseline already present is neither
    /// expanded nor added again.
    /// </summary>
    private List<HierarchicalBaselineWorkingCopy> ExpandSelectionToIncludeSubcomponentBaselines(List<HierarchicalBaselineWorkingCopy> selection)
    {
      List<HierarchicalBaselineWorkingCopy> result = new List<HierarchicalBaselineWorkingCopy>();
      if (selection != null && selection.Count > 0)
      {
        foreach (HierarchicalBaselineWorkingCopy baseline in selection)
        {
          if (!result.Contains(baseline))
          {
            HierarchicalBaselineWorkingCopy parent = baseline;
            if (parent.HasSubItems)
            {
              List<HierarchicalBaselineWorkingCopy> subcomponentsWC = BaselineHierarchyUtil.GetAllChildBaselines(parent);
              foreach (HierarchicalBaselineWorkingCopy subcomponentWC in subcomponentsWC)
              {
                if (!result.Contains(subcomponentWC))
                {
                  result.Add(subcomponentWC);
                }
              }
            }
            if (!result.Contains(baseline))
            {
              result.Add(baseline);
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Puts each expanded item in at most one list. An existing hierarchical component is a
    /// top-level conflict if the user selected it directly, and otherwise a subcomponent conflict.
    /// An inaccessible missing component is recorded as inaccessible, and any other hierarchical
    /// component is a clean add. Example: existing {A} and selection [P], where A is P's child,
    /// sends A to conflictSubcomponents and P to cleanAdd.
    /// </summary>
    private void SeggregateComponentsToAddOrReplace(IEnumerable<IHierarchicalComponentWorkingCopy> expandedSelection,
      out List<ComponentWorkingCopy> cleanAdd, out List<ComponentWorkingCopy> conflictComponents, out List<ComponentWorkingCopy> conflictSubcomponents, out List<IHierarchicalComponentWorkingCopy> inaccessibleComponents)
    {
      cleanAdd = new List<ComponentWorkingCopy>();
      conflictComponents = new List<ComponentWorkingCopy>();
      conflictSubcomponents = new List<ComponentWorkingCopy>();
      inaccessibleComponents = new List<IHierarchicalComponentWorkingCopy>();
      // A hash set makes each membership test constant time instead of a scan of the list.
      HashSet<String> hashSet = new HashSet<String>(existingComponents);
      foreach (IHierarchicalComponentWorkingCopy expandedSelectionComponent in expandedSelection)
      {
        bool cleared = true;
        if (expandedSelectionComponent is HierarchicalComponentWorkingCopy && hashSet.Contains(expandedSelectionComponent.ItemId))
        {
          foreach (ComponentWorkingCopy selectedComponent in data.SelectedComponents)
          {
            if (selectedComponent.ItemId.Equals(expandedSelectionComponent.ItemId))
            {
              cleared = false;
              conflictComponents.Add(expandedSelectionComponent as HierarchicalComponentWorkingCopy);
              break;
            }
          }
          if (cleared)
          {  //If we haven't explicitly added the component, then it must be a subcomponent we are trying to add
            conflictSubcomponents.Add(expandedSelectionComponent as HierarchicalComponentWorkingCopy);
          }
        }
        else if (expandedSelectionComponent is MissingComponentWorkingCopy)
        {
          // An accessible missing component lands in no list, so it is neither added nor reported.
          if (!(expandedSelectionComponent as MissingComponentWorkingCopy).IsAccessible)
          {
            inaccessibleComponents.Add(expandedSelectionComponent);
          }
        }
        else if (expandedSelectionComponent is HierarchicalComponentWorkingCopy)
        {
          cleanAdd.Add(expandedSelectionComponent as HierarchicalComponentWorkingCopy);
        }
      }
    }

    /// <summary>
    /// An existing component counts as the main conflict only when it is the selected baseline's
    /// own component; other existing components in the hierarchy are subcomponent conflicts.
    /// Entries that cannot be converted are skipped.
    /// </summary>
    private void SeggregateBaselinesToAddOrReplace(List<HierarchicalBaselineWorkingCopy> expandedSelection,
      out List<BaselinedComponent> cleanAdd, out List<BaselinedComponent> conflictComponents, out List<BaselinedComponent> conflictSubcomponents)
    {
      cleanAdd = new List<BaselinedComponent>();
      conflictComponents = new List<BaselinedComponent>(1); //This list always has at most 1 item
      conflictSubcomponents = new List<BaselinedComponent>();
      HashSet<String> hashSet = new HashSet<String>(existingComponents);
      foreach (HierarchicalBaselineWorkingCopy expandedSelectionBaseline in expandedSelection)
      {
        BaselinedComponent selectedBaselinedComponent = ConvertToBaselinedComponent(expandedSelectionBaseline);
        if (selectedBaselinedComponent != null)
        {
          if (hashSet.Contains(expandedSelectionBaseline.ComponentId))
          {
            if (expandedSelectionBaseline.ComponentId.Equals(data.SelectedBaseline.Handle.ComponentItemId))
            {
              conflictComponents.Add(selectedBaselinedComponent);
            }
            else
            {
              conflictSubcomponents.Add(selectedBaselinedComponent);
            }
          }
          else
          {
            cleanAdd.Add(selectedBaselinedComponent);
          }
        }
      }
    }

    /// <summary>
    /// Builds the entry from whichever DTO type the handle holds. Only a plain baseline DTO takes
    /// its component ID and name from the working copy. Any other handle type, or a null handle,
    /// gives null.
    /// </summary>
    private BaselinedComponent ConvertToBaselinedComponent(HierarchicalBaselineWorkingCopy baseline)
    {
      if (baseline != null && (baseline.Handle != null))
      {
        if (baseline.Handle is BaselineDTO)
        {
          return new BaselinedComponent(baseline.Handle as BaselineDTO, baseline.ComponentId, baseline.ComponentName);
        }
        else if (baseline.Handle is BaselineHierarchyDTO)
        {
          return new BaselinedComponent(baseline.Handle as BaselineHierarchyDTO);
        }
      }
      return null;
    }

    /// <summary>
    /// Budgets 100 units, 10 up front and 70 for the server call, and returns the IDs of the
    /// components in data.Workspace.
    /// </summary>
    private List<string> GetComponentsForSelectedWorkspace(IProgressMonitor monitor)
    {
      monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);
      try
      {
        monitor.Worked(10);
        List<string> result = ScmClient.DefaultInstance.GetComponentIdsByWorkspace(data.Repository, data.Workspace.ItemId, new SubProgressMonitor(monitor, 70));
        return result;
      }
      finally
      {
        monitor.Done();
      }
    }

    /// <summary>
    /// Page validator that blocks until the component to replace has been looked up in the selected
    /// stream or workspace. It fails with a message naming the container kind when the component is
    /// absent.
    /// </summary>
    public class ComponentInWorkspaceValidator : SelectionWizardGoNextValidator
    {
      private SelectionWizardController controller;

      public ComponentInWorkspaceValidator(SelectionWizardController controller)
      {
        this.controller = controller;
      }

      public override bool Validate(out string errorMessage)
      {
        bool isStream = false;
        errorMessage = null;
        OperationRunner<object, object> runner = new OperationRunner<object, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(PageToValidate, SCMUILibraryResources.COMPONENT_IN_WORKSPACE_OR_SNAPSHOT_MESSAGE));
        // The runner is set to block, and the values captured by the lambda are read right after
        // Run returns.
        runner.IsBlocking = true;
        ComponentWorkingCopy newcomponentState = null;
        runner.Run(new OperationRunner<object, object>.RunWithProgress((object input, IProgressMonitor monitor) =>
        {
          newcomponentState = controller.GetComponentFromSelectedStreamOrWorkspace(out isStream, new SubProgressMonitor(monitor, 20));
          return null;
        }), null, null);
        if (newcomponentState == null)
        {
          string containerType = SCMUILibraryResources.WORKSPACE;
          // isStream comes from the lookup, so the message says stream or workspace to match what
          // was searched.
          if (isStream)
          {
            containerType = SCMUILibraryResources.STREAM;
          }
          errorMessage = string.Format(SCMUILibraryResources.NO_COMPONENT_FOR_REPLACE_IN_STREAM_WORKSPACE, containerType);
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Page validator that fails when the selected snapshot has no baseline of the component to
    /// replace.
    /// </summary>
    public class ComponentInSnapshotValidator : SelectionWizardGoNextValidator
    {
      private SelectionWizardController controller;

      public ComponentInSnapshotValidator(SelectionWizardController controller)
      {
        this.controller = controller;
      }

      public override bool Validate(out string errorMessage)
      {
        errorMessage = null;
        OperationRunner<object, object> runner = new OperationRunner<object, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(PageToValidate, SCMUILibraryResources.COMPONENT_IN_WORKSPACE_OR_SNAPSHOT_MESSAGE));
        runner.IsBlocking = true;
        bool isThere = false;
        runner.Run(new OperationRunner<object, object>.RunWithProgress((object input, IProgressMonitor monitor) =>
        {
          isThere = controller.GetComponentFromSelectedSnapshot(new SubProgressMonitor(monitor, 20));
          return null;
        }), null, null);
        if (!isThere)
        {
          errorMessage = SCMUILibraryResources.NO_COMPONENT_FOR_REPLACE_IN_SNAPSHOT;
        }
        return isThere;
      }
    }
  }
}
