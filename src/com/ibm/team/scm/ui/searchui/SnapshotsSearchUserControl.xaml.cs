/*
 * Shows snapshots in a grid list and passes user actions out through two events that carry null
 * arguments. Double-clicks are raised only when they land on a list item, and selection changes
 * are raised whenever the list raises one. When each text block loads, the second column is
 * widened to fit its text, and the column never shrinks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.searchui
{
  /// <summary>
  /// User control for allowing the user to select a snapshot.
  /// </summary>
  public partial class SnapshotListControl : UserControl
  {
    public SnapshotListControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Handles Loaded for the text blocks in the list's second column and does nothing when the
    /// list has fewer than two grid columns.
    /// </summary>
    private void TextBlock_Loaded(object sender, RoutedEventArgs e)
    {
      if (ListView_Snapshots.View is GridView listView)
      {
        if (listView.Columns.Count >= 2)
        {
          TextBlock tb = (TextBlock)sender;
          // Measuring against an effectively unlimited size gives the width the text needs on a
          // single line.
          tb.Measure(new Size(Double.MaxValue, Double.MaxValue));
          Double tbWidth = tb.DesiredSize.Width;
          GridViewColumnCollection columns = listView.Columns;
          // A NaN width means the column is auto-sized, so it is fixed to this text's width;
          // otherwise the column only grows, for example from 80 to 120 but never from 120 to 80.
          if (tbWidth > columns[1].Width || Double.IsNaN(columns[1].Width))
          {
            columns[1].Width = tbWidth;
          }
          ContentPresenter cp = VisualTreeHelper.GetParent(tb) as ContentPresenter;
          // Removes the presenter's margin so the measured text width is the width the cell needs.
          if (cp != null)
            cp.Margin = new Thickness(0);
        }
      }
    }

    private void ListView_Snapshots_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (OnMouseDoubleClick_SnapshotList != null)
      {
        var snapshotItem = EventUtil.getSourceListViewItem<ListBoxItem>(e);
        // Invoke only if the double-click was performed on a list item, and not an empty area of the list.
        if (snapshotItem == null)
        {
          return;
        }
        OnMouseDoubleClick_SnapshotList(this, null);
      }
    }

    private void ListView_Snapshots_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (OnSelectionChanged_SnapshotList != null)
      {
        OnSelectionChanged_SnapshotList(this, null);
      }
    }

    public event EventHandler<EventArgs> OnSelectionChanged_SnapshotList;
    public event EventHandler<EventArgs> OnMouseDoubleClick_SnapshotList;
  }
}
