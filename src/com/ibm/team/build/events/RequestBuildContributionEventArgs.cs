/*
 * Arguments for the request-contribution event, carrying the build result whose contributions are
 * requested.
 */
using com.ibm.team.build.client.wrappers;
using System;

namespace com.ibm.team.build.events
{
    public sealed class RequestBuildContributionEventArgs : EventArgs
    {
        public BuildResultWrapper Wrapper { get; private set; }
        public RequestBuildContributionEventArgs(BuildResultWrapper wrapper)
        {
            this.Wrapper = wrapper;
        }
    }
}
