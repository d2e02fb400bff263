namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// The content of a DynamicContentExpanderItem: loaded when the section is first expanded,
    /// refreshed on demand, and told when to expand or collapse its own content. It reports busy
    /// through the delegate the item sets.
    /// </summary>
    public interface IExpanderEmbeddedControl
    {
        void LoadData();

        void Refresh();

        void RefreshFromCachedData();

        void ExpandContent();

        void CollapseContent();

        void SetControlStatusChangeDelegate(DynamicContentExpanderItem.SetEmbeddedControlStatus statusDelegate);

        void UpdatePreference(bool isUpdateChildrenTrue);
    }
}
