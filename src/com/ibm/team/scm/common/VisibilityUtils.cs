/*
 * Turns visibility scope ids from VisibilityData into localized display text, optionally followed
 * by the name of the item the visibility defers to, and maps scope ids to read permission codes.
 */
using System;
using com.ibm.team.scm.common.resources;

namespace com.ibm.team.scm.common
{
    public class VisibilityUtils
    {
        /// <summary>
        /// Null, UNKNOWN_SCOPE and any unrecognized id all give UNKNOWN_VISIBILITY; matching is
        /// exact and case-sensitive.
        /// </summary>
        public static string GetDisplayStringForVisibility(string visibility)
        {
            if (visibility != null)
            {
                if (visibility.Equals(VisibilityData.PRIVATE_SCOPE))
                {
                    return ScmCommonResources.PRIVATE_SCOPE;
                }
                else if (visibility.Equals(VisibilityData.PUBLIC_SCOPE))
                {
                    return ScmCommonResources.PUBLIC_SCOPE;
                }
                else if (visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
                {
                    return ScmCommonResources.TEAM_AREA_PRIVATE_SCOPE;
                }
                else if (visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
                {
                    return ScmCommonResources.SCOPED_SCOPE;
                }
                else if (visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
                {
                    return ScmCommonResources.PROJECT_SCOPE;
                }
                else if (visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                {
                    return ScmCommonResources.ACCESS_GROUP_SCOPED;
                }
            }
            return ScmCommonResources.UNKNOWN_VISIBILITY;
        }

        /// <summary>
        /// With a non-null name, formats VISIBILITY_TYPE_AND_NAME with the scope text as {0} and
        /// the name as {1}; an empty name still takes this branch.
        /// </summary>
        public static string GetDisplayStringForVisibility(string visibility, string visibilityDefersToName)
        {
            string displayVisibility = GetDisplayStringForVisibility(visibility);
            if (visibilityDefersToName != null)
            {
                return String.Format(ScmCommonResources.VISIBILITY_TYPE_AND_NAME, displayVisibility, visibilityDefersToName);
            }
            return displayVisibility;
        }

        /// <summary>
        /// Unlike the other methods, this is an instance method, and visibility must be non-null
        /// because Equals is called on it. Every recognized scope, including team-private and
        /// access-group, returns ReadPermissionContributorOrProjectArea, which is 0, and anything
        /// else returns -1; for example "unknown_scope" gives -1.
        /// </summary>
        public int GetReadScopeValueforVisibilityScope(string visibility)
        {

            // NOTE: Private has a readScope=0 since purely a naming for scm server
            if (visibility.Equals(VisibilityData.PUBLIC_SCOPE) ||
                visibility.Equals(VisibilityData.PRIVATE_SCOPE) ||
                visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE) ||
                visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE))
            {
                return VisibilityData.ReadPermissionContributorOrProjectArea;
            }
            else if (visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE))
            {
                return VisibilityData.ReadPermissionContributorOrProjectArea;
            }
            else if (visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
            {
                return VisibilityData.ReadPermissionContributorOrProjectArea;
            }
            else
            {
                return -1;
            }
        }
    }
}
