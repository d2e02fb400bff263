/*
 * Provides the explorer toolbar: refresh, expand and collapse buttons wired to routed commands, a
 * help button, a save menu item and a filter box. The filter box shows placeholder text when
 * empty, tracked by FilterTextDummy. Typing restarts a 700 ms timer; on its tick, or when the
 * filter button is checked, TriggerFilter sends the trimmed text to the IChangeSetFilterProvider,
 * or removes the filter when the text is empty or the placeholder.
 */
using com.ibm.team.filesystem.ui.commands;
using System.Windows.Controls;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.ui.util;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

namespace com.ibm.team.filesystem.changeset.ui
{
    /// <summary>
    /// Interaction logic for ChangeSetToolBarPage.xaml
    /// </summary>
    public partial class ChangeSetToolBarPage : UserControl
    {
        /// <summary>
        /// Receives ApplyFilter and UnApplyFilter calls; the explorer view passes itself here.
        /// </summary>
        private IChangeSetFilterProvider filterProvider;

        /// <summary>
        /// True while the box shows the placeholder rather than user text; filter actions are
        /// skipped then.
        /// </summary>
        private bool FilterTextDummy;        
        /// <summary>
        /// Debounces typing so the filter runs once the text has been still for the interval.
        /// </summary>
        private DispatcherTimer delayTimer;

        public ChangeSetToolBarPage(IChangeSetFilterProvider filterProvider)
        {
            InitializeComponent();
            this.filterProvider = filterProvider;
            SetCommandBindings();

            // set up the help button tooltip and image
            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;
            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            buttonExpand.ToolTip = ChangeSetExplorerResources.Toolbar_ExpandAll_Tooltip;

            delayTimer = new DispatcherTimer();
            // Each text change restarts it, so typing "abc" quickly filters once, 700 ms after the
            // last key.
            delayTimer.Interval = System.TimeSpan.FromMilliseconds(700); // 0.7 sec
            delayTimer.Tick += new System.EventHandler(delayTimer_Tick);

            FilterTextDummy = true;
            // Starts with placeholder text and the filter button unchecked.
            FilterTextBox.Text = ChangeSetExplorerResources.FilterChangeExplorerMsg;
            ButtonFilter.IsChecked = false;
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.CHANGE_EXPLORER);
        }

        private void SetCommandBindings()
        {
            // Routed commands; the hosting view binds their handlers on its grid.
            refreshButton.Command = ChangeSetExplorerCommands.RefreshView;
            buttonExpand.Command = ChangeSetExplorerCommands.ExpandToolBarButton;
            buttonCollapse.Command = ChangeSetExplorerCommands.Collapse;
        }


        /// <summary>
        /// Puts the placeholder back, so any typed filter is dropped when the view returns to its
        /// message page.
        /// </summary>
        public void DisableFilteControls()
        {
            FilterTextDummy = true;
            FilterTextBox.Text = ChangeSetExplorerResources.FilterChangeExplorerMsg;
            FilterTextBox.IsEnabled = false;

            ButtonFilter.IsChecked = false;
            ButtonFilter.IsEnabled = false;
        }

        /// <summary>
        /// Only re-enables the controls; earlier filter text is not restored.
        /// </summary>
        public void EnableFilterContols()
        {   
            FilterTextBox.IsEnabled = true;
            ButtonFilter.IsEnabled = true;
        }

        public void DisableMenuItems()
        {
            m_SaveChangeLogMenuItem.IsEnabled = false;
        }

        public void EnableMenuItems()
        {
            m_SaveChangeLogMenuItem.IsEnabled = true;
        }

        /// <summary>
        /// Checking applies the filter at once instead of waiting for the timer; unchecking removes
        /// it. With the placeholder showing, the click is only marked handled.
        /// </summary>
        private void Button_Filter_OnClick(object sender, RoutedEventArgs e)
        {   
            if (!FilterTextDummy)
            {
                if (ButtonFilter.IsChecked == true)
                {   
                    // Do not wait for timer
                    TriggerFilter();
                }
                else
                {   
                    filterProvider.UnApplyFilter();                    
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Stops the timer first so a pending tick cannot apply the same text again. Text is
        /// trimmed: "  bug " is applied as "bug", and whitespace-only text passes isValidFiterText
        /// and is applied as an empty string.
        /// </summary>
        private void TriggerFilter()
        {
            if (FilterTextDummy!=true)
            {
                //Disable timer
                delayTimer.Stop();                 
                
                if(isValidFiterText())
                {
                    filterProvider.ApplyFilter(FilterTextBox.Text.Trim());
                }
                else
                {
                    filterProvider.UnApplyFilter();                    
                }
            }
        }

        private void delayTimer_Tick(object sender, System.EventArgs e)
        {
            //disable the timer
            delayTimer.Stop();   

            TriggerFilter();
        }

        /// <summary>
        /// Valid text checks the filter button and restarts the timer; empty or placeholder text
        /// unchecks it and removes the filter at once.
        /// </summary>
        private void Search_TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {        
            if (isValidFiterText()) 
            {
                FilterTextDummy = false;
                ButtonFilter.IsChecked = true;
                
                //If not enabled, enable it.
                if (delayTimer.IsEnabled != true)
                {
                    delayTimer.Start();
                }
                else
                {
                    delayTimer.Stop();
                    delayTimer.Start();
                }                
            }
            else
            {               
                ButtonFilter.IsChecked = false;
                filterProvider.UnApplyFilter();
            }
            e.Handled = true;
        }
        
        /// <summary>
        /// To check whether the filter text is valid or not.
        /// 
        /// Started with below scenarios:
        /// 1. It should not be null
        /// 2. It should not be dummy text.
        /// 
        /// </summary>
        private bool isValidFiterText()
        {
            // Invalid only when empty or exactly equal to the placeholder; a single space, or text
            // that merely contains the placeholder, counts as valid.
            return (!string.IsNullOrEmpty(FilterTextBox.Text)) && (!(ChangeSetExplorerResources.FilterChangeExplorerMsg.Equals(FilterTextBox.Text)));
        }

        /// <summary>
        /// Clears the placeholder on focus so the user types into an empty box.
        /// </summary>
        private void FilterTextBox_GotFocus_1(object sender, RoutedEventArgs e)
        {
            if (FilterTextDummy)
            {                
                FilterTextDummy = false;
                FilterTextBox.Text = string.Empty;
            }
            e.Handled = true;
        }

        private void FilterTextBox_LostFocus_1(object sender, RoutedEventArgs e)
        {   
            // Restores the placeholder only for a truly empty box; text of spaces stays as typed.
            if (string.IsNullOrEmpty(FilterTextBox.Text))
            {
                FilterTextDummy = true;
                ButtonFilter.IsChecked = false;
                FilterTextBox.Text = ChangeSetExplorerResources.FilterChangeExplorerMsg;
            }
            e.Handled = true;
        }
    }
}
