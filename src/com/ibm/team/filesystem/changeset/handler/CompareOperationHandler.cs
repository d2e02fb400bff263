/*
 * Turns a compare command from the change set explorer into a compare request for that explorer's
 * view. CmdCanExecute decides whether the command is enabled, and CmdExecuted picks a handler by
 * the runtime type of the command parameter: a single workspace, component, baseline or snapshot,
 * or a pair of workspaces, baselines or snapshots. Single-item handlers find the second side
 * either by asking the user in a dialog or by fetching a baseline through a blocking
 * OperationRunner, whose completion callback stores its result in a field that the caller reads
 * once Run returns. Every successful path ends in SetConfigAndCallCE, which packs both sides and
 * their labels into a ChangeSetConfigInput in compare mode and hands it to the view. A cancelled
 * dialog or an empty lookup ends the path without showing anything.
 */
using com.ibm.team.filesystem.ui.commands;
using System;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.handler
{
    public class CompareOperationHandler
    {
        /// <summary>
        /// Source of the change set explorer view that receives every compare request built here.
        /// </summary>
        readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;
        /// <summary>
        /// Result of the last component-wide baseline query made by GetPreviousBaseline. It is
        /// reset before each run and written only by WorkerCompleted.
        /// </summary>
        private GetBaselinesDTO resultBaselineDTO = null;
        /// <summary>
        /// Result of the last latest-baseline lookup made by GetCurrentBaseline. It is written only
        /// by GetCurrentBaselineCompleted.
        /// </summary>
        private BaselineDTO currentBaselineInWorkspace;
        /// <summary>
        /// Result of the by-id baseline query in GetComponentIdForBaseline. It is kept apart from
        /// resultBaselineDTO, so the two lookups run in
        /// ExecuteCompareWithPreviousBaselineExplicitly do not overwrite each other.
        /// </summary>
        private GetBaselinesDTO currentBaselineDTO;

        public CompareOperationHandler(IChangeSetExplorerViewProvider changeSetExplorerPackage)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            //Enable compare only when not targetAdded or localRemoved component
            ComponentWrapper component = args.Parameter as ComponentWrapper;

            // Any parameter that is not a ComponentWrapper, null included, leaves the command
            // enabled.
            if (component != null)
            {
                ComponentSyncDTO descComponent = component.DescribingDTO as ComponentSyncDTO;
                // A component whose describing DTO is not a ComponentSyncDTO is enabled as well;
                // only a sync DTO carrying one of the two flags disables the command.
                args.CanExecute = (descComponent == null || (!descComponent.TargetAddedType && !descComponent.LocalRemovedType));
            }
            else
                args.CanExecute = true;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
	        {
                // The type checks run in this order and the first match wins; array types never
                // match the single-item checks. A parameter of any other type, or null, matches
                // nothing and the command does nothing.
                if (args.Parameter is ComponentWrapper)
                {
                    CompareUsingComponent(args.Parameter as ComponentWrapper, args.Command as RoutedUICommand);
                }
                else if (args.Parameter is WorkspaceWrapper)
                {
                    CompareUsingWorkspace(args.Parameter as WorkspaceWrapper, args.Command as RoutedUICommand);
                }
                else if (args.Parameter is WorkspaceWrapper[])
                {
                    Compare2Workspaces(args.Parameter as WorkspaceWrapper[]);
                }
                else if (args.Parameter is BaselineWrapper[])
                {
                    Compare2Baselines(args.Parameter as BaselineWrapper[]);
                }
                else if (args.Parameter is BaselineWrapper)
                {
                    CompareUsingBaseline(args.Parameter as BaselineWrapper, args.Command as RoutedUICommand);
                }
                else if (args.Parameter is SnapshotWrapper)
                {
                    CompareUsingSnapshots(args.Parameter as SnapshotWrapper, args.Command as RoutedUICommand);
                }
                else if (args.Parameter is SnapshotWrapper[])
                {
                    Compare2Snapshots(args.Parameter as SnapshotWrapper[]);
                }
	        }
	        catch (Exception e)
	        {
		        // Any exception from a handler, whether from a dialog, a lookup or the view, is
		        // first traced as a warning with its full text and then reported to the user, so
		        // it does not propagate out of the command handler.
		        RTCTrace.Msg(TraceLevel.Warning,"Problem in compare operation up CE: " + e.ToString());
                ExceptionHandler.HandleException(null, ChangeSetExplorerResources.Compare, ChangeSetExplorerResources.ErrorInCompare, e);
	        }
        }

        /// <summary>
        /// Compares a baseline with the one before it, taking plain strings instead of wrappers.
        /// Context A is the given baseline and context B the previous one; workspaceId becomes
        /// container A and container B stays null. When no previous baseline is found, nothing is
        /// shown.
        /// </summary>
        public void ExecuteCompareWithPreviousBaselineExplicitly(String repositoryURL, String componentId, String baselineId, String workspaceId, String baselineName)
        {
            String itemId = null;
            String id = null;
            String elementType = null;

            if (String.IsNullOrEmpty(componentId))
            {
                // An empty component id is resolved from the baseline itself. This lookup also
                // replaces the caller's baselineName with the fetched baseline's "Id:Name" label,
                // or with null if nothing came back.
                componentId = GetComponentIdForBaseline(repositoryURL, baselineId, out baselineName);
            }
            BaselineDTO previousBaseline = GetPreviousBaseline(repositoryURL, componentId, baselineId);
            if (previousBaseline == null)
            {
                return;
            }
            itemId = previousBaseline.ItemId;
            // The side B label joins Id and Name with a colon, so Id 7 and Name "Release" give
            // "7:Release". Every label this class builds from a BaselineDTO uses the same format.
            id = String.Format("{0}:{1}", previousBaseline.Id, previousBaseline.Name);
            elementType = "baseline";

            ParmsContext contextA = new ParmsContext()
            {
                itemId = baselineId,
                repositoryUrl = repositoryURL,
                type = "baseline"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = itemId,
                repositoryUrl = repositoryURL,
                type = elementType
            };

            SetConfigAndCallCE(componentId, repositoryURL, itemId, elementType, baselineName, id, contextA, contextB, workspaceId, null);
        }

        /// <summary>
        /// Compares a workspace either with a snapshot picked in a wizard or with another workspace
        /// or stream picked by the user. Side A is always this workspace. No component id is
        /// passed, so the compare is not limited to one component.
        /// </summary>
        private void CompareUsingWorkspace(WorkspaceWrapper wrapper, RoutedUICommand cmd)
        {
            if (wrapper == null)
            {
                return;
            }

            String itemId = null;
            String repositoryUrl = wrapper.RepositoryURL;
            String id = null;
            String elementType = null;
            String componentContainerItemId = null;

            // Commands are matched by reference against the shared command instances; any command
            // other than CompareWithSnapshot takes the workspace-picker branch.
            if (cmd == ChangeSetExplorerCommands.CompareWithSnapshot)
            {
                SnapshotSelectionWizardController dialog = new SnapshotSelectionWizardController
                (
                    null,
                    ChangeSetExplorerResources.CompareWithSnapshotTittle,
                    ChangeSetExplorerResources.CompareWithSnapshotTittle,
                    ChangeSetExplorerResources.SelectSnapshotForCompare,
                    wrapper.RepositoryURL
                );
                dialog.Show();
                SnapshotSelectionWizardData data = dialog.WizardData as SnapshotSelectionWizardData;
                // A wizard that is closed without finishing yields no data or IsFinished false,
                // and the command ends there.
                if (data != null && data.IsFinished)
                {
                    elementType = "baselineset";
                    // The label comes from a resource format filled with the snapshot's display
                    // name and date.
                    id = String.Format(ChangeSetExplorerResources.SnapshotListDialogDisplayName, data.SelectedSnapshot.DisplayName, data.SelectedSnapshot.DateTime); // Baseline Set
                    itemId = data.SelectedSnapshot.BaselineSet.ItemId;
                    // For a snapshot, container B is the workspace or stream that owns the
                    // snapshot, not the snapshot itself.
                    componentContainerItemId = data.SelectedSnapshot.BaselineSet.Owner.ItemId;
                }
                else
                {
                   return;
                }
            }
            else
            {
                // A null result means no workspace or stream was chosen, and the command ends.
                BasicWorkspaceDetails selectedWorkspaceDetails = Util.GetSelectedWorkspaceOrStream(wrapper, true);
                if (selectedWorkspaceDetails != null)
                {
                    itemId = selectedWorkspaceDetails.ItemId;
                    // Side B takes the repository URL of the chosen workspace, which may differ
                    // from the wrapper's. The repoURL handed to SetConfigAndCallCE stays the
                    // wrapper's own.
                    repositoryUrl = selectedWorkspaceDetails.repositoryUrl;
                    elementType = "workspace";
                    id = selectedWorkspaceDetails.Name;
                    componentContainerItemId = selectedWorkspaceDetails.ItemId;
                }
                else
                {
                    return;
                }
            }

            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrapper.ItemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "workspace",
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = itemId,
                repositoryUrl = repositoryUrl,
                type = elementType
            };

            // ContextID and ContextIDType describe side B here, and the wrapper's own item id
            // becomes container A.
            SetConfigAndCallCE (null, wrapper.RepositoryURL, itemId, elementType, wrapper.Name, id, contextA, contextB, wrapper.ItemId,componentContainerItemId);
        }

        /// <summary>
        /// Same flow as CompareUsingWorkspace, but side A is the snapshot (type "baselineset"). The
        /// workspace picker is seeded with the snapshot's WorkspaceWrapper, and container A is the
        /// snapshot's WorkspaceID.
        /// </summary>
        private void CompareUsingSnapshots(SnapshotWrapper wrapper, RoutedUICommand cmd)
        {
            if (wrapper == null)
            {
                return;
            }

            String itemId = null;
            String repositoryUrl = wrapper.RepositoryURL;
            String id = null;
            String elementType = null;
            String componentContainerItemId = null;

            if (cmd == ChangeSetExplorerCommands.CompareWithSnapshot)
            {
                SnapshotSelectionWizardController dialog = new SnapshotSelectionWizardController
                (
                    null,
                    ChangeSetExplorerResources.CompareWithSnapshotTittle,
                    ChangeSetExplorerResources.CompareWithSnapshotTittle,
                    ChangeSetExplorerResources.SelectSnapshotForCompare,
                    wrapper.RepositoryURL
                );
                dialog.Show();
                SnapshotSelectionWizardData data = dialog.WizardData as SnapshotSelectionWizardData;
                if (data != null && data.IsFinished)
                {
                    elementType = "baselineset";
                    id = String.Format(ChangeSetExplorerResources.SnapshotListDialogDisplayName, data.SelectedSnapshot.DisplayName, data.SelectedSnapshot.DateTime); // Baseline Set
                    itemId = data.SelectedSnapshot.BaselineSet.ItemId;
                    componentContainerItemId = data.SelectedSnapshot.BaselineSet.Owner.ItemId;
                }
                else
                {
                   return;
                }
            }
            else
            {
                BasicWorkspaceDetails selectedWorkspaceDetails = Util.GetSelectedWorkspaceOrStream(wrapper.WorkspaceWrapper, true);
                if (selectedWorkspaceDetails != null)
                {
                    itemId = selectedWorkspaceDetails.ItemId;
                    repositoryUrl = selectedWorkspaceDetails.repositoryUrl;
                    elementType = "workspace";
                    id = selectedWorkspaceDetails.Name;
                    componentContainerItemId = selectedWorkspaceDetails.ItemId;
                }
                else
                {
                    return;
                }
            }

            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrapper.ItemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "baselineset"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = itemId,
                repositoryUrl = repositoryUrl,
                type = elementType
            };

            SetConfigAndCallCE(null, wrapper.RepositoryURL, itemId, elementType, wrapper.Name, id, contextA, contextB, wrapper.WorkspaceID,componentContainerItemId);
        }

        /// <summary>
        /// Needs exactly two selected baselines; null or any other count is ignored. The first
        /// element is side A and also supplies the component id, repository URL and ContextID. Each
        /// element's CompositeName is used as its group label and its WorkspaceId as its container.
        /// </summary>
        private void Compare2Baselines(BaselineWrapper[] wrappers)
        {
            if (wrappers == null || wrappers.Length != 2)
                return;
            //coming from compare in "Baselines view"
            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrappers[0].BaselineItemId,
                repositoryUrl = wrappers[0].RepositoryURL,
                type = "baseline"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = wrappers[1].BaselineItemId,
                repositoryUrl = wrappers[1].RepositoryURL,
                type = "baseline"
            };
            SetConfigAndCallCE(wrappers[0].ComponentId, wrappers[0].RepositoryURL, wrappers[0].BaselineItemId, "baseline",
                wrappers[0].CompositeName, wrappers[1].CompositeName, contextA, contextB, wrappers[0].WorkspaceId,wrappers[1].WorkspaceId);
        }

        /// <summary>
        /// Needs exactly two selected workspaces; null or any other count is ignored. The first
        /// element is side A and supplies ContextID. Each workspace's own item id serves as its
        /// container, and no component id is passed.
        /// </summary>
        private void Compare2Workspaces(WorkspaceWrapper[] wrappers)
        {
            if (wrappers == null || wrappers.Length != 2)
                return;

            //coming from compare in "Workspaces view"
            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrappers[0].ItemId,
                repositoryUrl = wrappers[0].RepositoryURL,
                type = "workspace"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = wrappers[1].ItemId,
                repositoryUrl = wrappers[1].RepositoryURL,
                type = "workspace"
            };
            SetConfigAndCallCE(null, wrappers[0].RepositoryURL, wrappers[0].ItemId, "workspace",
                wrappers[0].Name, wrappers[1].Name, contextA, contextB, wrappers[0].ItemId,wrappers[1].ItemId);
        }

        /// <summary>
        /// Needs exactly two selected snapshots; null or any other count is ignored. The first
        /// element is side A and supplies ContextID. Each snapshot's WorkspaceID is its container.
        /// </summary>
        private void Compare2Snapshots(SnapshotWrapper[] wrappers)
        {
            if (wrappers == null || wrappers.Length != 2)
                return;

            //coming from compare in "Snapshots view"
            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrappers[0].ItemId,
                repositoryUrl = wrappers[0].RepositoryURL,
                type = "baselineset"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = wrappers[1].ItemId,
                repositoryUrl = wrappers[1].RepositoryURL,
                type = "baselineset"
            };
            SetConfigAndCallCE(null, wrappers[0].RepositoryURL, wrappers[0].ItemId, "baselineset",
                wrappers[0].Name, wrappers[1].Name, contextA, contextB, wrappers[0].WorkspaceID,wrappers[1].WorkspaceID);
        }

        /// <summary>
        /// Compares one component of a workspace against one of three things: a baseline chosen
        /// from a list, the latest baseline of that component in the workspace, or another
        /// workspace or stream chosen by the user. The WorkspaceWrapper is required because its
        /// name labels side A and its IsStream flag feeds the baseline list.
        /// </summary>
        private void CompareUsingComponent(ComponentWrapper wrapper, RoutedUICommand cmd)
        {
            if (wrapper == null || wrapper.WorkspaceWrapper == null)
            {
                return;
            }

            String itemId = null;
            String repositoryUrl = wrapper.RepositoryURL;
            String id = null;
            String elementType = null;

            if (cmd == ChangeSetExplorerCommands.CompareWithBaseline)
            {
                BaselineListDialog dlg = new BaselineListDialog(null, ChangeSetExplorerResources.SelectBaselineToCompare);
                // The list is scoped to this component and the wrapper's workspace or stream.
                dlg.ShowBaselines(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.WorkspaceId, wrapper.WorkspaceWrapper.Name, wrapper.WorkspaceWrapper.IsStream);
                BaselineListDialogData data = null;
                // Only an explicit true result continues. Any other result, or an accepted dialog
                // with no baseline selected, ends the command.
                if (dlg.DialogResult==true)
                {
                    if ((data = dlg.SelectedBaseline) != null)
                    {
                        itemId = data.Baseline.ItemId;
                        id = String.Format("{0}:{1}", data.Baseline.Id, data.Baseline.Name);
                        elementType = "baseline";
                    }
                    else
                        return;
                }
                else
                    return;
            }
            else if (cmd == ChangeSetExplorerCommands.CompareWithCurrentBaseline)
            {
                //Find the latest baseline in the workspace
                BaselineDTO latestBaselineInWorkspace = GetCurrentBaseline(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.WorkspaceId);
                // A missing current baseline, or a cancelled or failed lookup, ends the command.
                // Failures have already been reported by GetCurrentBaselineCompleted.
                if (latestBaselineInWorkspace == null)
                    return;
                itemId = latestBaselineInWorkspace.ItemId;
                id = String.Format("{0}:{1}", latestBaselineInWorkspace.Id, latestBaselineInWorkspace.Name);
                elementType = "baseline";
            }
            else
            {
                BasicWorkspaceDetails selectedWorkspaceDetails = Util.GetSelectedWorkspaceOrStream(wrapper, true);
                if (selectedWorkspaceDetails != null)
                {
                    itemId = selectedWorkspaceDetails.ItemId;
                    repositoryUrl = selectedWorkspaceDetails.repositoryUrl;
                    id = selectedWorkspaceDetails.Name;
                    elementType = "workspace";
                }
                else
                    return;
            }

            // Side A is the component's workspace, and passing ComponentId limits the compare to
            // this component. Container B stays null on every branch.
            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrapper.WorkspaceId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "workspace"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = itemId,
                repositoryUrl = repositoryUrl,
                type = elementType
            };

            SetConfigAndCallCE(wrapper.ComponentId, wrapper.RepositoryURL, itemId, elementType, wrapper.WorkspaceWrapper.Name, id, contextA, contextB, wrapper.WorkspaceId, null);
        }

        /// <summary>
        /// Compares a baseline either with the baseline before it or with one picked from a list.
        /// Side A is the given baseline, and both sides use the wrapper's repository URL.
        /// </summary>
        private void CompareUsingBaseline(BaselineWrapper wrapper, RoutedUICommand cmd)
        {
            if (wrapper == null)
            {
                return;
            }

            String itemId = null;
            String id = null;
            String elementType = null;

            // Unlike the other handlers, this one matches commands by their Name string against
            // the command-name constants. A null command, or any other name, returns without doing
            // anything.
            if (cmd != null && cmd.Name.Equals(ChangeSetExplorerCommands.CompareWithPreviousBaselineCommand))
            {
                BaselineDTO previousBaseline = GetPreviousBaseline(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.BaselineItemId);
                if (previousBaseline == null)
                    return;
                itemId = previousBaseline.ItemId;
                id = String.Format("{0}:{1}", previousBaseline.Id, previousBaseline.Name);
                elementType = "baseline";
            }
            else if (cmd != null && cmd.Name.Equals(ChangeSetExplorerCommands.CompareWithBaselineCommand))
            {
                BaselineListDialog dlg = new BaselineListDialog(null, ChangeSetExplorerResources.SelectBaselineToCompare);
                // No workspace id, workspace name or stream flag is passed, so the list is scoped
                // only by repository and component.
                dlg.ShowBaselines(wrapper.RepositoryURL, wrapper.ComponentId,null,null,false);
                BaselineListDialogData data = null;
                if (dlg.DialogResult==true)
                {
                    if ((data = dlg.SelectedBaseline) != null)
                    {
                        itemId = data.Baseline.ItemId;
                        id = String.Format("{0}:{1}", data.Baseline.Id, data.Baseline.Name);
                        elementType = "baseline";
                    }
                    else
                        return;
                }
                else
                    return;
            }
            else
                return;

            ParmsContext contextA = new ParmsContext()
            {
                itemId = wrapper.BaselineItemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = "baseline"
            };
            ParmsContext contextB = new ParmsContext()
            {
                itemId = itemId,
                repositoryUrl = wrapper.RepositoryURL,
                type = elementType
            };

            SetConfigAndCallCE(wrapper.ComponentId, wrapper.RepositoryURL, itemId, elementType, wrapper.CompositeName, id, contextA, contextB, wrapper.WorkspaceId, null);
        }

        /// <summary>
        /// Looks up the latest baseline of a component in a workspace through a blocking runner
        /// that shows a progress dialog. It returns null when the lookup is cancelled or fails.
        /// </summary>
        private BaselineDTO GetCurrentBaseline(String repositoryURL, String componentId, String workspaceId)
        {
            ParmsGetBaselines parms = new ParmsGetBaselines {
                componentItemId = componentId,
                repositoryUrl = repositoryURL,
                workspaceItemId = workspaceId
            };

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ChangeSetExplorerResources.ChangeSets);
            // Cleared before the run so that a cancelled or failed run returns null instead of a
            // result left over from an earlier call.
            currentBaselineInWorkspace = null;
            var runner = new OperationRunner<ParmsGetBaselines, BaselineDTO>(dialog) { IsBlocking = true };
            // The method group GetCurrentBaseline binds here to the protected overload that takes
            // a progress monitor, not to this method.
            runner.Run(GetCurrentBaseline, parms, GetCurrentBaselineCompleted);

            return currentBaselineInWorkspace;
        }

        /// <summary>
        /// Fetches every baseline of the component in the repository; no workspace id is set. It
        /// returns the entry just before the current one, or null when the query is cancelled,
        /// fails, is empty, or the baseline is missing or first.
        /// </summary>
        private BaselineDTO GetPreviousBaseline(String repositoryURL, String componentId, String currentBaslineID)
        {
            ParmsGetBaselines parms = new ParmsGetBaselines {
                componentItemId = componentId,
                repositoryUrl = repositoryURL
            };

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ChangeSetExplorerResources.ChangeSets);
            // Cleared before the run so that a cancelled or failed run is not mistaken for an
            // earlier call's result.
            resultBaselineDTO = null;
            var runner = new OperationRunner<ParmsGetBaselines, GetBaselinesDTO>(dialog) { IsBlocking = true };
            runner.Run(WorkerRun, parms, WorkerCompleted);

            BaselineDTO previousBaseline = null;
            if (resultBaselineDTO != null && resultBaselineDTO.TotalEntries != 0 && resultBaselineDTO.BaselinesInRepository != null)
            {
                int index = -1;
                for (int i = 0; i < resultBaselineDTO.BaselinesInRepository.Length; i++)
                {
                    // Worked example: for the list B5, B6, B7 with the current baseline B7 at
                    // index 2, index becomes 1 and B6 is returned. With B5 current at index 0,
                    // index becomes -1 and the result is null, the same as when the baseline is
                    // not in the list.
                    if (resultBaselineDTO.BaselinesInRepository[i].ItemId.Equals(currentBaslineID))
                    {
                        //Since the list is sorted on id, the previous Baseline is found on the (i-1) th place
                        index = i - 1;
                        break;
                    }

                }
                if (index == -1)
                {
                    return null;
                }
                return resultBaselineDTO.BaselinesInRepository[index];
            }
            // Reached only when the query gave nothing usable, so this is still null.
            return previousBaseline;
        }
        /// <summary>
        /// Runs as the runner's worker. All 50 units of work are handed to the sub-monitor of the
        /// client call, and Done in finally closes the monitor even when that call throws.
        /// Exceptions are not caught here.
        /// </summary>
        protected virtual BaselineDTO GetCurrentBaseline(ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ChangeSets, 50);

            try
            {
                return FilesystemClient.DefaultInstance.GetLatestBaselineInWorkspace(parms.repositoryUrl, parms.workspaceItemId, parms.componentItemId, FileSystemConstants.NO_CFA, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the latest-baseline lookup. A cancel clears the result silently; an error
        /// clears it and is reported to the user; otherwise the result is stored for
        /// GetCurrentBaseline to return.
        /// </summary>
        protected virtual void GetCurrentBaselineCompleted(ParmsGetBaselines parms, BaselineDTO result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                currentBaselineInWorkspace = null;
                return;
            }
            if (error != null)
            {
                currentBaselineInWorkspace = null;
                ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets, ChangeSetExplorerResources.ErrorInCompare, error);
                return;
            }
            this.currentBaselineInWorkspace = result;
        }

        /// <summary>
        /// Shared worker for both GetBaselines queries. The whole parms object is passed on, so the
        /// query is component-wide from GetPreviousBaseline and by baseline item id from
        /// GetComponentIdForBaseline.
        /// </summary>
        protected virtual GetBaselinesDTO WorkerRun(ParmsGetBaselines parms, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.ChangeSets, 50);

            try
            {
                return FilesystemClient.DefaultInstance.GetBaselines(parms, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for GetPreviousBaseline's query, with the same cancel and error handling as
        /// GetCurrentBaselineCompleted, storing into resultBaselineDTO.
        /// </summary>
        protected virtual void WorkerCompleted(ParmsGetBaselines parms, GetBaselinesDTO result, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                resultBaselineDTO = null;
                return;
            }
            if (error != null)
            {
                resultBaselineDTO = null;
                ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets, ChangeSetExplorerResources.ErrorInCompare, error);
                return;
            }
            this.resultBaselineDTO = result;
        }
        
        /// <summary>
        /// Looks up a single baseline by item id to learn its component. Through the out parameter
        /// it also returns the baseline's "Id:Name" label. Both results are null when the query is
        /// cancelled, fails or finds nothing.
        /// </summary>
        private String GetComponentIdForBaseline (String repositoryURL, String baselineId, out String baselineName)
        {
            ParmsGetBaselines parms = new ParmsGetBaselines
            {
                baselineItemIds = new string[] { baselineId },
                repositoryUrl = repositoryURL
            };

            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ChangeSetExplorerResources.ChangeSets);

            currentBaselineDTO = null;
            var runner = new OperationRunner<ParmsGetBaselines, GetBaselinesDTO>(dialog) { IsBlocking = true };
            // This reuses WorkerRun as the worker, but an inline completion stores into
            // currentBaselineDTO with the same cancel and error handling.
            runner.Run(WorkerRun,
                       parms,
                       delegate(ParmsGetBaselines args, GetBaselinesDTO result, bool isCancelled, Exception error) {
                           if (isCancelled)
                           {
                               currentBaselineDTO = null;
                               return;
                           }
                           if (error != null)
                           {
                               currentBaselineDTO = null;
                               ExceptionHandler.Handle(ChangeSetExplorerResources.ChangeSets, ChangeSetExplorerResources.ErrorInCompare, error);
                               return;
                           }
                           currentBaselineDTO = result;
                       });

            if (currentBaselineDTO != null && currentBaselineDTO.TotalEntries != 0 && currentBaselineDTO.BaselinesInRepository != null)
            {
                // Only the first returned entry is used, since the query asked for a single
                // baseline id.
                baselineName = String.Format("{0}:{1}", currentBaselineDTO.BaselinesInRepository[0].Id, currentBaselineDTO.BaselinesInRepository[0].Name);
                return currentBaselineDTO.BaselinesInRepository[0].ComponentItemId;
            }
            else
            {
                baselineName = null;
                return null;
            }
        }

        /// <summary>
        /// Builds the compare input for the view. The A and B names become the OnlyInGroupNameA and
        /// OnlyInGroupNameB labels, and the container ids tell the view which workspace or stream
        /// owns each side. In the single-item handlers, contextID and contextType repeat side B; in
        /// the paired handlers they repeat side A.
        /// </summary>
        private void SetConfigAndCallCE(String componentId, String repoURL, 
            String contextID, String contextType, 
            String workspaceNameA, String workspaceNameB, 
            ParmsContext contextA, ParmsContext contextB,
            String componentContainerItemIdA, String componentContainerItemIdB
            )
        {
            ChangeSetConfigInput input = new ChangeSetConfigInput();
            // No explicit change sets are given; the view works from the two contexts.
            input.ChangeSetIDs = null;
            input.ComponentID = componentId;
            // Compare input is always marked as not incoming, and its mode is always COMPARE.
            input.IsInComing = false;
            input.Mode = ChangeSetConfigInput.OpenMode.COMPARE;
            input.RepositoryURL = repoURL;
            input.ContextID = contextID;
            input.ContextIDType = contextType;
            input.OnlyInGroupNameA = workspaceNameA;
            input.OnlyInGroupNameB = workspaceNameB;
            input.ContextA = contextA;
            input.ContextB = contextB;
            input.ComponentContainerItemIdA = componentContainerItemIdA;
            input.ComponentContainerItemIdB = componentContainerItemIdB;
            // The view is fetched from the provider on every call rather than cached in this
            // handler.
            changeSetExplorerPackage.GetChangeSetExplorerView().ShowChangeSets(input);
        }
    }
}
