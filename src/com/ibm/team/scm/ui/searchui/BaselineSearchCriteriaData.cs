/*
 * Holds the baseline search form's state and turns it into a BaselineSearchCriteria. The form
 * state is the inherited name pattern and repository, plus a component, a creator, two
 * modified-date bounds and custom attribute filters. Each setter stores its value but raises
 * PropertyChanged only when the old and new values differ under the matching IsSame helper. The
 * component and creator lists start with special placeholder entries, and the AddAndSelect methods
 * replace them with real items. GetSearchCriteria reads the current selections and copies a value
 * into the criteria only when that value is set.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.itemssources;
using OwnerType = com.ibm.team.scm.ui.searchdata.OwnerType;
using System.Windows;
using com.ibm.team.scm.rich.rest.dto;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;


namespace com.ibm.team.scm.ui.searchui
{
    public class BaselineSearchCriteriaData : AbstractSearchCriteriaData
    {
        /// <summary>
        /// Null means no bound in that direction; GetSearchCriteria copies only non-null values
        /// into the modified filters.
        /// </summary>
        private Nullable<Int64> modifiedBeforeDate;
        private Nullable<Int64> modifiedAfterDate;
        private ComponentData selectedComponent;
        private UserData selectedCreator;

        /// <summary>
        /// The collection instances never change, so bindings stay attached; reset and add methods
        /// change only their contents.
        /// </summary>
        private readonly ObservableCollection<ComponentData> componentData = new ObservableCollection<ComponentData>();
        private readonly ObservableCollection<UserData> creatorUserData = new ObservableCollection<UserData>();

        /// <summary>
        /// The repository list is filled first, then the component and creator defaults. The custom
        /// attribute collection is hooked last so later adds and removes re-raise
        /// "CustomAttributesList".
        /// </summary>
        public BaselineSearchCriteriaData() : base()
        {
            InitializeRepositoryData();
            InitializeComponentData();
            AddUserSelections();
            CustomAttributesListSource.CollectionChanged += new NotifyCollectionChangedEventHandler(CustomAttributesListChanged);
        }

        public Nullable<Int64> ModifiedBeforeDate
        {
            get
            {
                return modifiedBeforeDate;
            }
            set
            {
                // The comparison is taken before assignment so it sees the old value; the field is
                // overwritten even when equal.
                bool isSame = IsSameDate(modifiedBeforeDate, value);
                modifiedBeforeDate = value;
                if (!isSame)
                {
                    Notify("ModifiedBeforeDate");
                }
            }
        }

        public Nullable<Int64> ModifiedAfterDate
        {
            get
            {
                return modifiedAfterDate;
            }
            set
            {
                bool isSame = IsSameDate(modifiedAfterDate, value);
                modifiedAfterDate = value;
                if (!isSame)
                {
                    Notify("ModifiedAfterDate");
                }
            }
        }

        /// <summary>
        /// Two nulls compare equal through the first test; 5 against null returns false, and 5
        /// against 5 returns true.
        /// </summary>
        private bool IsSameDate(Nullable<Int64> data1, Nullable<Int64> data2)
        {
            if (data1 == data2)
            {
                return true;
            }
            else if (data1 == null || data2 == null)
            {
                return false;
            }
            else
            {
                return data1.Value.Equals(data2.Value);
            }
        }

        public ComponentData SelectedComponent
        {
            get { return selectedComponent; }
            set
            {
                // The new component is stored even when it counts as the same item, so a different
                // object with the same ItemID replaces the old one silently.
                bool isSame = IsSameComponentData(selectedComponent, value);
                selectedComponent = value;
                if (!isSame)
                {
                    Notify("SelectedComponent");
                }
            }
        }

        public ObservableCollection<ComponentData> ComponentData
        {
            get { return componentData; }
        }

        private void InitializeComponentData()
        {
            // The list becomes exactly the two special nodes in this order. The selection is
            // cleared to null rather than set to either node.
            componentData.Clear();
            componentData.Add(com.ibm.team.scm.ui.searchdata.ComponentData.SelectAComponentNode);
            componentData.Add(com.ibm.team.scm.ui.searchdata.ComponentData.BrowseComponetNode);
            SelectedComponent = null;
        }

        /// <summary>
        /// Reset the component data to defaults.
        /// </summary>
        /// <returns>the new index of component data. Always 0</returns>
        public int ResetComponentData()
        {
            // Always returns 0, since the list is rebuilt from scratch.
            this.InitializeComponentData();
            return 0;
        }

        /// <summary>
        /// Reset all of the component data and set the new data to be selected.
        /// </summary>
        /// <param name="data">the new data to add to the collection</param>
        /// <returns>the new index of the data</returns>
        public int AddAndSelect(ComponentData data)
        {
            // A non-null item leaves the list as [data, BrowseComponetNode] with data selected at
            // index 0. A null item leaves the collection unchanged and only selects
            // SelectAComponentNode. Both paths return 0.
            if (data != null)
            {
                this.componentData.Clear();
                this.componentData.Add(com.ibm.team.scm.ui.searchdata.ComponentData.BrowseComponetNode);
                this.InsertAndSelectComponentData(data);
            }
            else
            {
                SelectedComponent = com.ibm.team.scm.ui.searchdata.ComponentData.SelectAComponentNode;
            }
            return 0;
        }

        /// <summary>
        /// Add the new data to the top of the combo box and make it
        /// the selected value. Note this should only be called when
        /// changing repositories..
        /// </summary>
        /// <param name="data">the new data to add to the collection</param>
        /// <returns>the new index of the data, which is always 0</returns>
        public int InsertAndSelectComponentData(ComponentData data)
        {
            // Inserting at index 0 pushes every existing entry down by one position.
            this.ComponentData.Insert(0, data);
            SelectedComponent = data;
            return 0;
        }

        /// <summary>
        /// Two distinct objects count as different whenever either ItemID is null, even if both are
        /// null, so such a change always notifies.
        /// </summary>
        private bool IsSameComponentData(ComponentData data1, ComponentData data2)
        {
            if (data1 == data2)
            {
                return true;
            }
            else if (data1 == null || data2 == null)
            {
                return false;
            }
            else if (data1.ItemID == null || data2.ItemID == null)
            {
                return false;
            }
            return data1.ItemID.Equals(data2.ItemID);
        }

        public UserData SelectedCreator
        {
            get { return selectedCreator; }
            set
            {
                bool isSame = IsSameCreator(selectedCreator, value);
                selectedCreator = value;
                if (!isSame)
                {
                    Notify("SelectedCreator");
                }
            }
        }

        public ObservableCollection<UserData> CreatorUserData
        {
            get { return creatorUserData; }
        }

        /// <summary>
        /// Adds the three special creator entries in the order AnyUser, CurrentUserNode,
        /// OtherUserNode.
        /// </summary>
        private void AddUserSelections()
        {
            if (creatorUserData != null)
            {
                creatorUserData.Add(UserData.AnyUser);
                creatorUserData.Add(UserData.CurrentUserNode);
                creatorUserData.Add(UserData.OtherUserNode);
            }
        }

        /// <summary>
        /// Reset the creator data to defaults.
        /// </summary>
        /// <returns>the new index of creator data. Always 0</returns>
        public int ResetCreatorData()
        {
            // Clearing first keeps the special entries from being added twice.
            this.creatorUserData.Clear();
            AddUserSelections();
            return 0;
        }

        /// <summary>
        /// Reset all of the creator data and add the given contributors, selecting them.
        /// </summary>
        /// <param name="contribList">the contributors to add to the collection</param>
        /// <returns>the new index of the data</returns>
        public int AddAndSelectUser(System.Collections.Generic.ICollection<ContributorWorkingCopy> contribList)
        {
            // Each contributor is inserted at index 0 and selected in turn, so the last one ends
            // up first and selected. For example, [A, B] yields [B, A, AnyUser, CurrentUserNode,
            // OtherUserNode] with B selected. A null or empty input leaves the list untouched and
            // selects AnyUser.
            if (contribList != null && contribList.Count > 0)
            {
                this.creatorUserData.Clear();
                AddUserSelections();
                foreach (ContributorWorkingCopy contrib in contribList)
                {
                    InsertAndSelectCreator(new UserData(contrib.ItemId, contrib.Name, contrib.UserId, OwnerType.CONTRIBUTOR));
                }
            }
            else
            {
                SelectedCreator = UserData.AnyUser;
            }
            return 0;
        }

        /// <summary>
        /// Add the new data to the top of the combo box and make it
        /// the selected value. Note this should only be called when
        /// changing repositories..
        /// </summary>
        /// <param name="data">the new data to add to the collection</param>
        /// <returns>the new index of the data, which is always 0</returns>
        public int InsertAndSelectCreator(UserData data)
        {
            this.CreatorUserData.Insert(0, data);
            SelectedCreator = data;
            return 0;
        }

        /// <summary>
        /// The creator setter notifies only if the previous selection was a different entry.
        /// </summary>
        public void SelectCurrentUser()
        {
            this.SelectedCreator = UserData.CurrentUserNode;
        }

        public void SelectAnyUser()
        {
            this.SelectedCreator = UserData.AnyUser;
        }

        /// <summary>
        /// Same rule as IsSameComponentData: same reference is equal, and a null ItemID on either
        /// side makes them different.
        /// </summary>
        private bool IsSameCreator(UserData data1, UserData data2)
        {
            if (data1 == data2)
            {
                return true;
            }
            else if (data1 == null || data2 == null)
            {
                return false;
            }
            else if (data1.ItemID == null || data2.ItemID == null)
            {
                return false;
            }
            return data1.ItemID.Equals(data2.ItemID);
        }

        /// <summary>
        /// Returns the baseline search criteria.
        /// </summary>
        /// <returns>the baseline search criteria</returns>
        public override AbstractSearchCriteria GetSearchCriteria()
        {
            BaselineSearchCriteria criteria = new BaselineSearchCriteria();
            // The pattern is trimmed, so a whitespace-only pattern leaves both the pattern and the
            // ignore-case flag unset on the criteria.
            if (NamePattern != null && NamePattern.Trim().Length > 0)
            {
                criteria.NamePattern = NamePattern.Trim();
                criteria.NamePatternIgnoreCase = this.NamePatternIgnoreCase;
            }

            // Special placeholder nodes never become a filter; only a real component does.
            if (SelectedComponent != null && SelectedComponent.IsSpecial == false)
            {
                criteria.Component = new ComponentAndBaselineFilter(SelectedComponent.ItemID, SelectedComponent.DisplayName);
            }

            // Building the creator dereferences SelectedRepository, so a repository must be
            // selected whenever the creator resolves to an id.
            string creatorItemId = GetCreatorItemId();
            if (!string.IsNullOrEmpty(creatorItemId))
            {
                criteria.Creator = new ContributorWorkingCopy(creatorItemId, SelectedRepository.GetRepository());
            }
            if (ModifiedBeforeDate != null)
            {
                criteria.ModifiedBeforeFilter = ModifiedBeforeDate.Value;
            }
            if (ModifiedAfterDate != null)
            {
                criteria.ModifiedAfterFilter = ModifiedAfterDate.Value;
            }

            // The array is sized to the count at this moment, and entries are filled in
            // enumeration order. Windows line breaks are normalized, so "a\r\nb" becomes "a\nb".
            // Null or empty values are copied unchanged.
            criteria.Filters = new ScmCustomAttributeFilter[CustomAttributesListSource.Count];
            int index = 0;
            foreach (CustomAttributeData customAttribute in CustomAttributesListSource)
            {
                ScmCustomAttributeFilter tempFilter = new ScmCustomAttributeFilter();
                tempFilter.Name = customAttribute.Name;
                string tempValue = customAttribute.Value;
                if (!string.IsNullOrEmpty(tempValue))
                {
                    tempValue = tempValue.Replace("\r\n", "\n");
                }
                tempFilter.StringValue = tempValue;
                criteria.Filters[index++] = tempFilter;
            }

            return criteria;
        }

        /// <summary>
        /// Resolves the creator selection to an item id. No selection or AnyUser gives null, which
        /// means no creator filter. CurrentUserNode asks the selected repository for its current
        /// user's id. Any other entry, including OtherUserNode, yields its own ItemID.
        /// </summary>
        private string GetCreatorItemId()
        {
            if (SelectedCreator == null || (SelectedCreator.IsSpecial && SelectedCreator.IsAnyUser))
            {
                return null;
            }
            else if (SelectedCreator.IsSpecial && SelectedCreator.IsCurrentUser)
            {
                return SelectedRepository.GetCurrentUserItemId();
            }
            else
            {
                return SelectedCreator.ItemID;
            }
        }
    }
}
