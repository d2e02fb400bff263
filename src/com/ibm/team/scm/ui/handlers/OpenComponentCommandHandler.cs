/*
 * Opens a component in an editor tab, or brings forward the tab already open for it.
 * PerformExecute asks the editor manager for a controller keyed by the component ID. An existing
 * controller just shows its editor. A new one gets editor data for the component's repository, ID
 * and name, then creates a tabbed editor that is passed a copy of the wrapper carrying the
 * Workspace view hint.
 */
using System;
using com.ibm.team.foundation.ui.handlers;
using System.Windows;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.scm.ui.editors.component;
using com.ibm.team.foundation.common;
using System.Windows.Input;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui;

namespace com.ibm.team.scm.ui.handlers
{
    public class OpenComponentCommandHandler : CommandHandler
    {
        private readonly DependencyObject parent;
        private readonly ComponentWrapper componentWrapper;
        public OpenComponentCommandHandler(ComponentWrapper componentWrapper, DependencyObject parentControl)
            : base(parentControl, SCMUILibraryCommands.OpenComponent)
        {
            this.parent = parentControl;
            this.componentWrapper = componentWrapper;

        }

        public override String ActionTitle
        {
            get { return SCMUIConstants.OPEN_COMPONENT_ACTION_NAME; }
        }

        protected override String ErrorMessage
        {
            // The failure message is formatted with an empty argument, so no component name
            // appears in it.
            get { return String.Format(ScmUILibrary_VSResources.OPEN_COMPONENT_FAILED_MESSAGE, ""); }
        }

        protected override bool EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is always enabled, even with a null wrapper, in which case executing
            // does nothing.
            return true;
        }

        protected override void PerformExecute(Object sender, ExecutedRoutedEventArgs args)
        {
            if (this.componentWrapper != null)
            {
                // A new wrapper built from the given one gets the Workspace view hint and is
                // passed to the editor; the field itself is not modified here.
                ComponentWrapper wrapper = new ComponentWrapper(this.componentWrapper)
                {
                    ViewHint = WrapperViewContext.Workspace
                };

                bool existing;
                // Keying on ComponentId means a second open of the same component reuses its
                // controller, which is reported through existing.
                RtcEditViewController editViewController = RtcEditorManager.DefaultInstance.GetController(this.parent, this.componentWrapper.ComponentId, out existing, ComponentEditViewControllerFactory.DefaultInstance);
                if (existing)
                {
                    editViewController.ShowEditor();
                }
                else
                {
                    ComponentEditorData editorData = new ComponentEditorData(TeamRepositoryClient.DefaultInstance.GetTeamRepository(this.componentWrapper.RepositoryURL), this.componentWrapper.ComponentId, this.componentWrapper.ComponentName);

                    editViewController.SetEditorData(editorData);
                    editViewController.CreateTabbedEditor(ScmUILibrary_VSResources.COMPONENT, SCMImageCollection.GetImageUri("compont_unld_obj.gif"), wrapper);
                }
            }
        }
    }
}
