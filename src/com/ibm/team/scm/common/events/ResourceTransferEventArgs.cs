/*
 * Carries a list of resources for a transfer. Each resource is a nested ResourceData record
 * holding an item id, component and stream ids, the repository, and a contributor item id. The
 * list is kept by reference.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
    public class ResourceTransferEventArgs : EventArgs
    {
        public List<ResourceData> ResourceList {get; private set;}

        public ResourceTransferEventArgs(List<ResourceData> resourceList)
        {
            ResourceList = resourceList;
        }

        /// <summary>
        /// Unlike ResourceUnlockEventArgs.ResourceData, it holds a repository object and a
        /// contributor id rather than a repository URL.
        /// </summary>
        public class ResourceData
        {
            public string ItemId { get; private set; }
            public string ComponentId { get; private set; }
            public string StreamId { get; private set; }
            public ITeamRepository Repository { get; private set; }
            public string ContributorItemId { get; private set; }

            public ResourceData(ITeamRepository repository, string itemId, string componentId, string streamId, string contributorItemId)
            {
                Repository = repository;
                ItemId = itemId;
                ComponentId = componentId;
                StreamId = streamId;
                ContributorItemId = contributorItemId;
            }
        }
    }
}
