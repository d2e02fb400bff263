/*
 * Holds the state of a workspace and stream search form. It keeps observable owner and component
 * lists with their current selections, a search type shared by three radio-style properties, a
 * result limit and a baseline list. Each list holds special nodes: any user, current user, other
 * user and other team area for owners, and any component and browse for components. Real entries
 * are placed at the front, ahead of those nodes. The selection setters notify only when the
 * selection changes identity. GetSearchCriteria builds a new WorkspaceSearchCriteria from this
 * state and turns the special nodes into "no filter".
 */
using System;
using System.Collections.ObjectModel;

using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.searchdata;
using OwnerType = com.ibm.team.scm.ui.searchdata.OwnerType;
using com.ibm.team.scm.common;
using System.Collections.Specialized;

namespace com.ibm.team.scm.ui.searchui
{
    /// <summary>
    /// NamePattern, NamePatternIgnoreCase, SelectedRepository, CustomAttributesListSource,
    /// InitializeRepositoryData and Notify used below come from AbstractSearchCriteriaData.
    /// </summary>
    public class WorkspaceSearchCriteriaData : AbstractSearchCriteriaData
    {
        // ------------------------------------------------------------------------------------------------

        #region Owner Fields

        private readonly ObservableCollection<UserData> ownerData = new ObservableCollection<UserData>();

        private UserData selectedUser = null;

        /// <summary>
        /// Caches what UserData.AnyUser returns on first read, so every later reference comparison
        /// against AnyUser sees the same object.
        /// </summary>
        private UserData anyUser = null;

        public UserData SelectedUser
        {
            get
            {
                return selectedUser;
            }
            private set
            {
                // Notify fires only when IsSameUserData reports a change; re-selecting an
                // equivalent entry updates the field silently. For example, going from AnyUser to
                // a contributor with a different Type raises SelectedUser.
                bool sameType = IsSameUserData(selectedUser, value);
                selectedUser = value;
                if (!sameType)
                {
                    Notify("SelectedUser");
                }
            }
        }

        public UserData AnyUser
        {
            get
            {
                if (anyUser == null)
                {
                    anyUser = UserData.AnyUser;
                }
                return anyUser;
            }
        }

        public ObservableCollection<UserData> OwnerData
        {
            get { return this.ownerData; }
        }

        /// <summary>
        /// The same reference, or both null, counts as the same. Otherwise both values must be
        /// non-null with the same Type and equal non-null ItemIDs, so two distinct entries that
        /// both lack an ItemID count as different.
        /// </summary>
        private bool IsSameUserData(UserData data1, UserData data2)
        {
            if (data1 == data2)
            {
                return true;
            }
            if (data1 == null || data2 == null)
            {
                return false;
            }
            if (data1.Type != data2.Type)
            {
                return false;
            }
            if (data1.ItemID == null || data2.ItemID == null)
            {
                return false;
            }
            return data1.ItemID.Equals(data2.ItemID);
        }

        /// <summary>
        /// Appends the four special nodes in a fixed order and selects AnyUser. It does not clear
        /// the list, so the returned 0 is AnyUser's index only when the list was empty beforehand;
        /// callers clear the list first.
        /// </summary>
        private int InitializeOwnerData()
        {
            ownerData.Add(AnyUser);
            
            ownerData.Add(UserData.CurrentUserNode);

            ownerData.Add(UserData.OtherUserNode);

            ownerData.Add(UserData.OtherTeamPaArea);

            SelectedUser = AnyUser;

            return 0;
        }

        /// <summary>
        /// Leaves only the special nodes, with AnyUser selected at index 0.
        /// </summary>
        public int ResetOwnerData()
        {
            ownerData.Clear();
            return InitializeOwnerData();
        }

        public int AddAndSelectContributor(ContributorWorkingCopy contributor)
        {
            UserData data = new UserData(contributor.ItemId, contributor.Name, contributor.UserId, OwnerType.CONTRIBUTOR);
            return AddAndSelect(data);
        }

        /// <summary>
        /// Replaces the whole list with the given entry followed by the special nodes, so the entry
        /// always sits at the returned index 0. InitializeOwnerData briefly selects AnyUser first,
        /// so listeners can receive two SelectedUser notifications.
        /// </summary>
        public int AddAndSelect(UserData data)
        {
            ownerData.Clear();
            ownerData.Add(data);
            InitializeOwnerData();
            SelectedUser = data;

            return 0;
        }

        public int SelectAnyUser()
        {
            SelectedUser = AnyUser;
            return GetSelectedUserIndex();
        }

        /// <summary>
        /// An existing entry whose UserID matches the repository's current user id is reselected in
        /// place and its index returned. The match calls Equals on that id, so the id must be
        /// non-null.
        /// </summary>
        public int SelectCurrentUser(RepositoryInfo repository)
        {
            String userId = repository.GetCurrentUserId();

            // maybe currentUser is in the list already
            for (int i = 0; i < OwnerData.Count; i++)
            {
                UserData data = OwnerData[i];
                if (userId.Equals(data.UserID))
                {
                    SelectedUser = data;
                    return i;
                }
            }

            UserData currentUserData = new UserData(repository.GetCurrentUserItemId(), repository.GetCurrentUserName(), repository.GetCurrentUserId(), OwnerType.CONTRIBUTOR);

            // replace a previously added user at the top, else insert the current user there
            if (OwnerData[0] != AnyUser)
            {
                OwnerData[0] = currentUserData;
            }
            else
            {
                OwnerData.Insert(0, currentUserData);
            }

            SelectedUser = currentUserData;

            return 0;
        }

        public int SelectOtherUser(ContributorWorkingCopy contributor)
        {
            UserData data = new UserData(contributor.ItemId, contributor.Name, contributor.UserId, OwnerType.CONTRIBUTOR);
            return AddAndSelect(data);
        }

        /// <summary>
        /// Unlike AddAndSelect, this keeps the existing entries, so repeated calls stack entries at
        /// the front.
        /// </summary>
        public int InsertAndSelectUserData(UserData data)
        {
            OwnerData.Insert(0, data);
            SelectedUser = data;
            return 0;
        }

        /// <summary>
        /// A linear search by reference, so a distinct but equivalent UserData is not found;
        /// returns -1 when nothing is selected or the selection is not in the list.
        /// </summary>
        public int GetSelectedUserIndex()
        {
            if (SelectedUser == null)
            {
                return -1;
            }
            for (int i = 0; i < ownerData.Count; i++)
            {
                if (ownerData[i] == SelectedUser)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// No selection and the any-user node both yield null, meaning no owner filter. The
        /// current-user node is resolved against SelectedRepository at call time, so the filter
        /// follows the repository selected when the search is built.
        /// </summary>
        private OwnerFilter GetSelectedOwnerFilter()
        {
            UserData user = SelectedUser;
            if (user == null || user.IsAnyUser)
            {
                return null;
            }
            
            if (user.IsCurrentUser)
            {
                RepositoryInfo repository = SelectedRepository;
                return new OwnerFilter(repository.GetCurrentUserItemId(), repository.GetCurrentUserName(), 
                                       repository.GetCurrentUserId(), OwnerType.CONTRIBUTOR);
            }
            else
            {
                return new OwnerFilter(user.ItemID, user.Name, user.UserID, user.Type);
            }
        }
        #endregion
        // ------------------------------------------------------------------------------------------------

        #region Max Results Code

        private int maxResults = 0;

        /// <summary>
        /// Starts at 0 and notifies only when the value actually changes.
        /// </summary>
        public int MaxResults
        {
            get
            {
                return maxResults;
            }

            set
            {
                if (value != maxResults)
                {
                    maxResults = value;
                    Notify("MaxResults");
                }
            }
        }

        #endregion
        // ------------------------------------------------------------------------------------------------

        #region Component Fields

        private readonly ObservableCollection<ComponentData> componentData = new ObservableCollection<ComponentData>();

        public ObservableCollection<ComponentData> ComponentDataList
        {
            get { return this.componentData; }
        }

        private ComponentData anyComponent = null;

        /// <summary>
        /// Cached like AnyUser so that the reference checks in SetSelectedComponent and
        /// GetComponentIndex compare against a single object.
        /// </summary>
        public ComponentData AnyComponentNode
        {
            get
            {
                if (anyComponent == null)
                {
                    anyComponent = ComponentData.AnyComponentNode;
                }
                return anyComponent;
            }
        }

        private ComponentData browseComponents = null;

        public ComponentData BrowseComponentNode
        {
            get
            {
                if (browseComponents == null)
                {
                    browseComponents = ComponentData.BrowseComponetNode;
                }
                return browseComponents;
            }
        }

        private ComponentData selectedComponent = null;

        public ComponentData SelectedComponent
        {
            get
            {
                return selectedComponent;
            }            
            private set
            {
                // Follows the same rule as SelectedUser, but components are compared by ItemID
                // only, with no Type check.
                bool sameType = IsSameComponentData(selectedComponent, value);
                selectedComponent = value;
                if (!sameType)
                {
                    Notify("SelectedComponent");
                }
            }
        }

        private bool IsSameComponentData(ComponentData data1, ComponentData data2)
        {
            if (data1 == data2)
            {
                return true;
            }
            if (data1 == null || data2 == null)
            {
                return false;
            }
            if (data1.ItemID == null || data2.ItemID == null)
            {
                return false;
            }
            return data1.ItemID.Equals(data2.ItemID);
        }

        /// <summary>
        /// Unlike the owner list, this clears first, so the result is always exactly the two
        /// special nodes, with AnyComponentNode selected at index 0.
        /// </summary>
        private int InitializeComponentData()
        {
            this.componentData.Clear();
            componentData.Add(AnyComponentNode);
            componentData.Add(BrowseComponentNode);

            SelectedComponent = AnyComponentNode;

            return 0;
        }

        public int ResetComponentData()
        {
            return InitializeComponentData();
        }

        public int GetSelectedComponentIndex()
        {
            return GetComponentIndex(SelectedComponent);
        }

        private int GetComponentIndex(ComponentData data)
        {
            if (data == null)
            {
                return -1;
            }
            for (int i = 0; i < ComponentDataList.Count; i++)
            {
                if (ComponentDataList[i] == data)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the combo index to show. Null or the browse node resets the list to its two
        /// defaults and returns 0. The current selection and the any node keep the list and return
        /// their index. A listed entry is selected in place, and an unlisted one is inserted at
        /// index 0. For example, with [Any, Browse], passing a new component C gives [C, Any,
        /// Browse] and returns 0.
        /// </summary>
        public int SetSelectedComponent(ComponentData data)
        {
            // no data
            if (data == null)
            {
                return ResetComponentData();
            }

            // already selected
            if (data == SelectedComponent)
            {
                return GetSelectedComponentIndex();
            }

            // any component
            if (data == AnyComponentNode)
            {
                SelectedComponent = AnyComponentNode;
                return GetSelectedComponentIndex();
            }

            // component picker => reset combo box content to default
            if (data == BrowseComponentNode)
            {
                return ResetComponentData();
            }

            // is contained in the dropdown
            int pos = GetComponentIndex(data);
            if (pos >= 0)
            {
                SelectedComponent = data;
                return pos;
            }

            // is not already in dropdown list => add it at the top of the list
            componentData.Insert(0, data);
            SelectedComponent = data;
            return 0;
        }

        /// <summary>
        /// Baselines attached to the component filter; any change raises a BaselineList
        /// notification through the handler subscribed in the constructor.
        /// </summary>
        private readonly ObservableCollection<BaselineListDialogData> baselineList = new ObservableCollection<BaselineListDialogData>();

        public ObservableCollection<BaselineListDialogData> BaselineList
        {
            get { return this.baselineList; }
        }

        /// <summary>
        /// Special component nodes yield no component filter, as AnyUser does for owners; otherwise
        /// the filter carries the component together with the live BaselineList.
        /// </summary>
        private ComponentAndBaselineFilter GetSelectedComponentFilter()
        {
            ComponentData componentData = SelectedComponent;
            if (componentData == null || componentData.IsSpecial)
            {
                return null;
            }
            return new ComponentAndBaselineFilter(componentData, BaselineList);
        }
        #endregion
        // ------------------------------------------------------------------------------------------------

        #region Search Type Code

        private WorkspaceSearchCriteria.SearchType searchType = WorkspaceSearchCriteria.SearchType.STREAM;

        /// <summary>
        /// These three properties act as a radio group over searchType, which starts as STREAM.
        /// Only a true value does anything; false is ignored, because checking another option
        /// already clears this one.
        /// </summary>
        public bool IsWorkspacesChecked
        {
            get
            {
                return searchType == WorkspaceSearchCriteria.SearchType.WORKSPACE;
            }

            set
            {
                if (value)
                {
                    WorkspaceSearchCriteria.SearchType oldType = searchType;
                    searchType = WorkspaceSearchCriteria.SearchType.WORKSPACE;
                    // Both the new and the old type's property names are raised so that both bound
                    // controls refresh; for example, going from STREAM to WORKSPACE raises
                    // IsWorkspacesChecked and then IsStreamsChecked.
                    if (searchType != oldType)
                    {
                        FireTypeNotification(searchType);
                        FireTypeNotification(oldType);
                    }
                }
            }
        }

        public bool IsStreamsChecked
        {
            get
            {
                return searchType == WorkspaceSearchCriteria.SearchType.STREAM;
            }

            set
            {
                if (value)
                {
                    WorkspaceSearchCriteria.SearchType oldType = searchType;
                    searchType = WorkspaceSearchCriteria.SearchType.STREAM;
                    if (searchType != oldType)
                    {
                        FireTypeNotification(searchType);
                        FireTypeNotification(oldType);
                    }
                }
            }
        }

        public bool IsStreamsAndWorkspacesChecked
        {
            get
            {
                return searchType == WorkspaceSearchCriteria.SearchType.BOTH;
            }

            set
            {
                if (value)
                {
                    WorkspaceSearchCriteria.SearchType oldType = searchType;
                    searchType = WorkspaceSearchCriteria.SearchType.BOTH;
                    if (searchType != oldType)
                    {
                        FireTypeNotification(searchType);
                        FireTypeNotification(oldType);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a search type to the name of its Is...Checked property and raises it; the setters
        /// call it with both the new and the old type.
        /// </summary>
        private void FireTypeNotification(WorkspaceSearchCriteria.SearchType oldType)
        {
            if (oldType == WorkspaceSearchCriteria.SearchType.STREAM)
            {
                Notify("IsStreamsChecked");
            }
            else if (oldType == WorkspaceSearchCriteria.SearchType.WORKSPACE)
            {
                Notify("IsWorkspacesChecked");
            }
            else if (oldType == WorkspaceSearchCriteria.SearchType.BOTH)
            {
                Notify("IsStreamsAndWorkspacesChecked");
            }
        }

        #endregion
        // ------------------------------------------------------------------------------------------------

        #region Constructors

        public WorkspaceSearchCriteriaData()
        {
            // Builds the default owner and component lists with their any nodes selected, then
            // initializes the inherited repository data; the collection handlers are attached
            // last, so later edits raise notifications.
            InitializeOwnerData();
            InitializeComponentData();
            InitializeRepositoryData();
        
            // initialize custom attributes data
            CustomAttributesListSource.CollectionChanged += new NotifyCollectionChangedEventHandler(CustomAttributesListChanged);

            BaselineList.CollectionChanged += new NotifyCollectionChangedEventHandler(BaselineListChanged);
        }

        private void BaselineListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Notify("BaselineList");
        }

        /// <summary>
        /// Builds a new WorkspaceSearchCriteria on each call. The name pattern is trimmed and is
        /// set together with the ignore-case flag only when it is not blank; for example "  main "
        /// becomes "main", while "   " leaves both unset.
        /// </summary>
        public override AbstractSearchCriteria GetSearchCriteria()
        {
            WorkspaceSearchCriteria searchCriteria = new WorkspaceSearchCriteria();
            if (NamePattern != null && NamePattern.Trim().Length > 0)
            {
                searchCriteria.NamePattern = NamePattern.Trim();
                searchCriteria.NamePatternIgnoreCase = NamePatternIgnoreCase;
            }

            searchCriteria.Type = searchType;
            searchCriteria.Owner = GetSelectedOwnerFilter();
            searchCriteria.ComponentFilter = GetSelectedComponentFilter();

            // The array is sized to the attribute count and filled in list order, so an empty list
            // gives an empty array and not null.
            searchCriteria.Filters = new ScmCustomAttributeFilter[this.CustomAttributesListSource.Count];
            int filterCount = 0;
            foreach (CustomAttributeData customAttributeData in this.CustomAttributesListSource)
            {
                ScmCustomAttributeFilter filter = new ScmCustomAttributeFilter();
                filter.Name = customAttributeData.Name;

                string valueString = customAttributeData.Value;
                if (!string.IsNullOrEmpty(valueString))
                {
                    // Windows line breaks in values become plain newlines, so "a\r\nb" becomes
                    // "a\nb"; null or empty values pass through unchanged.
                    valueString = valueString.Replace("\r\n", "\n");
                }
                filter.StringValue = valueString;
                searchCriteria.Filters[filterCount++] = filter;
            }
            
            return searchCriteria;
        }
        #endregion
    }
}
