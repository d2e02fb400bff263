/*
 * Holds a component id and name for a list box. Name shows the owner in parentheses only while
 * Owner is non-empty.
 */
namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_ComponentWithOwnerItem
    {
        private string name;
        private string componentId;

        /// <summary>
        /// Index 2 puts the LRM before the parenthesised owner. For example, name "Core" with owner
        /// "Dev" gives "Core " followed by U+200E and then "(Dev)", which keeps the parentheses in
        /// left-to-right order next to bidirectional text.
        /// </summary>
        private const string COMPONENT_WITH_OWNER_FORMAT = "{0} {2}({1})";
        private const char LRM = (char)0x200E;

        #region Constructors
        public ListBox_ComponentWithOwnerItem(string componentId, string componentName)
        {
            this.name = componentName;
            this.componentId = componentId;
        }
        #endregion

        #region Properties

        public string Name
        {
            get {
                // Owner set to null or "" gives the bare component name.
                if (string.IsNullOrEmpty(Owner))
                {
                    return this.name;
                }

                return string.Format(COMPONENT_WITH_OWNER_FORMAT, this.name, this.Owner, LRM);
            }
        }

        public string Owner
        {
            get;
            set;
        }
        public string OwnerId
        {
            get;
            set;
        }

        public string Visibility
        {
            get;
            set;
        }

        public string ComponentId
        {
            get
            {
                return this.componentId;
            }
        }

        #endregion
    }
}
