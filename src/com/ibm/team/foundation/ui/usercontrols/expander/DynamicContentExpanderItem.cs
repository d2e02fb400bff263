/*
 * A section item whose embedded control loads its data lazily, the first time the section is
 * expanded. After each change to Expanded, it also reports through the core events mediator. The
 * embedded control can mark itself busy through a delegate registered at construction, which
 * switches the header to italics. The shorter constructors fill in defaults: an empty menu list,
 * expanded set to true, and a placement priority of -1.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.foundation.core.events;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    public class DynamicContentExpanderItem : AbstractExpanderItem
    {
        public delegate void SetEmbeddedControlStatus(bool isBusy);

        private IExpanderEmbeddedControl control;
        /// <summary>
        /// Becomes true on the first expansion through this type's Expanded property, and stays
        /// true so LoadData runs only once.
        /// </summary>
        public bool ExpandedEarlier { get; private set; }

        public DynamicContentExpanderItem(string headerName, List<Control> menuItemsToContribute, IExpanderEmbeddedControl userControlToEmbed, bool isExpanded, int placementPriority)
            : base(headerName, menuItemsToContribute, isExpanded, placementPriority)
        {
            Control = userControlToEmbed;
            // Gives the embedded control a callback to ChangeStyle, so it can report busy and idle
            // states itself.
            Control.SetControlStatusChangeDelegate(ChangeStyle);
        }

        public DynamicContentExpanderItem(string headerName, IExpanderEmbeddedControl userControlToEmbed, bool isExpanded, int placementPriority)
            : this(headerName, new List<Control>(), userControlToEmbed, isExpanded, placementPriority)
        {
        }
        public DynamicContentExpanderItem(string headerName, List<Control> menuItemsToContribute, IExpanderEmbeddedControl userControlToEmbed, int placementPriority)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true, placementPriority)
        {
        }

        public DynamicContentExpanderItem(string headerName, IExpanderEmbeddedControl userControlToEmbed, int placementPriority)
            : this(headerName, userControlToEmbed, true, placementPriority)
        {
        }

        public DynamicContentExpanderItem(string headerName, List<Control> menuItemsToContribute, IExpanderEmbeddedControl userControlToEmbed)
            : this(headerName, menuItemsToContribute, userControlToEmbed, true, -1)
        {
        }

        public DynamicContentExpanderItem(string headerName, IExpanderEmbeddedControl userControlToEmbed)
            : this(headerName, userControlToEmbed, true, -1)
        {
        }
        
        public IExpanderEmbeddedControl Control
        {
            get { return control; }
            set
            {
                control = value;
                OnPropertyChanged("Control");
            }
        }

        /// <summary>
        /// This hides the base property rather than overriding it. Code holding the item as
        /// AbstractExpanderItem sets base.Expanded directly and skips the loading and notifications
        /// below.
        /// </summary>
        public new bool Expanded {
            get
            {
                return base.Expanded;
            }
            set
            {
                base.Expanded = value;
                // Reading Expanded after the base setter picks up whatever value the base actually
                // stored.
                if (Expanded && !ExpandedEarlier)
                {
                    ExpandedEarlier = true;
                    Control.LoadData();
                }
                // Raised on every set, including sets that don't change the state, so listeners
                // can re-lay out sections.
                CoreEventsMediator.DefaultInstance.OnExpanderItemExpandCollapse(new System.EventArgs());
                OnPropertyChanged("Expanded");
            }
        }
        public void Refresh()
        {
            Control.Refresh();
        }

        /// <summary>
        /// Only resizes controls that derive from UserControl. After resizing it asks the control
        /// to redraw from data it already holds, without fetching again.
        /// </summary>
        public void ChangeExpanderHeight(double height)
        {
            Control userControl = control as UserControl;
            if (userControl != null)
            {
                userControl.Height = height;
                control.RefreshFromCachedData();
            }
        }
        
        /// <summary>
        /// While busy, the header shows italics. Raising ExpanderStyle makes bound views pick up
        /// the changed font style.
        /// </summary>
        private void ChangeStyle(bool isBusy)
        {
            ExpanderStyle.FontStyle = isBusy ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            OnPropertyChanged("ExpanderStyle");
        }
        public string ExpanderToolTip { get; set; }
    }
}
