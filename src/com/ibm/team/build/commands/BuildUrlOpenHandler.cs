/*
 * Decides whether a URL points at a build result in a connected team repository and, if so, opens
 * that result. CanOpen and Open both look up a connected repository for the URL and test the URL
 * against two forms. Open then hands the URL to an OperationRunner shown under a progress dialog.
 * The worker pulls the build result UUID out of the URL and fetches its wrapper. The completion
 * callback shows the result in the client, or falls back to the web UI when nothing was fetched or
 * the fetch raised an exception.
 */
using System;
using System.Windows;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.commands
{
    internal class BuildUrlOpenHandler : IOpenUrlListener
    {
        /// <summary>
        /// Path segment that follows the repository root in the first URL form; the UUID is
        /// whatever comes after it.
        /// </summary>
        private static string BUILD_RESULT_URL_SERVICE = "resource/itemOid/com.ibm.team.build.BuildResult/";

        /// <summary>
        /// Fragment marking the second URL form; unlike the first form, it may appear anywhere in
        /// the URL.
        /// </summary>
        private static string BUILD_RESULT_VIEW_ACTION = "#action=com.ibm.team.build.viewResult";

        public bool CanOpen(string url)
        {
            // A URL from an unknown or disconnected repository gets a null repository here, so
            // IsBuildResultUrl returns false.
            return IsBuildResultUrl(GetConnectedRepositoryForUri(url), url);
        }

        public bool Open(DependencyObject dependencyObject, string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            // The short-circuit keeps a null repository from reaching the private overload, which
            // would dereference it in GetRepoURL.
            return repo != null && Open(repo, url);
        }

        private bool Open(ITeamRepository repo, string url)
        {
            if (IsBuildResultUrl(repo, url))
            {
                return OpenBuildResult(url);
            }
            return false;
        }

        private static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository repo;
            // The repository comes back through the out parameter, but it is only returned when it
            // is also connected; in every other case the method yields null.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repo))
            {
                if (repo != null && repo.State == TeamRepositoryState.CONNECTED)
                {
                    return repo;
                }
            }
            return null;
        }

        private static bool IsBuildResultUrl(ITeamRepository repo, string url)
        {
            // Both forms count: a prefix of the repository root plus the item service path, or the
            // view-action fragment anywhere in the string. Null or empty URLs are rejected before
            // StartsWith could run on them.
            return repo != null && !string.IsNullOrEmpty(url) &&
                    (url.StartsWith(GetRepoURL(repo, url) + BUILD_RESULT_URL_SERVICE) || url.Contains(BUILD_RESULT_VIEW_ACTION));
        }

        private static string GetRepoURL(ITeamRepository repo, string url)
        {
            String repoURI = repo.ConnectionInfo.RepositoryURI;
            // The public URI wins only when the URL actually starts with it, so links built
            // against either address still match.
            if (repo.ServerInfo.PublicUri != null && url.StartsWith(repo.ServerInfo.PublicUri))
            {
                repoURI = repo.ServerInfo.PublicUri;
            }

            // A trailing slash is added so the service path can be appended directly; a root
            // ending in ccm becomes ccm/, and one already ending in a slash is left as is.
            if (!repoURI.EndsWith("/"))//$NON-NLS-1$
            {
                repoURI = repoURI + "/";//$NON-NLS-1$
            }
            return repoURI;
        }

        private static bool OpenBuildResult(string url)
        {
            new OperationRunner<string, BuildResultWrapper>(new ProgressMonitorDialog(null,
                BuildUIResources.FetchingBuildData)).Run(
                WorkerGetBuildResult,
                url, WorkerOpenBuildResult);

            // True is returned as soon as the runner is started, whatever the later fetch does;
            // any failure is handled by WorkerOpenBuildResult falling back to the web UI.
            return true;
        }

        private static BuildResultWrapper WorkerGetBuildResult(string url, IProgressMonitor monitor)
        {
            // Of the 100 units, 10 are marked once the repository is resolved and the other 90 go
            // to the build client fetch.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
            try
            {
                ITeamRepository repo = GetConnectedRepositoryForUri(url);
                if (repo != null)
                {
                    monitor.Worked(10);
                    String uuid = GetBuildResultUUIDFromUrl(repo, url);
                    if (uuid != null)
                    {
                        BuildResultWrapper wrapper = BuildClient.DefaultInstance.GetBuildResultWrapper(repo, uuid, new SubProgressMonitor(monitor, 90));
                        return wrapper;
                    }
                }

                // Null means the repository is no longer connected or no UUID was found; the
                // callback then opens the URL in the web UI.
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static string GetBuildResultUUIDFromUrl(ITeamRepository repo, string url)
        {
            // first pattern of URL /<project-area>/resource/itemOid/com.ibm.team.build.BuildResult/<item-oid>
            if (url.StartsWith(GetRepoURL(repo, url) + BUILD_RESULT_URL_SERVICE))
            {
                // Everything after the service path is taken, so for a URL ending in
                // BuildResult/_abc the UUID is _abc.
                return url.Substring(url.IndexOf(BUILD_RESULT_URL_SERVICE) + BUILD_RESULT_URL_SERVICE.Length);
            }
            else if (url.Contains(BUILD_RESULT_VIEW_ACTION))
            {
                // another URL pattern /<project-area>/web/resource#action=com.ibm.team.build.viewResult&id=<item-oid>&buildResultUUID=<item-oid>&buildResultItemId=<item-id>&itemType=com.ibm.team.build.BuildResult
                string afterAction = url.Substring(url.IndexOf(BUILD_RESULT_VIEW_ACTION) + BUILD_RESULT_VIEW_ACTION.Length);

                // cut of the additional URL info
                int queryIndex = afterAction.IndexOf("?");
                // A query string after the fragment is dropped; an index of 0 would mean nothing
                // precedes it, and then the string is kept whole.
                if (queryIndex > 0)
                {
                    afterAction = afterAction.Substring(0, queryIndex);
                }

                // For a fragment remainder of &id=_X&buildResultUUID=_X, the split gives an empty
                // entry, id=_X and buildResultUUID=_X. Only the entry that starts with id=
                // matches, so buildResultItemId is not mistaken for it.
                String[] prop_val_pairs = afterAction.Split('&');
                if (prop_val_pairs.Length > 0)
                {
                    foreach (String prop_val_pair in prop_val_pairs)
                    {
                        if (prop_val_pair.StartsWith("id="))//$NON-NLS-1$
                        {
                            String newURL = prop_val_pair;
                            queryIndex = newURL.IndexOf("id="); //$NON-NLS-1$
                            if (queryIndex > -1)
                            {
                                // Skips the three characters of id= and returns _X in that
                                // example.
                                return newURL.Substring(queryIndex + 3);
                            }
                        }
                    }
                }
            }
            // Null is returned when no id= entry exists or neither URL form matches.
            return null;
        }

        private static void WorkerOpenBuildResult(String brUrl, BuildResultWrapper wrapper, Boolean isCanceled, Exception exception)
        {

            // A cancelled fetch opens nothing at all, not even the web fallback.
            if (isCanceled)
            {
                return;
            }
            if (wrapper == null || exception != null)
            {
                // The original URL is handed on unchanged, so the web client can still show the
                // result when the client-side fetch failed.
                OpenInWebUI(brUrl);
                return;
            }
            BuildUICommandHandlers.OpenBuildResult(wrapper);
        }

        private static void OpenInWebUI(String url)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

    }
}
