/*
 * Registers a contribution for WorkItemWrapper elements that builds no menu items; its constructor
 * creates an UpdateWorkItemChangeSet instance and keeps no reference to it.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    internal class UpdateChangeSetEventSubscriber : MenuContributionExtension
    {
        public UpdateChangeSetEventSubscriber() : base(typeof(com.ibm.team.workitem.common.wrapper.WorkItemWrapper))
        {
            new UpdateWorkItemChangeSet();
        }
    }
}
