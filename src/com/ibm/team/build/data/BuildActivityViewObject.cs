using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Flattens a build's activity tree into an indented list for display, and counts activities
    /// left unfinished in a build that finished.
    /// </summary>
    public class BuildActivityViewObject : INotifyPropertyChanged
    {

        private List<BuildActivityItem> _buildActivityItemList;

        // Data

        public List<BuildActivityItem> BuildActivityItemList
        {
            set
            {
                _buildActivityItemList = value;
                OnPropertyChanged("BuildActivityItemList");
            }
            get { return this._buildActivityItemList; }
        }

        /// <summary>
        /// Number of activities still not complete in a build reported as complete; raised in
        /// AddBuildActivityItem.
        /// </summary>
        public int IncompleteActivities { get; private set; }


        // Data manipulation

        /// <summary>
        /// Update the underlying data.  The data that should be handed in should be a collection of data
        /// whose first element is the root tree node.  The following items don't necessarily need to be
        /// supplied:
        /// BuildActivityWrapper.ParentId
        /// BuildActivityWrapper.ChildActivities
        /// 
        /// The first item is optional, since if the other wrapper pieces of data are supplied the display
        /// tree can be recalculated on the fly.
        /// </summary>
        /// <param name="activityWrappers">The collection of activities to be handed to the object.</param>
        public void UpdateData(List<BuildActivityWrapper> activityWrappers, bool buildComplete)
        {
            IncompleteActivities = 0;

            // Re-form the tree to make sure they're connected properly.
            BuildActivityGraph(activityWrappers);

            // Compose the tree in a flattened DFS list.
            List<BuildActivityItem> flattenedTree = new List<BuildActivityItem>();

            HashSet<string> visitedActivityIds = new HashSet<string>();

            // This stack of tuples will track the nodes to be visited in the DFS.  The first item in the
            // tuple is the indentation of the particular node.
            Stack<Tuple<int, BuildActivityWrapper>> dfsStack = new Stack<Tuple<int, BuildActivityWrapper>>();

            // We iterate over the list just in case any items are not connected.  If they're not connected, we still want
            // to be able to display them.
            foreach (BuildActivityWrapper wrapper in activityWrappers)
            {
                // Ids are marked when popped in AddBuildActivityItem, so a wrapper already reached
                // as a descendant of an earlier wrapper is not shown again as a root at indent 0.
                if (!visitedActivityIds.Contains(wrapper.Id))
                {
                    // Push the tuple onto the stack for this wrapper.
                    Tuple<int, BuildActivityWrapper> stackTuple = new Tuple<int, BuildActivityWrapper>(0, wrapper);
                    dfsStack.Push(stackTuple);

                    AddBuildActivityItem(flattenedTree, visitedActivityIds, dfsStack, buildComplete);
                }
            }

            // The list is replaced rather than edited because a List raises no change events; the
            // setter's PropertyChanged refreshes the binding.
            this.BuildActivityItemList = flattenedTree;
        }

        /// <summary>
        /// Forms the connections between the provided data.  The proper way to do this would be to populate
        /// the ParentId and ChildActivities fields, but we don't have control of that data from this side
        /// of the connection.  The information gets passed as if the ParentId and ChildActivities fields
        /// were populated.
        /// </summary>
        /// <param name="activityWrappers"></param>
        private void BuildActivityGraph(List<BuildActivityWrapper> activityWrappers)
        {
            foreach (BuildActivityWrapper wrapper in activityWrappers)
            {
                // Children keep the order in which they appear in activityWrappers.
                wrapper.ChildActivities.AddRange(getChildrenWrappers(wrapper.Id, activityWrappers));
            }
        }

        /// <summary>
        ///  Preorder graph search for indenting the underlying buildActivityWrappers.
        /// </summary>
        /// <param name="buildActivityItemList">The list to which representations will be added.</param>
        /// <param name="visitedActivityIds">A set of visited node IDs.</param>
        /// <param name="dfsStack">The stack to use for pushing and popping nodes in the DFS.</param>
        private void AddBuildActivityItem(List<BuildActivityItem> buildActivityItemList, HashSet<string> visitedActivityIds, Stack<Tuple<int, BuildActivityWrapper>> dfsStack, bool buildComplete)
        {
            while (dfsStack.Count != 0)
            {
                Tuple<int, BuildActivityWrapper> tuple = dfsStack.Pop();
                int indent = tuple.Item1;
                BuildActivityWrapper aw = tuple.Item2;

                visitedActivityIds.Add(aw.Id);

                // The current step is done.  Add the current activity to the list
                BuildActivityItem activityItem = new BuildActivityItem(aw.Label, aw.StartTime,
                    aw.Duration, aw.IsComplete, buildComplete)
                {
                    IndentVal = indent
                };
                buildActivityItemList.Add(activityItem);

                // While the build is still running, unfinished activities are not counted.
                if (!aw.IsComplete & buildComplete)
                {
                    IncompleteActivities += 1;
                }

                List<BuildActivityWrapper> childWrappers = aw.ChildActivities;

                // Push all the data onto the stack for the children.  We do it backwards to preserve
                // the original ordering in the stack.  This isn't required by the ordering, but the
                // ordering is usually nice.
                for (int i = childWrappers.Count - 1; i >= 0; i--)
                {
                    // Each level is indented 5 more than its parent: root 0, child 5, grandchild
                    // 10. Pushing in reverse makes the first child pop first.
                    dfsStack.Push(new Tuple<int, BuildActivityWrapper>(indent + 5, childWrappers[i]));
                }
            }
        }

        private List<BuildActivityWrapper> getChildrenWrappers(String activityId, IEnumerable<BuildActivityWrapper> activityWrappers)
        {
            List<BuildActivityWrapper> foundWrappers = new List<BuildActivityWrapper>();

            // Iterate through all of the provided BuildActivityWrappers.
            foreach (BuildActivityWrapper wrapper in activityWrappers)
            {
                // A wrapper with a blank ParentId is never anyone's child, so it only appears as a
                // top-level entry.
                if (!String.IsNullOrWhiteSpace(wrapper.ParentId) && activityId.Equals(wrapper.ParentId))
                    foundWrappers.Add(wrapper);
            }

            return foundWrappers;
        }

        /// <summary>
        /// Helper method for generating the copy strings from the currently-selected items.  The passed-in method
        /// needs to be a list of BuildStepItems.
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

            string returnStr = string.Empty;

            // A single row is copied with no delimiter. With several rows, every row is followed
            // by the delimiter, the last one included. Each item must be a BuildActivityItem.
            if (selectedItems.Count == 1)
            {
                BuildActivityItem bItem = selectedItems[0] as BuildActivityItem;
                returnStr = bItem.Label.Trim() + " " + bItem.StartTime + " " + bItem.Duration;
            }
            else
            {
                foreach (object copyable in selectedItems)
                {
                    BuildActivityItem bItem = copyable as BuildActivityItem;
                    returnStr = returnStr + bItem.Label.Trim() + " " + bItem.StartTime + " " + bItem.Duration + BuildUtil.getTextDelimiter();
                }
            }
            return returnStr;
        }

        protected event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is reachable only through the interface; subclasses raise it with
        /// OnPropertyChanged.
        /// </summary>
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
}
