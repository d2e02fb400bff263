using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Fills a context menu with the items that MenuContributionRegistry has for a selection.
    /// </summary>
    public static class ContextMenuHelper
    {
        public static ContributedMenuItem[] GetContextMenuItemContributions(Selection selection)
        {
            return MenuContributionRegistry.INSTANCE.GetContextMenuItemContributions(selection);
        }

        public static void ContributeItemsToContextMenu(Selection selection, ContextMenu contextMenu)
        {
            ContributeItemsToContextMenu(selection, GetContextMenuItemContributions(selection), contextMenu);
        }

        /// <summary>
        /// Appends the items after what the menu holds: ordered by group, then by relevance
        /// (highest first), keeping the contribution order for equal ones, with a separator
        /// where the group changes and between the menu's own items and the first added one.
        /// </summary>
        public static void ContributeItemsToContextMenu(Selection selection, ContributedMenuItem[] items, ContextMenu contextMenu)
        {
            if (items == null || contextMenu == null)
            {
                return;
            }
            IEnumerable<ContributedMenuItem> ordered = items.Where(item => item != null)
                .OrderBy(item => item.MenuGroup)
                .ThenByDescending(item => item.Relevance);
            bool first = true;
            MenuGroup lastGroup = MenuGroup.TOP_LEVEL;
            foreach (ContributedMenuItem item in ordered)
            {
                bool needSeparator = first
                    ? contextMenu.Items.Count > 0 && !(contextMenu.Items[contextMenu.Items.Count - 1] is Separator)
                    : item.MenuGroup != lastGroup;
                if (needSeparator)
                {
                    contextMenu.Items.Add(CreateSeparator(item.MenuGroup));
                }
                contextMenu.Items.Add(item);
                lastGroup = item.MenuGroup;
                first = false;
            }
        }

        /// <summary>
        /// A separator that opens the given group.
        /// </summary>
        public static Separator CreateSeparator(MenuGroup group)
        {
            return new Separator { Tag = group };
        }
    }
}
