/*
 * Opens change sets in the change summary view from several sources: search-result double clicks,
 * browser link clicks, browser context-menu commands and URLs routed through the open-URL
 * registry. Each path pulls a change-set id, and sometimes a workspace id, out of a link or search
 * result. It wraps that id in a ChangeSetWrapper and hands an array of wrappers to an
 * OpenChangeSummaryItemHandler built with the shared view provider. The constructor subscribes to
 * every source, so creating an instance is what activates it. Two parsers exist: one reads
 * key=value pairs from an href, the other reads the id that follows the item-OID resource path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search.events;
using com.ibm.team.process.ui.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common.preferences;
using rTM = com.ibm.team.repository.client;
using rCommon = com.ibm.team.repository.common;
using System.Windows;
using com.ibm.team.foundation.core.wrappers;

using FilesystemClient = com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.changesummary
{
    public class ChangeSummaryOpenUrlListener : IOpenUrlListener
    {
        /// <summary>
        /// Gives the command lambda a concrete delegate type, which Dispatcher.BeginInvoke needs.
        /// </summary>
        delegate void ExecuteCommand();
        /// <summary>
        /// Query keys read by GetParametersFromURI, which skips exactly one character after the key
        /// (the '=') before taking the value.
        /// </summary>
        private const string CS_TOKEN = "changeSetItemId";
        private const string WS_TOKEN = "workspaceItemId";
        /// <summary>
        /// Path segment that comes right before the change-set id in resource URLs; DoesMatch and
        /// GetParametersFromURL both key on it.
        /// </summary>
        private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";

        private const string SCM_WS_TOKEN = "workspace";

        /// <summary>
        /// Shared with every handler this class creates, so all paths open into the same view.
        /// </summary>
        readonly IChangeSummaryViewProvider viewProvider ;

        public ChangeSummaryOpenUrlListener(IChangeSummaryViewProvider changeSummaryViewProvider)
        {
            viewProvider = changeSummaryViewProvider;
            // Both browser registrations pass a ChangeSetKeyMatcher, so only links that pass its
            // checks reach WebBrowserChangeSetLinkClicked.
            SearchResultsEventMediator.DefaultInstance.SearchViewItemDoubleClicked += new EventHandler<SearchResultsEventArgument>(SearchResultMouseDoubleClick);
            WebBrowserEventMediator.DefaultInstance.AddToolWinFormClickListener(new EventHandler<WebBrowserEventArgument>(WebBrowserChangeSetLinkClicked), new ChangeSetKeyMatcher());
            WebBrowserEventMediator.DefaultInstance.AddClickListener(new EventHandler<WebBrowserEventArgument>(WebBrowserChangeSetLinkClicked), new ChangeSetKeyMatcher());
            // Registering lets the registry call CanOpen and Open for URLs that arrive through
            // other channels.
            OpenUrlListenerRegistry.DefaultInstance.Register(this);
            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += new EventHandler<WebBrowserMenuClickedEventArgs>(OnMenuItemClickedInBrowser); 

        }

        /// <summary>
        /// Acts only when the menu belongs to ChangeSummaryViewCommands and the links are change
        /// sets; any other menu click is ignored.
        /// </summary>
        private void OnMenuItemClickedInBrowser(object sender, WebBrowserMenuClickedEventArgs args)
        {
            if (args.OwnerType != null && args.OwnerType == typeof(com.ibm.team.filesystem.changesummary.commands.ChangeSummaryViewCommands) && "com.ibm.team.scm.ChangeSet".Equals(args.LinkType))
            {
                List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>(args.Links.Length);
                foreach (String changeSetURL in args.Links)
                {
                    String changeSetID;
                    String workspaceID;
                    // Uses the resource-path parser, which never sets workspaceID, so these
                    // wrappers carry a null workspace; links without the resource path are
                    // skipped.
                    GetParametersFromURL(changeSetURL, out changeSetID, out workspaceID);
                    if (changeSetID != null)
                    {
                        // Built directly rather than through CreateChangeSetWrapper, with empty
                        // strings for the text fields and the change-set-view context.
                        ChangeSetWrapper csetWrapper = new ChangeSetWrapper(args.RepoUrl, workspaceID, null, "", changeSetID, "", null, "", "", null, WrapperContext.A_CHANGESET_VIEW_CONTEXT, null);
                        changeSets.Add(csetWrapper);
                    }
                }
                if (changeSets.Count > 0)
                {
                    OpenChangeSummaryItemHandler csHandler = new OpenChangeSummaryItemHandler(null, viewProvider, changeSets.ToArray());

                    ExecuteCommand executeCommand = () =>
                    {
                        csHandler.ExecuteCommandExplicitly(this);
                    };
                    (args.Dispatcher ?? Dispatcher.CurrentDispatcher).BeginInvoke(DispatcherPriority.Send, executeCommand);
                }
            }
        }

        private void WebBrowserChangeSetLinkClicked(object sender, WebBrowserEventArgument e)
        {
            // Checked again here even though the matcher also checks it.
            if (!ScmPreferences.Instance.ShowChangeSetFromWebUILinks)
            {
                return;
            }
            string changeSetID;
            string workspaceID;
            // The query parser suits web UI links that carry changeSetItemId and workspaceItemId
            // parameters.
            GetParametersFromURI(e.Href, out changeSetID, out workspaceID);
            if (!string.IsNullOrEmpty(e.RepositoryURL) && !string.IsNullOrEmpty(changeSetID)) 
            {
                ChangeSetWrapper csetWrapper = CreateChangeSetWrapper(e.RepositoryURL, workspaceID, null, null, changeSetID, null, null, null, WrapperContext.FILE_COMPARE_VIEW);
                OpenChangeSummaryItemHandler csHandler = new OpenChangeSummaryItemHandler(null, viewProvider, new ChangeSetWrapper[] { csetWrapper });
                csHandler.ExecuteCommandExplicitly(sender);
            }
            else
            {
                // Fallback for links without a usable id: try them as resource URLs; with no
                // repository URL, the DependencyObject overload finds a connected repository
                // itself.
                if (this.CanOpen(e.Href))
                {
                    if (string.IsNullOrEmpty(e.RepositoryURL))
                        this.Open((DependencyObject)null, e.Href);
                    else
                        this.Open(e.RepositoryURL, e.Href);
                }
            }
        }

        // Returns the change set id and workspace in the out parameter given the href attribute value obtained from click event.
        private static void GetParametersFromURI(string href, out string changeSetID, out string workspaceID)
        {
            // Example: for "a?x=1&changeSetItemId=C&workspaceItemId=W", splitting on '&' gives
            // "changeSetItemId=C" and "workspaceItemId=W", and skipping the 15-character key plus
            // '=' yields "C" and "W". A key placed straight after '?' stays joined to the earlier
            // text and is not found.
            changeSetID = null;
            workspaceID = null;
            if (String.IsNullOrEmpty(href))
            {
                return;
            }

            char[] separator = new char[1] { '&' };
            string[] uriInfo = href.Split(separator);
            foreach (string uri in uriInfo)
            {
                if (uri.StartsWith(CS_TOKEN) && uri.Length > CS_TOKEN.Length)
                {
                    changeSetID = uri.Substring(CS_TOKEN.Length + 1);
                }
                else 
                {
                    if (uri.StartsWith(WS_TOKEN) && uri.Length > WS_TOKEN.Length)
                    {
                        workspaceID = uri.Substring(WS_TOKEN.Length + 1);
                    }
                }
                // Stops once both ids are found; until then a later duplicate key overwrites an
                // earlier one.
                if (!String.IsNullOrEmpty(changeSetID) && !String.IsNullOrEmpty(workspaceID))
                {
                    break;
                }              
            }
        }

        /// <summary>
        /// Search double-clicks bypass the web-link preference check.
        /// </summary>
        private void SearchResultMouseDoubleClick(Object sender, SearchResultsEventArgument e)
        {
            this.DisplaySelectedItems(e.RepositoryURL, e.ObjectList);
        }

        /// <summary>
        /// Opens the change sets selected in the search results in the change summary view.
        /// </summary>
        private void DisplaySelectedItems(String rURL, IEnumerable<com.ibm.team.foundation.ui.search.data.ISearchResultObject> items)
        {
            // Any exception is traced as a warning rather than propagated to the search view.
            try
            {
                List<String> changeSetIds = new List<string>();
                List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>();
                if (items != null)
                {
                    foreach (com.ibm.team.foundation.ui.search.data.ISearchResultObject item in items)
                    {
                        // Only "ChangeSet" results whose DTO is a ChangeSetSyncDTO are opened;
                        // everything else is silently skipped.
                        if (item.ObjectType.Equals("ChangeSet"))
                        {
                            ChangeSetSyncDTO csDTO = item.DTO as ChangeSetSyncDTO;
                            if (csDTO != null)
                            {
                                changeSetIds.Add(csDTO.ChangeSetItemId);
                                ChangeSetWrapper csetWrapper = CreateChangeSetWrapper(rURL, null, csDTO.ComponentItemId, csDTO.ComponentName, csDTO.ChangeSetItemId, csDTO.ChangeSetComment, null, csDTO, WrapperContext.FILE_COMPARE_VIEW);
                                changeSets.Add(csetWrapper);
                            }
                        }
                    }
                }

                // Nothing opens without at least one wrapper and a known repository URL.
                if (changeSets.Count > 0 && rURL != null)
                {
                    ChangeSetWrapper[] csWrapperList = changeSets.ToArray();
                    OpenChangeSummaryItemHandler csHandler = new OpenChangeSummaryItemHandler(null, viewProvider, csWrapperList);
                    csHandler.ExecuteCommandExplicitly(this);
                }

            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + e);
            }
        }

        /// <summary>
        /// Returns null unless both the repository URI and the change-set id are non-empty. With a
        /// DTO it copies the work items, author and formatted date; without one the wrapper gets an
        /// empty work-item list, a null author id and empty strings.
        /// </summary>
        private ChangeSetWrapper CreateChangeSetWrapper(string repositoryUri, string workspaceId, String componentId, String componentName, String changeSetId, String changeSetComment, ChangeSet changeSetItem, ChangeSetSyncDTO dto, WrapperContext context)
        {
            if (!String.IsNullOrEmpty(repositoryUri) && !String.IsNullOrEmpty(changeSetId))
            {
                List<WorkItemDataInChangeset> workItemList = new List<WorkItemDataInChangeset>();
                String authPersonId = null;
                String authPersonName = String.Empty;
                String lastChangeDateTimeFormatted = String.Empty;
                if (dto != null)
                {
                    if (dto.WorkItems != null && dto.WorkItems.Length > 0)
                    {
                        foreach (WorkItemSyncDTO wsDTO in dto.WorkItems)
                        {
                            WorkItemDataInChangeset wric = new WorkItemDataInChangeset();
                            wric.Summary = wsDTO.Label; 
                            wric.Id = wsDTO.Id;
                            wric.WorkItemItemId = wsDTO.WorkItemItemId;
                            workItemList.Add(wric);
                        }
                    }
                    authPersonId = dto.AuthorContributorItemId;
                    authPersonName = dto.AuthorContributorName;
                    lastChangeDateTimeFormatted = dto.LastChangeFormattedDate;
                }
                ChangeSetWrapper changeSetWrapper = new ChangeSetWrapper(repositoryUri, workspaceId, componentId, componentName, changeSetId, changeSetComment, authPersonId, authPersonName, lastChangeDateTimeFormatted, changeSetItem , context, workItemList);
                return changeSetWrapper;
            }
            return null;
        }

         #region URL Parsing

        /// <summary>
        /// True only when the URL belongs to a managed, connected repository and starts with that
        /// repository's base URL followed by the change-set resource path.
        /// </summary>
        public bool CanOpen(string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return DoesMatch(repo, url);
        }

        private static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository repository;
            // Requires both a true result and a non-null repository; a known but disconnected
            // repository also yields null.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repository) && repository != null)
            {
                if (repository.State == TeamRepositoryState.CONNECTED)
                    return repository;
            }
            return null;
        }

        private static bool DoesMatch(ITeamRepository repo, string url)
        {
            if (repo != null &&
                url.StartsWith(GetRepoURL(repo, url) + SCM_CS_SERVICE) &&
                repo.State == TeamRepositoryState.CONNECTED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prefers the public URI when the URL starts with it, so links that use the public host
        /// still match, and forces a trailing slash. Example: base "B" becomes "B/", and DoesMatch
        /// then tests for "B/resource/itemOid/com.ibm.team.scm.ChangeSet/".
        /// </summary>
        private static string GetRepoURL(ITeamRepository repo, string url)
        {
            string rRepoURL = repo.ConnectionInfo.RepositoryURI;
            if (repo.ServerInfo.PublicUri != null && url.StartsWith(repo.ServerInfo.PublicUri))
                rRepoURL = repo.ServerInfo.PublicUri;

            if (!rRepoURL.EndsWith("/"))
                rRepoURL = rRepoURL + "/";
            return rRepoURL;
        }

        public bool Open(System.Windows.DependencyObject dependencyObject, string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            if (repo != null)
            {
                // Passes the connection URI, not the public URI, as the repository for the
                // wrapper.
                return this.Open(repo.ConnectionInfo.RepositoryURI, url);
            }
            return false;
        }

        /// <summary>
        /// Returns true only if an id was parsed and the handler ran without throwing; failures are
        /// traced and give false.
        /// </summary>
        private bool Open(string rUrl, string url)
        {
            string changeSetID;
            string workspaceID;
            GetParametersFromURL(url, out changeSetID, out workspaceID);
            try
            {
                if (!string.IsNullOrEmpty(changeSetID))
                {
                    ChangeSetWrapper csetWrapper = CreateChangeSetWrapper(rUrl, workspaceID, null, null, changeSetID, null, null, null, WrapperContext.FILE_COMPARE_VIEW);
                    OpenChangeSummaryItemHandler csHandler = new OpenChangeSummaryItemHandler(null, viewProvider, new ChangeSetWrapper[] { csetWrapper });
                    csHandler.ExecuteCommandExplicitly(this);
                    return true;

                }
            }
            catch (System.Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + e);
            }
            return false;
        }

        /// <summary>
        /// Reads the id between the resource path and '?'. For base + SCM_CS_SERVICE + "X?y=1" it
        /// gives "X", and for base + SCM_CS_SERVICE + "X" it gives "X". Without the resource path
        /// the id stays null. workspaceID is always null.
        /// </summary>
        private static void GetParametersFromURL(string url, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            int pIdx = url.IndexOf(SCM_CS_SERVICE);
            int wsIdx = url.IndexOf("?");
            if (pIdx != -1 && wsIdx != -1)
            {
                int cnt = wsIdx - (pIdx + SCM_CS_SERVICE.Length);
                changeSetID = url.Substring(pIdx + SCM_CS_SERVICE.Length, cnt);
                return;
            }
            else if (wsIdx == -1 && pIdx != -1 && url.Length > pIdx)
            {
                changeSetID = url.Substring(pIdx + SCM_CS_SERVICE.Length);
                return;
            }
        }
        #endregion URL Parsing
    }
}
