/*
 * Carries a request to change access for a set of components in one repository: the new visibility
 * and the item id that access defers to. The component list is stored by reference, not copied.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class ChangeComponentAccessOperationEventArgs : EventArgs
    {
        public readonly ITeamRepository repository;
        public readonly List<ComponentWorkingCopy> components;
        public string newVisibility;
        public string newDefersToItemId;

        public ChangeComponentAccessOperationEventArgs(ITeamRepository repository, List<ComponentWorkingCopy> components,
            string newVisibility, string newDefersToItemId)
        {
            this.repository = repository;
            this.components = components;
            this.newVisibility = newVisibility;
            this.newDefersToItemId = newDefersToItemId;
        }
    }
}
