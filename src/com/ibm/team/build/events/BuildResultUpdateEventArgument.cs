/*
 * Arguments for the UpdateBuildResult event: the build result and whether it was deleted rather
 * than updated. Both are fixed after construction.
 */
using com.ibm.team.build.client.wrappers;
using System;

namespace com.ibm.team.build.events
{
    public sealed class BuildResultUpdateEventArgument : EventArgs
    {
        public BuildResultWrapper Wrapper { get; private set; }
        public bool IsDeleteResult { get; private set; }

        public BuildResultUpdateEventArgument(BuildResultWrapper wrapper, bool shouldDelete)
        {
            Wrapper = wrapper;
            IsDeleteResult = shouldDelete;
        }
    }
}
