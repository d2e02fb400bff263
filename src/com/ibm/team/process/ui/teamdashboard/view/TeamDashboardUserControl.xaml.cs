/*
 * Hosts the team dashboard. When the control loads, it asks the subscribers of the
 * dashboard-loaded event for sections in a background operation, stores them in the shared
 * SectionCollection and hands them to the FlexiGrid for layout. The new-query and new-event
 * handlers follow the same runner pattern: each passes in a delegate that raises the matching
 * mediator event. One sections collection backs the grid, the expand, collapse and refresh
 * commands and the Visible Sections menu. Each add or remove is therefore followed by
 * UpdateShowHideMenuItems. The background functions only return lists, and the completion
 * callbacks change the collection and the grid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.teamdashboard.resources;
using com.ibm.team.process.ui.teamdashboard.events;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamdashboard.view
{
    public partial class TeamDashboardUserControl : UserControl
    {
        /// <summary>
        /// The single list that the grid, the Visible Sections menu and the bulk commands iterate
        /// over. DeleteSection and NewSectionAdded keep it in step with what the grid shows.
        /// </summary>
        private readonly SectionCollection sections;
        /// <summary>
        /// Created once and passed to every section-producing event, both at load and when a
        /// section is added, so all sections are built with the same provider.
        /// </summary>
        private readonly ExpanderChildrenComputer sectionProvider;
        private const String TeamDashboardPreferenceFile = "teamdashboard.prefs";
        public DelegateToRaiseAddSectionEvent NewSectionEvent;
        /// <summary>
        /// This delegate type lets both add-section handlers share AddNewSectionInBackground and
        /// NewSectionAdded, with only the mediator event they raise being different.
        /// </summary>
        public delegate List<AbstractExpanderItem> DelegateToRaiseAddSectionEvent(ExpanderChildrenComputer sectionProvider, IProgressMonitor monitor);

        public TeamDashboardUserControl()
        {
            InitializeComponent();
            sections = new SectionCollection();
            // The persistence manager is created with the preferences file here, before any
            // section loads, so section code that runs later reads this file and not a lazily
            // created default.
            TeamDashboardPersistenceManager.CreateInstance(TeamDashboardPreferenceFile);
            // The section provider gets this control's Dispatcher.
            sectionProvider = new ExpanderChildrenComputer(Dispatcher);
            Loaded += OnTeamDashboardUserControlLoaded;
        }

        /// <summary>
        /// The section is removed from the grid and the menu is rebuilt even when it is not in the
        /// collection. In that case Remove returns false, and that false is what the caller gets.
        /// </summary>
        public bool DeleteSection(AbstractExpanderItem section)
        {
            FlexiGrid.DeleteSection(section);
            bool removeSuccess = sections.Remove(section);
            UpdateShowHideMenuItems();
            return removeSuccess;
        }

        /// <summary>
        /// runner.Run takes the background function, its input (the shared sections collection) and
        /// the completion callback. The progress text appears in the Visual Studio status bar while
        /// the load runs.
        /// </summary>
        private void OnTeamDashboardUserControlLoaded(object sender, RoutedEventArgs e)
        {
            IProgressViewer viewer = new VsStatusbarProgressViewer(this, TeamDashboardResources.TeamDashboardUserControl_Loading);
            OperationRunner<SectionCollection, List<AbstractExpanderItem>> runner = new OperationRunner<SectionCollection, List<AbstractExpanderItem>>(viewer);
            runner.Run(LoadSectionsInBackground, sections, SectionsLoaded);
        }

        /// <summary>
        /// Runs off the UI thread; clearing first makes a repeated load start from an empty
        /// collection.
        /// </summary>
        private List<AbstractExpanderItem> LoadSectionsInBackground(SectionCollection input, IProgressMonitor monitor)
        {
            input.Clear();
            // The returned list holds the sections produced by the handlers of the
            // dashboard-loaded event, all built with the shared section provider.
            return ProcessUIEventMediator.DefaultInstance.RaiseTeamDashboardLoadedEvent(sectionProvider, monitor);
        }

        /// <summary>
        /// The Loaded handler is removed only after a successful load, so a cancelled or failed
        /// load runs again the next time the control is loaded.
        /// </summary>
        private void SectionsLoaded(SectionCollection input, List<AbstractExpanderItem> result, Boolean isCancelled, Exception error)
        {
            if (isCancelled)
                return;

            // An error is only traced. The collection stays empty and the Loaded handler stays
            // attached, so the next Loaded event tries again.
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while loading Team Dashboard sections.\n" + error);
            }
            else if (result != null)
            {
                // The result is appended to the collection cleared in LoadSectionsInBackground.
                // DisplaySections then pushes the whole collection to the grid. A null result with
                // no error does nothing and also leaves the handler attached.
                input.AddList(result);

                // Display sections
                DisplaySections();
                Loaded -= OnTeamDashboardUserControlLoaded;
                return;
            }
        }

        // Add new sections to Team Dashboard
        private List<AbstractExpanderItem> AddNewSectionInBackground(DelegateToRaiseAddSectionEvent delegateToRaiseEvent, IProgressMonitor monitor)
        {
            // This function only invokes the delegate given as the runner input. That delegate
            // decides which kind of section is created.
            return delegateToRaiseEvent(sectionProvider, monitor);
        }

        private void NewSectionAdded(DelegateToRaiseAddSectionEvent input, List<AbstractExpanderItem> result, Boolean isCancelled, Exception error)
        {
            if (isCancelled)
                return;

            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while adding a new team dashboard section \n" + error);
            }
            else if (result != null)
            {
                // Unlike the initial load, the collection is not cleared here. Each new section is
                // appended and added to the grid one at a time instead of redisplaying all
                // sections.
                sections.AddList(result);
                foreach (AbstractExpanderItem section in result)
                {
                    FlexiGrid.AddSection(section);
                }
                UpdateShowHideMenuItems();
            }
        }

        /// <summary>
        /// Only dynamic sections that have been expanded before are refreshed, so sections never
        /// opened are not loaded.
        /// </summary>
        private void OnRefreshAll(object sender, RoutedEventArgs e)
        {
            foreach (AbstractExpanderItem section in sections)
            {
                // Refresh is defined only on dynamic sections, so static sections are skipped
                // here.
                if (section is DynamicContentExpanderItem)
                {
                    DynamicContentExpanderItem dynamicItem = section as DynamicContentExpanderItem;
                    if (dynamicItem.ExpandedEarlier)
                        dynamicItem.Refresh();
                }
            }
        }

        private void OnExpandAll(object sender, RoutedEventArgs e)
        {
            foreach (AbstractExpanderItem section in sections)
            {
                // Dynamic sections are expanded through their own type and all other sections
                // through the base type. Every section in the collection is expanded either way.
                if (section is DynamicContentExpanderItem)
                {
                    DynamicContentExpanderItem dynamicItem = section as DynamicContentExpanderItem;
                    dynamicItem.Expanded = true;
                }
                else
                    section.Expanded = true;
            }
        }

        private void OnCollapseAll(object sender, RoutedEventArgs e)
        {
            foreach (AbstractExpanderItem section in sections)
            {
                if (section is DynamicContentExpanderItem)
                {
                    DynamicContentExpanderItem dynamicItem = section as DynamicContentExpanderItem;
                    dynamicItem.Expanded = false;
                }
                else
                    section.Expanded = false;
            }
        }

        private void OnNewQuerySection(object sender, RoutedEventArgs e)
        {
            IProgressViewer viewer = new VsStatusbarProgressViewer(this, TeamDashboardResources.TeamDashboardUserControl_AddingSection);
            OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>> runner = new OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>>(viewer);

            // The anonymous method is the runner input and runs in the background through
            // AddNewSectionInBackground. The query-section event therefore fires there, with the
            // shared provider and the runner's monitor.
            runner.Run(AddNewSectionInBackground, delegate (ExpanderChildrenComputer sectionComputer, IProgressMonitor monitor)
            {
                return TeamDashboardEventMediator.Instance.RaiseAddNewQuerySectionEvent(sectionComputer, monitor);
            }, NewSectionAdded);
        }

        private void OnNewEventSection(object sender, RoutedEventArgs e)
        {
            IProgressViewer viewer = new VsStatusbarProgressViewer(this, TeamDashboardResources.TeamDashboardUserControl_AddingSection);
            OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>> runner = new OperationRunner<DelegateToRaiseAddSectionEvent, List<AbstractExpanderItem>>(viewer);

            // Same path as OnNewQuerySection, except that the mediator's event-section event is
            // raised.
            runner.Run(AddNewSectionInBackground, delegate (ExpanderChildrenComputer sectionComputer, IProgressMonitor monitor)
            {
                return TeamDashboardEventMediator.Instance.RaiseAddNewEventSectionEvent(sectionComputer, monitor);
            }, NewSectionAdded);
        }

        /// <summary>
        /// The grid gets the section data before it is told to display it. The menu is rebuilt last
        /// so that it reflects the same collection.
        /// </summary>
        private void DisplaySections()
        {
            FlexiGrid.UpdateSectionsData(sections);
            FlexiGrid.DisplaySections();
            UpdateShowHideMenuItems();
        }

        /// <summary>
        /// Rebuilds the whole Visible Sections menu from the current sections; call it after any
        /// add or remove so the menu matches them.
        /// </summary>
        public void UpdateShowHideMenuItems()
        {
            // Each call adds one item per section, so the old items are cleared first. Without
            // this, every rebuild would duplicate the menu entries.
            VisibleSectionsMenu.Items.Clear();
            foreach (AbstractExpanderItem item in sections)
            {
                string sectionName = item.Name;
                if (!String.IsNullOrEmpty(sectionName))
                {
                    // Null names stay null and empty names stay empty; only non-empty names are
                    // trimmed.
                    sectionName = sectionName.Trim();
                }
                MenuItem menuItem = new MenuItem
                {
                    Header = sectionName,
                    IsCheckable = true,
                    IsChecked = item.SectionVisible,
                    Tag = item
                };

                // Each new menu item gets the handler exactly once, because the previous items and
                // their handlers were removed by the Clear above.
                menuItem.Click += ShowItemMenuClick;
                VisibleSectionsMenu.Items.Add(menuItem);
            }
        }

        /// <summary>
        /// The visibility flag is set before the grid shows or hides the section, and dynamic
        /// sections then persist it through UpdatePreference(false).
        /// </summary>
        private void ShowItemMenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            // Tag holds the section stored in UpdateShowHideMenuItems. Any sender without such a
            // tag is ignored.
            if ((menuItem != null) && (menuItem.Tag != null) && (menuItem.Tag is AbstractExpanderItem))
            {
                ((AbstractExpanderItem)menuItem.Tag).SectionVisible = menuItem.IsChecked;

                // For a checkable WPF menu item, IsChecked has already been toggled when Click
                // fires. So it holds the new state, and both the flag and the grid follow that
                // state.
                if (menuItem.IsChecked)
                    FlexiGrid.ShowSection(menuItem.Tag as AbstractExpanderItem);
                else
                    FlexiGrid.HideSection(menuItem.Tag as AbstractExpanderItem);

                if (menuItem.Tag is DynamicContentExpanderItem)
                {
                    IExpanderEmbeddedControl childControl = (menuItem.Tag as DynamicContentExpanderItem).Control;
                    childControl.UpdatePreference(false);
                }
            }
        }
    }
}
