namespace com.ibm.team.foundation.ui.dialogs
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for AddToFolderDialog.xaml
    /// </summary>
    public partial class AddToFolderDialog : UserControl
    {
        /// <summary>
        /// Reference to the selected destination item 
        /// </summary>
        public TreeItem DestinationFolder { get; set; }

        /// <summary>
        /// Root items.
        /// </summary>
        private readonly WorkerThreadObservableCollection<TreeItem> rootItems;

        public WorkerThreadObservableCollection<TreeItem> RootItems
        {
            get
            {
                return this.rootItems;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AddToFolderDialog()
        {
            InitializeComponent();

            DestinationFolder = null;

            this.rootItems = new WorkerThreadObservableCollection<TreeItem>();

            // The tree's ItemsSource binds to this collection, so fill RootItems to populate the
            // tree.
            this.DataContext = this.rootItems;
            // The action button stays disabled until a folder is selected in OnItemSelected.
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;
        }

        /// <summary>
        /// Event handler for when an item is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tag keeps the element that raised the Selected event.
            this.TreeView_DestinationsFolders.Tag = e.OriginalSource;
            TreeItem i = (TreeItem)this.TreeView_DestinationsFolders.SelectedItem;
            // A null selection keeps the previous destination and button state; once enabled, the
            // action button is never disabled again here.
            if (i != null)
            {
                DestinationFolder = i;
                ButtonPanel.EnableActionButton = true;
            }
        }
    }
}
