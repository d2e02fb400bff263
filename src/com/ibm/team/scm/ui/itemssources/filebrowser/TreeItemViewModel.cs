/*
 * Tree node view model that loads its children lazily. A node created with a placeholder child can
 * be expanded. The first expansion removes the placeholder and calls LoadChildItems, and each
 * collapse calls UnloadChildItems. The isOpComplete flag blocks further expand or collapse changes
 * once a load or unload starts, until a subclass sets it back to true. Overlay3 and LockColor
 * raise change notifications so bound views refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    public class TreeItemViewModel : INotifyPropertyChanged
    {
        private TreeItemViewModel _parent;
        private ObservableCollection<TreeItemViewModel> _children;
        private bool _isExpanded;
        /// <summary>
        /// A single shared placeholder instance is used for every node. Checks compare by reference
        /// against it, and because it is built with the private constructor, its own _children is
        /// null.
        /// </summary>
        private static TreeItemViewModel DummyItem = new TreeItemViewModel();

        private String overlay3;

        /** color for user locks */
        public const string COLOR_USERLOCK = "#FF0661F0";

        // Blue

        /** color for team locks */
        public const string COLOR_TEAMLOCK = "#FFCB6000";

        // Orange

        /** the color to show, in any */
        private String lockColor;

        /// <summary>
        /// Nothing in this class sets this back to true. A subclass must reset it after its load or
        /// unload finishes, or every later IsExpanded change is ignored.
        /// </summary>
        protected bool isOpComplete = true;

        public TreeItemViewModel(TreeItemViewModel _parent, bool _addDummyItem)
        {
            this._parent = _parent;
            this._isExpanded = false;
            this._children = new ObservableCollection<TreeItemViewModel>();
            if (_addDummyItem)
            {
                _children.Add(DummyItem);
            }
        }

        private TreeItemViewModel()
        {
        }

        public TreeItemViewModel Parent
        {
            get { return _parent; }
        }

        public ObservableCollection<TreeItemViewModel> Children
        {
            get { return _children; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    // While a load or unload is pending, the new value is dropped and _isExpanded
                    // keeps its old value.
                    if (!isOpComplete)
                    {
                        return;
                    }
                    if (value)
                    {
                        // Children that are already loaded are only shown again. The flag flips
                        // without a reload, and isOpComplete stays true.
                        if (HasRealChildren())
                        {
                            _isExpanded = value;
                            return;
                        }
                        // A node with no children at all skips loading and simply becomes
                        // expanded.
                        if (HasDummyChild())
                        {
                            isOpComplete = false;
                            RemoveDummyChild();
                            LoadChildItems();
                        }
                    }
                    else
                    {
                        // A collapse always starts an unload, even when the node's children were
                        // never loaded.
                        isOpComplete = false;
                        UnloadChildItems();
                    }
                    _isExpanded = value;
                }
            }
        }

        public bool HasRealChildren()
        {
            // Only index 0 is checked, so the placeholder is expected at the front of the list.
            return _children.Count > 0 && _children[0] != DummyItem;
        }

        public bool HasDummyChild()
        {
            return _children.Count > 0 && _children[0] == DummyItem;
        }

        protected bool IsLeafNode()
        {
            // A node whose only child is the placeholder is not a leaf, because the count is 1.
            return _children.Count == 0;
        }

        public String Overlay3
        {
            get
            {
                return overlay3;
            }
            set
            {
                overlay3 = value;
                OnPropertyChanged("Overlay3");
            }
        }

        public string LockColor
        {
            get { return lockColor; }
            set
            {
                lockColor = value;
                OnPropertyChanged("LockColor");
            }
        }

        public void AddDummyChild()
        {
            // The list can be null only on the shared placeholder, so it is recreated here before
            // the add.
            if (_children == null)
            {
                _children = new ObservableCollection<TreeItemViewModel>();
            }
            _children.Add(DummyItem);
        }

        public void RemoveDummyChild()
        {
            if (HasDummyChild())
            {
                // Index 0 is where HasDummyChild found the placeholder, so only that one entry is
                // removed.
                _children.RemoveAt(0);
            }
        }

        protected virtual void LoadChildItems()
        { }

        protected virtual void UnloadChildItems()
        { }

        protected event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The explicit interface implementation forwards subscriptions to the protected event.
        /// Binding code subscribes through INotifyPropertyChanged, while subclasses can raise the
        /// event directly.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }
            remove
            {
                PropertyChanged -= value;
            }
        }

        protected void OnPropertyChanged(String propertyName)
        {
            // When there are no subscribers the event is null, and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
