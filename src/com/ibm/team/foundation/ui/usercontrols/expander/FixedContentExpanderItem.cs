/*
 * A section item that embeds an existing UserControl directly, with no lazy loading or busy
 * styling. The chained constructors fill in an empty menu list, expanded set to true, and priority
 * -1 when these are left out.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    public class FixedContentExpanderItem:AbstractExpanderItem
    {
        private UserControl control;

        public FixedContentExpanderItem(string headerName, List<Control> menuItemsToContribute, UserControl userControlToEmbed, bool isExpanded, int placementPriority)
            : base(headerName, menuItemsToContribute, isExpanded, placementPriority)
        {
            Control = userControlToEmbed;
        }

        public FixedContentExpanderItem(string headerName, UserControl userControlToEmbed,bool isExpanded, int placementPriority)
            : this(headerName, new List<Control>(), userControlToEmbed,isExpanded, placementPriority)
        {
        }

        public FixedContentExpanderItem(string headerName, List<Control> menuItemsToContribute, UserControl userControlToEmbed, int placementPriority)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true, placementPriority)
        {
        }

        public FixedContentExpanderItem(string headerName, UserControl userControlToEmbed, int placementPriority)
            : this(headerName, userControlToEmbed, true, placementPriority)
        {
        }

        public FixedContentExpanderItem(string headerName, List<Control> menuItemsToContribute, UserControl userControlToEmbed)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true, -1)
        {
        }

        public FixedContentExpanderItem(string headerName, UserControl userControlToEmbed)
            : this(headerName, userControlToEmbed, true, -1)
        {
        }
        
        public UserControl Control
        {
            get { return control; }
            set
            {
                control = value;
                // Raising the change lets views bound to Control swap in the new embedded control.
                OnPropertyChanged("Control");
            }
        }
    }
}
