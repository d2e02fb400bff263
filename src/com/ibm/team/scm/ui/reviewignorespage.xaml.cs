/*
 * Builds the wizard page where the user reviews ignore rules before sharing folders. It scans
 * ignore files under each share root for patterns, shows them in a sortable list, and shows a
 * folder tree where ignored items are drawn red. The user can remove patterns or add new ones.
 * Finish writes MasterPatternList back as ignore files. Window_Loaded runs
 * ComputeInitialPatternList in the background and its callback fills the lists, builds the tree
 * and selects the first nodes. MasterPatternList holds every pattern, FilteredPatternList holds
 * the ones related to the selected tree paths, and tree colouring is rebuilt from the master list
 * whenever the filtered list changes.
 */
using com.ibm.team.foundation.ui.wizards;
namespace com.ibm.team.scm.ui {
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Navigation;
    using System.Windows.Threading;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.client;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.ui.resources;
    using com.ibm.team.scm.ui.util;

    #endregion Using Directives

    /// <summary>
    /// Interaction logic for ReviewIgnoresPage.xaml
    /// </summary>
    public partial class ReviewIgnoresPage : OverridePageFunction {

        /// <summary>
        /// Wizard options read throughout the page: review mode, sandbox, subdirectory list,
        /// default ignore list, selections and root properties.
        /// </summary>
        private ShareWizardInput wizardInput;
        private IList<string> shareRoots;
        /// <summary>
        /// Holds every known pattern. Tree colouring in PopulateChildren and the ignore files
        /// written on finish both come from this list, not from the filtered one.
        /// </summary>
        public List<Pattern> MasterPatternList = new List<Pattern>();
        /// <summary>
        /// Bound to patternListView. It holds the patterns whose directory is a parent or child of
        /// a selected tree path. Once loading ends, any change to it rebuilds the tree colouring
        /// through PatternListChangeHandler.
        /// </summary>
        public WorkerThreadObservableCollection<Pattern> FilteredPatternList = new WorkerThreadObservableCollection<Pattern>();
        /// <summary>
        /// Kept in a field so shareTree_SelectedItemChanged can detach it while refilling
        /// FilteredPatternList, which avoids a full tree rebuild for every item cleared or added.
        /// </summary>
        private NotifyCollectionChangedEventHandler PatternListChangeHandler;
        /// <summary>
        /// Maps each share root path to its top-level tree node; keys are compared with
        /// ResilientPathComparer.
        /// </summary>
        private System.Collections.Hashtable roots = new System.Collections.Hashtable(new ResilientPathComparer());
        /// <summary>
        /// Maps directory paths to tree nodes so selectExpandShowInitialSels can find the node for
        /// a selected path. It is filled by AddRootItem and PopulateChildren and cleared at the end
        /// of the load callback.
        /// </summary>
        private System.Collections.Hashtable folders = new System.Collections.Hashtable(new ResilientPathComparer());
        private const string JAZZIGNORE_FILE = ".jazzignore";
        private const string COLUMN_NAME = "Name";
        /// <summary>
        /// Last clicked column header and its direction, used to toggle ascending and descending on
        /// repeated clicks.
        /// </summary>
        private GridViewColumnHeader lastHeader;
        private ListSortDirection lastDirection;

        public ReviewIgnoresPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput) {
            InitializeComponent();
            patternListView.ItemsSource = FilteredPatternList;
            // Output share roots default to the input roots when not yet set, and the page binds
            // to the output.
            wizardOutput.ShareRoots = wizardOutput.ShareRoots == null ? wizardInput.ShareRoots : wizardOutput.ShareRoots;
            this.DataContext = wizardOutput;
            this.wizardInput = wizardInput;
            shareRoots = wizardOutput.ShareRoots;
            if (wizardInput.ShareType == ShareTypes.FOLDER) {
                this.WindowTitle = SCMUILibraryResources.SHARE_FOLDER_IN_JAZZ_TITLE;
            }
            // Back is disabled when the wizard was opened in review mode.
            backButton.IsEnabled = !wizardInput.ReviewIgnores;
        }

        /// <summary>
        /// Runs on the OperationRunner with ten progress units per share root. Each root is
        /// searched recursively for ignore files and each file is read line by line: a line
        /// starting with a core.ignore key sets the scope for the lines that follow, and any later
        /// line with a brace run such as {bin} yields a pattern named bin in that scope.
        /// </summary>
        private IList<Pattern> ComputeInitialPatternList(Object nullObject, IProgressMonitor monitor) {
            List<Pattern> result = new List<Pattern>();

            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SEARCHING_IGNORE_RULES, 10 * shareRoots.Count);
            try {
                foreach (String shareRoot in shareRoots) {
                    IList<Pattern> shareRootPatterns = new List<Pattern>();
                    IList<Pattern> subDirectoryPatterns = new List<Pattern>();

                    String[] patternfiles = Directory.GetFiles(shareRoot, JAZZIGNORE_FILE, SearchOption.AllDirectories);
                    monitor.Worked(5);
                    // Matches the first brace-delimited run on a line; Match.Value is an empty
                    // string when nothing matches, so such lines yield no pattern.
                    Regex regex = new Regex(@"\{[^\}]*\}");
                    foreach (String patternFile in patternfiles) {
                        StreamReader f = new StreamReader(patternFile);
                        string scope = null;
                        string value;
                        while ((value = f.ReadLine()) != null) {
                            // The scope is tested before this line updates it, so text on the
                            // first key line is never taken as a pattern.
                            if (scope != null) {
                                string shelfName = regex.Match(value).Value;
                                if (shelfName != string.Empty) {
                                    Pattern p = new Pattern(wizardInput.Sandbox, shelfName.Trim(new char[] { '{', '}' }), scope, shareRoot, patternFile);
                                    shareRootPatterns.Add(p);
                                    // In review mode, patterns from ignore files in a directory on
                                    // SubDirectoriesList are also counted separately to decide on
                                    // the fallback below.
                                    if (wizardInput.ReviewIgnores && ResilientPath.Contains(wizardInput.SubDirectoriesList, ResilientPath.GetDirectoryName(patternFile), true)) {
                                        subDirectoryPatterns.Add(p);
                                    }
                                }
                            }
                            // The recursive keys must be tested first, because
                            // "core.ignore.recursive" also starts with "core.ignore" and would
                            // otherwise be given the local scope.
                            if (value.StartsWith("core.global.ignore") || value.StartsWith("core.ignore.recursive")) {
                                scope = "directory-recursive";
                            } else if (value.StartsWith("core.ignore")) {
                                scope = "directory-local";
                            }
                        }
                        f.BaseStream.Close();
                    }
                    monitor.Worked(4);
                    // Falls back to default patterns whose directory is in or under this root when
                    // the root has no rules, or when in review mode none came from the listed
                    // subdirectories. In the second case the defaults are added next to the rules
                    // already found.
                    if (shareRootPatterns.Count == 0 || (wizardInput.ReviewIgnores && subDirectoryPatterns.Count == 0)) {
                        if (wizardInput.DefaultIgnoreList != null) {
                            foreach (Pattern p in wizardInput.DefaultIgnoreList) {
                                if (ResilientPath.IsSameOrChildOf(p.Directory, shareRoot)) {
                                    shareRootPatterns.Add(p);
                                }
                            }
                        }
                    }
                    result.AddRange(shareRootPatterns);
                    monitor.Worked(1);
                }
            } finally {
                // Done runs in finally so progress ends even when a search or read throws.
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// A click on the same header flips the direction and a new header starts ascending; for
        /// example, two clicks on Pattern sort by Name ascending, then descending.
        /// </summary>
        void patternListView_ColumnHeaderClicked(object sender, RoutedEventArgs e) {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            if (header != null) {
                ListSortDirection direction;

                if (header == lastHeader) {
                    if (lastDirection == ListSortDirection.Ascending)
                        direction = ListSortDirection.Descending;
                    else
                        direction = ListSortDirection.Ascending;
                } else
                    direction = ListSortDirection.Ascending;

                // Header text is used as the sort property, so a column's header has to match a
                // Pattern property name; "Pattern" is the exception and maps to Name.
                string field = header.Column.Header as string;

                if (field == "Pattern")
                    field = COLUMN_NAME;

                Sort(field, direction);

                lastHeader = header;
                lastDirection = direction;
            }
        }

        /// <summary>
        /// Clears earlier sort descriptions so only one sort key is active at a time.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction) {
            patternListView.Items.SortDescriptions.Clear();
            System.ComponentModel.SortDescription sd = new System.ComponentModel.SortDescription(sortBy, direction);
            patternListView.Items.SortDescriptions.Add(sd);
            patternListView.Items.Refresh();
        }

        /// <summary>
        /// Attached only after loading ends. Both remove_Clicked and Ignore_Clicked update
        /// MasterPatternList before FilteredPatternList, so this rebuild already sees the new
        /// master list. Each root's subtree is recoloured and the current visibility filter is
        /// applied again, because AddItem collapses non-ignored nodes.
        /// </summary>
        private void PatternList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            patternListView.Items.Refresh();
            foreach (string shareRoot in roots.Keys) {
                TreeViewItem shareroot = roots[shareRoot] as TreeViewItem;
                PopulateChildren(shareRoot, shareroot.Items, false);
                // IsChecked is a nullable bool, so an indeterminate state is treated as unchecked.
                if (showCheck.IsChecked == true) {
                    ShowAll(shareroot.Items);
                }
                else {
                    ShowIgnored(shareroot.Items);
                }
            }
        }

        private void pattern_Changed(object sender, RoutedEventArgs e) {
            removeButton.IsEnabled = true;
        }

        private void remove_Clicked(object sender, RoutedEventArgs e) {
            ArrayList list = new ArrayList();
            // Selected items are copied first because removing from FilteredPatternList changes
            // SelectedItems while it is being enumerated.
            list.AddRange(patternListView.SelectedItems);
            foreach (Pattern pattern in list) {
                MasterPatternList.Remove(pattern);
                FilteredPatternList.Remove(pattern);
            }
        }

        private void backButton_Click(object sender, RoutedEventArgs e) {
            NavigationService.GoBack();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            // Cancel returns no output.
            WizardReturnEventArgs returnArgs = new WizardReturnEventArgs(WizardResult.Canceled, null);
            OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(returnArgs));
        }

        private void finishButton_Click(object sender, RoutedEventArgs e) {
            // Writes ignore files for every share root from the full master list, not the filtered
            // view, then returns the bound output.
            IgnoreUnignoreUtility.CreateIgnoreFiles(MasterPatternList, shareRoots);
            WizardReturnEventArgs returnArgs = new WizardReturnEventArgs(WizardResult.Finished, (ShareWizardOutput)DataContext);
            OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(returnArgs));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            List<string> selItems = new List<string>();
            // Falls back to the selected share roots when no explicit items were selected.
            if (wizardInput.SelectedItems != null) {
                selItems.AddRange(wizardInput.SelectedItems);
            }
            else {
                selItems.AddRange(wizardInput.SelectedShareRoots);
            }
            foreach (string shareRoot in shareRoots) {
                TreeViewItem shareroot = AddRootItem(shareRoot);
                roots.Add(shareRoot, shareroot);
            }
            List<string> initialSelections = getInitialSelections(selItems);
            if (initialSelections == null) {
                initialSelections = shareRoots as List<string>;
            }
            MasterPatternList.Clear();
            FilteredPatternList.Clear();
            OperationRunner<object, IList<Pattern>> runner = null;
            // Progress goes to a status viewer from the client UI provider when it supports a
            // multi-threaded UI, and otherwise to the page's own status bar.
            if (ClientUIEnvironment.CurrentClientUIProvider.SupportsMultiThreadedUI()) {
                IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, SCMUILibraryResources.SEARCHING_IGNORE_RULES);
                runner = new OperationRunner<object, IList<Pattern>>(viewer);
            } else {
                runner = new OperationRunner<object, IList<Pattern>>(statusBar);
            }
            // Callback after the background search. Errors are only logged. Each pattern goes into
            // the master list and is added once to the filtered list if its directory is related
            // to any initial selection; the break and canFilter's duplicate check keep it from
            // being added twice.
            runner.Run(ComputeInitialPatternList, null, delegate(Object nullObject, IList<Pattern> result, bool isCancelled, Exception error) {
                finishButton.IsEnabled = true;
                try {
                    if (error != null) {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "ReviewIgnorePage::Window_Loaded: error computing initial patterns - " + error);
                    }
                    if (result != null) {
                        foreach (Pattern p in result) {
                            MasterPatternList.Add(p);
                            if (initialSelections != null) {
                                foreach (string path in initialSelections) {
                                    if (canFilter(path, p.Directory, p)) {
                                        FilteredPatternList.Add(p);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Colours every root's subtree now that the master list is filled.
                    foreach (string shareRoot in roots.Keys) {
                        TreeViewItem shareroot = roots[shareRoot] as TreeViewItem;
                        PopulateChildren(shareRoot, shareroot.Items, false);
                    }
                    // Sets the programmatic multi-select flag, so selections made here are ignored
                    // by shareTree_SelectedItemChanged.
                    selectExpandShowInitialSels(initialSelections);
                    if (PatternListChangeHandler == null) {
                        PatternListChangeHandler = new NotifyCollectionChangedEventHandler(PatternList_CollectionChanged);
                    }
                    // Attached only after the initial fill, so the adds above did not each trigger
                    // a tree rebuild.
                    FilteredPatternList.CollectionChanged += PatternListChangeHandler;
                    // Runs at ContextIdle so the flag is cleared only after the pending selection
                    // work has been processed.
                    Dispatcher.BeginInvoke(
                            new Action(() => {
                                onContentRendered();
                            }), DispatcherPriority.ContextIdle, null);
                } catch (Exception catchEx) {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "ReviewIgnorePage::Window_Loaded: error computing ignore pattern list " + catchEx);
                } finally {
                    // Runs even when the callback fails, so the selection handler is still
                    // subscribed and focus goes to the tree.
                    folders.Clear();
                    shareTree.SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(shareTree_SelectedItemChanged);
                    shareTree.Focus();
                }
            });
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e) {
            // Detaches the collection handler so the page stops reacting to list changes once
            // unloaded.
            if (PatternListChangeHandler != null) {
                FilteredPatternList.CollectionChanged -= PatternListChangeHandler;
            }
        }

        private void show_Checked(object sender, RoutedEventArgs e) {
            foreach (string shareRoot in roots.Keys) {
                TreeViewItem shareroot = roots[shareRoot] as TreeViewItem;
                ShowAll(shareroot.Items);
            }
        }

        private void show_Unchecked(object sender, RoutedEventArgs e) {
            foreach (string shareRoot in roots.Keys) {
                TreeViewItem shareroot = roots[shareRoot] as TreeViewItem;
                ShowIgnored(shareroot.Items);
            }
        }

        /// <summary>
        /// Processes children before their parent so a parent can stay visible for a visible child.
        /// Red (ignored) nodes keep their visibility; other nodes are collapsed unless some child
        /// is visible. For example, a plain folder holding a red file stays visible.
        /// </summary>
        private void ShowIgnored(ItemCollection items) {
            foreach (TreeViewItem treeItem in items) {
                ShowIgnored(treeItem.Items);
                if (treeItem.Foreground != System.Windows.Media.Brushes.Red) {
                    treeItem.Visibility = System.Windows.Visibility.Collapsed;
                    foreach (TreeViewItem childTreeItem in treeItem.Items) {
                        if (childTreeItem.Visibility == System.Windows.Visibility.Visible) {
                            treeItem.Visibility = System.Windows.Visibility.Visible;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes every node in the subtree visible, whether or not it is ignored.
        /// </summary>
        private void ShowAll(ItemCollection items) {
            foreach (TreeViewItem treeItem in items) {
                if (treeItem.Visibility == System.Windows.Visibility.Collapsed) {
                    treeItem.Visibility = System.Windows.Visibility.Visible;
                }
                ShowAll(treeItem.Items);
            }
        }

        /// <summary>
        /// Rebuilds one tree level and recurses. A pattern applies here if its scope is
        /// project-global, if it is directory-recursive and parentdir is its directory or below, or
        /// if it is directory-local and parentdir equals its directory. For example, a recursive
        /// bin under root R marks R/src/bin when building R/src.
        /// </summary>
        private void PopulateChildren(String parentdir, ItemCollection items, bool derived) {
            ArrayList ignoredDirForLevel = new ArrayList();
            ArrayList ignoredFileForLevel = new ArrayList();
            ArrayList shelfPatterns = new ArrayList();
            foreach (Pattern pattern in MasterPatternList) {
                if (String.Equals("project-global", pattern.Scope)) {
                    shelfPatterns.Add(pattern.Name);
                }
                else if (String.Equals("directory-recursive", pattern.Scope)) {
                    if (ResilientPath.IsSameOrChildOf(parentdir, pattern.Directory)) {
                        shelfPatterns.Add(pattern.Name);
                    }
                }
                else if (String.Equals("directory-local", pattern.Scope)) {
                    if (ResilientPath.Equals(parentdir, pattern.Directory)) {
                        shelfPatterns.Add(pattern.Name);
                    }
                }
            }
            foreach(string pattern in shelfPatterns){
                try {
                    // The pattern is used as the file system search pattern and each hit is
                    // checked again with PathWildcard.IsMatch; only entries passing both count as
                    // ignored.
                    foreach (String subdir in Directory.GetDirectories(parentdir, pattern)) {
                        if (PathWildcard.IsMatch(subdir, pattern)) {
                            ignoredDirForLevel.Add(subdir);
                        }
                    }
                    foreach (String subFile in Directory.GetFiles(parentdir, pattern)) {
                        if (PathWildcard.IsMatch(subFile, pattern)) {
                            ignoredFileForLevel.Add(subFile);
                        }
                    }
                } catch (Exception e) {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                }
            }
            foreach (String subdir in Directory.GetDirectories(parentdir)) {
                // Derived status passes downward, so everything under an ignored folder is also
                // marked ignored.
                bool subderived = derived || (ignoredDirForLevel.Contains(subdir));
                TreeViewItem treeItem = AddItem(items, subdir, subderived);
                PopulateChildren(subdir, treeItem.Items, subderived);
                // A non-ignored folder starts collapsed and becomes visible when one of its
                // freshly built children is visible.
                foreach (TreeViewItem childTreeItem in treeItem.Items) {
                    if (childTreeItem.Visibility == System.Windows.Visibility.Visible) {
                        treeItem.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                }
                // Registers the folder node for later lookup by path.
                folders[subdir] = treeItem;
            }
            foreach (String subItem in Directory.GetFiles(parentdir)) {
                bool subderived = derived || (ignoredFileForLevel.Contains(subItem));
                AddItem(items, subItem, subderived);
            }
        }

        /// <summary>
        /// The root node is always made visible, even though AddItem collapses a non-ignored item.
        /// </summary>
        private TreeViewItem AddRootItem(String shareRoot) {
            TreeViewItem shareroot = AddItem(shareTree.Items, shareRoot, false);
            shareroot.Visibility = System.Windows.Visibility.Visible;
            folders[shareRoot] = shareroot;
            return shareroot;
        }

        /// <summary>
        /// Reuses an existing child whose Tag equals the path exactly, so repeated rebuilds update
        /// nodes in place instead of adding duplicates. Ignored items are painted red and shown;
        /// others take the tree's foreground and are collapsed. ShowIgnored relies on this red
        /// foreground to tell ignored nodes apart.
        /// </summary>
        private TreeViewItem AddItem(ItemCollection items, String path, bool ignore) {
            string name = ResilientPath.GetFileName(path);
            TreeViewItem treeItem = null;
            foreach (TreeViewItem item in items) {
                if (item.Tag.ToString().Equals(path)) {
                    treeItem = item;
                    break;
                }
            }
            if (treeItem == null) {
                treeItem = new TreeViewItem();
                treeItem.Header = name;
                treeItem.Tag = path;
                items.Add(treeItem);
            }
            if (ignore) {
                treeItem.Foreground = System.Windows.Media.Brushes.Red;
                treeItem.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                treeItem.Foreground = shareTree.Foreground;
                treeItem.Visibility = System.Windows.Visibility.Collapsed;
            }
            return treeItem;
        }

        /// <summary>
        /// Returns false for a pattern already in the filtered list, which prevents duplicates;
        /// otherwise the paths must be parent and child in either order.
        /// </summary>
        private bool canFilter(String path1, String path2, Pattern item) {
            if ((FilteredPatternList.Contains(item))) {
                return false;
            }
            return ResilientPath.IsParentChildRelationship(path1, path2);
        }

        private void shareTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            // Skips selections made while the initial selections are being applied
            // programmatically.
            if (!IsContentRendered) {
                return;
            }
            List<TreeViewItem> selectedTreeItems = shareTree.GetSelectedTreeViewItems();
            enableIgnoreButton(selectedTreeItems);
            // The handler is detached during the refill so the Clear and the adds do not rebuild
            // the tree; it is reattached afterwards.
            if (PatternListChangeHandler != null) {
                FilteredPatternList.CollectionChanged -= PatternListChangeHandler;
            }
            FilteredPatternList.Clear();
            foreach (TreeViewItem selected in selectedTreeItems) {
                foreach (Pattern pattern in MasterPatternList) {
                    String selectedPath = selected.Tag as string;
                    if (canFilter(selectedPath, pattern.Directory, pattern)) {
                        FilteredPatternList.Add(pattern);
                    }
                }
            }
            if (PatternListChangeHandler != null) {
                FilteredPatternList.CollectionChanged += PatternListChangeHandler;
            }
        }

        /// <summary>
        /// Walks up the Parent chain, expanding and showing each tree-item ancestor. The walk ends
        /// once the parent is not a TreeViewItem, such as the tree itself.
        /// </summary>
        private void recursivelyDisplayExpandParents(TreeViewItem node) {
            if (node == null)
                return;

            if (node.Parent != null) {
                TreeViewItem parentNode = node.Parent as TreeViewItem;
                if (parentNode != null) {
                    parentNode.IsExpanded = true;
                    parentNode.Visibility = System.Windows.Visibility.Visible;
                }
                recursivelyDisplayExpandParents(parentNode);
            }
        }

        private void selectExpandShowInitialSels(IList<string> initialSelections) {
            if (initialSelections == null) {
                return;
            }
            shareTree.IsMultiselectProgramatically = true;
            List<TreeViewItem> selItems = new List<TreeViewItem>();
            foreach (string path in initialSelections) {
                // Paths with no folder node, such as files, are skipped.
                TreeViewItem treeItem = folders[path] as TreeViewItem;
                if (treeItem != null) {
                    treeItem.IsSelected = true;
                    treeItem.Visibility = System.Windows.Visibility.Visible;
                    selItems.Add(treeItem);
                    recursivelyDisplayExpandParents(treeItem);
                }
            }
            enableIgnoreButton(selItems);
        }

        /// <summary>
        /// If a root's properties mark it as shared, returns at once with all selected items.
        /// Otherwise each root contributes its selected items at or below it, or the root itself
        /// when it has none. With roots R1 and R2 and selection R1/a, the result is R1/a then R2.
        /// </summary>
        private List<string> getInitialSelections(List<string> selectedItems) {
            if (selectedItems == null)
                return null;
            List<string> initialSelections = new List<string>();
            foreach (string shareRoot in shareRoots) {
                // The entry is null when RootProperties is missing, has no entry for the root, or
                // holds another type.
                var property = wizardInput.RootProperties != null ? wizardInput.RootProperties[shareRoot] as com.ibm.team.filesystem.rest.client.resource.ResourcePropertiesDTO : null;
                    if (property != null && property.Shared) {
                    initialSelections.AddRange(selectedItems);
                    return initialSelections;
                }
                bool hasSelectionInRoot = false;
                foreach (string selected in selectedItems) {
                    if (ResilientPath.IsSameOrChildOf(selected, shareRoot)) {
                        initialSelections.Add(selected);
                        hasSelectionInRoot = true;
                    }
                }
                if (!hasSelectionInRoot) {
                    initialSelections.Add(shareRoot);
                }
            }
            return initialSelections;
        }

        private void enableIgnoreButton(List<TreeViewItem> selectedtreeItems) {
            if (selectedtreeItems == null)
                return;

            // Starts enabled; any top-level node, whose parent is the tree itself, turns it off.
            ignoreButton.IsEnabled = true;
            // don't allow the user adding ignore file for shared items
            foreach (TreeViewItem treeItem in selectedtreeItems) {
                if (treeItem.Parent == shareTree) {
                    ignoreButton.IsEnabled = false;
                    break;
                }
            }
        }

        private void Ignore_Clicked(object sender, RoutedEventArgs e) {
            List<TreeViewItem> selectedtreeItems = shareTree.GetSelectedTreeViewItems();
            string[] paths = new string[selectedtreeItems.Count];
            string rootPath = null;
            // Collects each selected path and finds the root node above it by walking up the
            // parents; when items lie under different roots, the last one found wins.
            for (int i = 0; i < selectedtreeItems.Count; i++) {
                TreeViewItem treeItem = selectedtreeItems[i];
                paths[i] = treeItem.Tag as string;
                foreach (TreeViewItem root in roots.Values) {
                    treeItem = selectedtreeItems[i];
                    while (treeItem != null && treeItem != root)
                        treeItem = treeItem.Parent as TreeViewItem;
                    if (treeItem == root) {
                        rootPath = treeItem.Tag as string;
                    }
                }
            }
            IgnoreListWindow iwin = new IgnoreListWindow(null, rootPath, paths);
            WPFUtil.ParentToWin32Window(iwin);
            WPFUtil.ShowModalDialog(iwin);
            // Accepted patterns go into the master list first, so the rebuild triggered by the
            // filtered add already includes them.
            if (iwin.DialogResult == true) {
                foreach (Pattern p in iwin.NewPatterns) {
                    MasterPatternList.Add(p);
                    FilteredPatternList.Add(p);
                }
            }
        }

        /// <summary>
        /// Clears the programmatic flag, after which user selection changes refilter the pattern
        /// list.
        /// </summary>
        void onContentRendered() {
            shareTree.IsMultiselectProgramatically = false;
        }

        /// <summary>
        /// The multi-select flag doubles as the rendered marker; this is true once
        /// onContentRendered has run.
        /// </summary>
        private bool IsContentRendered {
            get {
                return !shareTree.IsMultiselectProgramatically;
            }
        }

    }
}
