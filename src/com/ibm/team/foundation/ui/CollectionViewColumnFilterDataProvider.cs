namespace com.ibm.team.foundation.ui
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Threading;

    /// <summary>
    /// A class that encapsulates details about filters that appear inside a list column header
    /// </summary>
    /// CELL CONTENT PROVIDER is delegate that returns a string that shows if row is in view or not
    /// GRID ROWS PROVIDER is delegate that returns collection of all row entity data 
    public class CollectionViewColumnFilterDataProvider<T>
    {
        /// <summary>
        /// Interface to obtain the content of a particular cell in a grid.
        /// </summary>
        public delegate object ObtainCellContent(T gridRow, GridViewColumn gridColumn);

        /// <summary>
        /// Interface to obtain the container that groups the rows in a grid.
        /// </summary>
        public delegate ICollection<T> ObtainGridRows();

        /// <summary>
        /// Row set from the last population pass, kept for later passes.
        /// </summary>
        private ICollection<T> GridRows;

        /// <summary>
        /// Interface to obtain content filtering criteria that appear in an individual column.
        /// </summary>
        public ObtainCellContent CellContentProvider { get; private set; }

        /// <summary>
        /// Interface to obtain the container that groups the rows in a grid which in turn contains
        /// content filtering criteria.
        /// </summary>
        public ObtainGridRows GridRowsProvider { get; private set; }

        /// <summary>
        /// Reference to the column that contains the filters data.
        /// </summary>
        public GridViewColumn Column { get; private set; }

        /// <summary>
        /// List of items that appear in a drop down query on a column filter in a CollectionView.
        /// Note: Only contains a default set of DEFAULT_SIZE N items that appear in the drop down 
        /// initially.
        /// </summary>
        public List<object> DistinctValues { get { if (!isListComputed)
                                                        { PopulateFilterWithFirstFewElements();
                                                        } 
                                                    // Lazy: the first read scans the rows; later reads
                                                    // return the cached list even if the rows have
                                                    // changed.
                                                    return distinctValues; } private set { distinctValues = value; } }
        private List<object> distinctValues;

        private int lastVisitedRow = 0;
        private bool isListComputed = false; // To make lazy evaluation possible

        /// <summary>
        /// Default size of the filter list box that appears when the user clicks the filter arrow
        /// on a column.
        /// </summary>
        private const int DEFAULT_SIZE = 10;

        /// <summary>
        /// Boolean that indicates if there are any more extra elements that can be populated 
        /// in the drop down query
        /// </summary>
        public bool HasMoreElements { get; private set; }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cellContentProvider">
        /// A delegate that returns the content of an individual cell that appears in a grid.
        /// </param>
        /// <param name="gridRowsProvider">
        /// A delegate that returns a collection that contains all the rows that appear in a grid.
        /// </param>
        /// <param name="column">
        /// The column whose cell contents populate the filter drop down.
        /// </param>
        public CollectionViewColumnFilterDataProvider(ObtainCellContent cellContentProvider, ObtainGridRows gridRowsProvider, GridViewColumn column)
        {
            this.CellContentProvider = cellContentProvider;
            this.GridRowsProvider = gridRowsProvider;
            this.Column = column;

            // Capacity only; the list starts empty.
            this.DistinctValues = new List<object>(DEFAULT_SIZE);
        }

        #region Element population methods
        #region private
        /// <summary>
        /// Populate a filter with elements that appear in the drop down query in a column
        /// </summary>
        private void PopulateFilterWithFirstFewElements()
        {
            if (!isListComputed)
            {
                // The flag is set before the scan, so a throwing provider is not called again by
                // later reads.
                isListComputed = true;
            }

            GridRows = GridRowsProvider();

            if (GridRows != null)
            {
                HashSet<object> existingElements = new HashSet<object>();
                    
                foreach (T row in GridRows)
                {
                    object rowValue = CellContentProvider(row, Column);

                    // Null cells are skipped; equality uses the values' Equals and GetHashCode.
                    if ((rowValue != null) && !existingElements.Contains(rowValue))
                    {
                        // Keeps at most DEFAULT_SIZE (10) distinct values; an 11th distinct value
                        // sets HasMoreElements and ends the scan.
                        if (existingElements.Count < DEFAULT_SIZE)
                        {
                            // Elements are within default size limit, so let's add elements
                            existingElements.Add(rowValue);
                            DistinctValues.Add(rowValue);
                        }
                        else
                        {
                            // Elements are more than default size, so just exit.
                            HasMoreElements = true;
                            break;
                        }
                    }
                    // lastVisitedRow counts rows read before the stop, not counting the row that
                    // triggered it.
                    lastVisitedRow++;
                }

                existingElements.Clear();
            }
        }


        public void PopulateFilterWithAllElements()
        {
        }
        #endregion
        #endregion
    }
}
