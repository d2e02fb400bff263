using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.build.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui.editors.buildresult
{
	/// <summary>
	/// Interaction logic for OverviewTab.xaml
	/// </summary>
    internal partial class OverviewTab : BuildEditorContributionTab
	{
		/// <summary>
		/// Create a tab item.
		/// </summary>
		public OverviewTab(BuildResultEditorData be_data) : base(com.ibm.team.build.resources.BuildUIResources.OverviewTab, be_data)
		{
			this.InitializeComponent();
        }
        
        /// <summary>
        /// Called when we need to initialize this tab 
        /// </summary>
        public override void Initialize()
        {
            DisableTab();

            /// STOP listening for changes automatically.
            this.Text_Tags.TextChanged -= this.Tags_TextChanged;
            // Handlers are detached while the data context is replaced, so filling the tags box
            // and checkbox from bound data does not mark the editor dirty.
            this.Delete_allowed_checkbox.Click -= new RoutedEventHandler(DeleteAllowed_Clicked);

            // The overview data is already on the editor data, so this tab loads without a
            // background fetch and is enabled right away.
            this.DataContext = BeData.BrOverviewViewOject;

            /// Resume listening for changes automatically.
            this.Text_Tags.TextChanged += this.Tags_TextChanged;
            // The checkbox Click handler is also attached in the XAML, and removing it before
            // adding it keeps exactly one subscription per Initialize call.
            this.Delete_allowed_checkbox.Click += new RoutedEventHandler(DeleteAllowed_Clicked);
                        
            EnableTab(); 
        }


        /// <summary>
        /// Enable the page to be dirtied when the tag values change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tags_TextChanged(object sender, TextChangedEventArgs e)
        {
          // Enable the page to be dirtied when the tag values change
              if (this.BeData != null)
              {
                  // Any text edit, including one that restores the previous value, marks the page
                  // dirty.
                  this.BeData.GetController().RaisePageDirty(sender, e);
              }
        }

        /// <summary>
        /// Enable the page to be dirtied when the delete allowed value changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteAllowed_Clicked(object sender, RoutedEventArgs e)
        {
            if (this.BeData != null)
            {
                this.BeData.GetController().RaisePageDirty(sender, e);
            }
        }

        /// <summary>
        /// Handler for contribution hyperlink click event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (e.Source == null)
            {
                return;
            }
            try
            {
                // Each hyperlink's Tag is bound to its row item; rows that are not contribution
                // view objects are ignored by the null check.
                var link = (e.Source as Hyperlink).Tag as BuildContributionViewObject;

                if(link != null)
                {
                    // Exceptions from the click action are traced, not rethrown, so a failing
                    // contribution does not break the editor.
                    link.Clicked();
                }
            }
            catch (Exception exn)
            {
                RTCTrace.Exception(exn);
            }
        }

        /// <summary>
        /// Do anything that should be done when closing this tab
        /// </summary>
		public override void Dispose()
		{
		}


        /// <summary>
        /// disables the entire tab
        /// </summary>
        public override void DisableTab()
        {
            IsEnabled = false;
        }

        /// <summary>
        /// enables the entire tab
        /// </summary>
        public override void EnableTab()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// Resizes columns so that they have proportionate widths.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contribution_list_view_SizeChanged(Object sender, SizeChangedEventArgs e)
        {
            try
            {
                ListView listView = sender as ListView;
                
                // Get listView.ActualWidth once, and store the result for future use
                GridView gridView = listView.View as GridView;
                // The scrollbar width is always subtracted, even when no scrollbar is showing, so
                // the columns never force a horizontal scrollbar.
                double width = listView.ActualWidth - SystemParameters.VerticalScrollBarWidth;

                // Lists are only two columns wide, and one of the columns is essentially a drop-down menu, and so
                // must be set to a very specific size to preserve the UI.
                double first_column_width = 0.3;
                double second_column_width = 1.0 - first_column_width;

                // Split 30/70; for a usable width of 500 the columns get 150 and 350.
                gridView.Columns[0].Width = first_column_width * width;
                gridView.Columns[1].Width = second_column_width * width;

            }
            catch (NullReferenceException exception)
            {
                // A sender that is not a ListView, or a view that is not a GridView, ends up here
                // and leaves the columns unchanged.
                RTCTrace.Exception(exception);
            }
            catch (IndexOutOfRangeException exception)
            {
                RTCTrace.Exception(exception);
            }
        }

    }
}
