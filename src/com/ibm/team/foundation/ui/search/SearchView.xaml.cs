using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.search.Commands;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        public event EventHandler ActivePageChanged;
        public event EventHandler<SearchViewLabelContentArgs> LabelContentSet;

        private SearchResultUserControl activeViewPage;
        private readonly SearchViewInitialPage initialPage;
        private readonly SearchToolBarPage toolbarPage;

        private ISearchInput currentInput;

        public SearchView()
        {
            InitializeComponent();
            currentInput = null;

            // Setting up the default controls.
            this.initialPage = new SearchViewInitialPage(this);
            this.toolbarPage = new SearchToolBarPage(this);
            this.searchViewGrid.Children.Add(this.toolbarPage);
            Grid.SetRow(this.toolbarPage, 0);

            // Set up the default (no results) page as the current page.
            SetActivePage(initialPage);

            // Subscribed after the first SetActivePage, so the initial page switch does not
            // trigger a requery.
            ActivePageChanged += delegate
            {
                // Forces WPF to re-evaluate CmdCanExecute, since switching pages changes whether
                // rerun is allowed.
                CommandManager.InvalidateRequerySuggested();
            };

            // Starts with the timestamp hidden until a search reports a refresh time.
            ClearRefreshTimeStamp();

        }

        /// <summary>
        /// Shows or hides the pin button and sets the tooltip of the rerun button.
        /// </summary>
        public void ResetToolbar(bool showPin, string refreshTooltip)
        {
            // hide pin button when coming from search in selection mode
            this.toolbarPage.PinInputButton.Visibility = this.toolbarPage.Separator_BeforePin.Visibility = showPin ? Visibility.Visible : Visibility.Collapsed;
            // Both the pin button and its separator share one visibility so no stray separator
            // remains.
            this.toolbarPage.rerunSearch.ToolTip = refreshTooltip;
        }

        /// <summary>
        /// Sets a custom page (empty search result page or custom page)
        /// as the current page.
        /// </summary>
        /// <param name="page">search result page to be displayed</param>
        public void SetActivePage(SearchResultUserControl page)
        {
            // Remove current active page.
            if (null != activeViewPage) { searchViewGrid.Children.Remove(activeViewPage); }

            // Set active page.
            activeViewPage = page;
            // The previous page was removed first, so row 1 only ever holds one page.
            this.searchViewGrid.Children.Add(this.activeViewPage);
            Grid.SetRow(this.activeViewPage, 1);
            this.activeViewPage.Focusable = true;
            // Focus is only taken if the page is focusable, hence the flag is set first.
            this.activeViewPage.Focus();

            if (null != ActivePageChanged) { ActivePageChanged(this, new EventArgs()); }

            // Runs on every page switch and never removes earlier bindings, so the grid collects
            // one rerun binding per switch.
            AddCommandBindings();
        }

        /// <summary>
        /// Sets the current page to the default "no results found" page.
        /// </summary>
        public void SetInitialPage()
        {
            SetActivePage(initialPage);
        }

        /// <summary>
        /// Getter to retrieve currently activate page.
        /// </summary>
        private SearchResultUserControl ActivePage
        {
            get { return activeViewPage; }
        }

        /// <summary>
        /// Sets the current page to the default "no results found" page with a custom message
        /// </summary>
        /// <param name="message"> Message to override the no results found message</param>
        public void SetInitialPage(string message)
        {
            SetActivePage(initialPage);
            // The message is set after switching, overriding the default text; the next default
            // SetInitialPage call does not restore it.
            initialPage.SetMessage(message);
        }

        /// <summary>
        /// Clears the search results view.
        /// </summary>
        private void ClearSearchResults()
        {
            SetActivePage(initialPage);
            ClearRefreshTimeStamp();
        }

        /// <summary>
        /// Display the search results for the given search input.
        /// </summary>
        /// <param name="searchInput">search input</param>
        public void ShowResults(ISearchInput searchInput)
        {
            // Stored before the null check, so a null input also clears the remembered input and
            // disables rerun.
            currentInput = searchInput;
            if (null == currentInput)
            {
                // A null input returns to the no-results page and hides the refresh time.
                ClearSearchResults();
            }
            else
            {
                // Results load into whatever page is active; on the initial page this only resets
                // the label and timestamp.
                activeViewPage.LoadResults(currentInput);
            }
        }

        /// <summary>
        /// Sets the lable content of SearchView. 
        /// If input is empty or null, Lable Content is set to "Search"
        /// Else Lable Content is set to "Search - " + message.
        /// </summary>
        /// <param name="message">it can be repository URL or any message</param>
        public void SetLabelContent(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                // With no handler attached the caption change is silently dropped.
                if (null != LabelContentSet) LabelContentSet(this, new SearchViewLabelContentArgs(UiUtilsResources.SearchViewCaption));
            }
            else
            {
                // For example, a message of "repo" gives the caption followed by " - repo".
                if (null != LabelContentSet) LabelContentSet(this, new SearchViewLabelContentArgs(string.Format("{0} - {1}", UiUtilsResources.SearchViewCaption, message))); 
            }
        }

        /// <summary>
        /// Updates the refresh timestamp.
        /// </summary>
        /// <param name="time">Time of refresh.</param>
        public void UpdateRefreshTimeStamp(DateTime time)
        {
            toolbarPage.UpdateLastRefreshMessage(DateUtils.FormatTimeToShortTime(time));
        }

        /// <summary>
        /// Clears the refresh timestamp, if present.
        /// </summary>
        public void ClearRefreshTimeStamp()
        {
            toolbarPage.UpdateLastRefreshMessage(null);
        }

        /// <summary>
        /// Adds command bindings to search view.
        /// </summary>
        private void AddCommandBindings()
        {
            searchViewGrid.CommandBindings.Add(new CommandBinding(
                    SearchCommands.RerunSearch,
                    new ExecutedRoutedEventHandler(this.CmdExecuted),
                    new CanExecuteRoutedEventHandler(this.CmdCanExecute)));
        }

        /// <summary>
        /// Re-runs new the search.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="args">event execution arguments</param>
        public void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // Rerun reuses the last input; failures are reported through the shared handler rather
            // than escaping the command.
            try
            {
                ShowResults(currentInput);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(UiUtilsResources.SearchViewCaption, UiUtilsResources.ErrorReRunningSearch, e);
            }
            // Marked handled even after a failure so the routed command stops here.
            args.Handled = true;
        }

        /// <summary>
        /// Tells whether we can execute the re-run operation. Criteria is this:
        /// 1. We must not be on the initial page.
        /// 2. We must have a previous search input.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event argument</param>
        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Rerun needs both a stored input and a results page other than the initial page.
            e.CanExecute = null != currentInput && (activeViewPage != initialPage);
        }

        /// <summary>
        /// Is this page user pinned.
        /// </summary>
        public bool IsPinned
        {
            get
            {
                return toolbarPage.IsPagePinned();
            }
        }

        /// <summary>
        /// Only the active page is disposed; the initial page is not disposed unless it is active.
        /// </summary>
        public void Dispose()
        {
            // Clearing the event drops references held by label subscribers.
            LabelContentSet = null;
            if (null != activeViewPage)
            {
                activeViewPage.Dispose();
            }
        }
    }
}
