/*
 * Names a sandbox and the resources in it reported as out of sync.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events
{
    public sealed class ResourcesOutOfSyncEventArgs : EventArgs
    {
        public readonly string Sandbox;
        public readonly List<string> Resources;

        public ResourcesOutOfSyncEventArgs(string sandbox, IEnumerable<string> resources)
        {
            Sandbox = sandbox;
            Resources = new List<string>();

            // A null sequence gives an empty list. Otherwise each item is copied, so Resources is
            // never null and does not follow later changes to the source.
            if (resources != null)
            {
                foreach (string resource in resources)
                {
                    Resources.Add(resource);
                }
            }
        }
    }
}
