/*
 * Moves a list of components to a new owner on the server, with one call per component, and sends
 * a visibility scope chosen from the new owner. It uses a 10-unit progress monitor: 1 unit per
 * component, 8 / Count per server call, and 1 unit at the end.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.operations
{
    class ChangeComponentOwnerOperation : AbstractOperation
    {

        public String NewOwnerId { get; private set; }
        public String NewOwnerType { get; private set; }
        public IList<ComponentWorkingCopy> Components { get; private set; }
        public ITeamRepository Repository { get; private set; }
        /// <summary>
        /// When true, the private team-area scope is sent whatever the new owner type is.
        /// </summary>
        public bool IsTeamAreaPrivate { get; private set; }
        public bool IsCancellable { get; private set; }

        public ChangeComponentOwnerOperation(ITeamRepository repository, IList<ComponentWorkingCopy> components, String newOwnerId, String newOwnerType, bool teamAreaPrivateVisibility)
            : base()
        {
            Repository = repository;
            Components = components;
            NewOwnerId = newOwnerId;
            NewOwnerType = newOwnerType;
            IsTeamAreaPrivate = teamAreaPrivateVisibility;
            IsCancellable = false;
        }
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_MESSAGE_PLURAL), 10);
            try
            {
                foreach (ComponentWorkingCopy component in Components)
                {
                    monitor.Worked(1);
                    // Cancel is checked before each component. Components already moved stay moved
                    // when the exception ends the loop.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }
                    // The private flag wins. Otherwise a project-area or team-area owner gets the
                    // project scope, and any other owner type sends null. String == compares
                    // values here.
                    String visibilityScope = null;
                    if (IsTeamAreaPrivate)
                    {
                        visibilityScope = VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE;
                    }
                    else if (NewOwnerType == filesystem.client.FilesystemClient.PROJECT_AREA || NewOwnerType == filesystem.client.FilesystemClient.TEAM_AREA)
                    {
                        visibilityScope = VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE;
                    }
                    // 8 / Components.Count is integer division: 4 components give 2 units each,
                    // and 9 or more give 0.
                    com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.ChangeComponentOwner(Repository, component.ItemId, component.Name, NewOwnerId, NewOwnerType, visibilityScope, new SubProgressMonitor(monitor, 8 / Components.Count));
                    IsCancellable = false;
                }
                return true;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
