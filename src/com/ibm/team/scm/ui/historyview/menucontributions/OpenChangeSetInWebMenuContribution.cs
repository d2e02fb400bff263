/*
 * Adds an item that opens a change set in the web client. The change set's web URI travels as the
 * command parameter. A static binding enables the command only for a non-empty string parameter
 * and opens it through the current web client UI provider.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.menucontributions {
    public class OpenChangeSetInWebMenuContribution : MenuContribution {
        public OpenChangeSetInWebMenuContribution () {
        }

        public override ContributedMenuItem CreateMenuItem(object element) {
            ChangeSetWrapper wrapper = element as ChangeSetWrapper;

            if (wrapper == null)
                return null;

            // The hint is nullable; a null hint does not equal TEAMS_URL, so change sets without a
            // hint still get the item.
            Nullable<WrapperViewContext> viewHint = wrapper.ViewHint;
            if (viewHint == WrapperViewContext.TEAMS_URL) {
                return null;
            }
        
            return new ContributedMenuItem {
                Command = HistoryCommands.OpenChangeSet,
                Header = HistoryCommands.OpenChangeSet.Text,
                MenuGroup = MenuGroup.OPEN,                
                CommandParameter = wrapper.GetWebURI(),
                CommandBindings = { CreateOpenChangesetInBrowserCommandBinding() },
                Relevance = 5
            };           
        }

        /// <summary>
        /// A new binding is created for each item, so every menu item carries its own pair of
        /// execute and can-execute handlers.
        /// </summary>
        private static CommandBinding CreateOpenChangesetInBrowserCommandBinding() {
            return new CommandBinding(
                HistoryCommands.OpenChangeSet,
                CmdExecuted_OpenChangesetInBrowser,
                CmdCanExecute_OpenBuildResult
                );
        }

        private static void CmdExecuted_OpenChangesetInBrowser(Object sender, ExecutedRoutedEventArgs e) {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(e.Parameter as String);
        }

        /// <summary>
        /// A null or empty URI, or a parameter that is not a string, leaves the command disabled.
        /// </summary>
        private static void CmdCanExecute_OpenBuildResult(Object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = ((e.Parameter is String) && !(String.IsNullOrEmpty((String) e.Parameter)));
        }
    }
}
