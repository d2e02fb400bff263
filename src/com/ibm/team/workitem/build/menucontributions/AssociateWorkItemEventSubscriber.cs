/*
 * Creating this contribution creates both handlers; they are not stored, so only their event
 * subscriptions on the mediator keep them reachable.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.workitem.build.handlers;

namespace com.ibm.team.workitem.build.menucontributions
{
    class AssociateWorkItemEventSubscriber : MenuContributionExtension
    {

        public AssociateWorkItemEventSubscriber()
            : base(typeof(BuildResultWrapper))
        {
            new CreateAssociateWorkItemWithTextHandler();
            new AsscoiateWorkItemHandler();
        }
    }
}
