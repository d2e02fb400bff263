/*
 * Carries the data for adding a snapshot's baselined components to a workspace from an editor,
 * plus the components to replace and add. The constructor copies both given lists into lists the
 * object owns, so later changes to the caller's lists do not show through. isHierarchicalOperation
 * defaults to true, but the constructor argument always overwrites it.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class AddSnapshotInEditorEventArgs : EventArgs
    {
        public readonly BasicWorkspaceDetails workspace;
        public readonly ITeamRepository repository;
        public readonly List<BaselinedComponent> baselinedComponents = new List<BaselinedComponent>();
        public readonly List<BaselinedComponent> baselinedComponentsToReplaceAndAdd = new List<BaselinedComponent>();
        public string eventsKey;
        public bool replace;
        public bool isHierarchicalOperation = true;

        public AddSnapshotInEditorEventArgs(ITeamRepository repository, BasicWorkspaceDetails workspace, List<BaselinedComponent> components, 
            List<BaselinedComponent> toReplaceAndAdd, 
            bool replace, bool isHierarchicalOperation, string eventsKey)
        {
            this.repository = repository;
            this.workspace = workspace;
            baselinedComponents.AddRange(components);
            // An empty list is skipped; the copy starts empty either way.
            if (toReplaceAndAdd.Count > 0)
            {
                this.baselinedComponentsToReplaceAndAdd.AddRange(toReplaceAndAdd);
            }
            this.eventsKey = eventsKey;
            this.replace = replace;
            this.isHierarchicalOperation = isHierarchicalOperation;
        }
    }
}
