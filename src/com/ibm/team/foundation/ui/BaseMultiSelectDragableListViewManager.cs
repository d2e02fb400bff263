namespace com.ibm.team.foundation.ui
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Uses the same deferred-click drag scheme for a ListView. A press on a selected item captures
    /// the mouse and parks the item in Tag. A move beyond 4 units starts DoDragDrop, and a release
    /// without dragging applies either a Ctrl-toggle or a single selection. Unlike the ListBox
    /// variant, double clicks pass through, the item lookup needs the exact ListViewItem type, and
    /// handlers are attached as method groups.
    /// </summary>
    public class BaseMultiSelectDragableListViewManager
    {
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
                // Only the exact type matches, so containers of a ListViewItem subclass are not
                // found.
                for (DependencyObject item = child as DependencyObject; item != null; item = VisualTreeHelper.GetParent(item))
                {
                    if (item.GetType() == parentType)
                        return item;
                    // don't go up the visual tree once we are above Visual
                    if (!(item is Visual))
                        break;
                }
                return null;
            }
        }

        protected readonly ListView Listview;


        public BaseMultiSelectDragableListViewManager(ListView listView)
        {
            this.Listview = listView;

            Listview.PreviewMouseLeftButtonDown += ListViewPreviewMouseDown;
            Listview.PreviewMouseLeftButtonUp += ListViewPreviewMouseUp;
            Listview.PreviewMouseMove += ListViewPreviewMouseMove;
            // Dispose removes this handler through a method group, which matches because delegate
            // equality compares target and method.
            this.Listview.LostMouseCapture += new MouseEventHandler(listView_LostMouseCapture);
        }

        void listView_LostMouseCapture(object sender, MouseEventArgs e)
        {
            var listView = (ListView)sender;
            listView.Tag = null;
        }


        private void ListViewPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var listView = (ListView)sender;
            if (!listView.IsMouseCaptured)
                return;

            e.Handled = true;
            var position = e.GetPosition(listView);
            // Press at (20,20) and move to (20,25): 25-4=21 is greater than 20, so dragging
            // starts. At (20,24) it does not.
            const int Margin = 4; // margin for drag'n'drop
            if ((position.X - Margin) > this._point.X ||
                (position.X + Margin) < this._point.X ||
                (position.Y - Margin) > this._point.Y ||
                (position.Y + Margin) < this._point.Y)
            {
                listView.ReleaseMouseCapture();
                this.DoDragDrop(listView, e);
            }
        }

        private Point _point;

        protected virtual void DoDragDrop(ListView listView, MouseEventArgs e)
        {
            System.Windows.DragDrop.DoDragDrop(listView, listView, System.Windows.DragDropEffects.Move);
        }

        /// <summary>
        /// Static because all of its state lives on the ListView: the pending item in Tag and the
        /// mouse capture.
        /// </summary>
        private static void ListViewPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var listView = (ListView)sender;
            var item = (ListViewItem)listView.Tag;
            listView.Tag = null;

            if (item == null)
                return;

            if (!listView.IsMouseCaptured)
                return;
            
            e.Handled = true;
            listView.ReleaseMouseCapture();

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                item.IsSelected = !item.IsSelected; // toggle 
            }
            else
            {
                listView.SelectedItems.Clear(); // clear all
                listView.SelectionMode = System.Windows.Controls.SelectionMode.Single; // select one...
                item.IsSelected = true;
                listView.SelectionMode = System.Windows.Controls.SelectionMode.Extended; // ...and revert back to extended
            }

            // Focus may not have moved during the handled press, so it is given to the item here.
            if (!item.IsKeyboardFocused)
                item.Focus();
        }

        private void ListViewPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The second click of a double click is left alone, so the ListView's own double-click
            // handling still sees it and no capture is taken.
            if (e.ClickCount >= 2)
                return;

            var listView = (ListView)sender;
            listView.Tag = null;

            // Stored for every single press; the drag threshold is measured from it.
            this._point = e.GetPosition(listView);

            var item = (ListViewItem)VisualTree.GetParent(e.OriginalSource, typeof(ListViewItem));
            if (item == null)
                return;

            if (item.IsSelected)
            {
                if (listView.CaptureMouse())
                {
                    // Handling the press keeps an existing multi-selection intact so it can be
                    // dragged. The selection change is deferred to button-up.
                    e.Handled = true;
                    listView.Tag = item;
                }
            }
        }

        /// <summary>
        /// Detaches all four handlers; without this call the ListView keeps this manager alive.
        /// </summary>
        public virtual void Dispose()
        {
            this.Listview.PreviewMouseLeftButtonDown -= this.ListViewPreviewMouseDown;
            this.Listview.PreviewMouseLeftButtonUp -= ListViewPreviewMouseUp;
            this.Listview.PreviewMouseMove -= this.ListViewPreviewMouseMove;
            this.Listview.LostMouseCapture -= listView_LostMouseCapture;
        }
    }
}
