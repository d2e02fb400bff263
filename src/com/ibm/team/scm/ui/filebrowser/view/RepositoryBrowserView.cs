/*
 * Hosts the repository file browser as a grid with a fixed toolbar in row 0 and one swappable page
 * in row 1, chosen by id. LoadContents hands a ParmsRepositoryFileBrowser to the list page and
 * shows it. RefreshView, read-permission changes and matching lock changes refresh that same page.
 * The list page's load and file-open events become LabelContentSet and DocumentOpened, which
 * RepositoryFileBrowserToolWindow turns into a caption and an opened document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.filebrowser.resources;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.usercontrols.filebrowser;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common;
using Microsoft.Win32;

namespace com.ibm.team.scm.ui.filebrowser.view
{
    /// <summary>
    /// Interaction logic for RepositoryBrowserView.xaml
    /// </summary>
    public partial class RepositoryBrowserView : UserControl
    {
        /// <summary>
        /// Every page is built once and kept for the view's lifetime; switching only moves these
        /// instances in and out of the grid.
        /// </summary>
        private readonly RepositoryBrowserToolBarPage toolBarPage;
        private readonly FileBrowserInitialPage initialPage;
        private readonly FileBrowserInProgressPage inProgressPage;
        private readonly FileBrowserListViewPage listViewPage;

        private UserControl activeViewPage;
        private string activeViewPageId;
        private static bool _isOperationRunning = false; // Currently not used anywhere

        public event EventHandler ActivePageChanged;

        private ParmsRepositoryFileBrowser currentInput;

        TextBlock message = new TextBlock();

        public RepositoryBrowserView()
        {
            this.InitializeComponent();
             
            // The other pages receive this view in their constructor, while the list page reports
            // back only through its LoadedFileBrowser and FileOpened events.
            toolBarPage = new RepositoryBrowserToolBarPage(this);
            initialPage = new FileBrowserInitialPage(this);
            listViewPage = new FileBrowserListViewPage();
            listViewPage.LoadedFileBrowser += new EventHandler<EventArgs>(LoadedFileBrowser);
            listViewPage.FileOpened += new EventHandler<FileBrowserListViewPage.FileOpenedArgs>(FileOpened);
            inProgressPage = new FileBrowserInProgressPage(this);

            // The toolbar is added to row 0 once and never removed; SetActiveViewPage touches only
            // row 1.
            fileBrowserViewGrid.Children.Add(toolBarPage);
            Grid.SetRow(toolBarPage, 0);

            // This runs before the handler below is attached, so the first page switch triggers no
            // command requery.
            SetActiveViewPage(FileBrowserPageRegistry.INITIAL_PAGE);

            // A page change can change which commands apply, so WPF is asked to re-run CanExecute
            // on all of them.
            this.ActivePageChanged += (e, f) =>
            {
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            };

            ReadAccessEventsMediator.DefaultInstance.OnReadAccessPermissionChanged += RefreshOnReadAccessPermissionChanged;

            ScmEventMediator.DefaultInstance.ComponentLockStatusChanged += OnComponentLockStatusChange;
        }

        /// <summary>
        /// The ToolWindowPane that hosts this view, e.g. to update its Caption.
        /// </summary>
        public ToolWindowPane ParentToolWindowPane
        {
            get;
            set;
        }

        public UserControl GetActiveViewPage()
        {
            return activeViewPage;
        }

        public String GetActiveViewPageId()
        {
            return activeViewPageId;
        }

        public bool IsResultListActive()
        {
            return activeViewPage == listViewPage;
        }

        /// <summary>
        /// Any id other than the list or in-progress ids, null included, shows the initial page,
        /// yet the id is stored as passed. For example, SetActiveViewPage("x") shows the initial
        /// page while GetActiveViewPageId returns "x".
        /// </summary>
        public void SetActiveViewPage(String pageId)
        {
            if (activeViewPage != null)
            {
                fileBrowserViewGrid.Children.Remove(activeViewPage);
            }

            switch (pageId)
            {
                case FileBrowserPageRegistry.LIST_VIEW_PAGE:
                    activeViewPage = listViewPage;
                    break;
                case FileBrowserPageRegistry.IN_PROGRESS_PAGE:
                    activeViewPage = inProgressPage;
                    break;
                default:
                    activeViewPage = initialPage;
                    break;
            }

            activeViewPageId = pageId;

            fileBrowserViewGrid.Children.Add(activeViewPage);
            Grid.SetRow(activeViewPage, 1);

            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, new EventArgs());
            }
        }


        private void link_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// A null input shows the initial page, while any other input is loaded into the list page
        /// before that page is shown. In both cases CurrentInput equals newInput afterwards.
        /// </summary>
        public void LoadContents(ParmsRepositoryFileBrowser newInput)
        {
            if (newInput == null)
            {
                SetActiveViewPage(FileBrowserPageRegistry.INITIAL_PAGE);
            }
            else
            {
                this.listViewPage.LoadResult(newInput);
            }

            this.currentInput = newInput;
            if (newInput != null)
            {
                SetActiveViewPage(FileBrowserPageRegistry.LIST_VIEW_PAGE);
            }
        }

        public void RefreshView()
        {
            //update showVersion
            bool showVersionValue = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
            // The shared client option overrides the input's stored flag. If
            // ShowVersionInRepositoryBrowser changed since loading, the input is updated in place
            // before the list page refreshes.
            if (CurrentInput != null && CurrentInput.includeVersionIdentifiers != showVersionValue)
            {
                CurrentInput.includeVersionIdentifiers = showVersionValue;
            }
            listViewPage.Refresh();
        }
        
        /// <summary>
        /// TLabelContent of the RepositoryFileBrowserToolWindow with which Tool Window name will be displayed 
        /// Eg : File Browser - Baseline1.0 | RepositoryUrl | Repository Connections | RepositoryWorkspace Name
        /// </summary>
        public String LabelContent
        {
            get { return this.labelContent; }
            set { this.labelContent = value; }
        }
      
        /// <summary>
        /// Raised when a file is to be opened as a document
        /// </summary>       
        public event EventHandler<DocumentArgs> DocumentOpened;
        /// <summary>
        /// The event is raised only when something listens; the tool window handles it by opening
        /// the file through VsShellUtilities.
        /// </summary>
        public void OpenDocument(String fileName)
        {
            if (DocumentOpened != null)
            {
                DocumentOpened(this, new DocumentArgs(fileName));
            }
        }

        private String labelContent;
        public event EventHandler<LabelContentArgs> LabelContentSet;
        public void SetLabelContent()
        {
            // A missing label is sent as an empty string, for which the tool window shows its bare
            // caption with no " - " suffix.
            SetLabelContent((labelContent == null) ? "" : labelContent);
        }

        public Boolean IsPinned
        {
            get
            {
                return this.toolBarPage.IsPagePinned();
            }
        }

        public Boolean HasSameInput(ParmsRepositoryFileBrowser input)
        {
            // Two nulls count as the same input, and a null current input never matches a non-null
            // one. Otherwise the comparison is left to IsEqual on the current input.
            if (CurrentInput == null && input == null)
            {
                return true;
            }
            return CurrentInput != null && CurrentInput.IsEqual(input);
        }

        private void SetLabelContent(String labelContent)
        {
            LabelContentSet(this, new LabelContentArgs(labelContent));
        }

        private void LoadedFileBrowser(Object sender, EventArgs e)
        {
            SetLabelContent();
        }

        private void FileOpened(object sender, FileBrowserListViewPage.FileOpenedArgs e)
        {
            OpenDocument(e.fileName);
        }

        public ParmsRepositoryFileBrowser CurrentInput
        {
            get
            {
                return currentInput;
            }
        }

        private void RefreshOnReadAccessPermissionChanged(object sender, EventArgs e)
        {
            listViewPage.Refresh();
        }

        private void OnComponentLockStatusChange(object sender, ComponentLockStatusChangeEventArgs e)
        {
            // Only a component input that shows locks reacts, and only when the event's repository
            // URI and stream id match the input's RepositoryUri and WorkspaceId. In that case just
            // that component's lock status is updated.
            if (currentInput != null &&
                currentInput.sourceItemType == RepositoryItemType.COMPONENT &&
                currentInput.showLocks &&
              currentInput.RepositoryUri.Equals(e.Repository.ConnectionInfo.RepositoryURI) &&
              currentInput.WorkspaceId.Equals(e.StreamId))
            {
                listViewPage.UpdateComponentLockStatus(e.ComponentId);
            }
        }
    }

    /// <summary>
    /// Container to pass the file name of a document to the event handler
    /// </summary>
    public class DocumentArgs : EventArgs
    {
        private string fileName;

        public DocumentArgs(string fileName)
        {
            this.fileName = fileName;
        }

        public String FileName
        {
            get
            {
                return fileName;
            }
        }
    }

    /// <summary>
    /// Container to pass the label content to the event handler
    /// </summary>
    public class LabelContentArgs : EventArgs
    {
        private string message;

        public LabelContentArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get
            {
                return message;
            }
        }
    }
}
