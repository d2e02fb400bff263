using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.selectionwizard;

namespace com.ibm.team.scm.ui.editors.workspace
{
    /// <summary>
    /// The add (or replace) component wizard of the workspace editor. The selection wizard picks
    /// the components and sorts them into adds and replaces; on finish, in an editor, the result is
    /// handed to the editor through ScmEventMediator.OnWorkspaceComponentsAddedInEditor tagged with
    /// the editor's events key (the editor applies it on save).
    /// </summary>
    public class AddComponentWizardController : SelectionWizardController
    {
        private readonly ITeamRepository repository;
        private readonly bool replace;

        public AddComponentWizardController(DependencyObject parent, ITeamRepository repository, Workspace workspace,
            List<String> existingComponentIds, ComponentWorkingCopy seedComponent, bool replace, string eventsKey, bool editorContext)
            : base(parent, existingComponentIds, new AddComponentWizardData(repository, workspace, eventsKey, editorContext))
        {
            this.repository = repository;
            this.replace = replace;
            data.ReplaceComponent = replace;
            data.ComponentToReplace = seedComponent;
        }

        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            ScmEventMediator.DefaultInstance.OnWorkspaceComponentsAddedInEditor(this, repository, data.Workspace, data.SelectedWorkspace,
                data.SelectedComponents, data.ComponentsToAdd, data.ComponentsToReplaceAndAdd, replace,
                data.IsHierarchicalOperation, data.eventsKey, data.IsAddAndReplace);
            return null;
        }

        private class AddComponentWizardData : SelectionWizardData
        {
            public AddComponentWizardData(ITeamRepository repository, Workspace workspace, string eventsKey, bool editorContext)
                : base(repository, workspace, eventsKey, editorContext)
            {
                title = SCMUILibraryResources.ADD_COMPONENT_TITLE;
            }
        }
    }
}
