/*
 * Turns the compile results of a build into tree items and filters them for display.
 * CreateRootItems builds every item once, recursing through packages down to one leaf per error or
 * warning, and keeps the roots. GetRootItems then refills each shown item's visible children from
 * its full Children list according to the flags. So after SetFlags, a call to GetRootItems filters
 * the kept tree again with no new fetch, while a non-null list passed to CreateRootItems replaces
 * the tree.
 */
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Builds the compile results tree: components, packages, source files and their errors and
    /// warnings. The whole tree is built from the fetched contributions at once and kept, so the
    /// filters (successful compilations, warnings) are applied again without another fetch.
    /// </summary>
    public sealed class CompileDataProvider
    {
        /// <summary>
        /// Both flags start false, so until SetFlags runs only items with errors are shown.
        /// </summary>
        private bool _showSuccessful;
        private bool _showWarnings;
        private readonly List<CompileTreeViewItem> _rootItems = new List<CompileTreeViewItem>();
        private readonly BuildResultWrapper _brWrapper;

        public CompileDataProvider(BuildResultWrapper wrapper)
        {
            _brWrapper = wrapper;
        }

        /// <summary>
        /// Only stores the flags; the shown tree changes when GetRootItems is next called.
        /// </summary>
        public void SetFlags(bool showSuccessful, bool showWarnings)
        {
            _showSuccessful = showSuccessful;
            _showWarnings = showWarnings;
        }

        public List<TreeItem> CreateRootItems(List<CompileComponentWrapper> wrappers)
        {
            // A null list leaves the kept roots as they were and returns an empty list.
            if (wrappers == null)
            {
                return new List<TreeItem>();
            }
            // Cleared so that a second call replaces the roots instead of adding to them.
            _rootItems.Clear();
            foreach (CompileComponentWrapper component in wrappers)
            {
                string name = BuildClient.NO_COMPONENT.Equals(component.ComponentName) ? BuildUIResources.NoComponent : component.ComponentName;
                CompileTreeViewItem item = new CompileTreeViewItem(null, name, component.ErrorCount, component.WarningCount, component);
                AddPackages(item, component.PackageWrappers);
                _rootItems.Add(item);
            }
            return GetRootItems();
        }

        private static void AddPackages(CompileTreeViewItem parent, List<CompilePackageWrapper> packages)
        {
            foreach (CompilePackageWrapper package in packages)
            {
                CompileTreeViewItem item = new CompileTreeViewItem(parent, package.PackageName, package.ErrorCount, package.WarningCount, package);
                // Sub-packages are built before the package's own source files.
                AddPackages(item, package.SubPackageWrappers);
                foreach (CompileSourceWrapper source in package.SourceWrappers)
                {
                    CompileTreeViewItem sourceItem = new CompileTreeViewItem(item, source.FileName, source.ErrorCount, source.WarningCount, source);
                    foreach (CompileProblemWrapper error in source.ErrorsWrappers)
                    {
                        // Each error leaf has counts 1 and 0, so the filter always shows it. Its
                        // text is the line number, ' : ' and the message, such as '42 : message'.
                        new CompileTreeViewItem(sourceItem, error.LineNumber + " : " + error.MessageText, 1, 0, error);
                    }
                    foreach (CompileProblemWrapper warning in source.WarningsWrappers)
                    {
                        new CompileTreeViewItem(sourceItem, warning.LineNumber + " : " + warning.MessageText, 0, 1, warning);
                    }
                }
            }
        }

        /// <summary>
        /// Items with errors always show; items with only warnings show when warnings are shown;
        /// items with neither show when successful compilations are shown.
        /// </summary>
        private bool ShouldShowItem(CompileTreeViewItem item)
        {
            // Example: with successful compilations shown and warnings hidden, a file with 0
            // errors and 2 warnings is hidden, while one with 0 and 0 is shown.
            if (item.ErrorCount > 0)
            {
                return true;
            }
            if (item.WarningCount > 0)
            {
                return _showWarnings;
            }
            return _showSuccessful;
        }

        private void Fill(CompileTreeViewItem parent)
        {
            // Clear comes first so that only children passing the current flags are added back.
            // The loop relies on Children still listing every child made when the tree was built.
            parent.Clear();
            foreach (CompileTreeViewItem child in parent.Children)
            {
                if (ShouldShowItem(child))
                {
                    Fill(child);
                    parent.Add(child);
                }
            }
        }

        /// <summary>The kept roots and their children, filtered again by the current flags.</summary>
        public List<TreeItem> GetRootItems()
        {
            List<TreeItem> items = new List<TreeItem>();
            foreach (CompileTreeViewItem root in _rootItems)
            {
                if (ShouldShowItem(root))
                {
                    Fill(root);
                    items.Add(root);
                }
            }
            return items;
        }
    }
}
