using System;

namespace com.ibm.team.foundation.ui.filters
{
    /// <summary>
    /// A filter a viewer offers to the user: the IFilter doing the work, its id and display name,
    /// the group it is listed in (display, hide, scope or search), whether it starts enabled, its
    /// icon, and whether it excludes (rather than includes) the items it matches. Two filters with
    /// the same id are equal.
    /// </summary>
    public class ItemViewerFilter
    {
        public const string GROUP_DISPLAY = "GROUP_DISPLAY";
        public const string GROUP_HIDE = "GROUP_HIDE";
        public const string GROUP_SCOPE = "GROUP_SCOPE";
        public const string GROUP_SEARCH = "GROUP_SEARCH";

        public ItemViewerFilter(IFilter filter, string id, string name, string group, bool isEnabledByDefault, Uri imageUri)
        {
            Filter = filter;
            Id = id;
            Name = name;
            Group = group;
            IsEnabledByDefault = isEnabledByDefault;
            ImageUri = imageUri;
        }

        public IFilter Filter { get; private set; }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Group { get; private set; }

        public bool IsEnabledByDefault { get; set; }

        public Uri ImageUri { get; private set; }

        public bool IsExclusionFilter { get; set; }

        public override bool Equals(object obj)
        {
            ItemViewerFilter other = obj as ItemViewerFilter;
            return other != null && string.Equals(Id, other.Id);
        }

        public override int GetHashCode()
        {
            return Id == null ? 0 : Id.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
