/*
 * A tree node that is itself the observable collection of its children. It carries a name, icon
 * URI, tooltip, decorator, a tri-state tick, an arbitrary handle object and a sort key, and raises
 * property-change notifications for most of them. Children live in the inherited collection, so
 * inserts and moves go through WorkerThreadObservableCollection and raise its change events. The
 * Parent reference is only stored and is not tied to that collection. SortAttribute follows Name
 * by default. The insert and move helpers use Name or SortAttribute to place a child in an already
 * ordered run, optionally leaving a fixed number of leading children where they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace com.ibm.team.foundation.ui
{
    public class TreeItem : WorkerThreadObservableCollection<TreeItem>, INotifyPropertyChanged
    {
        private string name;
        private Uri icon;
        private string tooltip;

        /// <summary>
        /// Set only by the constructors or the Parent setter. Nothing here adds this node to the
        /// parent's collection or removes it from it, so keeping the two in step is up to the
        /// caller.
        /// </summary>
        private TreeItem parent;

        /// <summary>
        /// Tri-state: null is neither ticked nor unticked. Constructors that don't take a value
        /// start at false.
        /// </summary>
        private bool? isTicked;
        /// <summary>
        /// Matched by reference in FindSubItem(object), and by type plus comparer in
        /// FindSubItem&lt;T&gt;.
        /// </summary>
        private object handle;

        private string decorator;

        private string sortAttribute;

        public TreeItem(string name, Uri icon, TreeItem parent) : this(name, icon, parent, null)
        {

        }

        public TreeItem(string name, Uri icon, TreeItem parent, Object handle)
            : this(name, icon, parent, false, handle)
        {

        }
        /// <summary>
        /// Starts as the empty string, whereas the other string fields start as null. GroupOrder
        /// never raises a change notification.
        /// </summary>
        private string groupOrder = string.Empty;

        /// <summary>
        /// Every other constructor chains here. Assigning Name runs NameChanged, which already sets
        /// SortAttribute, so the last assignment sets the same value again. Tooltip also starts as
        /// the name but is not updated on later renames.
        /// </summary>
        public TreeItem(string name, Uri icon, TreeItem parent, Nullable<bool> isTicked, Object handle)
        {

            this.Name = name;
            this.Icon = icon;
            this.Parent = parent;

            this.IsTicked = isTicked;
            this.Handle = handle;

            this.Tooltip = name;

            this.SortAttribute = name;
        }

        public TreeItem(string name, Uri icon, TreeItem parent, string decorator, Object handle)
            : this(name, icon, parent, handle)
        {
            // Set after the chained constructor has run, so Decorator is null until this line.
            Decorator = decorator;
        }

        public TreeItem(string name, Uri icon, TreeItem parent, Nullable<bool> isTicked, string decorator, Object handle)
            : this(name, icon, parent, isTicked, handle)
        {
            Decorator = decorator;
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged("Name");
                // NameChanged runs after the Name notification, so listeners see the new Name
                // before SortAttribute changes and raises its own notification.
                NameChanged();
            }
        }

        /// <summary>
        /// The default keeps SortAttribute equal to Name on every rename. A subclass that sorts by
        /// another key must override this, or the key is overwritten whenever Name is set.
        /// </summary>
        protected virtual void NameChanged()
        {
            SortAttribute = Name;
        }

        public Uri Icon
        {
            get
            {
                return icon;
            }
            set
            {
                this.icon = value;
                OnPropertyChanged("Icon");
            }
        }

        public string Tooltip
        {
            get
            {
                return tooltip;
            }

            set
            {
                this.tooltip = value;
                OnPropertyChanged("Tooltip");
            }
        }

        public TreeItem Parent
        {
            get
            {
                return parent;
            }
            set
            {
                // Raises no notification, unlike most other setters.
                this.parent = value;
            }
        }

        public object Handle
        {
            get
            {
                return handle;
            }
            set
            {
                handle = value;
                OnPropertyChanged("Handle");
            }
        }

        public Nullable<bool> IsTicked
        {
            get { return isTicked; }
            set
            {
                // Unlike the other setters, this one skips the notification when the value is
                // unchanged, for example when false is set on an item that is already false. null
                // and false count as different.
                if (isTicked != value)
                {
                    isTicked = value;
                    OnPropertyChanged("IsTicked");
                }
            }
        }

        public string Decorator
        {
            get { return decorator; }
            set
            {
                decorator = value;
                OnPropertyChanged("Decorator");
            }
        }

        public string GroupOrder
        {
            get
            {
                return groupOrder;
            }
            set
            {
                this.groupOrder = value;
            }
        }

        public string SortAttribute
        {
            get
            {
                return sortAttribute;
            }

            set
            {
                this.sortAttribute = value;
                OnPropertyChanged("SortAttribute");
            }
        }

        public IList<TreeItem> SubItems
        {
            get
            {
                // Returns a copy, so changes to the returned list don't touch the tree, and later
                // tree changes don't show up in it.
                IList<TreeItem> subItems = new List<TreeItem>();

                foreach (TreeItem item in this.Items)
                {
                    subItems.Add(item);
                }

                return subItems;
            }
        }

        /// <summary>
        /// Copies only Name from other and reports whether it changed; object.Equals makes two null
        /// names count as equal. A rename here also runs NameChanged, so SortAttribute follows it.
        /// Subclasses may override this to copy more.
        /// </summary>
        public virtual bool Become(TreeItem other)
        {
            bool retVal = false;
            if (!object.Equals(this.Name, other.Name))
            {
                this.Name = other.Name;
                retVal = true;
            }

            return retVal;
        }

        public IList<TreeItem> SubItemsExpandFolders
        {
            get
            {
                // Flattens exactly two levels, each child followed by its own children. For
                // example, children A (with a1, a2) and B give [A, a1, a2, B]. Deeper descendants
                // are not included.
                IList<TreeItem> subItems = new List<TreeItem>();

                foreach (TreeItem item in this.Items)
                {
                    subItems.Add(item);
                    // A null child is still added to the result but is not descended into.
                    if (item == null || item.Count <= 0)
                    {
                        continue;
                    }

                    foreach (TreeItem subItem in item.Items)
                    {
                        subItems.Add(subItem);
                    }
                }

                return subItems;
            }
        }

        /// <summary>
        /// Overrides the base collection's event. Through the explicit interface implementation
        /// below, subscriptions made via INotifyPropertyChanged land on this event, which
        /// OnPropertyChanged raises.
        /// </summary>
        protected override event PropertyChangedEventHandler PropertyChanged;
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

        public TreeItem FindSubItem(Object handle)
        {
            foreach (TreeItem subItem in Items)
            {
                // == on two object-typed values compares references, so an equal but distinct
                // object, or a separately boxed value, will not match. The first match wins.
                if (subItem.Handle == handle)
                {
                    return subItem;
                }
            }

            return null;
        }

        public TreeItem FindSubItem(string name)
        {
            foreach (TreeItem subItem in Items)
            {
                // String == compares contents ordinally. A null name matches a child whose Name is
                // null.
                if (subItem.Name == name)
                {
                    return subItem;
                }
            }

            return null;
        }

        public TreeItem FindSubItem<T>(IComparer<T> comparer, T other) where T : class
        {
            foreach (TreeItem subItem in Items)
            {
                T handle = subItem.Handle as T;
                // Children whose Handle is null or not a T are skipped without calling the
                // comparer. The first child for which the comparer returns 0 is returned.
                if (handle != null)
                {
                    int result = comparer.Compare(handle, other);
                    if (result == 0)
                    {
                        return subItem;
                    }
                }
            }

            return null;
        }

        public static void SortByName(List<TreeItem> items)
        {
            SortByName(items, 0);
        }

        //sort keeping the specified number of items at the beginning in place
        public static void SortByName(List<TreeItem> items, int startIndex)
        {
            // Zero sorts the whole list in place. Any other value takes the rebuild path; a
            // negative value ends up sorting everything, because no index is below it.
            if (startIndex == 0)
            {
                // sortable items
                items.Sort(
                    delegate(TreeItem p1, TreeItem p2)
                    {
                        // String.CompareTo is culture-sensitive and List.Sort is not stable, so
                        // children with equal names may swap places. A null Name on the first
                        // argument throws.
                        return p1.Name.CompareTo(p2.Name);
                    }
                );
            }
            else // keep the specified number of funcs at the front
            {
                // nonmovable items
                List<TreeItem> staticItems = new List<TreeItem>();

                // sortable items
                List<TreeItem> items2 = new List<TreeItem>();

                // keep the specified items in place at the beginning and put the rest into another list to be sorted
                int indexCount = 0;
                // For example, [Z, Y, C, A] with startIndex 2 keeps Z and Y, sorts C and A into A
                // and C, and gives [Z, Y, A, C]. A startIndex at or beyond the count leaves the
                // order as it was.
                foreach (TreeItem item in items)
                {
                    if (indexCount < startIndex)
                    {
                        staticItems.Add(item);
                    }
                    else
                    {
                        items2.Add(item);
                    }
                    indexCount++;
                }

                // sort the items after the specified number of nonmovable items
                items2.Sort(
                    delegate(TreeItem p1, TreeItem p2)
                    {
                        return p1.Name.CompareTo(p2.Name);
                    }
                );

                // add sorted items after the nonmovable items
                items.Clear();
                // Clear and AddRange rebuild the caller's own list object, so other references to
                // it see the new order.
                items.AddRange(staticItems);
                items.AddRange(items2);
            }
        }

        // Default position is zero - position where the sorting should start
        public static void InsertByName(TreeItem parent, TreeItem child)
        {
            InsertByName(parent, child, 0);
        }

        //Position reflects the zero-based position where the sorting should begin. The sorting puts the child
        //somewhere in the first available place after the position.
        public static void InsertByName(TreeItem parent, TreeItem child, int startIndex)
        {
            // Skips the first startIndex children, then stops at the first child whose Name sorts
            // after the new one. Equal names therefore go after existing ones, and the part after
            // startIndex must already be sorted. For example, children [Top, Apple, Cherry] with
            // startIndex 1 and child Banana give index 2, so Banana goes before Cherry. If nothing
            // sorts later, or startIndex exceeds the count, the child is appended.
            int index = 0;
            int indexCount = 0;
            foreach (TreeItem subItem in parent.Items)
            {
                if (indexCount < startIndex) // an item before the sorting position
                {
                    indexCount++;
                    index++;
                    continue;
                }
                if (subItem.Name.CompareTo(child.Name) > 0)
                {
                    break;
                }
                index++;
            }
            // Goes through the inherited Insert, which raises a collection change. child.Parent is
            // left as it was.
            parent.Insert(index, child);
        }

        public void InsertBySortAttribute(TreeItem child)
        {
            InsertBySortAttribute(child, 0);
        }

        public void InsertBySortAttribute(TreeItem child, int startIndex)
        {
            // Same placement rule as InsertByName, but keyed by SortAttribute and applied to this
            // node's own children. The compared children need a non-null SortAttribute.
            int index = 0;
            int indexCount = 0;
            foreach (TreeItem subItem in Items)
            {
                if (indexCount < startIndex) // an item before the sorting position
                {
                    indexCount++;
                    index++;
                    continue;
                }
                if (subItem.SortAttribute.CompareTo(child.SortAttribute) > 0)
                {
                    break;
                }
                index++;
            }
            Insert(index, child);
        }

        public void MoveBySortAttribute(TreeItem child, int oldIndex)
        {
            // Expects child to be in the list already, at oldIndex, with its new SortAttribute.
            // The loop counts children whose key is not greater and stops at the first greater
            // one. Seeing an equal key, normally the child itself, removes one from the count,
            // because MoveItem takes the child out before reinserting it. For example, [A, E, C]
            // with E at 1 gives 3-1=2, so [A, C, E]. [A, C, B] with B at 2 stops at C, giving 1
            // and [A, B, C].
            int newIndex = 0;
            bool addAfterFound = false;

            foreach (TreeItem subItem in Items)
            {
                int rc = subItem.SortAttribute.CompareTo(child.SortAttribute);
                if (rc > 0)
                {
                    break;
                }
                if (rc == 0)
                {
                    addAfterFound = true;
                }
                newIndex++;
            }

            if (addAfterFound)
            {
                newIndex--;
            }

            MoveItem(oldIndex, newIndex);
        }

        /// <summary>
        /// Acts on this item's collection. Moving an item to its own index leaves the order
        /// unchanged but still raises a Move notification there.
        /// </summary>
        public void RefreshTreeItem(TreeItem child, int oldIndex)
        {
            MoveItem(oldIndex, oldIndex);
        }

        public static void InsertByName(List<TreeItem> childList, TreeItem newChild)
        {
            InsertByName(childList, newChild, 0);
        }

        public static void InsertByName(List<TreeItem> childList, TreeItem newChild, int startIndex)
        {
            // Same rule on a plain List, which raises no change notifications.
            int index = 0;
            int indexCount = 0;
            foreach (TreeItem subItem in childList)
            {
                if (indexCount < startIndex) // an item before the sorting position
                {
                    indexCount++;
                    index++;
                    continue;
                }
                if (subItem.Name.CompareTo(newChild.Name) > 0)
                {
                    break;
                }
                index++;
            }
            childList.Insert(index, newChild);
        }

        public static void InsertByName(TreeItems childList, TreeItem newChild)
        {
            InsertByName(childList, newChild, 0);
        }

        public static void InsertByName(TreeItems childList, TreeItem newChild, int startIndex)
        {
            // Same rule on a TreeItems collection, whose Insert raises change notifications
            // through WorkerThreadObservableCollection.
            int index = 0;
            int indexCount = 0;
            foreach (TreeItem subItem in childList)
            {
                if (indexCount < startIndex) // an item before the sorting position
                {
                    indexCount++;
                    index++;
                    continue;
                }
                if (subItem.Name.CompareTo(newChild.Name) > 0)
                {
                    break;
                }
                index++;
            }
            childList.Insert(index, newChild);
        }
    }
}
