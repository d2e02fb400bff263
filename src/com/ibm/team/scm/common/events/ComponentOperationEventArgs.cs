/*
 * Describes an operation on components of a workspace, given in one of three forms picked by the
 * constructor overload: component working copies, bare component ids, or hierarchical component
 * working copies. Only the id-based constructors set IdsOnly to true. The lists a form does not
 * use keep their defaults.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class ComponentOperationEventArgs : EventArgs
    {
        public readonly Workspace workspace;
        public readonly ITeamRepository repository;
        public readonly List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
        public readonly List<string> componentIds = new List<string>();
        public bool IdsOnly = false;
        public readonly List<IHierarchicalComponentWorkingCopy> componentsWithHierarchy = null;

        public bool optionalEditorContext;

        public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components) :
            this(repository, workspace, components, false)
        {}

        /// <summary>
        /// Only this form sets componentsWithHierarchy; every other form leaves it null. Here
        /// IdsOnly stays false and components stays empty.
        /// </summary>
        public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<IHierarchicalComponentWorkingCopy> hComponents)
        {
            this.repository = repository;
            this.workspace = workspace;
            this.optionalEditorContext = false;
            this.componentsWithHierarchy = hComponents;
        }

        public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components, bool editorContext)
        {
            this.repository = repository;
            this.workspace = workspace;
            // A null list keeps the empty default, so components is never null.
            if (components!=null)
            {
                this.components = components; 
            }
            this.optionalEditorContext = editorContext;
        }

        public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<string> componentIds) :
            this(repository, workspace, componentIds, false)
        {}

        public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<string> componentIds, bool editorContext)
        {
            this.repository = repository;
            this.IdsOnly = true;
            this.workspace = workspace;
            // Same null handling as above. IdsOnly is already true at this point, even when no ids
            // are given.
            if (componentIds != null)
            {
                this.componentIds = componentIds;
            }
            this.optionalEditorContext = editorContext;
        }
    }
}
