/*
 * Lays out section items as grid rows, each followed by a GridSplitter row, and applies the theme
 * dictionary at construction. DisplaySections rebuilds the whole grid from sectionCollection.
 * AddSection appends one section. HideSection, ShowSection and DeleteSection find a section's
 * template among the grid's children by its DataContext. Hiding saves the row height and expanded
 * state into the base class's maps, and showing reads them back, so the two are meant to be used
 * as a pair.
 */
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.foundation.core.client;


namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Interaction logic for FlexiGridExpander.xaml
    /// </summary>
    public partial class FlexiGridExpander : AbstractGridExpander
    {
        public FlexiGridExpander()
        {
            InitializeComponent();

            // The first merged dictionary declared in the XAML gets the current theme URI.
            Resources.MergedDictionaries[0].Source = ClientEnvironment.ThemeManager.GetResourceDictionaryUri();
        }

        public override void DisplaySections()
        {
            // Only the grid and the row map are reset. Saved heights and hidden-expanded records
            // in the base maps carry over into the rebuilt layout.
            ClearSectionGrid();
            rowDefinitionofSections.Clear();
            AbstractExpanderDataTemplate section;

            // Each item takes two rows, one for its template and one for its splitter, and a final
            // Auto row follows. With three items that gives seven rows: sections at 0, 2 and 4,
            // splitters at 1, 3 and 5, and the trailing row at 6.
            foreach (AbstractExpanderItem expanderItem in sectionCollection)
            {
                section = GetExpander();
                section.DataContext = expanderItem;
                if(expanderItem.IsShowExpanderControlTrue)
                    section.ShowExpandCollapseButtons();
                // MinHeight 25 stops a visible section row from being dragged below header size.
                RowDefinition rowDefinition = new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto),MinHeight = 25
                };
                SectionViewGrid.RowDefinitions.Add(rowDefinition);
                // Count - 1 is the index of the row just added.
                Grid.SetRow(section, SectionViewGrid.RowDefinitions.Count - 1);
                rowDefinitionofSections.Add(expanderItem, rowDefinition);
                SectionViewGrid.Children.Add(section);
                GridSplitter gridSplitter = GetGridSplitterforSection();
                // A collapsed section starts with its splitter turned off, matching what the
                // collapse handler does.
                gridSplitter.IsEnabled = expanderItem.Expanded;
                SectionViewGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = GridLength.Auto
                });
                Grid.SetRow(gridSplitter, SectionViewGrid.RowDefinitions.Count - 1);
                // The template keeps its splitter, so the expand and collapse handlers and the
                // hide and delete methods can reach it.
                section.ExpanderSplitter = gridSplitter;
                SectionViewGrid.Children.Add(gridSplitter);
                
                // HideSection finds the template by searching Children, so the template must
                // already be added when this runs.
                if (!expanderItem.SectionVisible)
                    HideSection(expanderItem);
            }
            SectionViewGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Auto
            });
        }
        
        /// <summary>
        /// Appends a section, its splitter row and one more Auto row below the existing rows, using
        /// the same two-row pattern as DisplaySections. It does not add the item to
        /// sectionCollection, and HideSection, ShowSection and DeleteSection return early for items
        /// missing from it.
        /// </summary>
        public override void AddSection(AbstractExpanderItem expanderItem)
        {
            var expander = GetExpander();
            expander.DataContext = expanderItem;
            RowDefinition rowDefinition = new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Auto),
                MinHeight = 25
            };
            SectionViewGrid.RowDefinitions.Add(rowDefinition);
            Grid.SetRow(expander, SectionViewGrid.RowDefinitions.Count - 1);
            rowDefinitionofSections.Add(expanderItem, rowDefinition);
            SectionViewGrid.Children.Add(expander);
            GridSplitter gridSplitter = GetGridSplitterforSection();
            gridSplitter.IsEnabled = expanderItem.Expanded;
            SectionViewGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Auto
            });
            Grid.SetRow(gridSplitter, SectionViewGrid.RowDefinitions.Count - 1);
            expander.ExpanderSplitter = gridSplitter;
            SectionViewGrid.Children.Add(gridSplitter);
            SectionViewGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Auto
            });
        }

        public override void DeleteSection(AbstractExpanderItem expanderItem)
        {
            // Items outside sectionCollection are ignored.
            if (!sectionCollection.Contains(expanderItem))
                return;
            // Holds the last template examined, so the check after the loop confirms it is
            // actually the match.
            AbstractExpanderDataTemplate currentSectionToDelete = null;
            foreach (var child in SectionViewGrid.Children)
            {
                if (child is AbstractExpanderDataTemplate)
                {
                    currentSectionToDelete = child as AbstractExpanderDataTemplate;
                    if (currentSectionToDelete.DataContext == expanderItem)
                    {
                        if (sectionHeightMap.ContainsKey(expanderItem))
                            sectionHeightMap.Remove(expanderItem);
                        if (expandedHiddenItems.Contains(expanderItem))
                            expandedHiddenItems.Remove(expanderItem);
                        // The template is collapsed and hidden before it leaves the grid.
                        currentSectionToDelete.SectionExpander.IsExpanded = false;
                        currentSectionToDelete.ExpanderSplitter.Visibility = Visibility.Hidden;
                        currentSectionToDelete.Visibility = Visibility.Hidden;
                        break;
                    }
                }
            }
            // If no template matched, the variable holds some other section, so the DataContext
            // check stops the wrong one from being removed. Removal happens after the loop so
            // Children is not changed while it is being enumerated.
            if (currentSectionToDelete != null && currentSectionToDelete.DataContext == expanderItem)
            {
                SectionViewGrid.Children.Remove(currentSectionToDelete.ExpanderSplitter);
                SectionViewGrid.Children.Remove(currentSectionToDelete);
                if (rowDefinitionofSections.ContainsKey(expanderItem))
                {
                    // The row definitions stay in the grid. Dropping MinHeight lets the empty row
                    // shrink to nothing.
                    rowDefinitionofSections[expanderItem].MinHeight = 0;
                    rowDefinitionofSections.Remove(expanderItem);
                }
            }
        }
        /// <summary>
        /// Saves the row's height and whether the section was open, then collapses and hides the
        /// section and its splitter. ShowSection can then undo all of it.
        /// </summary>
        public override void HideSection(AbstractExpanderItem expanderItem)
        {
            if (!sectionCollection.Contains(expanderItem))
                return;
            expanderItem.SectionVisible = false;
            foreach (var child in SectionViewGrid.Children)
            {
                if (child is AbstractExpanderDataTemplate)
                {
                    AbstractExpanderDataTemplate desiredChild = child as AbstractExpanderDataTemplate;
                    if (desiredChild.DataContext == expanderItem)
                    {
                        if (rowDefinitionofSections.ContainsKey(expanderItem))
                        {
                            RowDefinition section = rowDefinitionofSections[expanderItem];
                            // The height is saved before the row is collapsed and set to Auto, so
                            // ShowSection restores the previous size.
                            sectionHeightMap[expanderItem] = section.Height;
                        }
                        if (desiredChild.SectionExpander.IsExpanded)
                            expandedHiddenItems.Add(expanderItem);

                        desiredChild.SectionExpander.IsExpanded = false;
                        desiredChild.Visibility = Visibility.Hidden;
                        desiredChild.ExpanderSplitter.Visibility = Visibility.Hidden;
                        if (rowDefinitionofSections.ContainsKey(expanderItem))
                        {
                            RowDefinition row = rowDefinitionofSections[expanderItem];
                            // Without the minimum and with Auto height, the hidden row no longer
                            // holds its old or dragged size.
                            row.MinHeight = 0;
                            row.Height = GridLength.Auto;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Reverses HideSection. It reopens the section only if it was open when hidden, and
        /// restores the 25-pixel minimum and the saved height.
        /// </summary>
        public override void ShowSection(AbstractExpanderItem expanderItem)
        {
            if (!sectionCollection.Contains(expanderItem))
                return;

            expanderItem.SectionVisible = true;
            foreach (var child in SectionViewGrid.Children)
            {
                if (child is AbstractExpanderDataTemplate)
                {
                    AbstractExpanderDataTemplate desiredChild = child as AbstractExpanderDataTemplate;
                    if (desiredChild.DataContext == expanderItem)
                    {
                        // The record is removed as it is used, so a later hide and show cycle
                        // starts from the section's new state.
                        if (expandedHiddenItems.Contains(expanderItem))
                        {
                            expandedHiddenItems.Remove(expanderItem);
                            desiredChild.SectionExpander.IsExpanded = true;
                        }
                        desiredChild.Visibility = Visibility.Visible;
                        desiredChild.ExpanderSplitter.Visibility = Visibility.Visible;
                        if (rowDefinitionofSections.ContainsKey(expanderItem))
                        {
                            RowDefinition row = rowDefinitionofSections[expanderItem];
                            row.MinHeight = 25;
                            row.Height = sectionHeightMap.ContainsKey(expanderItem)
                                                ? sectionHeightMap[expanderItem]
                                                : new GridLength(1, GridUnitType.Auto);
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Templates are detached from their items before removal. The final Clear calls leave the
        /// grid with no children and no rows, whatever the loop removed.
        /// </summary>
        protected override void ClearSectionGrid()
        {
            if (SectionViewGrid.Children.Count > 0)
            {
                for (int idx = 0; idx < SectionViewGrid.Children.Count; idx++)
                {
                    UIElement childElt = SectionViewGrid.Children[idx];
                    if (childElt != null)
                    {
                        AbstractExpanderDataTemplate expander = childElt as AbstractExpanderDataTemplate;
                        if (expander != null)
                            expander.DataContext = null;
                        SectionViewGrid.Children.RemoveAt(idx);
                    }
                }
            }
            SectionViewGrid.Children.Clear();
            SectionViewGrid.RowDefinitions.Clear();
        }
        
    }
}
