/*
 * Models a component inside a workspace, or on its own under an owner, and derives three display
 * strings from its name, baseline, lock state, owner and visibility. UpdateDisplayName builds
 * DisplayName and LongDisplayName, reading lock data from the parent workspace's properties
 * through ComponentLockDetailsFromScmPropertiesUtil, then calls SetDisplayNameWithVisibility. The
 * first two constructors and SetName run that whole chain, the Owner setter rebuilds only
 * LongDisplayName, and SetVisibility rebuilds only the visibility string. Changing BaselineId,
 * BaselineName or IsAtBaseline through their setters leaves the display strings unchanged until
 * SetName is called.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    public class ComponentWorkingCopy
    {
        private const string COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX = "scm.component.locked.by.";
        /// <summary>
        /// Arguments are name, baseline id, baseline name, owner name and the U+200E character,
        /// which fills {4}; for example Core, 12, Rel1 and Team A give Core, a space, U+200E, then
        /// (12: Rel1) (Team A).
        /// </summary>
        private const string COMPONENT_BASELINE_WITH_OWNER_FORMAT = "{0} {4}({1}: {2}) ({3})";
        /// <summary>
        /// Arguments are name, owner name and U+200E, so Core owned by Team A gives Core, a space,
        /// U+200E, then (Team A); the access format below has the same shape with the visibility
        /// text in place of the owner name.
        /// </summary>
        private const string COMPONENT_WITH_OWNER_FORMAT = "{0} {2}({1})";
        private const string COMPONENT_WITH_ACCESS_FORMAT = "{0} {2}({1})";
        private int baselineId;
        private string baselineName;
        private ComponentOwnerWorkingCopy owner;

        public string Name { get; private set; }
        public string ItemId { get; set; }
        public Workspace Parent { get; set; }
        public ITeamRepository Repository { get; set; }
        public string DisplayName { get; private set; }
        public string LongDisplayName { get; private set; }
        public string DisplayNameWithVisibility { get; private set; }

        public int BaselineId
        {
            get { return baselineId; }
            set { baselineId = value; }
        }

        public string BaselineName
        {
            get { return baselineName; }
            set { baselineName = value; }
        }

        public ComponentOwnerWorkingCopy Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                // Only LongDisplayName is rebuilt here; a null owner leaves the previous
                // LongDisplayName in place.
                ChangeOwnerInfoInName(owner);
            }
        }

        /// <summary>
        ///     The item Id of the owner of this component
        /// </summary>
        public string OwnerId { get; set; }

        public string Visibility { get; private set; }
        public string VisibilityDefersToItemId { get; private set; }
        public string VisibilityDefersToName { get; private set; }
        public string DisplayVisibility { get; private set; }

        /// <summary>
        /// UpdateDisplayName reads this to choose between the non-dirty and dirty baseline formats.
        /// </summary>
        public bool IsAtBaseline { get; set; }

        internal SourceArtifactVisibility SourceArtifactVisibility { get; private set; }

        public ComponentWorkingCopy(string componentId, string componentName, Workspace workspace, ITeamRepository repository, string ownerId,
            int baselineId, string baselineName, bool isAtBaseline, SourceArtifactVisibility visibility)
        {
            Parent = workspace;
            Repository = repository;
            Name = componentName;
            ItemId = componentId;
            this.baselineId = baselineId;
            this.baselineName = baselineName;
            OwnerId = ownerId;
            // Parent, the baseline fields and IsAtBaseline must be assigned before
            // UpdateDisplayName runs, because it reads all of them for the format choice and the
            // lock lookup.
            IsAtBaseline = isAtBaseline;
            Visibility = visibility.Visibility;
            VisibilityDefersToItemId = visibility.DefersToItemId;
            VisibilityDefersToName = visibility.OptionalDeferToName;
            SourceArtifactVisibility = visibility;
            UpdateDisplayName();
        }

        public ComponentWorkingCopy(ITeamRepository repository, string componentId, string componentName, SourceArtifactVisibility visibility,
            ComponentOwnerWorkingCopy owner)
        {
            Repository = repository;
            Name = componentName;
            ItemId = componentId;
            // The Owner setter runs while baselineName is still unset, and Parent is never set by
            // this constructor, so UpdateDisplayName below takes the no-baseline branch and
            // overwrites the LongDisplayName the setter built.
            Owner = owner;
            OwnerId = owner.OwnerId;
            Visibility = visibility.Visibility;
            VisibilityDefersToItemId = visibility.DefersToItemId;
            VisibilityDefersToName = visibility.OptionalDeferToName;
            SourceArtifactVisibility = visibility;
            UpdateDisplayName();
        }

        public ComponentWorkingCopy(ComponentWorkingCopy comp)
        {
            Parent = comp.Parent;
            Repository = comp.Repository;
            Name = comp.Name;
            ItemId = comp.ItemId;
            Owner = comp.Owner;
            OwnerId = comp.OwnerId;
            Visibility = comp.Visibility;
            VisibilityDefersToItemId = comp.SourceArtifactVisibility.DefersToItemId;
            VisibilityDefersToName = comp.SourceArtifactVisibility.OptionalDeferToName;
            SourceArtifactVisibility = comp.SourceArtifactVisibility;
            // Display strings are copied rather than rebuilt, so no lock lookup happens. Assigning
            // LongDisplayName here also replaces the value the Owner setter derived before the
            // baseline fields were copied.
            DisplayName = comp.DisplayName;
            LongDisplayName = comp.LongDisplayName;
            BaselineId = comp.BaselineId;
            BaselineName = comp.BaselineName;
            IsAtBaseline = comp.IsAtBaseline;
            SetDisplayNameWithVisibility();
        }

        /// <summary>
        /// Renaming reruns the whole display chain, so it also picks up the current baseline
        /// fields, IsAtBaseline and lock state from Parent.
        /// </summary>
        public void SetName(string newName)
        {
            Name = newName;
            UpdateDisplayName();
        }

        /// <summary>
        ///     Update the display name from the component name + baseline info
        /// </summary>
        private void UpdateDisplayName()
        {
            // A null or empty baseline name means no baseline part in the display name at all, and
            // the lock lookup only happens when a baseline name exists.
            if (!string.IsNullOrEmpty(baselineName))
            {
                //gets the locked by info from the scm.properties of the workspace
                var lockedBy = GetLockedByUserName();
                if (lockedBy != null)
                {
                    // This compares the lock's stored user id, not the user name found above, with
                    // the login display name.
                    if (IsLockedByLoggedInUser())
                    {
                        // The locked-by-me formats receive name, baseline id, baseline name and
                        // U+200E; the formats for a lock held by someone else also receive the
                        // locker's name, placed before U+200E.
                        DisplayName = string.Format((IsAtBaseline ? ScmCommonConstants.ComponentNonDirtyBaselineFormatLockedByMe
                            : ScmCommonConstants.ComponentDirtyBaselineFormatLockedByMe), Name, baselineId, baselineName, '\u200E');
                    }
                    else
                    {
                        DisplayName = string.Format((IsAtBaseline ? ScmCommonConstants.ComponentNonDirtyBaselineFormatWithLock
                            : ScmCommonConstants.ComponentDirtyBaselineFormatWithLock), Name, baselineId, baselineName, lockedBy, '\u200E');

                    }
                }
                else
                {
                    DisplayName = string.Format((IsAtBaseline ? ScmCommonConstants.ComponentNonDirtyBaselineFormat : ScmCommonConstants.ComponentDirtyBaselineFormat), Name, baselineId, baselineName, '\u200E');
                }
                
                // LongDisplayName starts as DisplayName, and when there is an owner it is replaced
                // by the owner format, which carries no lock or dirty state.
                LongDisplayName = DisplayName;
                if (Owner != null)
                {
                    LongDisplayName = string.Format(COMPONENT_BASELINE_WITH_OWNER_FORMAT, Name, baselineId, baselineName, Owner.OwnerName, '\u200E');
                }
            }
            else
            {
                DisplayName = Name;
                LongDisplayName = DisplayName;
                if (Owner != null)
                {
                    LongDisplayName = string.Format(COMPONENT_WITH_OWNER_FORMAT, Name, Owner.OwnerName, '\u200E');
                }
            }
            SetDisplayNameWithVisibility();
        }

        private void SetDisplayNameWithVisibility()
        {
            // Visibility text is appended only when both the raw visibility and its display string
            // are non-empty; otherwise the bare name is used, and DisplayVisibility keeps its
            // earlier value when Visibility is empty.
            if (!string.IsNullOrEmpty(Visibility))
            {
                DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(Visibility);
                if (!string.IsNullOrEmpty(DisplayVisibility))
                {
                    DisplayNameWithVisibility = string.Format(COMPONENT_WITH_ACCESS_FORMAT, Name, DisplayVisibility, '\u200E');
                    return;
                }
                DisplayNameWithVisibility = Name;
            }
            else
            {
                DisplayNameWithVisibility = Name;
            }
        }

        /// <summary>
        /// Checks in order: with an owner, the two project-scoped visibilities give the owner's
        /// optional project area name and team-area private scope gives the owner name; access
        /// group scope gives the stored defer-to name whether or not there is an owner; anything
        /// else gives null. Visibility must be non-null here, because each test calls Equals on it.
        /// </summary>
        public string GetDefersToNameForVisibility()
        {
            //if the visibility is owner based and this is owner based component working copy then current owner is the
            //right candidate to refer to.
            if (Owner != null)
            {
                if (Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE) ||
                    Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
                {
                    return Owner.OptionalProjectAreaName;
                }
            }
            if (Owner != null && Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                return Owner.OwnerName;
            }
            if (Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                return VisibilityDefersToName;
            }
            return null;
        }

        /// <summary>
        /// Replaces all visibility fields and rebuilds only DisplayNameWithVisibility, leaving
        /// DisplayName and LongDisplayName as they are.
        /// </summary>
        public void SetVisibility(SourceArtifactVisibility visibility)
        {
            Visibility = visibility.Visibility;
            VisibilityDefersToItemId = visibility.DefersToItemId;
            VisibilityDefersToName = visibility.OptionalDeferToName;
            SourceArtifactVisibility = visibility;
            if (!string.IsNullOrEmpty(Visibility))
            {
                DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(Visibility);
                DisplayNameWithVisibility = string.Format(COMPONENT_WITH_ACCESS_FORMAT, Name, DisplayVisibility, '\u200E');
            }
            else
            {
                DisplayNameWithVisibility = Name;
            }
        }

        /// <summary>
        /// Rebuilds LongDisplayName from the current name and baseline fields with the new owner's
        /// name. DisplayName is not touched, and a null owner changes nothing.
        /// </summary>
        private void ChangeOwnerInfoInName(ComponentOwnerWorkingCopy newOwner)
        {
            if (newOwner != null)
            {
                if (!string.IsNullOrEmpty(baselineName))
                {
                    LongDisplayName = string.Format(COMPONENT_BASELINE_WITH_OWNER_FORMAT, Name, baselineId, baselineName, newOwner.OwnerName, '\u200E');
                }
                else
                {
                    LongDisplayName = string.Format(COMPONENT_WITH_OWNER_FORMAT, Name, newOwner.OwnerName, '\u200E');
                }
            }
        }

        /// <summary>
        /// Gets the name of the user who has locked this component (if exists), returns null otherwise
        /// </summary>
        /// <returns>name of owner or null</returns>
        public string GetLockedByUserName()
        {
            // A component without a parent workspace has no properties to read, so it counts as
            // unlocked.
            if (Parent == null)
            {
                return null;
            }
            return ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserName(Parent.Properties, ItemId);
        }

        /// <summary>
        /// Gets the user id for the user who has locked this component (if exists), returns null otherwise
        /// </summary>
        /// <returns>user Id or null</returns>
        public string GetLockedByUserId()
        {
            if (Parent == null)
            {
                return null;
            }
            return ComponentLockDetailsFromScmPropertiesUtil.GetComponentLockedByUserId(Parent.Properties, ItemId);
        }

        /// <summary>
        /// Whether the logged in user is the one who locked this component
        /// </summary>
        /// <returns> true if locked by, false otherwise</returns>
        public bool IsLockedByLoggedInUser()
        {
            var repository = Repository;
            var userId = GetLockedByUserId(); ;
            // If any piece is missing (no lock, no repository, no connection info or no login
            // name), the result is false rather than an exception.
            if (userId == null || repository == null || repository.ConnectionInfo == null || repository.ConnectionInfo.LoginDisplayName == null)
            {
                return false;
            }
            // The match is exact, case-sensitive string equality between the login display name
            // and the lock's stored user id.
            return repository.ConnectionInfo.LoginDisplayName.Equals(userId);
        }
    }

    /// <summary>
    /// Utility class to find the ownership info and lock info from the scm.properties file
    /// </summary>
    public class ComponentLockDetailsFromScmPropertiesUtil
    {
        /// <summary>
        ///     Component locked by property prefix that can be appended to the component id to generate the unique key
        /// </summary>
        private const string COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX = "scm.component.locked.by.";

        /// <summary>
        /// Get the locked by user full name (if exists) for the given component Id
        /// </summary>
        /// <param name="properties">all the scm properties</param>
        /// <param name="componentId">component Id</param>
        /// <returns> user name if exists </returns>
        public static string GetComponentLockedByUserName(Property[] properties, string componentId)
        {
            // The key is the prefix followed by the component id, and only the first property with
            // exactly that key is used.
            var keyStr = COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX + componentId;
            foreach (var prop in properties)
            {
                if (prop.Key.Equals(keyStr))
                {
                    var value = prop.Value;
                    // The name is taken from the third newline-separated part when there is one,
                    // else the second, else the whole value: a, b and c joined by newlines give c,
                    // a and b give b, and a lone a gives a.
                    var valueParts = value.Split('\n');
                    if (valueParts.Length > 2)
                    {
                        return valueParts[2];
                    }
                    if (valueParts.Length > 1)
                    {
                        return valueParts[1];
                    }
                    return value;
                }
            }
            // Returns null when no key matches, including when the properties array is empty.
            return null;
        }

        /// <summary>
        /// Get the locked by id (if exists) for the given component Id
        /// </summary>
        /// <param name="properties">all the scm properties</param>
        /// <param name="componentId">component Id</param>
        /// <returns> user id if exists </returns>
        public static string GetComponentLockedByUserId(Property[] properties, string componentId)
        {
            var keyStr = COMPONENT_LOCKED_BY_PROPERTY_KEY_PREFIX + componentId;
            foreach (var prop in properties)
            {
                if (prop.Key.Equals(keyStr))
                {
                    var value = prop.Value;
                    // The id is always the second part. A value without a newline yields null, so
                    // IsLockedByLoggedInUser returns false for such a lock.
                    var valueParts = value.Split('\n');
                    if (valueParts.Length > 1)
                    {
                        return valueParts[1];
                    }
                    return null;
                }
            }
            return null;
        }
    }
}
