/*
 * Changes the read access of a list of components on the server, with one call per component under
 * a single progress monitor of 10 units. The calling handler reads Visibility and DefersToItemId
 * back after the run to update its local components.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using scmservice = com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.operations
{
    public class ChangeComponentAccessOperation : AbstractOperation
    {
        public List<ComponentWorkingCopy> Components { get; private set; }
        public ITeamRepository Repository { get; private set; }
        public string Visibility { get; private set; }
        public string DefersToItemId { get; private set; }
        public bool IsCancellable { get; private set; }
        public ChangeComponentAccessOperation(ITeamRepository repository, List<ComponentWorkingCopy> components, String newVisibility, String newDefersToItemId)
            : base()
        {
            this.Repository = repository;
            this.Components = components;
            this.Visibility = newVisibility;
            this.DefersToItemId = newDefersToItemId;
            this.IsCancellable = false;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // Work budget: 1 unit per component before its call, 8 / Count for each call's
            // sub-monitor, and 1 unit in finally.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(ScmUILibrary_VSResources.CHANGE_COMPONENT_OWNER_MESSAGE_PLURAL), 10);
            try
            {
                foreach (ComponentWorkingCopy component in Components)
                {
                    monitor.Worked(1);
                    // Cancel is checked before each server call. Components already changed stay
                    // changed, and the OperationCanceledException ends the loop.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }
                    // This is integer division: 3 components give 8 / 3 = 2 units each, and more
                    // than 8 components give 0. An empty list skips the loop, so there is no
                    // division by zero.
                    com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.ChangeComponentAccess(Repository, component.ItemId, Visibility, DefersToItemId, new SubProgressMonitor(monitor, 8 / Components.Count));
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
