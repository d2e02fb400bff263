/*
 * Declares the WPF routed UI commands for annotating a file and locating a change set, with
 * display text taken from resources and constants.
 */
using System.Windows.Input;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    public static class ScmUICommands
    {
        public static RoutedUICommand Annotate = new RoutedUICommand(ScmUIResources.Annotate_Title, "Annotate", typeof(ScmUICommands));

        public static RoutedUICommand locateChangeSet = new RoutedUICommand(SCMUIConstants.LOCATE_CHANGESET_ACTION, SCMUIConstants.LOCATE_CHANGESET_ACTION_NAME, typeof(ScmUICommands));
    }
}
