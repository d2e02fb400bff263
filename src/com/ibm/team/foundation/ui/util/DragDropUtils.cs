/*
 * Helpers for drag and drop. One finds the list item or panel child under a mouse point. The other
 * checks that a set of dragged objects share one exact runtime type.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.util
{
    public class DragDropUtils
    {
        /// <summary>
        /// For a ListBox, this hit-tests at the point and walks up the visual tree until an element
        /// is an item container, then returns that container's data item. For a Panel it returns
        /// the hit element itself. It returns null for other sources, when nothing is hit, or when
        /// the walk reaches the ListBox.
        /// </summary>
        public static object GetObjectAtMousePosition(object source, Point point)
        {
            object item = DependencyProperty.UnsetValue;

            Control thisControl = source as Control;
            Panel thisPanel = source as Panel;
            if(thisControl != null)
            {
                if(source is ListBox)
                {
                    ListBox thisListBox = source as ListBox;

                    UIElement thiselement = thisControl.InputHitTest(point) as UIElement;
                    if(thiselement != null)
                    {
                        // Each pass asks the generator whether the current element is a container;
                        // UnsetValue means it is not, so its parent is tried next.
                        while(item == DependencyProperty.UnsetValue && thiselement != null)
                        {
                            try
                            {
                                item = thisListBox.ItemContainerGenerator.ItemFromContainer(thiselement);
                                if(item == DependencyProperty.UnsetValue)
                                    thiselement = VisualTreeHelper.GetParent(thiselement) as UIElement;

                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : DragDropUtils -GetMousePosition " + e.Message);
                            }

                            // Reaching the ListBox itself means the point was over empty list area
                            // rather than an item.
                            if(thiselement == source)
                            {
                                return null;
                            }
                        }
                        if(item != DependencyProperty.UnsetValue)
                            return item;
                    }
                }
            }
            else if(thisPanel != null)
            {
                return thisPanel.InputHitTest(point) as UIElement;
            }
            return null;
        }

        /// <summary>
        /// Returns true for a one-element array, even if that element is null. Longer arrays pass
        /// only when every element is non-null and has exactly the first element's runtime type, so
        /// a derived type counts as different. Example: {"a", "b"} gives true and {"a", 1} gives
        /// false. Null or empty arrays give false.
        /// </summary>
        public static bool AreAllOfSameType(object[] items)
        {
            if (items != null && items.Length > 1 && items[0] != null)
            {
                Type firstType = items[0].GetType();
                foreach (object item in items)
                {
                    if (item == null || !firstType.IsInstanceOfType(item) || firstType != item.GetType())
                    {
                        return false;
                    }
                }
            }
            return items != null && items.Length != 0;
        }
    }
}
