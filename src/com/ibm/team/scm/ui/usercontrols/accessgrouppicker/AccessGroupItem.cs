/*
 * Wraps one access group's details as a row of the picker list; Name and ToString give that
 * group's name, or null when the item was built without details.
 */
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /// <summary>
    /// An access group in the picker's result list.
    /// </summary>
    public class AccessGroupItem
    {
        public AccessGroupItem(BasicAccessGroupDetails accessGroup)
        {
            AccessGroup = accessGroup;
        }

        public BasicAccessGroupDetails AccessGroup { get; private set; }

        public string Name
        {
            get { return AccessGroup != null ? AccessGroup.Name : null; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
