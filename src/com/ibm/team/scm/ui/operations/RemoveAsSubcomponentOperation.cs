/*
 * Detaches one subcomponent from its parent component in a workspace. The operation sends the
 * parent's item id and the child's item id to the filesystem client, and stores the returned
 * hierarchical working copies in Result. Run is the only step and needs no earlier setup.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using System;
using System.Collections.Generic;
using com.ibm.team.scm;

namespace com.ibm.team.scm.ui.operations
{
    public class RemoveAsSubcomponentOperation : AbstractOperation
    {
        public List<IHierarchicalComponentWorkingCopy> Result { get; private set; }

        private readonly ITeamRepository repository;
        private readonly com.ibm.team.scm.Workspace workspace;
        private readonly IHierarchicalComponentWorkingCopy parentComponent;
        private readonly IHierarchicalComponentWorkingCopy subcomponent;

        public RemoveAsSubcomponentOperation(ITeamRepository repository, com.ibm.team.scm.Workspace workspace, IHierarchicalComponentWorkingCopy parentComponent, IHierarchicalComponentWorkingCopy subcomponent)
        {
            this.repository = repository;
            this.workspace = workspace;
            this.parentComponent = parentComponent;
            this.subcomponent = subcomponent;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The client call takes an array of handles, so the single subcomponent's id is
            // wrapped in a one-element array.
            string[] componentHandles = new String[1]{subcomponent.ItemId};
            // An exception from the client call leaves Run before Result is assigned, so Result
            // keeps whatever it held before.
            Result = FilesystemClient.DefaultInstance.RemoveAsSubcomponent(this.repository, this.workspace, parentComponent.ItemId, componentHandles, monitor);
            return true;
        }
    }
}
