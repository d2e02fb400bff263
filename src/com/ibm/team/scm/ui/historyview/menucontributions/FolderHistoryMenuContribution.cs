/*
 * Builds the "show history" context-menu entry for a selected folder. CreateMenuItem accepts only
 * a FolderWrapper whose FolderItem and FolderItem.Name are both set. It wraps that selection in a
 * FolderHistoryHandler, which shares the history view package given to the constructor, and
 * returns a top-level item bound to the handler.
 */
using System;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    public class FolderHistoryMenuContribution : MenuContribution
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="historyViewPackage"></param>
        public FolderHistoryMenuContribution(IHistoryViewPackage historyViewPackage)
        {          
            this.historyViewPackage = historyViewPackage;
        }
        #endregion

        /// <summary>
        /// Returns a contributed menu item for a selected <see cref="FolderWrapper"/> item.
        /// </summary>
        /// <param name="element">Selection item.</param>
        /// <returns>A contributed menu item to be displayed in the context menu.</returns>
        public override ContributedMenuItem CreateMenuItem(Object element)
        {
            FolderWrapper wrapper = element as FolderWrapper;
            // The checks run left to right, so FolderItem is read only after wrapper is known to
            // be non-null, and Name only after FolderItem; failing any of them contributes no
            // item.
            if (wrapper == null || wrapper.FolderItem == null ||wrapper.FolderItem.Name == null)
            {
                return null;
            }

            FolderHistoryHandler handler = new FolderHistoryHandler(historyViewPackage, wrapper);           
            // The item is still added when the wrapper's context type id is "ChangeHistory", but
            // it is disabled; the comparison is an exact, case-sensitive string match.
            return new ContributedMenuItem()
            {
                Command = HistoryCommands.ShowHistoryView,
                Header = ScmUIHistoryViewResources.ShowHistory_Menu,
                CommandBindings = { handler.Binding },
                MenuGroup = MenuGroup.TOP_LEVEL,
                Relevance = 9,
                IsEnabled = (wrapper.ContextTypeId != "ChangeHistory"),
                Icon = ImagePool.GetImage("historyview.gif", "EnabledIcons/")
            };
            
        }

        #region Members

        /// <summary>
        /// Set once in the constructor and handed to each FolderHistoryHandler.
        /// </summary>
        private readonly IHistoryViewPackage historyViewPackage;
        #endregion

    }
}
