/*
 * Static helpers for the build tree and results views. They find a tree node's project area by
 * walking up its parents, and send definition, engine and queue nodes to the shared build results
 * window. They also rebuild a node's children on the tree's dispatcher, pick icons and sort keys,
 * format engine labels, open URLs and do small conversions. None of them keeps state; every
 * results call reaches the window through BuildUIPackage.Instance.
 */
using System;
using System.Globalization;
using System.Windows.Threading;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.util
{
    /// <summary>
    /// Helpers of the build views: the project area of a tree node, the results/queue/activity
    /// window, icons and sort keys of tree nodes, links, and text formats.
    /// </summary>
    public static class BuildUtil
    {
        /// <summary>
        /// Walks up the parents to the team artifacts project area node and returns its project
        /// area; null when there is none.
        /// </summary>
        public static ProjectAreaWorkingCopy GetProjectArea(TreeItem item)
        {
            // The walk starts at the item itself, so a project area node passed in yields its own
            // handle; a null item skips the loop entirely.
            for (TreeItem current = item; current != null; current = current.Parent)
            {
                // The first TATreeItem ends the walk; if its handle is not a
                // ProjectAreaWorkingCopy, the as-cast returns null rather than searching further
                // up.
                if (current is TATreeItem)
                {
                    return current.Handle as ProjectAreaWorkingCopy;
                }
            }
            // Reached only when no node on the parent chain is a TATreeItem, including a null
            // item.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "No project area above the build tree item");
            return null;
        }

        private static BuildResultsListView ResultsView()
        {
            // Looked up on every call, not cached, so each Show method goes to whatever window the
            // package returns at that moment.
            return BuildUIPackage.Instance.GetBuildResultsWindow().UserControl;
        }

        public static void ShowBuildResults(BuildTreeViewItem item)
        {
            // A node whose handle is not a definition becomes null here, and
            // ShowBuildResultsWithTag then does nothing.
            ShowBuildResults(item.Handle as BuildDefinitionWrapper);
        }

        public static void ShowBuildResults(BuildDefinitionWrapper wrapper)
        {
            ShowBuildResultsWithTag(wrapper, null);
        }

        public static void ShowBuildResultsWithTag(BuildDefinitionWrapper wrapper, string tag)
        {
            if (wrapper != null)
            {
                // The plain ShowBuildResults overloads reach this with a null tag.
                ResultsView().LoadResults(wrapper, tag);
            }
        }

        public static void ShowBuildActivity(BuildTreeViewItem item)
        {
            // Nodes whose handle is not an engine are ignored without a message.
            BuildEngineWrapper engine = item.Handle as BuildEngineWrapper;
            if (engine != null)
            {
                ResultsView().LoadActivity(engine);
            }
        }

        public static void ShowBuildQueue(BuildTreeViewItem item)
        {
            ProjectAreaWorkingCopy projectArea = GetProjectArea(item);
            if (projectArea != null)
            {
                // The queue is keyed by the connection's repository URI plus the project area's
                // item id, both taken from the area found above the node.
                ResultsView().LoadQueue(projectArea.Parent.ConnectionInfo.RepositoryURI, projectArea.DTO.ItemId);
            }
        }

        /// <summary>
        /// Drops the node's children (on the tree's thread) and gives it the placeholder of its
        /// kind again, so its children are fetched anew on expansion.
        /// </summary>
        public static void RefreshBuildTreeItem(BuildTreeViewItem item, BuildTreeViewDataProvider provider, Dispatcher dispatcher)
        {
            if (item == null || provider == null)
            {
                return;
            }
            // Invoke runs the body on the tree's thread and blocks the caller until the node has
            // been cleared and refilled.
            dispatcher.Invoke(new Action(delegate
            {
                item.Clear();
                // Types with no case here, such as BUILD_ENGINE or BUILD_QUEUE, stay empty after
                // Clear.
                switch (item.Type)
                {
                    case BuildTreeItemType.BUILDS_FOLDER:
                        provider.AddBuildsFolderItemChildren(item);
                        break;
                    case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                        provider.AddBuildEngineFolderItemChildren(item);
                        break;
                    case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                        provider.AddBuildDefinitionFolderItemChildren(item);
                        break;
                    case BuildTreeItemType.BUILD_FOLDER:
                        provider.AddChildBuildFolderItemChildren(item);
                        break;
                }
            }));
        }

        public static Uri GetIconUri(BuildTreeItemType type)
        {
            switch (type)
            {
                case BuildTreeItemType.BUILDS_FOLDER:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_FOLDER_ICON);
                case BuildTreeItemType.BUILD_ENGINES_ROOT_FOLDER:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_FOLDER_ICON);
                case BuildTreeItemType.BUILD_DEFINITIONS_ROOT_FOLDER:
                // The root definitions folder and nested build folders share one icon.
                case BuildTreeItemType.BUILD_FOLDER:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_DEFINITION_FOLDER_ICON);
                case BuildTreeItemType.BUILD_ENGINE:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_ENGINE_ICON);
                case BuildTreeItemType.BUILD_QUEUE:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_QUEUE_ICON);
                // Definition nodes and any type not listed above fall here.
                default:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_DEFINITION_ICON);
            }
        }

        /// <summary>The icon of a definition after the status of its last completed build.</summary>
        public static Uri GetDefinitionIcon(string lastStatus)
        {
            // Matching is exact and case-sensitive; null or any other text falls to the plain
            // definition icon.
            switch (lastStatus)
            {
                case "OK":
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_STATUS_OK);
                case "WARNING":
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_STATUS_WARN);
                case "ERROR":
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_STATUS_ERROR);
                default:
                    return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_DEFINITION_ICON);
            }
        }

        /// <summary>
        /// Folders sort before definitions and engines; within a kind, by name ignoring case.
        /// </summary>
        public static void SetSortAttribute(BuildTreeViewItem item)
        {
            // The prefix decides order before the name: folder "Nightly" gets "0NIGHTLY" and
            // definition "alpha" gets "1ALPHA", so the folder sorts first even though 'A' precedes
            // 'N'.
            string prefix = (item.Type == BuildTreeItemType.BUILD_FOLDER) ? "0" : "1";
            // A null name counts as empty, leaving just the prefix as the key.
            item.SortAttribute = prefix + (item.Name ?? string.Empty).ToUpperInvariant();
        }

        /// <summary>The engine's id, followed by its state when it is not simply active.</summary>
        public static string GetEngineDisplayString(string id, BuildEngineStatusType status)
        {
            // Any non-ACTIVE status is appended in parentheses as the enum value's text, so
            // "engine1" becomes "engine1 (" + status + ")".
            return status == BuildEngineStatusType.ACTIVE ? id : String.Format(CultureInfo.CurrentCulture, "{0} ({1})", id, status);
        }

        public static void OpenBuildResultWebUI(string url)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

        public static void OpenURI(string url)
        {
            // Same path as OpenBuildResultWebUI: both go through the current web client UI
            // provider.
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

        public static void OpenURIWithExternalBrowser(string url)
        {
            // Unlike the two methods above, this hands the URL to the operating system shell,
            // which opens the default handler for it.
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>Times of the build service are milliseconds.</summary>
        public static long convertSecondsFromTimeVal(long milliseconds)
        {
            // Integer division truncates toward zero: 1999 gives 1 and -1500 gives -1.
            return milliseconds / 1000;
        }

        /// <summary>The line end between rows copied as text.</summary>
        public static string getTextDelimiter()
        {
            // Follows the platform, so on Windows rows are separated by "\r\n".
            return Environment.NewLine;
        }
    }
}
