/*
 * Builds WPF CommandBinding objects that tie each routed command in FeedsCommands to a newly made
 * handler instance. Each factory method creates one handler around the given tree view and passes
 * that handler's CmdExecuted and CmdCanExecute methods as the binding's executed and can-execute
 * delegates. The open-feed factory also passes the sender to its handler. Callers such as the feed
 * item context menu add the returned binding to a control's CommandBindings. The handler then
 * lives as long as that binding and acts on whatever the tree has selected when the command fires.
 */
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.feeds.handlers;

namespace com.ibm.team.feeds.commands
{
    class FeedsCommandHandler
    {
        public static CommandBinding CreateNewTeamSubscriptionCommandBinding(TreeView selectedTreeView)
        {
            // Each call makes its own handler, so every binding holds its own reference to the
            // tree view and no state is shared between bindings.
            NewTeamSubscriptionHandler newTeamSubscriptionHandler = new NewTeamSubscriptionHandler(selectedTreeView);
			return new CommandBinding(FeedsCommands.NewTeamEventSubscription, newTeamSubscriptionHandler.CmdExecuted, newTeamSubscriptionHandler.CmdCanExecute);
        }

        public static CommandBinding CreateRefreshCommandBinding(TreeView selectedTreeView)
        {
            RefreshFeedsFolderHandler refreshFeedsFolderHandler = new RefreshFeedsFolderHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.RefreshFeedsFolder, refreshFeedsFolderHandler.CmdExecuted, refreshFeedsFolderHandler.CmdCanExecute);
        }

        /// <summary>
        /// Unlike the other factories this one also takes the sender; the open handler keeps it
        /// only if it implements IFeedsToolWindowProvider.
        /// </summary>
        public static CommandBinding OpenFeedCommandBinding(object sender, TreeView selectedTreeView)
        {
            OpenFeedCommandHandler openFeedCommandHandler = new OpenFeedCommandHandler(sender, selectedTreeView);
            return new CommandBinding(FeedsCommands.OpenFeed, openFeedCommandHandler.CmdExecuted, openFeedCommandHandler.CmdCanExecute);
        }

        public static CommandBinding MarkFeedReadCommandBinding(TreeView selectedTreeView)
        {
            MarkFeedReadCommandHandler markFeedReadCommandHandler = new MarkFeedReadCommandHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.MarkFeedRead, markFeedReadCommandHandler.CmdExecuted, markFeedReadCommandHandler.CmdCanExecute);
        }

        public static CommandBinding DeleteFeedCommandBinding(TreeView selectedTreeView)
        {
            DeleteFeedCommandHandler deleteFeedCommandHandler = new DeleteFeedCommandHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.DeleteFeed, deleteFeedCommandHandler.CmdExecuted, deleteFeedCommandHandler.CmdCanExecute);
        }

        public static CommandBinding RefreshFeedCommandBinding(TreeView selectedTreeView)
        {
            RefreshFeedItemHandler refreshFeedItemHandler = new RefreshFeedItemHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.RefreshFeed, refreshFeedItemHandler.CmdExecuted, refreshFeedItemHandler.CmdCanExecute);
        }

        public static CommandBinding OpenFeedPropertiesCommandBinding(TreeView selectedTreeView)
        {
            OpenFeedPropertiesHandler openFeedPropertiesHandler = new OpenFeedPropertiesHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.OpenFeedProperties, openFeedPropertiesHandler.CmdExecuted, openFeedPropertiesHandler.CmdCanExecute);
        }

        /// <summary>
        /// Binds AddNewFeedSubscription to a handler whose can-execute always reports true, so this
        /// binding never disables its menu item.
        /// </summary>
        public static CommandBinding NewFeedSubscription(TreeView selectedTreeView)
        {
            AddFeedSubscriptionHandler addFeedHandler = new AddFeedSubscriptionHandler(selectedTreeView);
            return new CommandBinding(FeedsCommands.AddNewFeedSubscription, addFeedHandler.CmdExecuted, addFeedHandler.CmdCanExecute);
        }

    }
}
