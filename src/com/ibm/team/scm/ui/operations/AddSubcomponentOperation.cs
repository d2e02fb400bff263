/*
 * Adds several existing components as subcomponents of one parent component in a workspace. Run
 * collects the item id of each requested subcomponent and sends them, with the parent's id and the
 * caller's progress monitor, to the filesystem client in a single call. It stores the hierarchical
 * working copies that the call returns in Result.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.operations
{
    public class AddSubcomponentOperation : AbstractOperation
    {
        public List<IHierarchicalComponentWorkingCopy> Result { get; private set; }

        private readonly ITeamRepository repository;
        private readonly com.ibm.team.scm.Workspace workspace;
        private readonly ComponentWorkingCopy parentComponent;
        private List<ComponentWorkingCopy> subcomponents;

        public AddSubcomponentOperation(ITeamRepository repository, com.ibm.team.scm.Workspace workspace, ComponentWorkingCopy parent, List<ComponentWorkingCopy> subcomponents)
        {
            this.repository = repository;
            this.workspace = workspace;
            this.parentComponent = parent;
            this.subcomponents = subcomponents;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The id array keeps the order of the subcomponents list. An empty list still leads to
            // a client call, made with an empty array.
            string[] componentHandles = new string[subcomponents.Count];
            for (int i = 0; i < subcomponents.Count; i++)
            {
                componentHandles[i] = subcomponents[i].ItemId;
            }
           
            // If the client call throws, the exception leaves Run before Result is assigned, so
            // Result keeps its earlier value.
            Result = FilesystemClient.DefaultInstance.AddSubcomponents(this.repository, this.workspace, parentComponent.ItemId, componentHandles, monitor);
            // Run only reaches this line when the client call returned, so a false result never
            // comes from this method.
            return true;
        }
    }
}
