/*
 * Registers a contribution for WorkItemWrapper elements that builds no menu items; its constructor
 * creates a WorkItemChangeSetAdviseHandler and a WorkItemAdviseHandler and keeps no reference to
 * either.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    internal class WorkItemChangeSetAdviseEventSubscriber : MenuContributionExtension
    {
        public WorkItemChangeSetAdviseEventSubscriber() : base(typeof(com.ibm.team.workitem.common.wrapper.WorkItemWrapper))
        {
            new WorkItemChangeSetAdviseHandler();
            new WorkItemAdviseHandler();
        }
    }
}
