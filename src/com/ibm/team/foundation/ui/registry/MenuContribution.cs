/*
 * Base class for context-menu contributors. The registry passes the whole selection to
 * CreateMenuItems. By default an item is produced only for a single-element selection, through
 * CreateMenuItem, which returns null, meaning no item, unless overridden.
 */
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.registry
{
    public abstract class MenuContribution
    {
        public virtual ContributedMenuItem CreateMenuItem(object element)
        {
            return null;
        }

        public virtual void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // Selections with zero or several elements add nothing unless a subclass overrides
            // this method.
            if (selection.Count == 1)
            {
                var item = CreateMenuItem(selection.SelectedElements[0]);
                if (item != null)
                {
                    result.Add(item);
                }
            }
        }
    }
}
