/*
 * Carries the state of a flow target change as mutable properties with no logic of its own: the
 * source, target and previous target repositories, whether a target was set, and a workspace and
 * component list to change. Every field starts false or null, so readers must handle unset values.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    public class FlowTargetInputObject
    {

        /// <summary>
        /// Backs WasTargetSet and is not updated when TargetRepository is assigned, so callers set
        /// both.
        /// </summary>
        private Boolean bTargetSet = false;
        private ITeamRepository targetRepository = null;
        private ITeamRepository sourceRepository = null;
        private ITeamRepository oldTargetRepository = null;

        Boolean workspaceToBeChanged = false;
        String activeWorkspaceItemId = null;
        WorkspaceSyncDTO workspaceToChange = null;
        /// <summary>
        /// Null until assigned, since no empty list is created, so callers must check
        /// ComponentToChange for null before iterating it.
        /// </summary>
        List<ComponentSyncDTO> componentToChange = null;
        public bool WasTargetSet
        {
            get { return this.bTargetSet; }
            set { this.bTargetSet = value; }
        }
        public ITeamRepository TargetRepository
        {
            get { return this.targetRepository; }
            set { this.targetRepository = value; }
        }

        public ITeamRepository SourceRepository
        {
            get { return this.sourceRepository; }
            set { this.sourceRepository = value; }
        }

        public ITeamRepository OldTargetRepository
        {
            get { return this.oldTargetRepository; }
            set { this.oldTargetRepository = value; }
        }

        public Boolean WorkspaceToBeChanged
        {
            get { return this.workspaceToBeChanged; }
            set { this.workspaceToBeChanged = value; }
        }

        public String ActiveWorkspaceItemId
        {
            get { return this.activeWorkspaceItemId; }
            set { this.activeWorkspaceItemId = value; }
        }

        public WorkspaceSyncDTO WorkspaceToChange
        {
            get { return this.workspaceToChange; }
            set { this.workspaceToChange = value; }
        }

        public List<ComponentSyncDTO> ComponentToChange
        {
            get { return this.componentToChange; }
            set { this.componentToChange = value; }
        }
    }
}
