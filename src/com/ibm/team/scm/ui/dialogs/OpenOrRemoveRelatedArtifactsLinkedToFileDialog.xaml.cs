/*
 * Shows the related artifacts linked to one file as a two-level tree, with one group node per
 * relationship display name and one tickable link node under it, and hands the ticked links back
 * through SelectedArtifacts. The constructor starts a background run that loads the global
 * contexts and the file's links: outgoing links only when remove is set, outgoing and incoming
 * otherwise. When that run finishes it wires the combo box and starts the tree computation, which
 * calls PopulateInBackground. PopulateInBackground then raises a synthetic selection change so
 * that OnGlobalContextChanged settles gcSelected and fetches the previews that replace the
 * placeholder link names and icons. The fields relatedArtifacts, gcSelected and client are shared
 * across these steps. OK and Cancel both persist the global context choice.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.dto2;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.usercontrols;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Open or Remove Related Artifacts Linked to File dialog shows a list related artifacts for the files(s) selected.
    /// 
    /// The dialog should be used as follows:
    ///    GC default + list(file/s) -> Request all related artifacts 
    /// 
    /// </summary>
    public partial class OpenOrRemoveRelatedArtifactsLinkedToFileDialog : RTCDialog
    {
        /// <summary>
        /// Option strings sent in ParmsGetRelatedArtifacts.options. Remove mode sends only the
        /// outgoing option, so incoming links are never offered for removal.
        /// </summary>
        private static String Related_Artifacts_Outgoing = "OUTGOING_LINKS";
        private static String Related_Artifacts_Incoming = "INCOMING_LINKS";
        /// <summary>
        /// Constructor inputs. They are read later by the background fetches and by
        /// GlobalContextUtil.SelectGlobalContext.
        /// </summary>
        private ITeamRepository repository = null;
        private String sandboxPath = null;
        private string filePath = null;
        private bool remove = false;

        /// <summary>
        /// Name given to the root item. PopulateInBackground compares against it so that only the
        /// root receives children.
        /// </summary>
        private const string ROOT_NODE = "Root";
        private TreeItem rootItem;
        /// <summary>
        /// Calls PopulateInBackground off the UI thread when a node is expanded or when the
        /// computation is started explicitly.
        /// </summary>
        private PendingChildrenComputer pendingChildrenComputer;

        //Mirror data structure
        private Dictionary<String, FileLinkTypeDTO> linkIdToObj;
        private FileLinkTypeDTO[] linkTypes = null;


        //related artifacts
        private OslcFileLinkDTO[] relatedArtifacts = null;

        //Global context data for combobox
        private ObservableCollection<GlobalContextComboData> globalContextData = null;

        //Global context preference manager, used to set/save global context selection
        private GlobalContextPreferenceManager gcPreferenceManager = null;
        /// <summary>
        /// Set by GetRelatedArtifacts. OnGlobalContextChanged reuses it when a global context has
        /// to be found or created.
        /// </summary>
        private IFilesystemRestClient client = null;
        /// <summary>
        /// Icon cache for GetTypeIcon, keyed by the string passed to it. A null key is stored as an
        /// empty string.
        /// </summary>
        private Dictionary<String, Uri> images = new Dictionary<string, Uri>();

        /// <summary>
        /// The global context the tree and previews are shown for. It is null until the first
        /// selection change settles it, and GetRelatedArtifacts does nothing while it is null.
        /// </summary>
        private GlobalContextComboData gcSelected = null;

        /// <summary>
        /// The remove flag switches the title, summary and action label to the remove wording, and
        /// it limits the fetch to outgoing links.
        /// </summary>
        public OpenOrRemoveRelatedArtifactsLinkedToFileDialog(ITeamRepository repository, String sandboxPath, String filePath, bool remove)
        {
            InitializeComponent();
            this.ButtonPanel.SetActionHandler(this);
            this.repository = repository;
            this.sandboxPath = sandboxPath;
            this.filePath = filePath;
            this.remove = remove;
            // The action button stays disabled until EvaluateDialogState sees at least one ticked
            // link.
            ButtonPanel.EnableActionButton = false;
            if (remove)
            {
                this.Title = SCMUILibraryResources.RemoveRelatedArtifactsLinkedToFileTitle;
                this.TopPanel.PanelName = SCMUILibraryResources.RemoveRelatedArtifactsLinkedToFileTitle;
                this.TopPanel.PanelSummary = SCMUILibraryResources.RemoveRelatedArtifactsLinkedToFilePanelDescription;
                this.ButtonPanel.PerformActionLabel = SCMUILibraryResources.OpenOrRemoveRelatedArtifactsLinkedToFileDialog_RemoveButtonText;
            }

            // PopulateInBackground is registered as the children provider, and expansion of any
            // TreeViewItem in the dialog is routed to the computer.
            pendingChildrenComputer = new PendingChildrenComputer(Dispatcher);
            pendingChildrenComputer.ChildrenProviders +=
                new PendingChildrenComputer.GetChildrenInBackground(PopulateInBackground);

            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));

            /*
             * Tree root     
             */
            rootItem = new TreeItem(ROOT_NODE, null, null);
            // The root gets a placeholder child until the computation started in the completion
            // callback supplies the real groups.
            rootItem.Add(new UnresolvedChildrenPlaceholderItem(rootItem));
            this.DataContext = rootItem;

            // Create the global context preference manager for this sandbox path
            gcPreferenceManager = new GlobalContextPreferenceManager(sandboxPath);

            // Start a background operation to fetch the global contexts and the related artifacts
            IProgressViewer globalContextProgressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher, SCMUILibraryResources.FetchArtifacts);
            OperationRunner<Object, Object> globalContextRunner = new OperationRunner<Object, Object>(globalContextProgressViewer);
            // This run does not block the dialog. Both the combo box and the tree are filled only
            // in the completion delegate, after the fetch has finished.
            globalContextRunner.IsBlocking = false;
            globalContextRunner.Run(
                delegate(Object input, IProgressMonitor monitor)
                {
                    // Fetch global contexts synchronously       
                    globalContextData = GlobalContextUtil.FetchGlobalContexts(gcPreferenceManager, out gcSelected);

                    String [] options = null;

                    if(!remove)
                    {
                        options = new String[]{Related_Artifacts_Outgoing, Related_Artifacts_Incoming};
                    }
                    else
                    {
                        options = new String[]{Related_Artifacts_Outgoing};
                    }

                    GetRelatedArtifacts(monitor, options);
                    return null;
                },
                null, delegate(object input, object result, bool isCanceled, Exception exception)
                {
                    // An error is reported but not returned on, so the combo box is still wired
                    // and the tree still populated with whatever was loaded.
                    if (exception != null)
                    {
                        ExceptionHandler.HandleException(SCMUILibraryResources.FetchArtifacts, SCMUILibraryResources.GeneralFailedMessage,
                            exception);
                    }

                    // Attach to the combo box.  We delay attaching the event to the final selection event since we want
                    // the combo box to be pre-populated.
                    globalContextCombo.DataContext = globalContextData;
                    // Selection is set before the handler is attached, so pre-selecting the saved
                    // context does not run OnGlobalContextChanged.
                    globalContextCombo.SelectedIndex = -1;
                    if (gcSelected != null)
                    {
                        globalContextCombo.SelectedItem = gcSelected;
                    }
                    globalContextCombo.SelectionChanged += OnGlobalContextChanged;

                    // This runs PopulateInBackground for the root, which builds the groups from
                    // relatedArtifacts and then triggers the first OnGlobalContextChanged.
                    pendingChildrenComputer.StartPendingChildrenComputation(rootItem, null);

                    // Select/Deselect All are enabled only when at least one link came back.
                    if (relatedArtifacts != null && relatedArtifacts.Length != 0)
                    {

                            EnableSelectDeselectAllButtons(true);
                    }
                }
                );
        }

        /*
         * Submit REST call
         */
        private void GetRelatedArtifacts(IProgressMonitor monitor, String[] options)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchArtifacts, 100);

                this.client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(
                                        new SubProgressMonitor(monitor, 10));

                monitor.Worked(10);

                ParmsGetLinkTypes request = new ParmsGetLinkTypes();
                request.fullResourcePath = this.filePath;

                monitor.Worked(20);

                ParmsGetRelatedArtifacts parms = new ParmsGetRelatedArtifacts();
                parms.fullResourcePaths = new String[]{this.filePath};

                // Without a selected global context nothing is requested, and relatedArtifacts
                // keeps its previous value.
                if(options != null && gcSelected != null)
                {
                    parms.gcContext = gcSelected.Context.LocationUri;
                    parms.options = options;
                    parms.repositoryURI = this.repository.ServerInfo.PublicUri;

                    RelatedArtifactsDTO[] results =
                        client.getRelatedArtifacts(parms, new SubProgressMonitor(monitor, 70));

                    // Only one path is sent, so only the first result is read.
                    relatedArtifacts = results[0].RelatedArtifacts;
                }
            }finally
            {
                // Done runs even when the client lookup or the call throws, so the progress viewer
                // is always closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Maps a link type id to a bundled image name, falling back to the unresolved image for
        /// unknown ids. The resolved Uri is cached, so each distinct key is looked up only once.
        /// </summary>
        private Uri GetTypeIcon(String linkTypeId)
        {
            if (linkTypeId == null)
                linkTypeId = "";

            Uri uri;
            if (images.TryGetValue(linkTypeId, out uri))
            {
                return uri;
            }
            //We need to see whether we have an icon that we can repesent here
            //Otherwise we'll pull a default
            String imageName = null;

            switch (linkTypeId)
            {
                case "com.ibm.team.scm.service.file.implements.file.link":
                case "com.ibm.team.scm.service.file.tracks.file.link":
                case "com.ibm.team.scm.service.file.affects.file.link":
                case "com.ibm.team.scm.service.file.references.file.link":
                    imageName = "file_obj.gif";
                    break;
                case "com.ibm.team.scm.service.file.implements.requirement.link":
                    imageName = "related_artifact_requirement.gif";
                    break;
                case "com.ibm.team.scm.service.file.references.testsuite.result.link":
                    imageName = "related_artifact_test_suite.gif";
                    break;
                case "com.ibm.team.scm.service.file.references.testcase.result.link":
                    imageName = "related_artifact_test_case.gif";
                    break;
                case "com.ibm.team.scm.service.file.implements.testscript.link":
                    imageName = "related_artifact_test_script.gif";
                    break;
                default:
                    imageName = "related_artifact_unresolved.gif";
                    break;
            }

            uri = SCMImageCollection.GetImageUri(imageName);
            // Add is safe here because the cache lookup above has already returned for any
            // existing key.
            images.Add(linkTypeId, uri);
            return uri;
        }


        /// <summary>
        /// Builds the root's children from relatedArtifacts. Any other parent gets an empty list,
        /// so link and group nodes never grow children of their own.
        /// </summary>
        private List<TreeItem> PopulateInBackground(TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> items = new List<TreeItem>();

            if (!parent.Name.Equals(ROOT_NODE))
            {
                return items;
            }

            try
            {
                monitor.BeginWork(SCMUILibraryResources.FETCHING, 100);

                if (relatedArtifacts != null && relatedArtifacts.Length != 0)
                {
                    // The groups are built while gcSelected may still be set, so link names start
                    // as Pending rather than Unresolved.
                    items.AddRange(AddResourceLinks(parent, relatedArtifacts));
                }

                monitor.Worked(100);

                //at initialization we defaulted to null since we haven't populated the combo box.
                //so we must set it to null and then send a ChangeEvent so he switches to default
                gcSelected = null;

                // The event carries empty added and removed lists. OnGlobalContextChanged reads
                // the combo's SelectedItem instead, and because gcSelected is now null it treats
                // that item as a change, without refetching links.
                Dispatcher.Invoke(delegate()
                {
                    globalContextCombo.RaiseEvent(new System.Windows.Controls.SelectionChangedEventArgs(
                        System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, 
                        new List<ComboBoxItem>(), new List<ComboBoxItem>()));
                }
                );

            }
            finally
            {
                monitor.Done();
            }

            return items;
        }


        /// <summary>
        /// Groups the links by RelationshipDisplayName, keeping first-seen order. For example,
        /// links named Implements, References and Implements give two group nodes with two and one
        /// children. Each link node keeps its DTO as Handle, and only the new group nodes are
        /// returned.
        /// </summary>
        private List<TreeItem> AddResourceLinks(TreeItem parent, OslcFileLinkDTO[] resourceLinks)
        {
            List<TreeItem> linkItems = new List<TreeItem>();

            if (resourceLinks == null)
            {
                return linkItems;
            }

            Dictionary<String, TreeItem> typeCache = new Dictionary<string, TreeItem>();
            Uri linkTypeIcon = SCMImageCollection.GetImageUri("related_artifact_type.gif");

            foreach (OslcFileLinkDTO type in resourceLinks)
            {

                TreeItem linkTypeRoot = null;
                // The group is looked up by display name, so links with the same relationship name
                // share one group node.
                typeCache.TryGetValue(type.RelationshipDisplayName, out linkTypeRoot);

                if (linkTypeRoot == null)
                {
                    linkTypeRoot = new TreeItem(type.RelationshipDisplayName, linkTypeIcon, parent, false, type.IsOutgoingLink);
                    typeCache.Add(type.RelationshipDisplayName, linkTypeRoot);
                    linkItems.Add(linkTypeRoot);
                }

                /*
                 * Link
                 */
                Uri linkIcon = GetTypeIcon(type.RelationshipDisplayName);
                // The name is a placeholder until FetchArtifactPreivewCompleted replaces it with
                // the preview title or the unresolved text.
                String linkName = gcSelected == null ? SCMUILibraryResources.UnresolvedLink : SCMUILibraryResources.Pending;
                TreeItem linkItem = new TreeItem(linkName, linkIcon, linkTypeRoot, false, type);
                linkTypeRoot.Add(linkItem);
            }

            return linkItems;
        }

        /// <summary>
        /// Copies the ticked state of a group onto each of its links, then updates the action
        /// button from the links' state.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cBox = sender as CheckBox;
            TreeItem treeItem = cBox.DataContext as TreeItem;

            if (treeItem.SubItems.Count > 0)
            {
                foreach (TreeItem child in treeItem.SubItems)
                {
                    child.IsTicked = treeItem.IsTicked;
                }
            }

            EvaluateDialogState();
        }


        private void SelectAllButton_Click(object sender, RoutedEventArgs e)
        {
            SelectOrDeselectAllArtifacts(true);
        }

        private void DeselectAllButton_Click(object sender, RoutedEventArgs e)
        {
            SelectOrDeselectAllArtifacts(false);
        }

        /// <summary>
        /// Ticks or unticks the groups and links of the tree's items source.
        /// </summary>
        private void SelectOrDeselectAllArtifacts(bool selectItems)
        {
            IList<TreeItem> linkTypes = ArtifactsTree.ItemsSource as IList<TreeItem>;

            foreach (TreeItem linkType in linkTypes)
            {
                // If the group's state differs from the target, only the group is set and the loop
                // moves on. Its links are set directly only when the group already matches the
                // target.
                if (selectItems)
                {
                    if (!linkType.IsTicked.Value)
                    {
                        linkType.IsTicked = selectItems;
                        continue;
                    }
                }
                if (!selectItems)
                {
                    if( linkType.IsTicked.Value)
                    {
                        linkType.IsTicked = selectItems;
                        continue;
                    }
                }
                    foreach (TreeItem link in linkType.SubItems)
                    {
                        link.IsTicked = selectItems;
                    }
            }
        }

        /// <summary>
        /// Collects ticked link nodes only. A ticked group with no ticked links contributes
        /// nothing.
        /// </summary>
        private IList<TreeItem> GetAllCheckedArtifacts()
        {
            IList<TreeItem> checkedItems = new List<TreeItem>();
            IList<TreeItem> linkTypes = ArtifactsTree.ItemsSource as IList<TreeItem>;

            foreach (TreeItem linkType in linkTypes)
            {
                foreach (TreeItem link in linkType.SubItems)
                {
                    if (link.IsTicked.Value)
                    {
                        checkedItems.Add(link);
                    }
                }
            }

            return checkedItems;
        }

        /// <summary>
        /// The global context the dialog ended with. The caller reads it alongside
        /// SelectedArtifacts.
        /// </summary>
        public GlobalContextComboData SelectedGlobalContext
        {
            get
            {
                return gcSelected;
            }
        }

        /// <summary>
        /// Returns the DTO behind each ticked link in tree order, or an empty array when none is
        /// ticked.
        /// </summary>
        public OslcFileLinkDTO[] SelectedArtifacts
        {
            get
            {
                IList<TreeItem> checkedItems = GetAllCheckedArtifacts();
                int count = checkedItems.Count;
                OslcFileLinkDTO[] items = new OslcFileLinkDTO[count];

                for (int i = 0; i < count; i++)
                {
                    items[i] = checkedItems[i].Handle as OslcFileLinkDTO;
                }
                return items;
            }
        }

        /// <summary>
        /// The action button is enabled exactly when at least one link is ticked.
        /// </summary>
        private void EvaluateDialogState(IList<TreeItem> checkedItems)
        {
            ButtonPanel.EnableActionButton = (checkedItems.Count > 0);
        }

        private void EvaluateDialogState()
        {
            EvaluateDialogState(GetAllCheckedArtifacts());
        }

        /// <summary>
        /// Copies the selected node's displayed name, which after a preview is the artifact's
        /// title.
        /// </summary>
        private void OnCopyComment(object sender, RoutedEventArgs e)
        {
            TreeItem item = ArtifactsTree.SelectedItem as TreeItem;

            if (item == null)
            {
                return;
            }
            ClipboardUtils.CopyToClipboardAsText(item.Name.Trim());
        }

        private void OnCopyUri(object sender, RoutedEventArgs e)
        {
            TreeItem item = ArtifactsTree.SelectedItem as TreeItem;

            if (item == null)
            {
                return;
            }

            // The copy menu is attached only for link nodes (see OnArtifactsTreeSelectionChanged),
            // so the selected item's Handle is a link DTO here.
            OslcFileLinkDTO link = item.Handle as OslcFileLinkDTO;
            ClipboardUtils.CopyToClipboardAsText(link.RelatedArtifactUrl);
        }

        /// <summary>
        /// Settles the selected global context, refetches links when an earlier context was
        /// replaced, marks each link Pending, and starts the preview fetch in the background.
        /// </summary>
        private void OnGlobalContextChanged(object sender, SelectionChangedEventArgs e)
        {
            GlobalContextComboData gcData = globalContextCombo.SelectedItem as GlobalContextComboData;

            if (gcData != null && gcData.Context == null)
            {
                // Find/Create the global context
                gcData = GlobalContextUtil.SelectGlobalContext(
                     repository, sandboxPath, gcPreferenceManager, ref globalContextData,
                    client, Dispatcher);
            }

            // Ignore this selected event if the selection is the same
            if (gcData == null || gcData.IsEqual(gcSelected))
            {
                globalContextCombo.SelectedItem = this.gcSelected;
                return;
            }

            // Update is false for the synthetic event from PopulateInBackground, because
            // gcSelected was just nulled there. The links loaded in the constructor are then kept.
            bool update = gcSelected != null;
            // Ok so now update the global context data after our change event                        
            globalContextCombo.SelectedItem = gcSelected = gcData;

            //Reset Grid since nothing is updated yet
            foreach (TreeItem linkType in rootItem.SubItems)
            {
                foreach (TreeItem link in linkType.SubItems)
                {
                    link.Name = SCMUILibraryResources.Pending;
                }
            }

            if (update)
            {
                UpdateRelatedArtifacts();
            }

            // With no links there is nothing to preview, so the method stops after disabling
            // Select/Deselect All.
            bool enable = relatedArtifacts != null && relatedArtifacts.Length != 0;

            EnableSelectDeselectAllButtons(enable);

            if (enable == false)
            {
                return;
            }

            IProgressViewer resultsProgressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, SCMUILibraryResources.FetchArtifactLabel);
            OperationRunner<GlobalContextComboData, CompactRenderingRepresentationDTO[]> resultsRunner = new OperationRunner<GlobalContextComboData, CompactRenderingRepresentationDTO[]>(resultsProgressViewer);
            resultsRunner.IsBlocking = false;

            // Run in the background to fetch the artifact previews from the service
            resultsRunner.Run(FetchArtifactPreivew, gcData, FetchArtifactPreivewCompleted);
        }


        private void EnableSelectDeselectAllButtons(bool enable)
        {
            selectAllButton.IsEnabled = enable;
            deSelectAllButton.IsEnabled = enable;
        }

        /// <summary>
        /// Rebuilds the tree for the current gcSelected. The runner is blocking, so the callers'
        /// following check of relatedArtifacts sees the new result.
        /// </summary>
        private void UpdateRelatedArtifacts()
        {
            //Remove all artifacts from tree
            for (int i = rootItem.SubItems.Count; i > 0; i--)
            {
                // Children are removed from the end, so the indices of the remaining items stay
                // valid.
                rootItem.RemoveAt(i-1);
            }
            // Cleared first, so a failed fetch leaves an empty list rather than the previous
            // context's links.
            relatedArtifacts = null;

            //Fetch the related artifacts again
            //Fetching in this thread!!
            IProgressViewer linkTypesProgressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, SCMUILibraryResources.FetchArtifacts);
            OperationRunner<Object, Object> linkTypeRunner = new OperationRunner<Object, Object>(linkTypesProgressViewer);
            linkTypeRunner.IsBlocking = true;

            linkTypeRunner.Run(
                delegate(Object input, IProgressMonitor monitor)
                {
                    if(remove)
                    {
                        GetRelatedArtifacts(monitor,new String[]{Related_Artifacts_Outgoing});
                    }else
                    {
                        GetRelatedArtifacts(monitor, new String[] { Related_Artifacts_Outgoing, Related_Artifacts_Incoming });
                    }
                    return null;
                },
                null, delegate(object input, object result, bool isCanceled, Exception exception)
                {

                    // The new groups are added to the root, and their links start as Pending
                    // because gcSelected is set.
                    List<TreeItem> rArts = AddResourceLinks(rootItem, relatedArtifacts);
                    foreach(TreeItem rArt in rArts)
                    {
                        rootItem.Add(rArt);
                    }

                }
                );
        }

        /// <summary>
        /// Sends every related artifact URL in one request for compact renderings. The argument
        /// passed in is not used; only relatedArtifacts is read.
        /// </summary>
        private CompactRenderingRepresentationDTO[] FetchArtifactPreivew(GlobalContextComboData gcData, IProgressMonitor monitor)
        {
            CompactRenderingRepresentationDTO[] results = null;
            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchArtifactLabel, 100);
                ServiceInterfaceManager serviceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                com.ibm.team.vs.service.IVSClientService vsService =
                      serviceManager.GetModeledRestServiceInterface<com.ibm.team.vs.service.IVSClientService>();

                /*
                 * Build the url
                 */
                List<String> urls = new List<string>();

                if (relatedArtifacts != null)
                {
                    foreach (OslcFileLinkDTO artifact in relatedArtifacts)
                    {
                        urls.Add(artifact.RelatedArtifactUrl);
                    }
                }

                com.ibm.team.vs.service.ParamsGetCompactRenderingRepresentrations requestParam = new com.ibm.team.vs.service.ParamsGetCompactRenderingRepresentrations();
                requestParam.uri = urls.ToArray();
                results = vsService.getCompactRenderingRepresentations(requestParam, new SubProgressMonitor(monitor, 100));
                monitor.Worked(100);
            }
            finally
            {
                monitor.Done();
            }

            return results;
        }

        /// <summary>
        /// Matches each returned rendering to a link node and shows its title and icon. Links with
        /// no match are marked unresolved.
        /// </summary>
        private void FetchArtifactPreivewCompleted(GlobalContextComboData gcData, CompactRenderingRepresentationDTO[] linksPreview, bool isCancelled, Exception exception)
        {
            // On cancel the names stay Pending.
            if (isCancelled)
            {
                return;
            }

            // After an error reported here, the method continues, and any link without a preview
            // falls through to the unresolved name and icon.
            if (exception != null)
            {

                ExceptionHandler.HandleException(SCMUILibraryResources.FetchArtifactLabel, SCMUILibraryResources.GeneralFailedMessage,
                    exception);
            }

            /*
            * Start updating the UI
            */
            Dictionary<String, CompactRenderingRepresentationDTO> uriCache = new Dictionary<string, CompactRenderingRepresentationDTO>();

            if (linksPreview != null && linksPreview.Length != 0)
            {
                foreach (CompactRenderingRepresentationDTO rend in linksPreview)
                {
                    // Renderings carrying an error or lacking About are skipped, so their links
                    // end up unresolved.
                    if (rend.Error == null && rend.About != null)
                    {
                        // The key is About plus the oslc_config.context query holding the
                        // URL-encoded context location. For an About of A and a context of C, the
                        // key is A?oslc_config.context= followed by C encoded.
                        System.Text.StringBuilder resLookUp = new System.Text.StringBuilder(rend.About);
                        resLookUp.Append("?oslc_config.context=");
                        resLookUp.Append(System.Web.HttpUtility.UrlEncode(gcData.Context.LocationUri));

                        String uri = resLookUp.ToString();
                        // Both the keys and the link URLs are upper-cased, so matching ignores
                        // case. If two renderings give the same key, the first one is kept.
                        uri = uri.ToUpper();
                        if (!uriCache.ContainsKey(uri))
                        {
                            uriCache.Add(uri, rend);
                        }
                    }

                }
            }

            Uri unresolveIcon = SCMImageCollection.GetImageUri("related_artifact_unresolved.gif");

            foreach (TreeItem linkType in rootItem.SubItems)
            {
                if (linkType.SubItems.Count != 0)
                {
                    foreach (TreeItem link in linkType.SubItems)
                    {
                        OslcFileLinkDTO linkFetched = link.Handle as OslcFileLinkDTO;

                        CompactRenderingRepresentationDTO linkPreview = null;
                        String relatedArtifact = linkFetched.RelatedArtifactUrl;

                        if (relatedArtifact != null)
                        {
                            relatedArtifact = relatedArtifact.ToUpper();
                        }
                        // A link matches only when its stored URL equals About with that same
                        // context query appended.
                        uriCache.TryGetValue(relatedArtifact, out linkPreview);

                        if (linkPreview != null)
                        {
                            // The title is HTML-decoded, then stripped of newline characters at
                            // both ends and trimmed.
                            String content = System.Web.HttpUtility.HtmlDecode(linkPreview.Title);
                            content = content.Trim(System.Environment.NewLine.ToCharArray()).Trim();
                            link.Name = content;
                            link.Icon = new Uri(linkPreview.IconLocation);
                        }
                        else
                        {
                            link.Name = SCMUILibraryResources.UnresolvedLink;
                            link.Icon = unresolveIcon;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The selected context is stored only when it has a real Context. The preference store is
        /// saved in either case.
        /// </summary>
        private void MarkAndSaveGlobalContext()
        {
            if (gcSelected != null && gcSelected.Context != null)
            {
                gcPreferenceManager.SaveGlobalContext(gcSelected.Context);
            }
            gcPreferenceManager.Save();
        }

        /// <summary>
        /// Our perform action (OK button)
        /// </summary>
        public override void PerformAction()
        {
            // Both OK and Cancel save the context choice before the dialog closes.
            MarkAndSaveGlobalContext();
            base.PerformAction();
        }

        /// <summary>
        /// Our cancel action (Cancel button)
        /// </summary>
        public override void CancelAction()
        {
            MarkAndSaveGlobalContext();
            base.CancelAction();
        }


        /// <summary>
        /// Link nodes get the copy context menu. Group nodes, whose parent is the root, get no
        /// menu.
        /// </summary>
        private void OnArtifactsTreeSelectionChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            TreeItem item = ArtifactsTree.SelectedItem as TreeItem;
            if (item == null)
                return;

            if ( !item.Parent.Equals(rootItem))
            {
                //Add copy uri
                ArtifactsTree.ContextMenu = ArtifactsTree.Resources["CopyContextMenu"] as System.Windows.Controls.ContextMenu;
            }else
            {
                ArtifactsTree.ContextMenu = null;
            }
        }
        /// <summary>
        /// Right-clicking selects the node under the pointer, so the selection handler has already
        /// set the right context menu for it.
        /// </summary>
        private void OnArtifactsTreeMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Attempt to select node under right mouse button
            DependencyObject obj = e.OriginalSource as DependencyObject;
            // Climbs the visual tree from the clicked element to the nearest TreeViewItem. A click
            // outside any item finds none and selects nothing.
            while (obj != null && !(obj is TreeViewItem))
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            }
            if (obj != null) (obj as TreeViewItem).IsSelected = true;
        }
    }
}
