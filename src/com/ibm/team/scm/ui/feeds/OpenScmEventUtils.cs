/*
 * Opens source control views from feed entries. The news item overload reads the baseline and
 * workspace IDs from custom attributes and passes them on. The ID overload returns silently if
 * either ID is null; otherwise, when a provider instance exists, it runs a compare against the
 * previous baseline. OpenChangeSets shows the given change sets in the provider's change set
 * explorer view, and both open methods do nothing when there is no provider instance.
 */
using System;

using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.feeds.impl;

using IConstants = com.ibm.team.feeds.FeedsConstants;

namespace com.ibm.team.scm.ui.feeds
{
    class OpenScmEventUtils
    {
        public static void OpenBaselineNotification(com.ibm.team.feeds.model.NewsItem newsItem, string repositoryUri)
        {
            var baselineId = newsItem.getCustomAttribute(IConstants.DEFAULT_EXTENSION_NAMESPACE_URI, IConstants.CUSTOM_TAG_ITEM_ID);
            var workspaceId = newsItem.getCustomAttribute(IConstants.DEFAULT_EXTENSION_NAMESPACE_URI, IConstants.CUSTOM_TAG_WORKSPACE);
            
            OpenBaselineNotification(baselineId, workspaceId, repositoryUri);
        }

        public static void OpenBaselineNotification(String baselineId, String workspaceId, String repositoryUri)
        {
            if (baselineId == null || workspaceId == null)
            {
                return;
            }
            JazzSccProvider provider = JazzSccProvider.Instance;
            if (provider != null)
            {
                CompareOperationHandler handler = new CompareOperationHandler(provider);
                // Only the repository URI, baseline ID and workspace ID are supplied; the other
                // two arguments are null.
                handler.ExecuteCompareWithPreviousBaselineExplicitly(repositoryUri,
                    null, baselineId, workspaceId, null);
            }
        }
        public static void OpenChangeSets(String repoURL, String[] changeSetIDs)
        {
            JazzSccProvider provider = JazzSccProvider.Instance;
            if (provider != null)
            {
                BaseHandler.ShowChangeSets(repoURL,
                    null, changeSetIDs, provider.GetChangeSetExplorerView(), "workspace");
            }
        }
    }
}
