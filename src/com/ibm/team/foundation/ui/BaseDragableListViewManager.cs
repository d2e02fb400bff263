/*
 * Adds dragging of selected items out of a ListBox. A left press on an already selected item is
 * handled and captures the mouse, and the item is parked in the ListBox's Tag. Moving more than 4
 * units from the press point releases capture and calls the overridable DoDragDrop. Releasing in
 * place applies the deferred click instead: Ctrl toggles the item, and otherwise it becomes the
 * only selection. Losing capture clears Tag, which cancels the deferred click, and Dispose
 * detaches every handler.
 */
namespace com.ibm.team.foundation.ui
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public class BaseDragableListViewManager
    {
        public BaseDragableListViewManager(ListBox listBox)
        {
            this.listBox = listBox;

            // The delegates are kept in fields so that Dispose can remove the same instances.
            this.mouseCaptureEventHander = new MouseEventHandler(listBox_LostMouseCapture);
            this.mouseMoveEventHandler = new MouseEventHandler(listBox_PreviewMouseMove);
            this.mouseButtonDownEventHandler = new MouseButtonEventHandler(listBox_PreviewMouseLeftButtonDown);
            this.mouseButtonUpEventHandler = new MouseButtonEventHandler(listBox_PreviewMouseLeftButtonUp);
            this.listBox.LostMouseCapture += mouseCaptureEventHander;
            this.listBox.PreviewMouseMove += mouseMoveEventHandler;
            this.listBox.PreviewMouseLeftButtonDown += mouseButtonDownEventHandler;
            this.listBox.PreviewMouseLeftButtonUp += mouseButtonUpEventHandler;
        }


        #region VisualTree helper
        /// <summary>
        /// Helps to find parent of visual object in visual tree.
        /// </summary>
        public static class VisualTree
        {
            /// <summary>
            /// Finds first parent of specified type of child element.
            /// </summary>
            /// <param name="child">child object</param>
            /// <param name="parentType">element type of parent</param>
            /// <returns>null if no parent of specified type exists in elements hierarchy</returns>
            public static object GetParent(object child, Type parentType)
            {
                // Matches parentType and any subclass of it.
                for (DependencyObject item = child as DependencyObject; item != null; item = VisualTreeHelper.GetParent(item))
                {
                    // The walk starts at the event source itself and goes up the visual tree; a
                    // source that is not a DependencyObject yields null at once.
                    if (parentType.IsInstanceOfType(item))
                        return item;
                }
                return null;
            }
        }
        #endregion // VisualTree helper

        void listBox_LostMouseCapture(object sender, MouseEventArgs e)
        {
            var listBox = (ListBox)sender;
            // Any capture loss drops the pending item, so a later button-up changes nothing; this
            // includes the release made just before a drag starts.
            listBox.Tag = null;
        }

        private void listBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var listBox = (ListBox)sender;
            if (!listBox.IsMouseCaptured)
                return;

            e.Handled = true;
            var position = e.GetPosition(listBox);
            // Press at (10,10) and move to (15,10): 15-4=11 is greater than 10, so dragging
            // starts. At (14,10) it does not, because 10 is not greater than 10.
            int margin = 4; // margin for drag'n'drop
            if ((position.X - margin) > this.point.X ||
                (position.X + margin) < this.point.X ||
                (position.Y - margin) > this.point.Y ||
                (position.Y + margin) < this.point.Y)
            {
                listBox.ReleaseMouseCapture();
                this.DoDragDrop(listBox, e);
            }
        }

        private void listBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var listBox = (ListBox)sender;
            listBox.Tag = null;

            // Stored for every press, since the drag threshold is measured from it.
            this.point = e.GetPosition(listBox);

            var item = (ListBoxItem)VisualTree.GetParent(e.OriginalSource, typeof(ListBoxItem));
            if (item == null)
                return;

            // Presses on unselected items pass through, so the ListBox selects them in the usual
            // way.
            if (item.IsSelected)
            {
                if (listBox.CaptureMouse())
                {
                    // Handling the press keeps the ListBox from collapsing a multi-selection to
                    // this one item, so the whole selection can be dragged. The selection change
                    // waits for button-up.
                    e.Handled = true;
                    listBox.Tag = item;
                }
            }
        }

        private void listBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var listBox = (ListBox)sender;
            var item = (ListBoxItem)listBox.Tag;
            listBox.Tag = null;
            if (item == null)
                return;
            // Without capture a drag has already begun or capture was lost, so the click is not
            // applied.
            if (!listBox.IsMouseCaptured)
                return;

            e.Handled = true;
            listBox.ReleaseMouseCapture();
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl)
                || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                item.IsSelected = !item.IsSelected; // toggle 
            }
            else
            {
                listBox.SelectedItems.Clear(); // clear all
                listBox.SelectionMode = SelectionMode.Single; // select one...
                item.IsSelected = true;
                listBox.SelectionMode = SelectionMode.Extended; // ...and revert back to extended
            }

            // The press was handled, so the item may not have taken focus; it is focused here.
            if (!item.IsKeyboardFocused)
                item.Focus();
        }


        protected readonly System.Windows.Controls.ListBox listBox;
        private readonly MouseEventHandler mouseCaptureEventHander;
        private readonly MouseEventHandler mouseMoveEventHandler;
        private readonly MouseButtonEventHandler mouseButtonDownEventHandler;
        private readonly MouseButtonEventHandler mouseButtonUpEventHandler;
        private Point point;


        /// <summary>
        /// The default drag payload is the ListBox itself with a Move effect; subclasses override
        /// this to supply other data.
        /// </summary>
        protected virtual void DoDragDrop(ListBox listBox, MouseEventArgs e)
        {
            System.Windows.DragDrop.DoDragDrop(listBox, listBox, System.Windows.DragDropEffects.Move);
        }

        /// <summary>
        /// Call this when the manager is no longer needed; otherwise the ListBox keeps both the
        /// handlers and this manager alive.
        /// </summary>
        public virtual void Dispose()
        {
            this.listBox.LostMouseCapture -= this.mouseCaptureEventHander;
            this.listBox.PreviewMouseMove -= this.mouseMoveEventHandler;
            this.listBox.PreviewMouseLeftButtonDown -= this.mouseButtonDownEventHandler;
            this.listBox.PreviewMouseLeftButtonUp -= this.mouseButtonUpEventHandler;
        }
    }
}
