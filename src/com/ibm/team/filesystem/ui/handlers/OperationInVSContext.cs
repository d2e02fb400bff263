/*
 * Before an operation that brings in incoming changes, finds the project files among the selected
 * items and arranges for those projects to be unloaded before the operation and reloaded after it.
 * PreRunOperation filters the incoming files to project files and asks the user, unless VS 2012 or
 * later is running. The answer is stored in ProjectsReloadHandler.UserChoice, which
 * PostRunOperation reads to decide whether to reload. SetContext must supply the tree items before
 * PreRunOperation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.handlers {
    public class OperationInVSContext : FilesystemOperationContext {

        private IList<PCTreeItem> treeItemList = null;

        /// <summary>
        /// Holds the affected project files and the tri-state answer shared by PreRunOperation and
        /// PostRunOperation: null cancels, true unloads and reloads, false leaves projects alone.
        /// </summary>
        public ProjectsReloadDilemma ProjectsReloadHandler { get; set; }

        public OperationInVSContext(AbstractPendingChangesControl parentControl)
            : base(parentControl) {
            // Rejecting other control types here lets PreRunOperation and PostRunOperation cast
            // ParentControl without a null check.
            if (!(parentControl is PendingChangesControl)) {
                RTCTrace.Msg(TraceLevel.Error, "Expected a PendingChangesControl as operation context, didn't get it");
                throw new TeamRepositoryException(FilesystemUIResources.InvalidOperationContext);
            }

            ProjectsReloadHandler = new ProjectsReloadDilemma();
        }

        public override void SetContext(Object input) {
            treeItemList = input as IList<PCTreeItem>;
        }

        ///
        /// return true to execute the operation; return false to cancel
        /// 
        public override Boolean PreRunOperation(AbstractOperation operation, OperationCommandHandler handler) {
            RTCTrace.Msg(TraceLevel.Info, "Executing OperationInVSContext.PreRunOperation()...");

            PendingChangesControl control = ParentControl as PendingChangesControl;

            if (control.FilterProjects != null) {
                // Only incoming files that FilterProjects reports as project files count toward
                // the reload prompt.
                ProjectsReloadHandler.ProjectFiles = control.FilterProjects(TreeItemsUtil.GetIncomingFileList(treeItemList));
                // Any affected project triggers the prompt.
                if (ProjectsReloadHandler.ProjectFiles.Count > 0) {
                    VerifyProjectsReload(handler);
                    // A null choice, from Cancel, stops the operation by returning false.
                    if (!ProjectsReloadHandler.UserChoice.HasValue)
                        return false;
                    else if (ProjectsReloadHandler.UserChoice.Value && control.UnloadProjects != null)
                        control.UnloadProjects(ProjectsReloadHandler.ProjectFiles);
                }
            }

            return true;
        }

        public override Boolean PostRunOperation(AbstractOperation operation, OperationCommandHandler handler, Boolean cancelledOrException) {
            PendingChangesControl control = ParentControl as PendingChangesControl;

            // Reloads only after an explicit Yes, so on VS 2012 and later, where the choice is
            // forced to false, nothing is reloaded.
            if (ProjectsReloadHandler.UserChoice.HasValue && ProjectsReloadHandler.UserChoice.Value && control.ReloadProjects != null) {
                control.ReloadProjects(ProjectsReloadHandler.ProjectFiles);
            }
            return true;
        }

        private void VerifyProjectsReload(OperationCommandHandler handler) {
            // VS 11 handles removal of projects by itself, so we don't need any involvement
            if (VersionUtil.IsVS2012OrHigher) {
                // False means neither unload nor reload happens, and the operation still runs.
                ProjectsReloadHandler.UserChoice = false;
                return;
            }

            // Compose a concatenated list of project paths to give user some idea of which projects will have to be reloaded
            String[] messageArr = new String[ProjectsReloadHandler.ProjectFiles.Count];
            // Copied into an array so the project paths can be joined as the dialog's detail text.
            ProjectsReloadHandler.ProjectFiles.CopyTo(messageArr, 0);

            // Cancel is the default button; any result other than Yes, No or Cancel leaves
            // UserChoice unchanged.
            MessageBoxResult answer = MessageDialog.DetailedYesNoCancel(
                    ParentControl, handler.ActionTitle, FilesystemUIResources.ProjectsReloadQuestion, String.Join("\n", messageArr), MessageBoxResult.Cancel);

            if (answer == MessageBoxResult.Yes) {
                ProjectsReloadHandler.UserChoice = true;
            } else if (answer == MessageBoxResult.No) {
                ProjectsReloadHandler.UserChoice = false;
            } else if (answer == MessageBoxResult.Cancel) {
                ProjectsReloadHandler.UserChoice = null;
            }
        }
    }
}
