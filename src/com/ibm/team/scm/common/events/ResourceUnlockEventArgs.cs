/*
 * Carries a list of resources to unlock. Each resource is a nested ResourceData record giving the
 * item, component and stream ids and the repository URL. The list is kept by reference, and each
 * record is fixed once built.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events
{
    public class ResourceUnlockEventArgs : EventArgs
    {
        public List<ResourceData> ResourceList { get; private set; }

        public ResourceUnlockEventArgs(List<ResourceData> resourceList)
        {
            ResourceList = resourceList;
        }

        /// <summary>
        /// Holds the repository as a URL string rather than a repository object.
        /// </summary>
        public class ResourceData
        {
            public string ItemId { get; private set; }
            public string ComponentId { get; private set; }
            public string StreamId { get; private set; }
            public string RepositoryURL { get; private set; }

            public ResourceData(string repositoryURL, string itemId, string componentId, string streamId)
            {
                RepositoryURL = repositoryURL;
                ItemId = itemId;
                ComponentId = componentId;
                StreamId = streamId;
            }
        }
    }
}
