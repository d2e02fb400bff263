/*
 * Turns two BuildsEventMediator events into the work item association flows: each class subscribes
 * in its constructor and forwards the event's build result to WorkItemBuildCommandHandler.
 */
using System;
using com.ibm.team.build.events;
using com.ibm.team.workitem.build.commands;

namespace com.ibm.team.workitem.build.handlers
{
    class CreateAssociateWorkItemWithTextHandler
    {
        public CreateAssociateWorkItemWithTextHandler()
        {
            BuildsEventMediator.DefaultInstance.CreateAssociateWorkItemWithTextEvent += CreateAssociateWorkItemWithTextEventHandler;
        }

        /// <summary>
        /// Passes the problem summary and description through so the new work item is pre-filled;
        /// null event args are ignored.
        /// </summary>
        private void CreateAssociateWorkItemWithTextEventHandler(object sender, CreateAssociateWorkItemWithTextEventArgs e)
        {
            if (e == null)
                return;
            
            WorkItemBuildCommandHandler.Run_CreateAssociateWorkItem(e.Wrapper, e.ProblemSummary, e.ProblemDescription);
        }
    }


    class AsscoiateWorkItemHandler
    {
        public AsscoiateWorkItemHandler()
        {
            BuildsEventMediator.DefaultInstance.AssociateWorkItemClickEvent += AssociateWorkItemClicked;
        }

        private void AssociateWorkItemClicked(object sender, EventArgs e)
        {
            if (e == null)
                return;
            // Reads the build result from the click args; Run_AssociateWorkItem then drops null,
            // personal or unfinished builds.
            var wrapper = (e as BuildResultEditorClickEventArgs).Wrapper;
            WorkItemBuildCommandHandler.Run_AssociateWorkItem(wrapper);
        }
    }
}
