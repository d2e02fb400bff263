/*
 * Opens change sets in the change set explorer from three sources: link clicks reported by the web
 * browser mediator, double-clicks on search results, and URLs offered through the open-URL
 * registry. The constructor subscribes to all three, so one instance serves them all. Each path
 * pulls out change set IDs, and a workspace ID where present, by plain string parsing. It then
 * hands them with the repository URL to BaseHandler.ShowChangeSets on the view obtained from the
 * provider. A URL is claimed only when it belongs to a connected managed repository and starts
 * with that repository's change set resource path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;

using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.ui.events;
using com.ibm.team.foundation.core.client;

using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search.events;
using com.ibm.team.foundation.ui.search.data;

namespace com.ibm.team.filesystem.changeset.ui
{
    public class ChangeSetDisplay : IOpenUrlListener    {
			private IChangeSetExplorerViewProvider viewProvider;

			public ChangeSetDisplay(IChangeSetExplorerViewProvider changeSetExplorerViewProvider) {
				this.viewProvider = changeSetExplorerViewProvider;
				SearchResultsEventMediator.DefaultInstance.SearchViewItemDoubleClicked += new EventHandler<SearchResultsEventArgument>(SearchResultMouseDoubleClick);
				WebBrowserEventMediator.DefaultInstance.AddClickListener(new EventHandler<WebBrowserEventArgument>(WebBrowserChangeSetLinkClicked), new ChangeSetKeyMatcher());
				OpenUrlListenerRegistry.DefaultInstance.Register(this);
			}

			/**
			 * Message sent when changeSet link is clicked in WebBrowser.
			 */
			private void WebBrowserChangeSetLinkClicked(object sender, WebBrowserEventArgument e)
			{
                // Nothing is shown when the user preference is off, or when the repository URL or
                // the change set ID is missing; a missing workspace ID is passed on as null.
                if (!ScmPreferences.Instance.ShowChangeSetFromWebUILinks)
                    return;
                String changeSetID, workspaceID;
                GetParametersFromURI(e.Href, out changeSetID, out workspaceID);
                if (!string.IsNullOrEmpty(e.RepositoryURL) && !string.IsNullOrEmpty(changeSetID))
                {
                    BaseHandler.ShowChangeSets(e.RepositoryURL, workspaceID, new string[] { changeSetID }, viewProvider.GetChangeSetExplorerView(), SCM_WS_TOKEN);
                }
			}
			
			/// <summary>
			/// The href is split on '&amp;', and a segment counts only if it starts with a token
			/// and is longer than it; the one character right after the token is skipped. Scanning
			/// stops once both IDs are found, and until then a token seen again overwrites its
			/// earlier value.
			/// </summary>
			private static void GetParametersFromURI(string href,out String changeSetID, out String workspaceID)
			{
                changeSetID = workspaceID = null;
                if (string.IsNullOrEmpty(href))
                    return;

                string[] urlParams = href.Split('&');
                foreach (string argument in urlParams)
				{
                    if (argument.StartsWith(CS_TOKEN) && argument.Length > CS_TOKEN.Length)
                    {
                        changeSetID = argument.Substring(CS_TOKEN.Length + 1);
                    }
                    else if (argument.StartsWith(WS_TOKEN) && argument.Length > WS_TOKEN.Length)
                    {
                        workspaceID = argument.Substring(WS_TOKEN.Length + 1);
                    }
                    if (!string.IsNullOrEmpty(changeSetID) && !string.IsNullOrEmpty(workspaceID))
                        break;
				}
			}

			/**
			 * Search result double-click event 
			 */
			private void SearchResultMouseDoubleClick(Object sender, SearchResultsEventArgument e)
			{
                DisplaySelectedItems(e.RepositoryURL, e.ObjectList);
			}

			/// <summary>
			/// Only results whose ObjectType is "ChangeSet" and whose DTO is a ChangeSetSyncDTO
			/// contribute IDs, and all collected IDs are opened together with no workspace. Nothing
			/// happens without IDs or without a repository URL, and exceptions are only traced.
			/// </summary>
			private void DisplaySelectedItems(string rURL, IEnumerable<ISearchResultObject> items) 
            {		
				try {
					List<string> changesetIds = new List<string>();
                    if (null != items)
                    {
                        foreach (ISearchResultObject obj in items)
                        {
                            if (obj.ObjectType.Equals("ChangeSet"))// from search                              
                            {
                                ChangeSetSyncDTO changeset = obj.DTO as ChangeSetSyncDTO;
                                if (null != changeset)
                                {
                                    changesetIds.Add(changeset.ChangeSetItemId);

                                }
                            }                            
                        }
                    }
                    if (changesetIds.Count > 0)
                     {                         
                        if (null != rURL)
                        {
                            BaseHandler.ShowChangeSets(rURL, null, changesetIds.ToArray(), viewProvider.GetChangeSetExplorerView(), SCM_WS_TOKEN);
                        }
                    }
     
				} catch (Exception e) {
                     RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + e);					
				}
			}

            #region Web UI integration

            /// <summary>
            /// Appended directly to the slash-terminated base from GetRepoURL to form the prefix
            /// DoesMatch tests; GetParametersFromURL takes the change set ID from the text after
            /// it.
            /// </summary>
            private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";
            private const string SCM_WS_TOKEN = "workspace";
            private const string CS_TOKEN = "changeSetItemId";
            private const string WS_TOKEN = "workspaceItemId";
            public bool CanOpen(string url)
            {
                return DoesMatch(GetConnectedRepositoryForUri(url), url);
            }
            /// <summary>
            /// Returns the repository only if the platform client says the URI belongs to a managed
            /// repository and that repository is connected; otherwise it returns null.
            /// </summary>
            private static ITeamRepository GetConnectedRepositoryForUri(string uri)
            {
                ITeamRepository repository;
                if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repository) &&
                    repository != null && repository.State == TeamRepositoryState.Connected)
                    return repository;
                
                return null;
            }

            /// <summary>
            /// A null or disconnected repository never matches, and the prefix is the repository
            /// base plus the change set resource path.
            /// </summary>
            private static bool DoesMatch(ITeamRepository repo, string url)
            { 
                return repo != null && 
                    url.StartsWith(GetRepoURL(repo, url) + SCM_CS_SERVICE) && 
                    repo.State == TeamRepositoryState.Connected;
            }
            /// <summary>
            /// When the URL starts with the server's public URI, that URI is used as the base
            /// instead of the connection URI, so the prefix test still matches.
            /// </summary>
            private static string GetRepoURL(ITeamRepository repo, string url) 
            {                
                string repoUrl = repo.ConnectionInfo.RepositoryURI;
                if (repo.ServerInfo.PublicUri != null && url.StartsWith(repo.ServerInfo.PublicUri)) //then use public uri instead
                {
                    repoUrl = repo.ServerInfo.PublicUri;
                }
                if (!repoUrl.EndsWith("/"))
                    repoUrl += "/";
                return repoUrl;
            }

            /// <summary>
            /// The repository lookup is done again here rather than reused from CanOpen, and the
            /// connection URI is passed on even when the URL used the public URI.
            /// </summary>
            public bool Open(DependencyObject dependencyObject, string url)
            {
                ITeamRepository repo = GetConnectedRepositoryForUri(url);
                return repo != null && Open(repo.ConnectionInfo.RepositoryURI, url);
            }

            /// <summary>
            /// Returns true only when a change set ID was parsed and ShowChangeSets did not throw;
            /// a thrown exception is traced and gives false.
            /// </summary>
            private bool Open(String rUrl, string url)
            {
                String changeSetID, workspaceID;

                GetParametersFromURL(url, out changeSetID, out workspaceID);
                try
                {                    
                    if (!String.IsNullOrEmpty(changeSetID))
                    {
                        BaseHandler.ShowChangeSets(rUrl, workspaceID, new string[] { changeSetID }, viewProvider.GetChangeSetExplorerView(), SCM_WS_TOKEN);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + e);
                }
                return false;
            }
            
            /// <summary>
            /// The change set ID is the text between the resource path and '?'. When there is no
            /// '?', it is everything after the path, and no workspace is sought. For example, a URL
            /// ending in the resource path followed by "X?workspace=W" gives change set "X" and
            /// workspace "W". Without the resource path, no change set ID is set and only a
            /// workspace is sought.
            /// </summary>
            private static void GetParametersFromURL(string url, out String changeSetID, out String workspaceID)
            {
                changeSetID = workspaceID = null;
                if (String.IsNullOrEmpty(url))
                    return;

                int op1 = url.IndexOf(SCM_CS_SERVICE);
                int op2 = url.IndexOf("?");
                if(op1!=-1 && op2 !=-1)
                {
                    int len = op2 - (op1 + SCM_CS_SERVICE.Length);
                    changeSetID = url.Substring(op1 + SCM_CS_SERVICE.Length, len);                        
                }
                else if(op2 == -1 && op1 != -1 && url.Length>op1)
                {
                    changeSetID = url.Substring(op1 + SCM_CS_SERVICE.Length);
                    return;
                }

                string[] urlParams = (op2 != -1 ? url.Substring(op2 + 1) : url).Split('&');
                foreach (string argument in urlParams)
                {
                    // The workspace is found by the prefix "workspace", and one character, the
                    // '=', is skipped. Only the query after '?' is split into tokens.
                    if (argument.Length > SCM_WS_TOKEN.Length && argument.StartsWith(SCM_WS_TOKEN))
                    {
                        workspaceID = argument.Substring(SCM_WS_TOKEN.Length + 1);
                    }                    
                    if (!String.IsNullOrEmpty(workspaceID))
                        break;
                }
            }
            #endregion


    }

   
}
