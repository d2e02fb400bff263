/*
 * Maps a menu command id to the file name of its GIF icon. Six command ids are recognised, and
 * each is compared by exact, case-sensitive string equality.
 */
using System;

namespace com.ibm.team.webui.winform
{
    class IconUtils
    {
        private readonly static String ChangeSummaryIcon = "change_summary.gif";
        private readonly static String AcceptChangeSetIcon = "accept_changesets.gif";
        private readonly static String LocateChangeSetIcon = "locate_change_sets.gif";
        private readonly static String EditCommentIcon = "edit_comment.gif";
        private readonly static String CopyIdAndSummaryIcon = "copy_id_summary.gif";
        private readonly static String ExploreChangeSetsIcon = "explore_changesets.gif";

        /// <summary>
        /// An unknown id returns String.Empty, not null. A null id also returns String.Empty,
        /// because the literal's Equals returns false for null. For example, "accept" yields an
        /// empty string because the match is ordinal and case-sensitive.
        /// </summary>
        public static String GetIconForMenuItem(String commandId)
        {
            if ("Accept".Equals(commandId))
                return AcceptChangeSetIcon;
            if ("ChangeSummary".Equals(commandId))
                return ChangeSummaryIcon;
            if ("EditChangeSetComment".Equals(commandId))
                return EditCommentIcon;
            if ("CopyWorkItemIDSummary".Equals(commandId))
                return CopyIdAndSummaryIcon;
            if ("ExploreChangeSetsIcon".Equals(commandId))
                return ExploreChangeSetsIcon;
            if ("LocateChangeSetIcon".Equals(commandId))
                return LocateChangeSetIcon;
            return String.Empty;
        }
    }
}
