/*
 * Lets a work item dragged from the work-item view be dropped onto a change-set row in the
 * pending-changes tree. The constructor subscribes to the drag-drop service singleton's drop,
 * drag-enter and drag-leave events, and the sender is expected to be the row's Grid. Drag-enter
 * turns off AllowDrop when the row's change set belongs to a different repository than the dragged
 * work item, and drag-leave turns it back on. A drop on a matching row, for a work item not yet
 * linked, checks the repository connection. If the repository is logged in and a project area ID
 * is present, it raises an add-to-work-item-history event. Only drags whose source view is
 * WORKITEM are acted on.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.events;

namespace com.ibm.team.scm.workitem.handlers
{
    class PcWorkItemDropHandler
    {
        public PcWorkItemDropHandler()
        {
            DragDropServiceUtil.DefaultInstance.RTCDropEvent += DefaultInstance_DropOnPC;
            DragDropServiceUtil.DefaultInstance.RTCDragEnterEvent += DefaultInstance_DragEnterOnPC;
            DragDropServiceUtil.DefaultInstance.RTCDragLeaveEvent += DefaultInstance_DragLeaveOnPC;
        }

        void DefaultInstance_QueryContinueDragOnPC(object sender, QueryContinueDragEventArgs e)
        {
            if (e.KeyStates.Equals(DragDropKeyStates.None))
            {
            }
        }

        void DefaultInstance_GiveFeedbackDragOnPC(object sender, GiveFeedbackEventArgs e)
        {
            DragDropEffects effRes = e.Effects;
        }

        /// <summary>
        /// Sets AllowDrop back to true for any work-item drag leaving a Grid, whether or not
        /// drag-enter had cleared it.
        /// </summary>
        void DefaultInstance_DragLeaveOnPC(object sender, RTCDragEventArgs e)
        {
            Grid grid = sender as Grid;
            DragObjectSourceView realDragSourceView = e.DragSourceSourceView;
            if (grid != null)
            {

                if (DragObjectSourceView.WORKITEM.Equals(realDragSourceView))
                {
                    grid.AllowDrop = true;

                }
            }

        }

        void DefaultInstance_DragEnterOnPC(object sender, RTCDragEventArgs e)
        {
            var realDragSourceView = e.DragSourceSourceView;
            var grid = sender as Grid;
            if (grid == null){
                return;
            }

            // Drags from any other source view leave AllowDrop as it is.
            if (DragObjectSourceView.WORKITEM.Equals(realDragSourceView))
            {
                // The payload is read under the "RTCDragDataFormat" key; any other object type
                // yields null through the as cast and ends the handler.
                var dragObject = e.DragEventArgs.Data.GetData("RTCDragDataFormat") as WorkItemDragObject;
                if (dragObject == null){
                    return;
                }
                try
                {
                    var dragRepoURL = dragObject.RepositoryURL;
                    // A Grid whose DataContext is not a PCTreeItem throws here, and the exception
                    // ends in the catch below with AllowDrop unchanged.
                    var cswrapper = (grid.DataContext as PCTreeItem).Wrapper as ChangeSetWrapper;

                    if (cswrapper != null){
                        var cswrapperURL = cswrapper.RepositoryURL;

                        // The drop stays allowed when either URL is null or both match; for
                        // example, work item URL A over a row with URL B clears AllowDrop.
                        if (cswrapperURL != null && dragRepoURL != null && !dragRepoURL.Equals(cswrapperURL)){
                            grid.AllowDrop = false;
                        }
                    }
                }
                catch (Exception ex){
                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :PcWorkItemDropHandler DefaultInstance_DragEnterOnPC" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Turns a work-item drop on a change-set row into an add-to-work-item-history event, after
        /// checking the repository, any existing link and the connection.
        /// </summary>
        private void DefaultInstance_DropOnPC(object sender, RTCDragEventArgs e)
        {
            var realDragSourceView = e.DragSourceSourceView;
            if (DragObjectSourceView.WORKITEM.Equals(realDragSourceView))
            {
                var dragObject = e.DragEventArgs.Data.GetData("RTCDragDataFormat") as WorkItemDragObject;

                if (dragObject == null)
                {
                    return;
                }

                var workitemId = dragObject.ItemId;
                var repositoryURL = dragObject.RepositoryURL;
                // The project area ID is checked further down, and a drop without one has no
                // effect.
                var PAuuid = dragObject.ProjectAreaItemId;

                //define the visual source
                var element = sender as Grid;
                
                if (element == null){
                    return;
                }

                // A Grid with another DataContext is ignored.
                var csItem = element.DataContext as PCTreeItem;
                if (csItem == null){
                    return;
                }

                //get the changeset
                var cswrapper = (csItem.Wrapper) as ChangeSetWrapper;

                if (cswrapper != null){
                    var cswrapperURL = cswrapper.RepositoryURL;

                    // Repeats the drag-enter repository check, because a drop can reach this
                    // handler even when that check disabled the row.
                    if (cswrapperURL != null && repositoryURL != null && repositoryURL.Equals(cswrapperURL))
                    {
                        //check if the localchangeset has this item already
                        if (cswrapper.WorkItems.Find(x=>x.WorkItemItemId == workitemId) == null)
                        {
                            //Resolve a proper repository
                            try
                            {
                                var repo = RepositoryConnectionUtils.ValidateRepositoryConnection(element, cswrapperURL);

                                if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
                                {
                                    //check if PA uuid is provided and not null
                                    if (!string.IsNullOrEmpty(PAuuid))
                                    {
                                        var wiWrapper = new WorkItemHistoryWrapper(cswrapperURL, workitemId, dragObject.Description, dragObject.Id, repo);
                                        wiWrapper.ProjectAreaItemId = PAuuid;
                                        // This handler links nothing itself; raising this event is
                                        // the only effect of a successful drop.
                                        WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wiWrapper, new EventArgs());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :PcWorkItemDropHandler DefaultInstance_DropOnPC" + ex.Message);
                            }
                        }
                    }
                }
            }
        }
    }
}
