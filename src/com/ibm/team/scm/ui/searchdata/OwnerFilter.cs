/*
 * Describes an owner that a search can be filtered by, identified by an item id and a kind:
 * contributor, team area, project area, workspace or stream. Constructors build it from wrappers,
 * from a handle, or from just a display name. asCriteriaString turns it into the text form of an
 * owner criterion.
 */
using com.ibm.team.process.common.wrapper;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using System;

namespace com.ibm.team.scm.ui.searchdata
{
    public class OwnerFilter
    {
        public String ItemId { get; set; }
        public String UserId { get; set; }
        public String Name { get; set; }
        public OwnerType Type { get; set; }

        public OwnerFilter(String itemId, String name, String userId, OwnerType type)
        {
            ItemId = itemId;
            Name = name;
            UserId = userId;
            Type = type;
        }

        /// <summary>
        /// A name-only filter leaves the item id null and sets the type to UNKNOWN, so
        /// asCriteriaString returns null for it.
        /// </summary>
        public OwnerFilter(String name)
        {
            Name = name;
            Type = OwnerType.UNKNOWN;
        }

        public OwnerFilter(TeamAreaWrapper teamArea)
        {
            ItemId = teamArea.ItemId;
            Name = teamArea.Name;
            UserId = null;
            Type = OwnerType.TEAM_AREA;
        }

        public OwnerFilter(ContributorWrapper contributor)
        {
            ItemId = contributor.ItemId;
            Name = contributor.UserName;
            UserId = contributor.UserId;
            Type = OwnerType.CONTRIBUTOR;
        }

        /// <summary>
        /// The type is derived from the handle's item type string; the name and user id are left
        /// null.
        /// </summary>
        public OwnerFilter(ScmHandle handle)
        {
            ItemId = handle.ItemId;
            Name = null;
            UserId = null;
            Type = getOwnerType(handle.ItemType);
        }

        /// <summary>
        /// Compares type and item id only; names are ignored. Two filters of the same type with
        /// null item ids are equal, while a null id and a set id are not. This method overloads
        /// Object.Equals rather than overriding it, so collection lookups that use default equality
        /// do not call it.
        /// </summary>
        public bool Equals(OwnerFilter other)
        {
            if (this.Type != other.Type)
            {
                return false;
            }

            if (this.ItemId != null && other.ItemId != null)
            {
                if (!this.ItemId.Equals(other.ItemId))
                {
                    return false;
                }
            }
            else if (this.ItemId != other.ItemId)
            {
                return false;
            }

            // userId is a consequence of the itemId, so no need to check the equality of it (yet)

            return true;
        }

        /// <summary>
        /// Produces "Owner:", the kind keyword, a newline and the item id. For example, a
        /// contributor with id X gives "Owner:contributor\nX". Stream owners use the workspace
        /// keyword, and UNKNOWN gives null.
        /// </summary>
        public string asCriteriaString()
        {
            string ownerCriteria = "Owner:";
            if (this.Type == OwnerType.CONTRIBUTOR)
            {
                ownerCriteria = ownerCriteria + "contributor";
            }
            else if (this.Type == OwnerType.PROJECT_AREA)
            {
                ownerCriteria = ownerCriteria + "projectarea";
            }
            else if (this.Type == OwnerType.TEAM_AREA)
            {
                ownerCriteria = ownerCriteria + "teamarea";
            }
            else if (this.Type == OwnerType.WORKSPACE || this.Type == OwnerType.STREAM)
            {
                ownerCriteria = ownerCriteria + "workspace";
            }
            else
            {
                // incorrect owner type - should not reach here
                return null;
            }

            ownerCriteria = ownerCriteria + '\n' + this.ItemId;

            return ownerCriteria;
        }

        /// <summary>
        /// Matches the four kind names case-insensitively; any other string gives UNKNOWN.
        /// </summary>
        private OwnerType getOwnerType(String itemType)
        {
            if (itemType.Equals("teamarea", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.TEAM_AREA;
            }

            if (itemType.Equals("projectarea", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.PROJECT_AREA;
            }

            if (itemType.Equals("contributor", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.CONTRIBUTOR;
            }

            if (itemType.Equals("workspace", StringComparison.OrdinalIgnoreCase))
            {
                return OwnerType.WORKSPACE;
            }

            return OwnerType.UNKNOWN;
        }
    }
}
