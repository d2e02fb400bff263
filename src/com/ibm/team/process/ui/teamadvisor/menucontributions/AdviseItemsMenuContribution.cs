/*
 * Offers a Remove menu entry for advice entries: when every selected element is an
 * AdviseDataWrapper, one item with a header, icon and ACTIONS group placement is added to the
 * caller's collection.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.teamadvisor.util;
using com.ibm.team.process.ui.teamadvisor.wrapper;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.resources;
using System.Windows;

namespace com.ibm.team.process.ui.teamadvisor.menucontributions
{
    public class AdviseItemsMenuContribution : MenuContribution
    {
        /// <summary>
        /// The item is offered only when every selected element is an AdviseDataWrapper.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(AdviseDataWrapper)))
            {
                // Returning here leaves the result collection as it was, so a mixed selection
                // shows no Remove entry.
                return;
            }

            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = TeamAdvisorResources.Remove_Menu;
            // GetImage returns null when the image cannot be built, so the item may appear without
            // an icon.
            item.Icon = ImageUtil.GetImage(ImageUtil.REMOVE_OBJ);
            item.MenuGroup = MenuGroup.ACTIONS;
            // Relevance orders the item within the ACTIONS group.
            item.Relevance = 50;
            
            result.Add(item);
        }
    }
}
