/*
 * Dialog that edits one event section: its name and, through two child controls, its channel
 * selection and filters, all backed by a shared FeedListViewDataModel. The constructor fills the
 * name box, which can be edited only when the model marks the section as a news section.
 * UpdateDialogData must be called afterwards to give the model to the child controls and load
 * them. PerformAction, run on OK, renames the expander when the name actually changed. It sets
 * IsModified when the name or any channel or filter setting changed, so the caller can tell
 * whether to save.
 */
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols.expander;
using System.Windows.Controls;

namespace com.ibm.team.feeds.teamdashboard.configurecontrols
{
    /// <summary>
    /// Dialog for configuring the event section in RTC
    /// </summary>
    public partial class ConfigureEventSectionDialog : RTCDialog
    {
        // Models
        private readonly FeedListViewDataModel data;

        // Controls
        private AbstractExpanderItem expanderItem;

        public ConfigureEventSectionDialog(AbstractExpanderItem expander, FeedListViewDataModel dataModel)
        {
            InitializeComponent();
            expanderItem = expander;
            data = dataModel;

            ButtonPanel.SetActionHandler(this);
            SectionNameTextBox.Text = expander.Name;
            SectionNameTextBox.IsEnabled = data.IsnewsSection;
            this.Title = string.Format(FeedsResources.TeamDashboard_EventSectionDialogTitle, expander.Name);

        }

        public bool IsModified { get; set; }

        public bool IsChannelFiltersModified { get; set; }

        public void UpdateDialogData()
        {
            channelOption.SetDataModel(data);
            filterOption.SetDataModel(data);
            channelOption.RefreshData();
            filterOption.InitializeFilters();

            if (SectionNameTextBox.IsEnabled)
            {
                // The handler is attached after the constructor has set the text, so only the
                // user's own edits mark the dialog as modified.
                SectionNameTextBox.TextChanged += SectionNameTextBox_TextChanged;
            }
        }

        private void SectionNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsModified = true;
        }
        /// <summary>
        /// Action to be performed when OK of the dialog is pressed
        /// </summary>
        public override void PerformAction()
        {
            IsChannelFiltersModified = channelOption.IsModified || filterOption.IsModified;
            
            if (IsModified)
            {                
                if (!string.IsNullOrEmpty(SectionNameTextBox.Text) && !expanderItem.Name.Equals(SectionNameTextBox.Text))
                {
                    this.expanderItem.Name = SectionNameTextBox.Text;
                    
                }
                else
                {
                    // An empty name, or one equal to the current name, is not a rename. For
                    // example, typing and then restoring the original name leaves IsModified false
                    // unless channels or filters changed.
                    IsModified = false;
                }
            }

            if (IsChannelFiltersModified)
            {
                IsModified = true;
            }

            base.PerformAction();

        }
    }
}
