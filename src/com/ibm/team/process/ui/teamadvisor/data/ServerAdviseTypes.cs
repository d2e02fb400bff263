/*
 * Translates four fixed advise-type strings into AdviseType values, and falls back to UNKNOWN for
 * any string not in the table.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.process.ui.teamadvisor.data
{
    class ServerAdviseTypes
    {
        private const String VAL_WORKITEM = "workitem";
        private const String VAL_COMMENT = "comment";
        private const String VAL_WORKITEM_OR_COMMENT = "workitem-or-comment";
        private const String VAL_WORKITEM_AND_COMMENT = "workitem-and-comment";

        private static IDictionary<String, AdviseType> adviseTypes = new Dictionary<String, AdviseType>
        {
            { VAL_WORKITEM, AdviseType.WORKITEM },
            { VAL_COMMENT,  AdviseType.COMMENT },

            { VAL_WORKITEM_AND_COMMENT, AdviseType.WORKITEM_AND_COMMENT },
            { VAL_WORKITEM_OR_COMMENT,  AdviseType.WORKITEM_OR_COMMENT }
        };

        internal static AdviseType GetAdviseType(String adviseString)
        {
            // The lookup is exact and case-sensitive, so "WorkItem" gives UNKNOWN; a null string
            // makes ContainsKey throw ArgumentNullException instead of returning UNKNOWN.
            if(adviseTypes.ContainsKey(adviseString))
            {
                return adviseTypes[adviseString];
            }

            return AdviseType.UNKNOWN;
        }
    }
}
