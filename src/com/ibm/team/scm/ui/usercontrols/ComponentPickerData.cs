/*
 * Holds the state one ComponentPicker search needs: the repository, the owner combo entries, the
 * resolved owner id and type, the last searched prefix, and the result collection bound to the
 * list box. The picker sets the owner through the two setters after each combo change.
 * PopulateItems replaces the results when a background search completes.
 */
using com.ibm.team.vs.@internal.service.dto;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.usercontrols
{
    public class ComponentPickerData
    {

        /// <summary>
        /// A readonly reference, so the picker's combo stays bound to this one collection while it
        /// is cleared and refilled.
        /// </summary>
        public readonly ObservableCollection<UserData> ownedUserData;


        public RepositoryInfo Repo { get; set; }
        public UserData OwnedUser { get; set; }

        public string OwnedUserName { get; private set;}
        public OwnerType OwnedUserType { get; private set; }
        public string PrefixToSearch { get; set; }

        private WorkerThreadObservableCollection<ComponentData> _ItemsToDisplay = new WorkerThreadObservableCollection<ComponentData>();
        public WorkerThreadObservableCollection<ComponentData> ItemsToDisplay
        {
            get { return _ItemsToDisplay; }
        }


        public ComponentPickerData(RepositoryInfo repository)
        {
            Repo = repository;
            this.ownedUserData = new ObservableCollection<UserData>();
            OwnedUser = null;
        }
        

        /// <summary>
        /// Stores the entry's ItemID, not its display name; null when there is no owner.
        /// </summary>
        public void setOwnedUser(UserData ownedUser)
        {
            OwnedUserName = (ownedUser != null) ? ownedUser.ItemID : null;
        }

        public void setOwnedUserType(UserData ownedUser)
        {
            // With no owner, the type becomes UNKNOWN, which makes GetComponents search
            // the whole repository.
            OwnedUserType = (ownedUser != null) ? ownedUser.Type : OwnerType.UNKNOWN;
        }

        
        /// <summary>
        /// Clears before adding, so each completed search replaces the list rather than appending
        /// to it.
        /// </summary>
        internal void PopulateItems(List<ComponentData> components)
        {
            _ItemsToDisplay.Clear();
            foreach (ComponentData component in components)
            {
                _ItemsToDisplay.Add(component);
            }
        }

        public void ClearItems()
        {
            _ItemsToDisplay.Clear();
        }


    }
}
