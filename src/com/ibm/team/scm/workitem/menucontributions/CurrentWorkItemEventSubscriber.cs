/*
 * Registers a new CurrentWorkItemChangedHandler whenever this work-item-wrapper contribution is
 * constructed, and defines no CreateMenuItems override of its own.
 */
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.scm.workitem.menucontributions {
    class CurrentWorkItemEventSubscriber : MenuContributionExtension {
		public CurrentWorkItemEventSubscriber() : base(typeof(WorkItemWrapper)) {
			new CurrentWorkItemChangedHandler();
		}
	}
}
