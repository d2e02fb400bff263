using System;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// The control showing one AbstractExpanderItem (its DataContext) in an expander grid: it
    /// tells the grid when its expander opens or closes, and keeps the grid splitter below it.
    /// </summary>
    public abstract class AbstractExpanderDataTemplate : UserControl
    {
        public event EventHandler OnExpanderExpanded;

        public event EventHandler OnExpanderCollapsed;

        public GridSplitter ExpanderSplitter { get; set; }

        public abstract Expander SectionExpander { get; }

        public virtual void ShowExpandCollapseButtons()
        {
        }

        protected void RaiseOnOnExpanderExpandedEvent(object sender, EventArgs e)
        {
            if (OnExpanderExpanded != null)
            {
                OnExpanderExpanded(sender, e);
            }
        }

        protected void RaiseOnExpanderCollapsedEvent(object sender, EventArgs e)
        {
            if (OnExpanderCollapsed != null)
            {
                OnExpanderCollapsed(sender, e);
            }
        }
    }
}
