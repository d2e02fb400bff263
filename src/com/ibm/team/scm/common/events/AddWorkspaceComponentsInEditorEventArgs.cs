/*
 * Carries the data for adding components from a seed workspace into a target workspace from an
 * editor. There are three component lists: the selection, the components to add, and those to
 * replace and add. Each list starts empty, and the constructor appends the caller's items to it.
 * Unlike the readonly repository and workspace fields, the lists and flags are public fields that
 * can be reassigned.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class AddWorkspaceComponentsInEditorEventArgs : EventArgs
    {
        public readonly BasicWorkspaceDetails workspace;
        public readonly ITeamRepository repository;
        public readonly BasicWorkspaceDetails seedWorkspace;
        public List<ComponentWorkingCopy> selectedComponents = new List<ComponentWorkingCopy>();
        public List<ComponentWorkingCopy> componentsToAdd = new List<ComponentWorkingCopy>();
        public List<ComponentWorkingCopy> componentsToReplaceAndAdd = new List<ComponentWorkingCopy>();
        public bool replace;
        public bool isAddAndReplace;
        public bool isHierarchicalOperation;
        public string eventsKey;

        public AddWorkspaceComponentsInEditorEventArgs(ITeamRepository repository, BasicWorkspaceDetails workspace, BasicWorkspaceDetails seedWorkspace,
            List<ComponentWorkingCopy> components, List<ComponentWorkingCopy> componentsToAdd, List<ComponentWorkingCopy> componentsToReplaceAndAdd,
            bool replace, bool isHierarchialOperation, string eventsKey, bool addAndReplace)
        {
            this.repository = repository;
            this.workspace = workspace;
            this.seedWorkspace = seedWorkspace;
            // Count is read before any copy, so each of the three list arguments must be non-null.
            // An empty list just leaves the matching field empty.
            if (components.Count != 0)
            {
                this.selectedComponents.AddRange(components);
            }
            if (componentsToAdd.Count != 0)
            {
                this.componentsToAdd.AddRange(componentsToAdd);
            }
            if (componentsToReplaceAndAdd.Count != 0)
            {
                this.componentsToReplaceAndAdd.AddRange(componentsToReplaceAndAdd);
            }
            this.replace = replace;
            this.isHierarchicalOperation = isHierarchialOperation;
            this.eventsKey = eventsKey;
            this.isAddAndReplace = addAndReplace;
        }
    }
}
