/*
 * Holds one static RoutedUICommand per SCM entry of the build result menu. Each is built from a
 * menu string read from BuildUIResourceUtil, a fixed name and typeof(ScmBuildCommands) as owner.
 * The fields are created when the class is first used, so the resource strings are read then.
 */
using System.Windows.Input;
using com.ibm.team.build.ui;

namespace com.ibm.team.scm.build.commands
{
    /// <summary>
    /// The routed commands of the SCM entries in the build result menu; the handlers are bound by
    /// ScmBuildCommandHandler. Text is the menu string where the resources have one, else the
    /// command's name.
    /// </summary>
    public static class ScmBuildCommands
    {
        /// <summary>
        /// A CommandBinding reacts only to the command object it was made for. Menu items and the
        /// handler's bindings must therefore share these static instances rather than build new
        /// commands.
        /// </summary>
        public static readonly RoutedUICommand CompareBuilds = new RoutedUICommand(BuildUIResourceUtil.CompareBuilds_Menu, "CompareBuilds", typeof(ScmBuildCommands));
        public static readonly RoutedUICommand CompareWithLatestInStream = new RoutedUICommand(BuildUIResourceUtil.CompareWithLatestInStream_Menu, "CompareWithLatestInStream", typeof(ScmBuildCommands));
        public static readonly RoutedUICommand CompareWithSnapshot = new RoutedUICommand(BuildUIResourceUtil.CompareWithSnapshot_Menu, "CompareWithSnapshot", typeof(ScmBuildCommands));
        public static readonly RoutedUICommand CompareWithWorkspaceOrStream = new RoutedUICommand(BuildUIResourceUtil.CompareWithWorkspaceOrStream_Menu, "CompareWithWorkspaceOrStream", typeof(ScmBuildCommands));
        /// <summary>
        /// The text comes from NewStreamFromBuild_Menu, so this command's name and its resource key
        /// differ.
        /// </summary>
        public static readonly RoutedUICommand CreateNewStream = new RoutedUICommand(BuildUIResourceUtil.NewStreamFromBuild_Menu, "CreateNewStream", typeof(ScmBuildCommands));
        public static readonly RoutedUICommand NewWorksapceFromBuild = new RoutedUICommand(BuildUIResourceUtil.NewWorksapceFromBuild_Menu, "NewWorksapceFromBuild", typeof(ScmBuildCommands));
        public static readonly RoutedUICommand OpenBuildSnapshot = new RoutedUICommand(BuildUIResourceUtil.OpenBuildSnapshot_Menu, "OpenBuildSnapshot", typeof(ScmBuildCommands));
        public static readonly RoutedUICommand OpenRepoWorkspace = new RoutedUICommand(BuildUIResourceUtil.OpenRepoWorkspace_Menu, "OpenRepoWorkspace", typeof(ScmBuildCommands));
        /// <summary>
        /// Its relevance of 60 in the menu contribution puts it first among these entries.
        /// </summary>
        public static readonly RoutedUICommand ShowChangesForBuild = new RoutedUICommand(BuildUIResourceUtil.ShowChangesForBuild_Menu, "ShowChangesForBuild", typeof(ScmBuildCommands));
    }
}
