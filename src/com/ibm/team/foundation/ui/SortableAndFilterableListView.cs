/*
 * List view that can filter its rows by the value in one column, read through the
 * CellContentProvider delegate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System;

namespace com.ibm.team.foundation.ui
{
    public class SortableAndFilterableListView : SortableListView
    {
        public ObtainCellContent CellContentProvider { get; set; }

        protected virtual void Filter(GridViewColumn filterColumn, Object filterValue)
        {
            // Any null argument returns early and leaves the current filter in place.
            if (CellContentProvider == null || filterColumn == null || filterValue == null)
            {
                return;
            }
            ICollectionView defaultView = CollectionViewSource.GetDefaultView(ItemsSource);
            if (defaultView != null && defaultView.CanFilter)
            {
                // Replaces any earlier filter on the shared default view. A row stays when its
                // cell content equals filterValue by Object.Equals, so a boxed int 5 matches 5 but
                // not the string "5".
                defaultView.Filter = delegate(object target)
                {
                    return (Object.Equals(CellContentProvider(target, filterColumn), filterValue));
                };
            }

        }

        public delegate Object ObtainCellContent(Object gridRow, GridViewColumn gridColumn);
    }
}
