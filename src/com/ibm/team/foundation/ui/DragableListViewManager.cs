/*
 * Adds drag support and a minimum column width to a ListView, on top of the base manager. The
 * constructor registers a DragDelta handler on the view and forwards GiveFeedback and
 * QueryContinueDrag to the shared drag-drop service. Dispose removes the same three handler
 * instances, which is why they are kept in fields. DoDragDrop turns the selection into drag
 * objects through the supplied delegate and starts a copy drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

using com.ibm.team.foundation.ui.dragdrop;
using System.Windows.Controls.Primitives;

namespace com.ibm.team.foundation.ui
{
    public class DragableListViewManager : BaseMultiSelectDragableListViewManager
    {
        /// <summary>
        /// Column width in device-independent units; a column dragged narrower than this is set
        /// back to it while its header gripper moves.
        /// </summary>
        protected const double MIN_WIDTH = 25;
        protected readonly GetDragObjects getDragObjects;
        private readonly DragDeltaEventHandler dragDeltaEventHandler;
        private readonly GiveFeedbackEventHandler giveFeedbackEventHandler;
        private readonly QueryContinueDragEventHandler queryContinueDragEventHandler;

        public DragableListViewManager(ListView listBox, GetDragObjects getDragObjects)
            : base(listBox)
        {
            this.getDragObjects = getDragObjects;
            this.dragDeltaEventHandler = new DragDeltaEventHandler(Thumb_DragDelta);
            // handledEventsToo is true so the handler still runs after the column header has
            // already marked the drag event handled.
            this.Listview.AddHandler(Thumb.DragDeltaEvent, dragDeltaEventHandler, true);
            this.giveFeedbackEventHandler = new GiveFeedbackEventHandler(SortableFilterableDragableListView_GiveFeedback);
            this.queryContinueDragEventHandler = new QueryContinueDragEventHandler(SortableFilterableDragableListView_QueryContinueDrag);
            this.Listview.GiveFeedback += this.giveFeedbackEventHandler;
            this.Listview.QueryContinueDrag += this.queryContinueDragEventHandler;
        }

        protected virtual void SortableFilterableDragableListView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            dragdrop.DragDropServiceUtil.DefaultInstance.RaiseOnRTCQueryContinueDragEvent(sender, e);
        }

        protected virtual void SortableFilterableDragableListView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            dragdrop.DragDropServiceUtil.DefaultInstance.RaiseOnRTCGiveFeedbackDragEvent(sender, e);
        }

        /// <summary>
        /// Get selected items of this <param name="listBox"></param>
        /// </summary>
        /// <param name="listBox"></param>
        /// <returns></returns>
        public List<object> GetSelectedItems(ListView listBox)
        {
            List<object> selectedItems = new List<object>();
            // In Single mode the list holds just SelectedItem, which may be null. Otherwise it is
            // a copy of SelectedItems in their order.
            if (listBox.SelectionMode == SelectionMode.Single)
            {
                selectedItems.Add(listBox.SelectedItem);
            }
            else
            {
                foreach (object obj in listBox.SelectedItems)
                {
                    selectedItems.Add(obj);
                }
            }
            return selectedItems;
        }

        protected override void DoDragDrop(ListView listBox, MouseEventArgs e)
        {
            System.Collections.IList listItems = listBox.SelectedItems;
            try
            {
                List<RTCDragObject> result;
                // The delegate decides whether a drag may start, and nothing happens when it
                // returns false. An empty selection also stops here, but only after the delegate
                // has been called.
                if (getDragObjects(listItems, out result))
                {
                    if (listItems.Count == 0)
                    {
                        return;
                    }
                    DataObject dataObj = new DataObject();
                    // One object is stored as itself and several as an array under the same format
                    // name, so drop targets must accept both shapes.
                    if (result.Count == 1)
                    {
                        dataObj.SetData("RTCDragDataFormat", result[0]);
                    }
                    else
                    {
                        dataObj.SetData("RTCDragDataFormat", result.ToArray());
                    }
                    e.Handled = true;
                    // The call blocks until the drag ends, and only the Copy effect is offered.
                    DragDrop.DoDragDrop(listBox, dataObj, DragDropEffects.Copy);
                }
            }
            catch (Exception dragEx)
            {
                // Any failure while building or running the drag is logged as a warning and not
                // rethrown.
                com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error responding to DragEvent :DoDragDrop " + dragEx.Message);
            }
        }

        protected virtual void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = e.OriginalSource as Thumb;
            if (thumb != null)
            {
                GridViewColumnHeader header = thumb.TemplatedParent as GridViewColumnHeader;
                // Example: dragging a column down to 10 sets its Width back to 25.
                if (header != null && header.Column.ActualWidth < MIN_WIDTH)
                {
                    header.Column.Width = MIN_WIDTH;
                }
            }
            // The event is marked handled even when its source is not a column gripper.
            e.Handled = true;
        }
        public override void Dispose()
        {
            base.Dispose();
            this.Listview.RemoveHandler(Thumb.DragDeltaEvent, this.dragDeltaEventHandler);
            this.Listview.GiveFeedback -= this.giveFeedbackEventHandler;
            this.Listview.QueryContinueDrag -= this.queryContinueDragEventHandler;
        }

        #region delegates

        /// <summary>
        /// Fills dragObjects from the selected items and returns whether a drag should start.
        /// </summary>
        public delegate bool GetDragObjects(System.Collections.IList item, out List<RTCDragObject> dragObjects);

        #endregion
    }
}
