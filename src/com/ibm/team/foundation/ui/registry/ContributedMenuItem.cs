using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// A menu item that a MenuContribution adds to a context menu. ContextMenuHelper places the
    /// items by MenuGroup (a separator between groups) and, within a group, by Relevance (highest
    /// first).
    /// </summary>
    public class ContributedMenuItem : MenuItem
    {
        public MenuGroup MenuGroup { get; set; }

        public int Relevance { get; set; }
    }
}
