/*
 * Defines shared WPF routed commands for repository file actions. Each one pairs localized display
 * text with a fixed command name and this class as owner type. Command bindings match by command
 * instance, so handlers and menu items must reference these static objects and not new ones.
 */
using System.Windows.Input;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.filebrowser.resources;


namespace com.ibm.team.scm.ui.filebrowser.commands
{
    public class ShowFileCommands
    {

        public static RoutedUICommand CompareWithPrevious = new RoutedUICommand
        (ScmUILibraryCommonMessages.CompareWithPrevious, "CompareWithPrevious", typeof(ShowFileCommands));

        public static RoutedUICommand CompareWithLocal = new RoutedUICommand
        (ScmUILibraryCommonMessages.CompareWithLocal, "CompareWithLocal", typeof(ShowFileCommands));

        public static RoutedUICommand CompareWithOther = new RoutedUICommand
        (ScmUILibraryCommonMessages.CompareWithOther, "CompareWithOther", typeof(ShowFileCommands));

        public static RoutedUICommand OpenFile = new RoutedUICommand
        (ScmUILibraryCommonMessages.OpenFile, "OpenFile", typeof(ShowFileCommands));

        /// <summary>
        /// Unlike the others, its text comes from RepositoryBrowserResources; the snapshot and
        /// workspace menu contributions bind handlers to this command.
        /// </summary>
        public static RoutedUICommand ShowRepositoryFiles = new RoutedUICommand
        (RepositoryBrowserResources.ShowRepositoryFiles, "ShowRepositoryFiles", typeof(ShowFileCommands));

        public static RoutedUICommand OpenLocalFile = new RoutedUICommand
        (ScmUILibraryCommonMessages.OpenLocalFile, "OpenLocalFile", typeof(ShowFileCommands));

        public static RoutedUICommand OpenRemoteFile = new RoutedUICommand
        (ScmUILibraryCommonMessages.OpenRemoteFile, "OpenRemoteFile", typeof(ShowFileCommands));

        public static RoutedUICommand LoadAs = new RoutedUICommand
        (ScmUILibraryCommonMessages.LoadAs, "LoadAs", typeof(ShowFileCommands));

    }
}
