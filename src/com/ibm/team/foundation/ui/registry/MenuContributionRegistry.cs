/*
 * Process-wide registry that maps view element types to menu contributions. Registration is keyed
 * by exact Type, but lookup walks each non-null selected element's runtime type, its interfaces
 * and its base types. Each matching contribution is asked once to add items for the whole
 * selection.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.registry
{
    public class MenuContributionRegistry
    {
        public static readonly MenuContributionRegistry INSTANCE = new MenuContributionRegistry();

        /// <summary>
        /// Shared empty result for types that have no entry.
        /// </summary>
        private readonly MenuContribution[] EMPTY = new MenuContribution[0];
        private readonly IDictionary<Type, List<MenuContribution>> contextMenuContributions;

        private MenuContributionRegistry()
        {
            contextMenuContributions = new Dictionary<Type, List<MenuContribution>>();
        }

        public void AddContextMenuContribution(Type viewElementType, MenuContribution contribution)
        {
            if (!contextMenuContributions.ContainsKey(viewElementType))
            {
                // The list is created on first registration. Adding the same contribution twice
                // stores it twice, but the HashSet in the collection step still queries it only
                // once.
                contextMenuContributions[viewElementType] = new List<MenuContribution>();
            }
            contextMenuContributions[viewElementType].Add(contribution);
        }

        public void RemoveContextMenuContribution(Type viewElementType, MenuContribution contribution)
        {
            if (!contextMenuContributions.ContainsKey(viewElementType))
            {
                return;
            }
            contextMenuContributions[viewElementType].Remove(contribution);
        }

        public void RemoveAllContextMenuContributions(Type viewElementType)
        {
            if (!contextMenuContributions.ContainsKey(viewElementType))
            {
                return;
            }
            var count = contextMenuContributions[viewElementType].Count;
            // Empties the list but keeps the key in the dictionary.
            contextMenuContributions[viewElementType].RemoveRange(0, count);
        }

        private MenuContribution[] GetContextMenuContributions(Type viewElementType)
        {
            if (!contextMenuContributions.ContainsKey(viewElementType))
            {
                return EMPTY;
            }
            // Returns a copy, so callers iterate a snapshot rather than the live list.
            return contextMenuContributions[viewElementType].ToArray();
        }

        public ContributedMenuItem[] GetContextMenuItemContributions(Selection selection)
        {
            var result = new List<ContributedMenuItem>();
            CollectContextMenuItemContributions(selection, result);
            return result.ToArray();
        }

        /// <summary>
        /// Appends to menuItems and returns an array of the whole list, including any items it held
        /// before the call.
        /// </summary>
        public ContributedMenuItem[] CollectContextMenuItemContributions(Selection selection, List<ContributedMenuItem> menuItems)
        {
            // The set is shared across all elements, so a contribution that matches several
            // elements or types runs once and still receives the full selection.
            var querriedMenuContributions = new HashSet<MenuContribution>();
            foreach (object element in selection.SelectedElements)
            {
                if (element != null)
                {
                    CollectMenuItems(element.GetType(), selection, querriedMenuContributions, menuItems);
                }
            }
            return menuItems.ToArray();
        }

        private void CollectMenuItems(Type type, Selection elements, HashSet<MenuContribution> querriedMenuContributions, ICollection<ContributedMenuItem> result)
        {
            // Order: the type's own contributions first, then each interface, then the base type
            // recursively. For class B : A, I, this gives B's, then I's, then A's, ending with
            // object's. GetInterfaces also lists inherited interfaces, so types are revisited, and
            // the HashSet skips repeat calls.
            foreach (var contribution in GetContextMenuContributions(type))
            {
                if (querriedMenuContributions.Add(contribution))
                {
                    contribution.CreateMenuItems(elements, result);
                }
            }

            foreach (var interfaceType in type.GetInterfaces())
            {
                CollectMenuItems(interfaceType, elements, querriedMenuContributions, result);
            }

            var parentType = type.BaseType;
            if (parentType != null)
            {
                CollectMenuItems(parentType, elements, querriedMenuContributions, result);
            }
        }

        /// <summary>
        /// Total number of registrations across all types, with duplicates counted.
        /// </summary>
        public int Count
        {
            get {
                var count = 0;
                foreach (var value in contextMenuContributions.Values)
                {
                    count += value.Count;
                }
                return count; 
            }
        }
    }
}
