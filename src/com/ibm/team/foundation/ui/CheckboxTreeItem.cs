/*
 * Tree item with a tri-state check that bindings observe through IsChecked. Setting IsChecked
 * stores the value and raises a property change. It then lets the CheckStrategy cascade the change
 * and raises CheckStateChanged. The public one-argument SetCheckedState only stores and notifies.
 */
namespace com.ibm.team.foundation.ui
{
    using System;
    using System.Windows;

    /// <summary>
    /// Encapsulate checkbox tree item with number of associated data properties, including
    /// checked state (null, true or false), name, icon, handle... etc.
    /// </summary>
    public class CheckboxTreeItem : TreeItem
    {
        public event EventHandler CheckStateChanged;

        private readonly CheckStrategy checkStrategy;
        private bool? isChecked;

        /// <summary>
        /// Without a strategy the item starts unchecked; otherwise the strategy derives the
        /// starting state from the parent.
        /// </summary>
        public CheckboxTreeItem(string name, Uri icon, TreeItem parent, object handle, CheckStrategy checkStrategy)
            :this(name, icon, parent, handle, checkStrategy != null ? checkStrategy.GetInitialCheckState(parent) : false,  checkStrategy)
        {
        }

        public CheckboxTreeItem(string name, Uri icon, TreeItem parent, object handle, bool? isChecked, CheckStrategy checkStrategy)
            : base(name, icon, parent, handle)
        {
            this.checkStrategy = checkStrategy;

            this.isChecked = isChecked == false;    // Work around getter/setter check in "IsChecked" so we can set the value to default in constructor 
            // Because of the preset field, the setter always sees a change: false is compared
            // against true, and true or null against false. So the strategy and CheckStateChanged
            // run once during construction.
            this.IsChecked = isChecked;
            this.IsInitiallySelected = false;
        }
        public bool IsInitiallySelected { get; set; }

        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                this.SetCheckedState(value, true, true, true);
            }
        }

        public void SetCheckedState(bool? newState)
        {
            if (newState != this.isChecked)
            {
                this.isChecked = newState;
                this.OnPropertyChanged( "IsChecked" );
            }
        }

        internal void SetCheckedState(bool? newState, bool updateParent, bool updateChildren, bool isInitialSet)
        {
            if (newState != this.isChecked)
            {
                bool? oldState = this.isChecked;
                // The new state is stored and announced before the strategy runs. oldState is
                // passed separately because the field no longer holds it.
                this.SetCheckedState(newState);
                if (checkStrategy != null)
                {
                    checkStrategy.UpdateCheckStates(this, oldState, updateParent, updateChildren, isInitialSet);
                }
                // The IsChecked setter passes true; calls that pass false raise no event.
                if (isInitialSet && CheckStateChanged != null)
                {
                    CheckStateChanged(this, new EventArgs());
                }
            }
        }
    }
}
