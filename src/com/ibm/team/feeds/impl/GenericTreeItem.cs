/*
 * Base for tree nodes that fill their children lazily. Setting IsExpanded is the only path that
 * calls the subclass's LoadChildItems or UnloadChildItems. The setter raises PropertyChanged for
 * IsExpanded only after that call, so a bound view sees the new state once the children have
 * changed. Children is one collection kept for the node's whole life, and subclasses fill or empty
 * it rather than replace it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace com.ibm.team.feeds.impl
{
    /// <summary>
    /// A tree node whose children are made when it is first expanded (LoadChildItems) and
    /// dropped when it is collapsed (UnloadChildItems). With addDummyChild it starts with one
    /// empty child so a tree shows it as expandable.
    /// </summary>
    public abstract class GenericTreeItem : INotifyPropertyChanged
    {
        private readonly ObservableCollection<GenericTreeItem> children = new ObservableCollection<GenericTreeItem>();
        private bool isExpanded;

        protected GenericTreeItem(string displayName, GenericTreeItem parent, bool addDummyChild)
        {
            DisplayName = displayName;
            Parent = parent;
            if (addDummyChild)
            {
                // The placeholder is a null element, so anything that iterates Children must cope
                // with a null entry.
                children.Add(null);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName { get; set; }

        public GenericTreeItem Parent { get; private set; }

        public ObservableCollection<GenericTreeItem> Children
        {
            get { return children; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Setting the value it already has returns here, so LoadChildItems is not run
                // twice for one expansion and no event fires.
                if (isExpanded == value)
                {
                    return;
                }
                isExpanded = value;
                if (isExpanded)
                {
                    LoadChildItems();
                }
                else
                {
                    UnloadChildItems();
                }
                OnPropertyChanged("IsExpanded");
            }
        }

        protected abstract void LoadChildItems();

        protected abstract void UnloadChildItems();

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a handler removed on another thread between the check and
            // the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
