/*
 * Opens repository links inside the client. A link is accepted only when it belongs to a managed,
 * connected repository. It must also start with that repository's base URL plus one of four
 * service paths: workspace, baseline set, graphical baselines or file item. Open tests the paths
 * in that order and hands the link to the first match. Workspace, snapshot and component lookups
 * run through an OperationRunner under a progress dialog. A worker fetches the item, then a
 * callback opens the right command handler, falls back to the web UI when nothing came back or the
 * fetch failed, or does nothing if the run was cancelled. File item links are split into
 * parameters and either browse one file state or open a compare.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.util;
using System;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.resources;
using System.Windows;
using System.Collections.Generic;
using com.ibm.team.process.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.filemenu.handlers;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    class ScmUrlOpenHandler : IOpenUrlListener
    {

        /// <summary>
        /// Each service path is appended to the repository base from GetRepoURL, so a workspace
        /// link looks like "R/resource/itemOid/com.ibm.team.scm.Workspace/W" for base "R/".
        /// </summary>
        private static String SCM_WS_SERVICE = "resource/itemOid/com.ibm.team.scm.Workspace/";

        private static String SCM_SS_SERVICE = "resource/itemOid/com.ibm.team.scm.BaselineSet/";

        private static String SCM_FI_SERVICE = "resource/itemOid/com.ibm.team.filesystem.FileItem/";

        private static String SCM_GB_SERVICE = "ShowGraphicalBaselines";

        /// <summary>
        /// Keys of the dictionary built by extractParameters; the query-string names match the URL
        /// parameters verbatim.
        /// </summary>
        private static String REPOSITORY = "repository";

        /// <summary>
        /// Appended to the file-item service path to form the key for the second path segment after
        /// it, the file state id.
        /// </summary>
        private static String STATE_ID = ".StateId";

        private static String AFTER_STATE = "afterState";

        private static String BEFORE_STATE = "beforeState";

        private static String CONTEXT_WS = "Workspace";

        private static String CONTEXT_COMP = "Component";

        private static String PATH = "path";

        #region IOpenUrlListener

        /// <summary>
        /// A URL from an unmanaged or disconnected repository gives a null repo, which makes every
        /// prefix test false.
        /// </summary>
        public bool CanOpen(String url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return IsWorkspaceUrl(repo, url) || IsSnapshotUrl(repo, url) || IsGraphicalBaselineUrl(repo, url) || IsFileItemUrl(repo, url);
        }

        /// <summary>
        /// Return the managed repository for this URI or null.
        /// </summary>
        ///  <param name="uri">uri</param>
        ///  <returns>repository or null</returns>
        private static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository repo;
            // The repository is returned only when the client reports the URI as managed and the
            // repository is non-null and CONNECTED.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repo))
            {
                if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                    return repo;
            }
            return null;
        }

        public bool Open(DependencyObject dependencyObject, String url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            // The link is opened only for a connected repository; otherwise this returns false
            // without trying.
            return repo != null && Open(repo, url);
        }

        #endregion

        /// <summary>
        /// The checks run in a fixed order and the first matching prefix wins. A URL with no
        /// matching prefix returns false.
        /// </summary>
        public bool Open(ITeamRepository repo, String url)
        {
            if (IsWorkspaceUrl(repo, url))
            {
                return OpenWorkspace(url);
            }

            if (IsSnapshotUrl(repo, url))
            {
                return OpenSnapshot(url);
            }

            if (IsGraphicalBaselineUrl(repo, url))
            {
                return OpenGraphicalBaseline(repo, url);
            }
            
            if (IsFileItemUrl(repo, url))
            {
                return OpenFileItem(url);
            }

            return false;
        }

        private static bool IsWorkspaceUrl(ITeamRepository repo, String url)
        {
            // The prefix is rebuilt per URL because the base can be the public URI or the
            // connection URI, whichever the link uses.
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_WS_SERVICE);
        }

        private static bool IsSnapshotUrl(ITeamRepository repo, String url)
        {
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_SS_SERVICE);
        }

        private static bool IsGraphicalBaselineUrl(ITeamRepository repo, String url)
        {
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_GB_SERVICE);
        }

        private static bool IsFileItemUrl(ITeamRepository repo, String url)
        {
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_FI_SERVICE);
        }

        /// <summary>
        /// Example: for RepositoryURI "R" and a link not starting with the public URI, the base is
        /// "R/". For public URI "P" and a link starting with "P", the base is "P/".
        /// </summary>
        private static String GetRepoURL(ITeamRepository repo, String url)
        {
            String repoUrl = repo.ConnectionInfo.RepositoryURI;
            // An unknown public URI is empty, which every link starts with.
            if (!String.IsNullOrEmpty(repo.ServerInfo.PublicUri) && url.StartsWith(repo.ServerInfo.PublicUri))
            {
                repoUrl = repo.ServerInfo.PublicUri;
            }

            // A trailing slash is ensured so appending a service path never merges two path
            // segments.
            if (!repoUrl.EndsWith("/"))//$NON-NLS-1$
            {
                repoUrl += "/";//$NON-NLS-1$
            }
            return repoUrl;
        }

        #region Open Implementation

        private static bool OpenWorkspace(String url)
        {
            // Returns true once the run has started, since the open or web fallback happens later
            // in WorkerOpenWorkspace.
            new OperationRunner<String, WorkspaceWrapper>(new ProgressMonitorDialog(null, ScmUIResources.FETCHING)).Run(WorkerGetWorkspace, url, WorkerOpenWorkspace);
            return true;
        }

        private static WorkspaceWrapper WorkerGetWorkspace(String url, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.FETCHING, 100);
            try
            {
                ITeamRepository repo = GetConnectedRepositoryForUri(url);
                if (repo != null)
                {
                    monitor.Worked(25);
                    // The id is everything after the service path. For
                    // ".../com.ibm.team.scm.Workspace/W" it is "W", and any further text stays in
                    // the id.
                    String uuid = url.Substring(url.IndexOf(SCM_WS_SERVICE) + SCM_WS_SERVICE.Length);
                    // 25 ticks plus a 50-tick sub-monitor are reported against the 100 begun
                    // above, and Done in finally completes the rest.
                    WorkspaceDTO dto = ScmClient.DefaultInstance.GetWorkspace(repo, uuid, new SubProgressMonitor(monitor, 50));

                    if (dto != null)
                        return new WorkspaceWrapper(repo.ConnectionInfo.RepositoryURI, uuid, dto.Workspace.Name, dto.Workspace, dto, dto.Workspace.Stream);
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static void WorkerOpenWorkspace(String wsUrl, WorkspaceWrapper wrapper, bool isCanceled, Exception exception)
        {
            if (isCanceled)
                return;

            // A null result or a failed fetch falls back to opening the same link in the web UI.
            if (wrapper == null || exception != null)
            {
                OpenInWebUI(wsUrl);
                return;
            }

            OpenWorkspaceCommandHandler handler = new OpenWorkspaceCommandHandler(wrapper, null);
            handler.ExecuteCommandExplicitly(wrapper);
        }

        private static bool OpenSnapshot(String url)
        {
            new OperationRunner<String, ScmSnapshot>(new ProgressMonitorDialog(null, ScmUIResources.FETCHING)).Run(WorkerGetSnapshot, url, WorkerOpenSnapshot);
            return true;
        }

        static ScmSnapshot WorkerGetSnapshot(String url, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.FETCHING, 100);
            try
            {
                ITeamRepository repo = GetConnectedRepositoryForUri(url);
                monitor.Worked(20);
                if (repo != null)
                {
                    monitor.Worked(25);
                    // The snapshot id is taken the same way as the workspace id, as the text after
                    // the baseline-set service path.
                    String uuid = url.Substring(url.IndexOf(SCM_SS_SERVICE) + SCM_SS_SERVICE.Length);
                    return ScmClient.DefaultInstance.GetSnapshot(repo, uuid, new SubProgressMonitor(monitor, 70));
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static void WorkerOpenSnapshot(String url, ScmSnapshot dto, bool isCanceled, Exception exception)
        {
            if (isCanceled)
                return;

            if (dto == null || exception != null)
            {
                OpenInWebUI(url);
                return;
            }

            // The text before the service path is the repository base, for example "R/" from
            // "R/resource/itemOid/com.ibm.team.scm.BaselineSet/S".
            string wsUrl = url.Substring(0, url.IndexOf(SCM_SS_SERVICE));
            // The owning workspace is rebuilt from the snapshot's Owner fields, with no workspace
            // object or DTO.
            WorkspaceWrapper container = new WorkspaceWrapper(wsUrl, dto.Owner.ItemId, dto.Owner.Name, null, null, dto.Owner.Stream);

            OpenSnapshotCommandHandler handler = new OpenSnapshotCommandHandler(new SnapshotWrapper(wsUrl, container, dto), null);
            handler.ExecuteCommandExplicitly(null);
        }

        private static bool OpenGraphicalBaseline(ITeamRepository repository, String url)
        {
            String componentId = GraphicalBaselineUtil.GetComponentId(url);
            List<String> contexts = GraphicalBaselineUtil.GetContextIds(url);

            new OperationRunner<object, ScmComponent2List>(new ProgressMonitorDialog(null, ScmUIResources.FETCHING)).Run(
            delegate(Object obj, IProgressMonitor monitor)
            {
                List<String> componentIds = new List<String>();
                componentIds.Add(componentId);
                // The component id from the URL is sent as a one-element array, and the URL passed
                // as input is not read by this worker.
                return ScmClient.DefaultInstance.GetComponentsByIds(repository, componentIds.ToArray(), new SubProgressMonitor(monitor, 70));
            }, url, delegate(Object obj, ScmComponent2List dto, bool isCanceled, Exception exception)
            {
                if (isCanceled)
                    return;

                // An empty component list also counts as not found and sends the link to the web
                // UI.
                if (dto == null || dto.Components == null || dto.Components.Length == 0 || exception != null)
                {
                    OpenInWebUI(url);
                    return;
                }

                // Only the first returned component is used; its name and item id open the
                // graphical baseline view for this URL.
                GraphicalBaselineCommandHandler handler = new GraphicalBaselineCommandHandler(dto.Components[0].Name, dto.Components[0].ItemId, url);
                handler.ExecuteCommandExplicitly(null);
            });

            return true;
        }

        #endregion

        #region FileItem open implementation

        private static bool OpenFileItem(String url)
        {
            Dictionary<String, String> parameters = extractParameters(url, SCM_FI_SERVICE);

            // extractParameters always adds the repository key, so this lookup cannot miss.
            String repo = parameters[REPOSITORY];
            // Split always returns at least one element, so the file item id key is always
            // present, though it may be empty.
            String fileItemId = parameters[SCM_FI_SERVICE];
            String fileStateId = parameters.ContainsKey(SCM_FI_SERVICE + STATE_ID) ? parameters[SCM_FI_SERVICE + STATE_ID] : null;

            String fileName = parameters.ContainsKey(PATH) ? parameters[PATH] : null;
            String beforeState = parameters.ContainsKey(BEFORE_STATE) ? parameters[BEFORE_STATE] : null;
            String afterState = parameters.ContainsKey(AFTER_STATE) ? parameters[AFTER_STATE] : null;

            // A link with no before or after state but with both a file item id and a state id
            // browses that single file state.
            if (String.IsNullOrEmpty(beforeState) && String.IsNullOrEmpty(afterState) && !String.IsNullOrEmpty(fileItemId) && !String.IsNullOrEmpty(fileStateId))
            {
                String workspaceId = parameters.ContainsKey(CONTEXT_WS) ? parameters[CONTEXT_WS] : null;
                String componentId = parameters.ContainsKey(CONTEXT_COMP) ? parameters[CONTEXT_COMP] : null;

                FileBrowserArguments argument = new FileBrowserArguments();
                argument.repositoryURL = repo;
                argument.contextID = workspaceId;
                argument.componentID = componentId;
                argument.fileItemID = fileItemId;
                argument.stateID = fileStateId;
                argument.fileName = fileName;

                new OperationRunner<FileBrowserArguments, object>(new ProgressMonitorDialog(null, ScmUILibraryCommonMessages.OpeningRemoteFile)).Run(FileItemOpenRemoteHandler.OpenRemoteFile, argument, null);
            }
            else if (!String.IsNullOrEmpty(beforeState) || !String.IsNullOrEmpty(afterState))
            {
                new OperationRunner<Dictionary<string, string>, Boolean>(new ProgressMonitorDialog(null, ScmUIResources.FETCHING)).Run(WorkerOpenCompare, parameters, WorkerCompleted);
            }

            return true;
        }

        private static void WorkerCompleted(Dictionary<string, string> argument, bool result, bool isCanceled, Exception exception)
        {
            // Success and non-exception results need no action, and of the exceptions, only
            // external compare preference failures are reported.
            if (exception == null)
                return;

            if (exception is com.ibm.team.filesystem.client.ExternalComparePreferencesException)
            {
                CompareUtility.HandleExternalCompareFailure((exception as com.ibm.team.filesystem.client.ExternalComparePreferencesException).error);
            }
        }

        private static Boolean WorkerOpenCompare(Dictionary<string, string> args, IProgressMonitor monitor)
        {
            String repo = args[REPOSITORY];
            // A copy file area is acquired first, using 10 ticks of the monitor, to hold the
            // compared content.
            String copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));

            String fileItemId = args[SCM_FI_SERVICE];
            String beforeState = args.ContainsKey(BEFORE_STATE) ? args[BEFORE_STATE] : null;
            String afterState = args.ContainsKey(AFTER_STATE) ? args[AFTER_STATE] : null;
            // The path is read without a ContainsKey check, so a compare link must carry a path
            // parameter or this lookup throws.
            String path = args[PATH];

            // The same path is given for both sides, and either state may be null when the link
            // carries only one of them.
            OpenCompareEditor.OpenOnRawChange(repo, copyFileArea, fileItemId, beforeState, path, afterState, path, OpenCompareEditor.Options.UseExternalEditor, monitor);
            return true;
        }

        #endregion

        #region utility

        /// <summary>
        /// Example: for
        /// "R/resource/itemOid/com.ibm.team.filesystem.FileItem/F/S?path=p&amp;afterState=A", the
        /// result maps the repository key to the base before the service path. It maps the service
        /// path to "F", its state key to "S", "path" to "p" and "afterState" to "A".
        /// </summary>
        private static Dictionary<String, String> extractParameters(String url, String urlType)
        {
            Dictionary<String, String> parameters = new Dictionary<String, String>();

            int idx = url.IndexOf("?");
            // Path segments are read from the part before "?", so query text never leaks into the
            // ids.
            String uri = idx > -1 ? url.Substring(0, idx) : url;

            int offset = url.IndexOf(urlType);
            // This assumes urlType occurs in the URL. The repository value is the text before it,
            // including the trailing slash.
            parameters.Add(REPOSITORY, url.Substring(0, offset));

            // Only the first two segments after the service path are kept, and any further
            // segments are dropped.
            String[] splits = uri.Substring(offset + urlType.Length).Split('/');
            if (splits.Length > 0)
                parameters.Add(urlType, splits[0]);
            if (splits.Length > 1)
                parameters.Add(urlType + STATE_ID, splits[1]);

            // Pairs without "=", or with an empty key or value after trimming, are skipped.
            if (idx > 0)
            {
                foreach (String a in url.Substring(idx + 1).Split('&'))
                {
                    int i = a.IndexOf('=');
                    if (i > -1)
                    {
                        String k = a.Substring(0, i).Trim();
                        String v = a.Substring(i + 1).Trim();
                        if (k.Length > 0 && v.Length > 0)
                            parameters.Add(k, v);
                    }
                }
            }

            return parameters;
        }

        #endregion

        #region web ui

        private static void OpenInWebUI(String url)
        {
            // Used as the fallback whenever a client-side open finds nothing or fails, and given
            // the original link unchanged.
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

        #endregion
    }
}
