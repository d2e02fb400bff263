/*
 * Finds the nearest visual ancestor of a mouse event's original source that is of type T.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.util
{
    public class EventUtil
    {
        public static Control getSourceListViewItem<T>(MouseButtonEventArgs e)
        {
            DependencyObject depObj = (DependencyObject) e.OriginalSource;
 
            // Returns null when no ancestor matches, or when the match is not a Control.
            while (depObj != null && !(depObj is T))
                depObj = VisualTreeHelper.GetParent(depObj);
 
            if (depObj == null)
                return null;
            else
                return (depObj as Control);
        }
    }
}
