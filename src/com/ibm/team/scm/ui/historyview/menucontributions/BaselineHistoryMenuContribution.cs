/*
 * Builds the "show baselines" context-menu entry for a selected component. CreateMenuItem
 * contributes nothing unless the selection is a ComponentWrapper. Otherwise it creates a
 * BaselineHistoryHandler for that component, using the history view package given to the
 * constructor, and returns a top-level item that carries the handler's command binding.
 */
using System;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class BaselineHistoryMenuContribution : MenuContribution
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="historyViewPackage"></param>
        public BaselineHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {
            this.historyViewPackage = historyViewPackage;
        }
        #endregion

        /// <summary>
        /// Returns a contributed menu item for a selected <see cref="ComponentWrapper"/> item.
        /// </summary>
        /// <param name="element">Selection item.</param>
        /// <returns>A contributed menu item to be displayed in the context menu.</returns>
        public override ContributedMenuItem CreateMenuItem(Object element)
        {
            ComponentWrapper component = element as ComponentWrapper;
            // A null return means no item is contributed; a null element, or any element that is
            // not a ComponentWrapper, ends here.
            if (component == null)
            {
                return null;
            }

            // A new handler is built on each call, so the returned item acts on the component it
            // was built for.
            BaselineHistoryHandler handler = new BaselineHistoryHandler(historyViewPackage, component);          
            return new ContributedMenuItem()
            {
                Command = HistoryCommands.ShowBaselines,
                Header = ScmUIHistoryViewResources.ShowBaselines_Menu,
                CommandBindings = { handler.Binding },
                MenuGroup = MenuGroup.TOP_LEVEL,
                Relevance = 8,
                Icon = ImagePool.GetImage("baseline_obj.gif", "Objects/")
            };

        }

        #region Members

        /// <summary>
        /// Set once in the constructor and passed to every handler this contribution creates.
        /// </summary>
        private readonly IHistoryViewPackage historyViewPackage;
        #endregion

    }
}
