/*
 * Carries the data for a request, made from an editor, to add one baselined component to a
 * workspace. It can also carry optional batches of baselined components to add, or to replace and
 * add. The constructor wraps the given baseline, component id and name into a single
 * BaselinedComponent. It copies the two optional lists into lists the object owns, so handlers
 * always get non-null lists.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.common.events
{
    public class AddBaselinedComponentInEditorEventArgs : EventArgs
    {
        public readonly BasicWorkspaceDetails workspace;
        public readonly string repositoryUri;
        public readonly List<BaselinedComponent> baselinedComponentsToAdd = new List<BaselinedComponent>();
        public readonly List<BaselinedComponent> baselinedComponentsToReplaceAndAdd = new List<BaselinedComponent>();
        public readonly BaselinedComponent baselinedComponent;
        public bool replace;
        public string eventsKey;
        public bool isAddAndReplace;
        public bool isHierarchicalOperation = false;

        public AddBaselinedComponentInEditorEventArgs(
            string repositoryUri,
            BasicWorkspaceDetails workspace, BaselineDTO baseline, string componentId, string componentName,
            List<BaselinedComponent> toAdd, List<BaselinedComponent> toReplace,
            bool replace, bool isHierarchialOperation, string eventsKey, bool isAddAndReplace)
        {
            this.repositoryUri = repositoryUri;
            this.workspace = workspace;
            this.baselinedComponent = new BaselinedComponent(baseline, componentId, componentName);
            this.replace = replace;
            this.eventsKey = eventsKey;
            this.isAddAndReplace = isAddAndReplace;
            this.isHierarchicalOperation = isHierarchialOperation;
            // A null or empty argument leaves the matching list empty. Otherwise the items are
            // appended, so later changes to the caller's list are not seen here.
            if (toAdd != null && toAdd.Count > 0)
            {
                this.baselinedComponentsToAdd.AddRange(toAdd);
            }
            if (toReplace != null && toReplace.Count > 0)
            {
                this.baselinedComponentsToReplaceAndAdd.AddRange(toReplace);
            }
        }
    }
}
