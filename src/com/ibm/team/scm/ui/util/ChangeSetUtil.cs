/*
 * Builds multi-line tooltip text for a change set from either a ChangeSetWrapper or a
 * ChangeSetSyncDTO. Both overloads write the same layout: creator, modification date and comment
 * lines, a reasons heading, then one line per work item with control characters stripped. The
 * public GetToolTip overloads each delegate the work-item list to the private getWorkItems
 * overload for the same input type. Null is returned instead of text when there is no change set
 * to describe.
 */
using System.Text;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    public static class ChangeSetUtil
    {
        /// <summary>
        /// Any wrapper that is not a ChangeSetWrapper, including null, yields null rather than an
        /// empty tooltip.
        /// </summary>
        public static string GetToolTip(Wrapper wrapper)
        {
            if (wrapper is ChangeSetWrapper)
            {
                ChangeSetWrapper csWrapper = wrapper as ChangeSetWrapper;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0} {1}", SCMUILibraryResources.Creator, csWrapper.CreatorName));
                sb.AppendLine(string.Format("{0} {1}", SCMUILibraryResources.DateModified, csWrapper.LastModificationDate));
                sb.AppendLine(string.Format("{0} {1}", SCMUILibraryResources.Comment, csWrapper.ChangeSetComment));
                sb.AppendLine(SCMUILibraryResources.Reasons);
                // getWorkItems already ends each summary with a newline, so AppendLine adds one
                // more and the tooltip ends in a blank line; with no work items only that blank
                // line follows the heading.
                sb.AppendLine(getWorkItems(csWrapper));
                return sb.ToString();
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string when the wrapper or its WorkItems list is null.
        /// </summary>
        private static string getWorkItems(ChangeSetWrapper wrapper)
        {
            StringBuilder writer = new StringBuilder();
            if (wrapper != null && wrapper.WorkItems != null)
            {
                foreach (WorkItemDataInChangeset workItem in wrapper.WorkItems)
                {
                    writer.AppendLine(LabelUtil.RemoveControlCharacters(workItem.Summary));
                }
            }

            return writer.ToString();
        }

        /// <summary>
        /// Same layout as the wrapper overload, but the date comes from the DTO's preformatted
        /// string instead of LastModificationDate.
        /// </summary>
        public static string GetToolTip(ChangeSetSyncDTO csDto)
        {
            if (csDto != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0} {1}", SCMUILibraryResources.Creator, csDto.AuthorContributorName));
                sb.AppendLine(string.Format("{0} {1}", SCMUILibraryResources.DateModified, csDto.LastChangeFormattedDate));
                sb.AppendLine(string.Format("{0} {1}", SCMUILibraryResources.Comment, csDto.ChangeSetComment));
                sb.AppendLine(SCMUILibraryResources.Reasons);
                sb.AppendLine(getWorkItems(csDto));
                return sb.ToString();
            }
            return null;
        }

        private static string getWorkItems(ChangeSetSyncDTO syncDto)
        {
            StringBuilder writer = new StringBuilder();
            if (syncDto != null && syncDto.WorkItems != null)
            {
                foreach (WorkItemSyncDTO workItem in syncDto.WorkItems)
                {
                    // Work items from the sync DTO are shown by Label, where the wrapper overload
                    // uses Summary.
                    writer.AppendLine(LabelUtil.RemoveControlCharacters(workItem.Label));
                }
            }

            return writer.ToString();
        }
    }
}
