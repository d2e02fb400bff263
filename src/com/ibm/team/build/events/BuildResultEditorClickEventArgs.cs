/*
 * Holds two event-argument types passed through BuildsEventMediator. One carries the build result
 * for the associate-work-item click events. The other adds a problem summary and a description for
 * creating and associating a work item with text.
 */
using com.ibm.team.build.client.wrappers;
using System;

namespace com.ibm.team.build.events
{
    /// <summary>
    /// Event arguments carrying the build result of a click in the build result editor
    /// </summary>
    public sealed class BuildResultEditorClickEventArgs : EventArgs
    {
        public BuildResultWrapper Wrapper;
        public BuildResultEditorClickEventArgs(BuildResultWrapper wrapper)
        {
            this.Wrapper = wrapper;
        }
    }

    /// <summary>
    /// The fields are public and writable. The mediator hands the same instance to every handler in
    /// turn, so a change made by one handler is seen by the later ones.
    /// </summary>
    public sealed class CreateAssociateWorkItemWithTextEventArgs : EventArgs
    {
        public BuildResultWrapper Wrapper;
        public String ProblemSummary;
        public String ProblemDescription;
        public CreateAssociateWorkItemWithTextEventArgs(BuildResultWrapper wrapper, String problemSummary, String problemDescription)
        {
            Wrapper = wrapper;
            ProblemSummary = problemSummary;
            ProblemDescription = problemDescription;
        }
    }
}
