using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Find (Ctrl+F) in the Pending Changes view: searches the tree for the nodes whose name holds
    /// the view's search text and shows the first.
    /// </summary>
    public class FileSearchHandler : CommandHandler
    {
        private readonly AbstractPendingChangesControl control;

        public FileSearchHandler(AbstractPendingChangesControl control)
            : base(control, ApplicationCommands.Find)
        {
            this.control = control;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> nodes = control.GetVisibleNodes();
            return nodes != null && nodes.Count > 0 && !string.IsNullOrEmpty(control.GetSearchText());
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            control.FilterPendingChanges();
        }
    }
}
