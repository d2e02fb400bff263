/*
 * Registers a contribution for WorkItemWrapper elements that adds no menu items of its own; its
 * constructor creates a CurrentSandboxChangedHandler.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;


namespace com.ibm.team.scm.workitem.menucontributions
{
    internal class SandboxChangedEventSubscriber : MenuContributionExtension
    {
        public SandboxChangedEventSubscriber() : base(typeof(com.ibm.team.workitem.common.wrapper.WorkItemWrapper))
        {
            // The created instance is not kept in this class.
            new CurrentSandboxChangedHandler();
        }
    }
}
