using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Holds the editable build properties as a name-sorted list for display.
    /// </summary>
    public class BuildPropertyViewObject : INotifyPropertyChanged
    {
        private List<BuildPropertyItem> _buildpropertyItemList;
        public List<BuildPropertyItem> BuildPropertyItemList
        {
            set
            {
                _buildpropertyItemList = value;
                OnPropertyChanged("BuildPropertyItemList");
            }
            get { return this._buildpropertyItemList; }
        }

        public BuildPropertyViewObject()
        {
            // Starts with an empty list so bindings see no null before the first UpdateData.
            _buildpropertyItemList = new List<BuildPropertyItem>();
        }

        /// <summary>
        /// Update the underlying data.
        /// </summary>
        /// <param name="buildPropertyDataList">The collection of properties to be handed to the object.</param>
        public void UpdateData(List<BuildPropertyData> buildPropertyDataList)
        {
            //Compose the BuildPropertyItemList list from the provided data
            List<BuildPropertyItem> composedBuildItemList = new List<BuildPropertyItem>();

            //Sort the provided data
            buildPropertyDataList.Sort(new PropertyDataSorter());

            //Enumerate through the items
            foreach (BuildPropertyData propData in buildPropertyDataList)
            {
                //Only show the edit-able properties
                if (propData.GenericEditAllowed == true)
                {
                    // Items without GenericEditAllowed are dropped, so the list holds only
                    // editable properties, still in name order.
                    BuildPropertyItem buildPropItem = new BuildPropertyItem(propData);
                    composedBuildItemList.Add(buildPropItem);
                }
            }

            // The sort above reorders the caller's list in place. A new list replaces the old one
            // because List raises no change events of its own.
            this.BuildPropertyItemList = composedBuildItemList;
        }


        /// <summary>
        /// Helper method for generating the copy strings from the currently-selected items.  The passed-in method
        /// needs to be a list of BuildPropertyItems.
        /// 
        /// This returns the copy strings in a single big string with the results.
        /// </summary>
        /// <param name="selectedItems">The list of selected items.</param>
        /// <returns></returns>
        public static string getCopyStrings(IList selectedItems)
        {
            if (selectedItems == null)
            {
                return string.Empty;
            }

            String returnStr = string.Empty;

            // One row is copied with no delimiter; with several rows, each row ends with it. Name,
            // value and description are joined by single spaces without trimming. Each item must
            // be a BuildPropertyItem.
            if (selectedItems.Count == 1)
            {
                BuildPropertyItem bItem = selectedItems[0] as BuildPropertyItem;
                returnStr = returnStr + bItem.Name + " " + bItem.Value+ " " + bItem.Description;
            }
            else
            {
                foreach (Object copyable in selectedItems)
                {
                    BuildPropertyItem bItem = copyable as BuildPropertyItem;
                    returnStr = returnStr + bItem.Name + " " + bItem.Value + " " + bItem.Description + BuildUtil.getTextDelimiter();
                }
            }
            return returnStr;
        }

        protected event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


    /// <summary>
    /// This class sorts BuildPropertyData objects by name.
    /// </summary>
    class PropertyDataSorter : IComparer<BuildPropertyData>
    {
        public int Compare(BuildPropertyData x, BuildPropertyData y)
        {
            // A property whose name is null or empty on the left is ordered after the other one.
            if (String.IsNullOrEmpty(x.Name))
            {
                return 1;
            }

            return x.Name.CompareTo(y.Name);
        }
    }
}
