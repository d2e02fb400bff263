/*
 * Lets the user choose a link type and a global context for an artifact relationship. Link types
 * fill one combo with the first one preselected. Global contexts come from the sandbox's
 * preferences through GlobalContextUtil, which also reports a remembered choice. The action button
 * stays disabled until a context is selected. Picking an entry that has no context yet runs a
 * lookup through the filesystem REST client, and a lookup that yields nothing puts back the last
 * choice.
 */
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.ui.usercontrols;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;
using System.Windows;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for SelectArtifactRelationshipForLinkTypeDialog.xaml
    /// </summary>
    public partial class SelectArtifactRelationshipForLinkTypeDialog : RTCDialog
    {
        private FileLinkTypeDTO[] artifactTypes;
        private readonly ObservableCollection<FileLinkTypeDTO> artifactTypeData;
        private ObservableCollection<GlobalContextComboData> globalContextData;
        private GlobalContextPreferenceManager gcPreferenceManager;
        private string sandboxPath;
        private ITeamRepository repository;
        private GlobalContextComboData gcSelected;
        private IFilesystemRestClient client;

        public FileLinkTypeDTO SeletectItem
        {
            get
            {
                return this.artifactTypeCombo.SelectedItem as FileLinkTypeDTO;
            }
        }

        /// <summary>
        /// Null when no context has been chosen or the chosen entry has none; otherwise its
        /// location URI.
        /// </summary>
        public string SelectedGlobalContext
        {
            get
            {
                if (this.gcSelected == null || this.gcSelected.Context == null)
                {
                    return null;
                }
                return this.gcSelected.Context.LocationUri;
            }
        }

        public SelectArtifactRelationshipForLinkTypeDialog(FileLinkTypeDTO[] artifactTypes, string sandboxPath, ITeamRepository repository)
        {
            InitializeComponent();
            this.ButtonPanel.SetActionHandler(this);
            this.ButtonPanel.EnableActionButton = false;

            this.artifactTypes = artifactTypes;
            this.sandboxPath = sandboxPath;
            this.repository = repository;

            this.artifactTypeData = new ObservableCollection<FileLinkTypeDTO>();
            this.artifactTypeCombo.DataContext = this.artifactTypeData;

            foreach (FileLinkTypeDTO type in this.artifactTypes)
            {
                this.artifactTypeData.Add(type);
            }

            // An empty type array leaves the combo with no selection, so SeletectItem returns
            // null.
            if (this.artifactTypes.Length > 0)
            {
                this.artifactTypeCombo.SelectedIndex = 0;
            }

            this.gcPreferenceManager = new GlobalContextPreferenceManager(sandboxPath);
            this.gcSelected = null;
            this.globalContextData = GlobalContextUtil.FetchGlobalContexts(this.gcPreferenceManager, out this.gcSelected);
            this.globalContextCombo.DataContext = this.globalContextData;
            // Cleared before the handler is attached, so this reset does not run
            // OnGlobalContextChanged.
            this.globalContextCombo.SelectedIndex = -1;
            this.globalContextCombo.SelectionChanged += OnGlobalContextChanged;
            // With a remembered context, the dialog opens with it selected and the action already
            // enabled.
            if (this.gcSelected != null)
            {
                this.globalContextCombo.SelectedItem = this.gcSelected;
                this.ButtonPanel.EnableActionButton = true;
            }
        }

        private void OnGlobalContextChanged(object sender, SelectionChangedEventArgs e)
        {
            GlobalContextComboData data = this.globalContextCombo.SelectedItem as GlobalContextComboData;
            // An entry without a Context stands for choosing one; the REST client is created the
            // first time it is needed and reused for later choices.
            if (data != null && data.Context == null)
            {
                if (this.client == null)
                {
                    this.client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor());
                }
                // The context list is passed by ref, so the lookup can replace this field's
                // collection.
                data = GlobalContextUtil.SelectGlobalContext(this.repository, this.sandboxPath, this.gcPreferenceManager, ref this.globalContextData, this.client, this.Dispatcher);
            }
            // A null result leaves gcSelected and the button state unchanged and puts the previous
            // selection back in the combo.
            if (data == null)
            {
                this.globalContextCombo.SelectedItem = this.gcSelected;
                return;
            }

            this.gcSelected = data;
            this.globalContextCombo.SelectedItem = this.gcSelected;
            this.ButtonPanel.EnableActionButton = true;
        }
    }
}
