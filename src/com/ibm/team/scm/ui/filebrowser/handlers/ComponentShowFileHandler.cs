/*
 * Runs the show-repository-files command for one component. It builds browser input from the
 * component, obtains a browser view and labels it. It then loads the input, and failures go to
 * ExceptionHandler with the component name. The label prefers the incoming workspace name for sync
 * DTOs that are target-added or local-removed, and otherwise uses the owning workspace name.
 * Unlike the other handlers, execution also requires a workspace id.
 */
using System;
using System.Windows.Input;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.filebrowser.resources;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.filebrowser.handlers
{
    class ComponentShowFileHandler
    {

        private readonly IRepositoryFileBrowserView sccProviderPkg;
        private readonly ComponentWrapper componentWrapper;

        public ComponentShowFileHandler(IRepositoryFileBrowserView sccProviderPkg, ComponentWrapper componentWrapper)
        {
            this.sccProviderPkg = sccProviderPkg;
            this.componentWrapper = componentWrapper;
        }
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                LoadContents();
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(RepositoryBrowserResources.ShowRepositoryFiles, string.Format(RepositoryBrowserResources.COULD_NOT_OPEN_REPOSITORY_FILES_FOR_COMPONENT, componentWrapper.ComponentName), e);
            }
            args.Handled = true;
        }



        private void LoadContents()
        {
            ParmsRepositoryFileBrowser input = FileBrowserHandlerUtil.ShowFileInputFromComponent(componentWrapper);
            com.ibm.team.scm.ui.filebrowser.view.RepositoryBrowserView repositoryBrowserView = sccProviderPkg.GetFileBrowserView(input);
            if (repositoryBrowserView != null)
            {
                repositoryBrowserView.LabelContent = GetContentMessage(componentWrapper);
                repositoryBrowserView.LoadContents(input);
            }
        }

        private string GetContentMessage(ComponentWrapper component)
        {
            string message = string.Empty;
            // The incoming prefix is used only for a ComponentSyncDTO; for example, incoming name
            // "Stream" and component "Core" give "Stream - Core".
            if (component.DescribingDTO != null && component.DescribingDTO is ComponentSyncDTO)
            {
                ComponentSyncDTO componentSyncDTO = (ComponentSyncDTO)componentWrapper.DescribingDTO;
                if (componentSyncDTO.TargetAddedType || componentSyncDTO.LocalRemovedType)
                {
                    // A null incoming name yields " - ", which is not empty, so the workspace
                    // fallback below is skipped and the label becomes " - Core".
                    message = (componentSyncDTO.TargetIncomingWorkspaceName ?? string.Empty) + @" - ";  // so still have a space even if empty

                }
            }

            // This is the fallback, such as "MyWs - Core"; with no workspace wrapper the label is
            // just the component name.
            if (string.IsNullOrEmpty(message))
            {
                if (component.WorkspaceWrapper != null)
                {
                    message = component.WorkspaceWrapper.Name + @" - ";
                }
            }

            message += component.ComponentName;
            return message;
        }



        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both the wrapper and its WorkspaceId must be non-null; otherwise the command is
            // disabled.
            if (componentWrapper != null && componentWrapper.WorkspaceId != null)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
    }
}
