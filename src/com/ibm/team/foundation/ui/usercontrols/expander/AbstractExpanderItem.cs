using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// One section of an expander grid (e.g. the team dashboard): its header Name, the menu items
    /// of its header menu, whether it is expanded and shown, and its Priority (the place it takes
    /// in a SectionCollection, lowest first; -1 when none is given). The section's content comes
    /// from the subclasses.
    /// </summary>
    public abstract class AbstractExpanderItem : INotifyPropertyChanged
    {
        private string name;
        private bool expanded;
        private bool sectionVisible;
        private Visibility menuVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        protected AbstractExpanderItem(string headerName, List<Control> menuItemsToContribute, bool isExpanded, int placementPriority)
        {
            name = headerName;
            MenuItems = menuItemsToContribute;
            expanded = isExpanded;
            Priority = placementPriority;
            sectionVisible = true;
            menuVisible = menuItemsToContribute != null && menuItemsToContribute.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            ExpanderStyle = new ExpanderItemStyle();
        }

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); OnPropertyChanged("HeaderName"); }
        }

        /// <summary>
        /// The header text the section templates bind to: the Name.
        /// </summary>
        public string HeaderName
        {
            get { return Name; }
        }

        public List<Control> MenuItems { get; private set; }

        public int Priority { get; set; }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; OnPropertyChanged("Expanded"); }
        }

        public bool SectionVisible
        {
            get { return sectionVisible; }
            set { sectionVisible = value; OnPropertyChanged("SectionVisible"); }
        }

        public Visibility MenuVisible
        {
            get { return menuVisible; }
            set { menuVisible = value; OnPropertyChanged("MenuVisible"); }
        }

        /// <summary>
        /// Whether the section template shows its expand-all and collapse-all buttons.
        /// </summary>
        public bool IsShowExpanderControlTrue { get; set; }

        /// <summary>
        /// The look of the header (italic while the content is busy).
        /// </summary>
        public ExpanderItemStyle ExpanderStyle { get; private set; }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The header look of an expander section.
    /// </summary>
    public class ExpanderItemStyle
    {
        public ExpanderItemStyle()
        {
            FontStyle = FontStyles.Normal;
        }

        public FontStyle FontStyle { get; set; }
    }
}
