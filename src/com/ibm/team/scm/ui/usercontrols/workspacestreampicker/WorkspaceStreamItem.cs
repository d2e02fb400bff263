/*
 * Wraps a BasicWorkspaceDetails for display in the picker and adds a selection flag, an icon name
 * and an owner used in the display name. IsSelected raises PropertyChanged only when its value
 * actually changes.
 */
using System;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using System.ComponentModel;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    public class WorkspaceStreamItem
    {
        private BasicWorkspaceDetails _workspace;
        private bool _isSelected;
        private string _iconName;
        private string _ownerName;
        public WorkspaceStreamItem( BasicWorkspaceDetails workspace) : this ( workspace, null){
        }
        public WorkspaceStreamItem(BasicWorkspaceDetails workspace, string ownerName)
        {
            _workspace = workspace;
            _isSelected = false;
            _ownerName = ownerName;

        }
        public string Name
        {
            get
            {
                if(string.IsNullOrEmpty(_ownerName)){
                    return _workspace.Name;
                }
                // For example, workspace "Main" with owner "team" shows as "Main [team]".
                return string.Format("{0} [{1}]", _workspace.Name, _ownerName);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { if (value != _isSelected) {
                _isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
            }
        }

        public string Icon
        {
            get { return _iconName; }
            set { _iconName = value; }
        }

        public BasicWorkspaceDetails Workspace
        {
            get { return _workspace; }
        }

        /// <summary>
        /// Removes ? and * and then does a case-insensitive prefix test, so "dev*" matches
        /// "Development" but not "MyDev".
        /// </summary>
        public bool NameContainsText(string text)
        {
            text = text.Replace("?", string.Empty).Replace("*", string.Empty);
            return _workspace.Name.ToLower().StartsWith(text.ToLower());
        }

        public bool OwnerContainsText(string text)
        {
         // Returns false for every input.
         return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
               PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
