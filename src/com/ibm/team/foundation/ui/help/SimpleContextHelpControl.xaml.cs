namespace com.ibm.team.foundation.ui.help
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SimpleContextHelpControl.xaml
    /// The context help control is used to host spmn number of help sections
    /// Each help section has a header and a content area. All help sections need to be added
    /// to this control before the help panel is displayed
    /// </summary>
    public partial class SimpleContextHelpControl : UserControl
    {
        /// <summary>
        /// Backs the ItemsControl; created once in the constructor and never replaced, so the
        /// binding never has to be reset.
        /// </summary>
        private WorkerThreadObservableCollection<SimpleContextHelpSectionItem> sections;

        /// <summary>
        /// Constructor : Note that all the help sections that need to be displayed must be added to
        /// the object of this class
        /// </summary>
        public SimpleContextHelpControl()
        {
            InitializeComponent();
            // The collection itself is the DataContext, so the ItemsControl's {Binding} lists
            // every section through the section template.
            sections = new WorkerThreadObservableCollection<SimpleContextHelpSectionItem>();
            this.DataContext = sections;
        }

        /// <summary>
        /// API to add help sections to the help panel
        /// </summary>
        /// <param name="item"></param>
        public void AddHelpSection(SimpleContextHelpSectionItem item)
        { 
            sections.Add(item);
        }
    }
}
