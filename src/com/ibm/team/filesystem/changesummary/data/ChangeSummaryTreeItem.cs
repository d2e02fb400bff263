/*
 * Wraps change summary entries as nodes of an observable tree for display. Each
 * ChangeSummaryTreeItem is itself the collection of its child nodes and carries text, icons and
 * expansion state, and its setters raise PropertyChanged. The constructor works out the node's
 * text, its default icon and, for item entries only, a first overlay icon from the wrapped handle.
 * It does this by checking whether the handle is a component, parent or item entry.
 * ChangeSummaryTreeItems is the top-level collection of these nodes.
 */
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.foundation.ui;
using System;
using System.Text;

namespace com.ibm.team.filesystem.changesummary.data {
    public class ChangeSummaryTreeItems : WorkerThreadObservableCollection<ChangeSummaryTreeItem> {
        public ChangeSummaryTreeItems() : base() 
        {
        }
    }

    public class ChangeSummaryTreeItem : WorkerThreadObservableCollection<ChangeSummaryTreeItem>, IComparable, System.ComponentModel.INotifyPropertyChanged {
        private string m_name;
        private ChangeSummaryTreeItem m_parent;
        private Object m_handle;

        private Uri m_icon;
        private string m_property1;
        private string m_property2;
        private Uri m_underlay;
        private Uri m_overlay1;
        private Uri m_overlay2;
        private bool m_bIsExpanded = false;

        public bool EnableOpenInCompareEditorMenuItem {
            get { return true; }
        }

        /// <summary>
        /// Starts collapsed; this setter, like the other setters here, notifies listeners even when
        /// the value does not change.
        /// </summary>
        public bool IsExpanded {
            get {
                return m_bIsExpanded;
            }
            set {
                m_bIsExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public string ToolTip
        {
            get { return String.Empty; }
        }

        public Uri Icon
        {
            get { return m_icon; }
            set
            {
                m_icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string Property1
        {
            get { return m_property1; }
            set
            {
                m_property1 = value;
                OnPropertyChanged("Property1");
            }
        }

        public string Property2
        {
            get { return m_property2; }
            set
            {
                m_property2 = value;
                OnPropertyChanged("Property2");
            }
        }

        public Uri Underlay
        {
            get { return m_underlay; }
            set
            {
                m_underlay = value;
                OnPropertyChanged("Underlay");
            }
        }

        public Uri Overlay1
        {
            get { return m_overlay1; }
            set
            {
                m_overlay1 = value;
                OnPropertyChanged("Overlay1");
            }
        }

        public Uri Overlay2
        {
            get { return m_overlay2; }
            set
            {
                m_overlay2 = value;
                OnPropertyChanged("Overlay2");
            }
        }

        public Object Handle
        {
            get { return m_handle; }
        }

        /// <summary>
        /// Parent and handle are fixed here, since Handle has no setter. Name and Icon are computed
        /// once from the handle, so later changes to the entry's data do not refresh them.
        /// GetDefaultIcon gives null for a null handle or an unknown type.
        /// </summary>
        public ChangeSummaryTreeItem(ChangeSummaryTreeItem parent, Object handle) : base()
        {
            m_parent = parent;
            m_handle = handle;
            Name = GetItemText(handle);
            Icon = ImagePool.GetImageUri(GetDefaultIcon(handle));

            if (handle is ChangeSummaryItemEntry) {
                Overlay1 = ImagePool.GetImageUri(
                        GetOverlay1Icon(handle));
            }
        }

        /// <summary>
        /// Orders nodes by name length only: "ab" against "xyz" gives -1, and any two names of
        /// equal length compare as equal whatever their text. An argument of another type makes the
        /// cast throw InvalidCastException, and a null argument or null Name throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var anotherline = (ChangeSummaryTreeItem)obj;
            if (this.Name.Length < anotherline.Name.Length)
                return -1;
            else if (this.Name.Length == anotherline.Name.Length)
                return 0;
            else
                return 1;
        }

        protected override event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Subscriptions made through INotifyPropertyChanged are forwarded to this class's
        /// event.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { this.PropertyChanged += value; }
            remove { this.PropertyChanged -= value; }
        }

        /// <summary>
        /// Raises the event only when something is subscribed, so setters that run in the
        /// constructor just store their values.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(
                    this, new System.ComponentModel.PropertyChangedEventArgs(
                        propertyName));
        }

        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Builds the display text by handle type: a component's DisplayText, a parent's Path
        /// (which ends in a slash), or for an item entry its Name, or FallbackName when Name is
        /// empty, followed by any annotation. Other non-null types give an empty string.
        /// </summary>
        private string GetItemText(object item)
        {
            if (item == null) {
                return string.Empty;
            }

            StringBuilder sbItemText = new StringBuilder("");
            if (item is ChangeSummaryComponentEntry) {
                ChangeSummaryComponentEntry componentItem = item as ChangeSummaryComponentEntry;
                sbItemText.Append(componentItem.DisplayText);
            } else if (item is ChangeSummaryParentEntry) {
                ChangeSummaryParentEntry parentItem = item as ChangeSummaryParentEntry;
                sbItemText.Append(parentItem.Path);
            } else if (item is ChangeSummaryItemEntry) {
                ChangeSummaryItemEntry itemEntry = item as ChangeSummaryItemEntry;
                string annotation = string.Empty;
                if (string.IsNullOrEmpty(itemEntry.Path)) {
                    if (string.IsNullOrEmpty(itemEntry.Name)) {
                        sbItemText.Append(itemEntry.FallbackName);
                    } else {
                        sbItemText.Append(itemEntry.Name);
                    }
                } else {
                    if (string.IsNullOrEmpty(itemEntry.Name)) {
                        sbItemText.Append(itemEntry.FallbackName);
                    } else { 
                        // With both a path and a name, the entry's name and folder id are compared
                        // with its source values to describe a move. Example: Name b.txt,
                        // SourceName a.txt and equal PathItemIds give b.txt followed by the moved
                        // annotation formatted with a.txt. A different folder id uses SourcePath
                        // plus SourceName instead.
                        if (String.Compare(itemEntry.Name, itemEntry.SourceName) != 0) {
                            if (String.Compare(itemEntry.PathItemId, itemEntry.SourcePathItemId) != 0) {
                                // different folder and different name
                                sbItemText.Append(itemEntry.Name);
                                annotation = String.Format(ChangeSummaryViewResources.Annotation_Moved_Changesets, itemEntry.SourcePath + itemEntry.SourceName);
                            } else {
                                // same folder, different name
                                sbItemText.Append(itemEntry.Name);
                                annotation = String.Format(ChangeSummaryViewResources.Annotation_Moved_Changesets, itemEntry.SourceName);
                            }
                        } else {
                            if (String.Compare(itemEntry.PathItemId, itemEntry.SourcePathItemId) != 0) {
                                // different folder
                                sbItemText.Append(itemEntry.Name);
                                annotation = String.Format(ChangeSummaryViewResources.Annotation_Moved_Changesets, itemEntry.SourcePath);
                            } else {
                                // same folder, same name
                                sbItemText.Append(itemEntry.Name);
                            }
                        }
                    }
                }

                // append annotation
                if (!itemEntry.IsComparable && (itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length > 1)) {
                    // An entry that is not comparable and has more than one review entry gets the
                    // disjoint annotation, which holds the review entry count. It replaces any
                    // move annotation, and no merge annotation is added.
                    annotation = String.Format(ChangeSummaryViewResources.Annotation_Disjoint_Changesets, itemEntry.ReviewEntries.Length);
                } else if (itemEntry.IsMerge) {
                    // Otherwise a merge adds the one-merge text for a count of 1 and the
                    // count-formatted text for any other count. It is joined straight after any
                    // move annotation with nothing in between.
                    String mergeAnnotation;
                    int mergeCount = itemEntry.MergeCount;
                    if (mergeCount == 1) {
                        mergeAnnotation = ChangeSummaryViewResources.Annotation_One_Merge;
                    } else {
                        mergeAnnotation = String.Format(ChangeSummaryViewResources.Annotation_Multiple_Merges, mergeCount);
                    }
                    if (string.IsNullOrEmpty(annotation)) {
                        annotation = mergeAnnotation;
                    } else {
                        StringBuilder sbAnnotation = new StringBuilder("");
                        sbAnnotation.Append(annotation);
                        sbAnnotation.Append(mergeAnnotation);
                        annotation = sbAnnotation.ToString();
                    }
                }
                if (!string.IsNullOrEmpty(annotation)) {
                    sbItemText.Append(annotation);
                }
            }

            string itemText = sbItemText.ToString();
            return itemText;
        }

        /// <summary>
        /// Picks the icon file name. Components get the component icon, and parent entries get the
        /// folder icon, as do item entries whose item type is the folder type. The symlink type
        /// gets the symbolic link icon, and every other item entry, including one with no item
        /// handle, gets the file icon. A null handle or any other type gives null.
        /// </summary>
        private string GetDefaultIcon(object handle)
        {
            if (handle == null)
                return null;

            if (handle is ChangeSummaryComponentEntry)
                return "component_obj.gif";
            else if (handle is ChangeSummaryParentEntry) {
                return "folder_obj.gif";
            } else if (handle is ChangeSummaryItemEntry) {
                ChangeSummaryItemEntry itemEntry = handle as ChangeSummaryItemEntry;
                if (itemEntry.ItemHandle != null && String.Compare(itemEntry.ItemHandle.ItemType, ChangeSummaryUtil.ITEM_TYPE_FOLDER) == 0) {
                    return "folder_obj.gif";
                } else if (itemEntry.ItemHandle != null && itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_SYMLINK)) {
                    return "symbolic_link.gif";
                } else {
                    return "file_obj.gif";
                }
            } else {
                return null;
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins. A non-comparable entry gets the dirty
        /// overlay, and an empty estimated final state gets the delete overlay. An empty estimated
        /// initial state gets the add overlay, unless there are no review entries or a single
        /// review entry that has merge states; those get none. Entries with both states present get
        /// no overlay.
        /// </summary>
        private string GetOverlay1Icon(object handle) {
            if (handle == null)
                return null;

            if (handle is ChangeSummaryItemEntry) {
                ChangeSummaryItemEntry itemEntry = handle as ChangeSummaryItemEntry;
                if (!itemEntry.IsComparable) {
                    return "overlay_change_dirty.gif";
                } else if (String.IsNullOrEmpty(itemEntry.EstimatedFinalState)) {
                    return "overlay_change_delete.gif";
                } else if (String.IsNullOrEmpty(itemEntry.EstimatedInitialState)) {
                    if (itemEntry.ReviewEntries == null) {
                        return null;
                        // Unexpected condition, possibly changes on change sets
                    } else if (itemEntry.ReviewEntries.Length == 1 && itemEntry.ReviewEntries[0].MergeStates != null &&
                            itemEntry.ReviewEntries[0].MergeStates.Length > 0) {
                        return null;
                    } else {
                        return "overlay_change_add.gif";
                    }
                }
            }

            return null;
        }
    }
}
