/*
 * The default section template, which wraps a single Expander. It re-raises that Expander's expand
 * and collapse as its own events with itself as sender, which lets a grid read the section item
 * from its DataContext. Changes to the content area's expansion are passed to the embedded control
 * through IExpanderEmbeddedControl.
 */
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.core.client;


namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Interaction logic for ExpanderDataTemplate.xaml
    /// </summary>
    public partial class ExpanderDataTemplate
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public ExpanderDataTemplate()
        {
            InitializeComponent();
            // The XAML must declare at least one merged dictionary, because the theme URI replaces
            // the source of the first one.
            Resources.MergedDictionaries[0].Source = ClientEnvironment.ThemeManager.GetResourceDictionaryUri();
            // The expand-all and collapse-all buttons stay hidden unless ShowExpandCollapseButtons
            // is called.
            expandAllButton.Visibility = Visibility.Hidden;
            collapseAllButton.Visibility = Visibility.Hidden;
        }

        public override void ShowExpandCollapseButtons()
        {
             expandAllButton.Visibility = Visibility.Visible;
            collapseAllButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Binds the item to the inner Expander only. This constructor does not load the theme
        /// dictionary.
        /// </summary>
        public ExpanderDataTemplate(AbstractExpanderItem item)
        {
            InitializeComponent();
            Section_Expander.DataContext = item;
            expandAllButton.Visibility = Visibility.Hidden;
            collapseAllButton.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Event Handler for expanding the menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpanderButton_Expanded(object sender, RoutedEventArgs e)
        {
            // Passes this template as sender, not the inner button, because the grid handlers read
            // the section item from the sender's DataContext.
            RaiseOnOnExpanderExpandedEvent(this, e);
        }

        /// <summary>
        /// Event Handler for collapsing the menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpanderButton_Collapsed(object sender, RoutedEventArgs e)
        {
            RaiseOnExpanderCollapsedEvent(this, e);
        }

        /// <summary>
        /// The Expander's content must implement IExpanderEmbeddedControl. Otherwise the as-cast
        /// gives null and the call throws.
        /// </summary>
        private void SectionContent_Expanded(object sender, RoutedEventArgs e)
        {
            (Section_Expander.Content as IExpanderEmbeddedControl).ExpandContent();
        }

        private void SectionContent_Collapsed(object sender, RoutedEventArgs e)
        {
            (Section_Expander.Content as IExpanderEmbeddedControl).CollapseContent();
        }

        public override Expander SectionExpander
        {
            get { return Section_Expander; }
        }
        
    }
}
