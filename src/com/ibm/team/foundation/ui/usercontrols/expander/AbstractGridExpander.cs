/*
 * Shared base for controls that stack expandable sections in grid rows, with splitters between
 * them. The subclass builds the rows and must record each section's row in
 * rowDefinitionofSections, because the expand and collapse handlers here only act on items found
 * in that map. Each template comes from GetExpander, which also hooks the template's expand and
 * collapse events to those handlers. The handlers then change row heights through the map. Heights
 * saved in sectionHeightMap let a row regain its size after it is collapsed, hidden or dragged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using com.ibm.team.foundation.core.events;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    public abstract class AbstractGridExpander : UserControl
    {
        /// <summary>
        /// Factory for section templates, so a subclass or caller can choose which template type
        /// each new section uses.
        /// </summary>
        public delegate AbstractExpanderDataTemplate ExpanderDataTemplateProvider ();

        /// <summary>
        /// Starts as GetDefaultExpander. GetExpander reads it on every call, so a replacement only
        /// affects sections created after it is assigned.
        /// </summary>
        public ExpanderDataTemplateProvider ExpanderTemplateProviderDelegate { get; set; }
        public  bool IsSectionContentCollapsable { get; set; }
        /// <summary>
        /// The items shown and the set that HideSection, ShowSection and DeleteSection check
        /// membership against.
        /// </summary>
        protected SectionCollection sectionCollection;
        /// <summary>
        /// Items that were expanded when they were hidden, so showing them again can reopen them.
        /// </summary>
        protected readonly List<AbstractExpanderItem> expandedHiddenItems;
        /// <summary>
        /// Last known row height per item, read back when a section is expanded, shown again or
        /// restored.
        /// </summary>
        protected readonly Dictionary<AbstractExpanderItem, GridLength> sectionHeightMap;
        /// <summary>
        /// Grid row that holds each item's template. Items missing from this map are ignored by the
        /// expand and collapse handlers.
        /// </summary>
        protected readonly Dictionary<AbstractExpanderItem, RowDefinition> rowDefinitionofSections;
        protected AbstractGridExpander()
        {
            expandedHiddenItems = new List<AbstractExpanderItem>();
            sectionHeightMap = new Dictionary<AbstractExpanderItem, GridLength>();
            rowDefinitionofSections = new Dictionary<AbstractExpanderItem, RowDefinition>();
            ExpanderTemplateProviderDelegate = GetDefaultExpander;
            sectionCollection = new SectionCollection();
        }
       
        /// <summary>
        /// Only swaps the collection reference. Nothing on screen changes until DisplaySections
        /// rebuilds the grid.
        /// </summary>
        public void UpdateSectionsData(SectionCollection sections)
        {
            sectionCollection = sections;
        }

        public abstract void DisplaySections();
        public abstract void AddSection(AbstractExpanderItem expanderItem);
        public abstract void DeleteSection(AbstractExpanderItem expanderItem);
        public abstract void HideSection(AbstractExpanderItem expanderItem);
        public abstract void ShowSection(AbstractExpanderItem expanderItem);
        protected abstract void ClearSectionGrid();

        protected AbstractExpanderDataTemplate GetExpander()
        {
            // Every template passes through here, so the collapse and expand handlers below fire
            // for each section the subclass creates.
            var expander = ExpanderTemplateProviderDelegate();
            expander.OnExpanderExpanded += expander_OnExpanderExpanded;
            expander.OnExpanderCollapsed += expander_OnExpanderCollapsed;
            return expander;
        }
        protected AbstractExpanderDataTemplate GetDefaultExpander()
        {
            return new ExpanderDataTemplate { HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Margin = new Thickness(1, 0, 1, 0) };
        }
        
        protected virtual GridSplitter GetGridSplitterforSection()
        {
            var gridSplitter = new GridSplitter();

            gridSplitter.ResizeDirection = GridResizeDirection.Rows;
            // PreviousAndNext makes a drag resize the section row above the splitter against the
            // row below it.
            gridSplitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            gridSplitter.ShowsPreview = true;
            gridSplitter.IsTabStop = false;
            gridSplitter.BorderBrush = Brushes.LightSteelBlue;
            gridSplitter.BorderThickness = new Thickness(1);
            gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            gridSplitter.VerticalAlignment = VerticalAlignment.Center;
            gridSplitter.Margin = new Thickness(1, 0, 1, 0);
            gridSplitter.IsTabStop = false;
            gridSplitter.MouseEnter += gridSplitter_MouseEnter;
            gridSplitter.MouseLeave += gridSplitter_MouseLeave;
            return gridSplitter;
        }
        protected void gridSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is GridSplitter)
            {
                (sender as GridSplitter).BorderBrush = Brushes.LightSteelBlue;
                (sender as GridSplitter).BorderThickness = new Thickness(1);
            }
        }
        /// <summary>
        /// After a drag, copies every section row's current height into sectionHeightMap. Later
        /// expand or show calls then restore the dragged sizes instead of older ones.
        /// </summary>
        protected virtual void gridSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (sender is GridSplitter)
            {
                foreach (var item in rowDefinitionofSections)
                {
                    sectionHeightMap[item.Key] = item.Value.Height;
                }
            }
        }
        protected void gridSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is GridSplitter)
            {
                (sender as GridSplitter).BorderBrush = Brushes.SteelBlue;
                (sender as GridSplitter).BorderThickness = new Thickness(2);
            }
        }

        /// <summary>
        /// The sender must be a template whose DataContext is a mapped item. The grid subclass sets
        /// that DataContext when it builds each section.
        /// </summary>
        protected virtual void expander_OnExpanderCollapsed(object sender, EventArgs e)
        {
            if (sender != null && sender is AbstractExpanderDataTemplate)
            {
                AbstractExpanderItem item = (sender as AbstractExpanderDataTemplate).DataContext as AbstractExpanderItem;
                if (item != null && rowDefinitionofSections.ContainsKey(item))
                {
                    RowDefinition rowDefinition = rowDefinitionofSections[item];

                    // This runs before the collapsing row is shrunk, so the first section can
                    // claim the freed space.
                    SetAboveSection(item, true);
                    // The current height is stored before the row becomes Auto, so expanding
                    // restores the size the user had.
                    sectionHeightMap[item] = rowDefinition.Height;
                    rowDefinition.Height = GridLength.Auto;
                    // A collapsed row has no content to resize, so its splitter is turned off.
                    if ((sender as AbstractExpanderDataTemplate).ExpanderSplitter != null)
                        (sender as AbstractExpanderDataTemplate).ExpanderSplitter.IsEnabled = false;                                  
                }
            }
        }
        /// <summary>
        /// Adjusts the first entry enumerated from rowDefinitionofSections, but only when it is
        /// another, expanded section and some height has been saved. With coverArea it fills the
        /// control minus 50 pixels (a 600-pixel-high control gives 550). Without it, the row goes
        /// back to its saved height, or to Auto.
        /// </summary>
        private void SetAboveSection(AbstractExpanderItem expanderItem, bool coverArea)
        {
            var firstSection = rowDefinitionofSections.First();
            if (!firstSection.Equals(default(KeyValuePair<AbstractExpanderItem, RowDefinition>))
                && firstSection.Key != expanderItem
                && firstSection.Key.Expanded
                && sectionHeightMap.Count > 0)
                firstSection.Value.Height = coverArea
                                                ? new GridLength(ActualHeight - 50, GridUnitType.Pixel)
                                                : sectionHeightMap.ContainsKey(firstSection.Key)
                                                    ? sectionHeightMap[firstSection.Key]
                                                    : new GridLength(1, GridUnitType.Auto);
        }

        protected virtual void expander_OnExpanderExpanded(object sender, EventArgs e)
        {
            if (sender != null && sender is AbstractExpanderDataTemplate)
            {
                AbstractExpanderItem item = (sender as AbstractExpanderDataTemplate).DataContext as AbstractExpanderItem;
                if (item != null && rowDefinitionofSections.ContainsKey(item))
                {
                    // Uses the saved height from the last collapse, hide or drag. A section that
                    // never had one sizes to its content.
                    rowDefinitionofSections[item].Height = sectionHeightMap.ContainsKey(item)
                        ? sectionHeightMap[item]
                        : new GridLength(1, GridUnitType.Auto);
                    SetAboveSection(item, false);
                    if ((sender as AbstractExpanderDataTemplate).ExpanderSplitter != null)
                        (sender as AbstractExpanderDataTemplate).ExpanderSplitter.IsEnabled = true;
                }
            }
        }
    }
}
