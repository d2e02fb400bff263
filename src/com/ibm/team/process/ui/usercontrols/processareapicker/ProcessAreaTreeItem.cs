/*
 * A tree node for a project area, team area or contributor that carries a nullable checked state,
 * its kind and a handle object. Its icon is chosen once, at construction, by
 * ProcessAreaTreeItemUtil from the kind and the handle. Both IsChecked and SetCheckedState ignore
 * a value equal to the current one; a real change raises a property change for IsChecked and then
 * CheckStateChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using Image = System.Windows.Controls.Image;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public class ProcessAreaTreeItem : TreeItem
    {
        private ProcessAreaTreeItemType type;
        private bool? isChecked;
        public event EventHandler CheckStateChanged;

        public ProcessAreaTreeItem(string name, ProcessAreaTreeItemType type, Object ohandle)
            : this(name, type, null, ohandle)
        {
        }
        /// <summary>
        /// The icon URI is computed from the kind and the handle before the base constructor runs.
        /// </summary>
        public ProcessAreaTreeItem(string strname, ProcessAreaTreeItemType treeItemType, TreeItem parent, Object ohandle)
            : base(strname, (new ProcessAreaTreeItemUtil().GetIconUri(treeItemType, ohandle)), parent, ohandle)
        {
            this.type = treeItemType;

        }

        /// <summary>
        /// Null is a distinct third state; setting null on an item that is true or false counts as
        /// a change.
        /// </summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value != isChecked)
                {
                    bool? oldvalue = isChecked;
                    SetCheckedState(value);
                }
            }
        }

        /// <summary>
        /// This is public so that select all can change the state directly; the events fire only on
        /// a real change.
        /// </summary>
        public void SetCheckedState(bool? newState)
        {
            if (newState != isChecked)
            {
                isChecked = newState;
                OnPropertyChanged("IsChecked");

                if (CheckStateChanged != null)
                {
                    CheckStateChanged(this, new EventArgs());
                }
            }
        }

        public ProcessAreaTreeItemType Type
        {
            get
            {
                return type;
            }
        }


    }
}
