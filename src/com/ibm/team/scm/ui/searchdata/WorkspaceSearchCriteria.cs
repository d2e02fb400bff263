/*
 * Holds the filters for a workspace and stream search and turns them into the criteria strings
 * used in the search request. The filters are the kind to search (workspaces, streams or both), a
 * name pattern with a case option, one owner, one component and baseline filter, and
 * custom-attribute filters. The criteria can be built empty, which searches streams, or from a
 * workspace query criteria DTO. The DTO path maps the kind filter text to a SearchType, keeps only
 * the first owner and copies the custom-attribute filters. GetCriteriaString always includes a
 * WorkspaceKind criterion, and GetStringForSearchType gives the text that the DTO constructor
 * reads back as the same type.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.scm.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.searchdata
{
    public class WorkspaceSearchCriteria : AbstractSearchCriteria
    {

        /// <summary>
        /// Each value maps to a kind string in GetStringForSearchType: STREAM to "streams",
        /// WORKSPACE to "workspaces" and BOTH to "both".
        /// </summary>
        public enum SearchType
        {
            WORKSPACE, STREAM, BOTH
        }

        public SearchType Type
        {
            get;
            set;
        }

        private String namePattern;
        public String NamePattern
        {
            get
            {
                // A null or empty pattern both read back as null, so an empty pattern counts the
                // same as no pattern.
                if (String.IsNullOrEmpty(this.namePattern))
                {
                    return null;
                }
                else
                {
                    return namePattern;
                }
            }
            set
            {
                this.namePattern = value;
            }
        }

        public bool NamePatternIgnoreCase;

        public OwnerFilter Owner;

        /// <summary>
        /// Starts empty because Equals and GetCriteriaString read Length and loop over it without a
        /// null check.
        /// </summary>
        public ScmCustomAttributeFilter[] Filters = new ScmCustomAttributeFilter[0];

        /// <summary>
        /// Holds one component filter. A DTO with a component filter is converted into this single
        /// object.
        /// </summary>
        public ComponentAndBaselineFilter ComponentFilter;


        public WorkspaceSearchCriteria()
        {
            // An empty criteria object searches streams.
            this.Type = SearchType.STREAM;
        }

        public WorkspaceSearchCriteria(ScmWorkspaceQueryCriteria dto)
        {
            if (dto == null)
            {
                // A null DTO gives a stream search with every other filter left at its default.
                this.Type = SearchType.STREAM;
                return;
            }

            // A missing kind or "streams" gives STREAM and "workspaces" gives WORKSPACE. Any other
            // text, such as "both", gives BOTH.
            if (dto.KindFilter == null || dto.KindFilter.Equals("streams"))
            {
                this.Type = SearchType.STREAM;
            }
            else if (dto.KindFilter.Equals("workspaces"))
            {
                this.Type = SearchType.WORKSPACE;
            }
            else
            {
                //Any other kind filter means both workspaces and streams.
                this.Type = SearchType.BOTH;
            }

            //DTOs properly support multiple owners and multiple component filters... but the UI doesn't, so these are all lowest common denominator conversions.
            if (dto.OwnerFilters != null && dto.OwnerFilters.Length > 0)
            {
                // Only the first owner handle is kept, because the criteria hold a single owner.
                ScmHandle ownerFilter = dto.OwnerFilters[0];
                this.Owner = new OwnerFilter(ownerFilter);
            }

            if (dto.ComponentFilter != null)
            {
                this.ComponentFilter = new ComponentAndBaselineFilter(dto.ComponentFilter);
            }

            if (dto.NameFilter != null)
            {
                this.NamePattern = dto.NameFilter.Pattern;
                // Only the exact kind "partial ignorecase" turns on case-insensitive matching.
                this.NamePatternIgnoreCase = dto.NameFilter.MatchKind.Equals("partial ignorecase");
            }

            if (dto.CustomAttributeFilters != null && dto.CustomAttributeFilters.Length > 0)
            {
                // The filters are copied into a new array, so later changes to the DTO's array do
                // not reach these criteria.
                Filters = new ScmCustomAttributeFilter[dto.CustomAttributeFilters.Length];
                int i = 0;
                foreach (ScmCustomAttributeFilter f in dto.CustomAttributeFilters)
                {
                    Filters[i++] = f;
                }
            }

        }


        /// <summary>
        /// Compares the kind, the pattern, the case flag, the owner and the component filter. Then
        /// each custom-attribute filter must match a filter of the same name on the other side with
        /// an equal value, so filter order does not matter. The other object must not be null.
        /// </summary>
        public bool Equals(WorkspaceSearchCriteria other)
        {
            if (this.Type != other.Type)
                return false;
            if (this.NamePattern == null || other.NamePattern == null)
            {
                if (this.NamePattern != other.NamePattern)
                    return false;
            }
            else if (!this.NamePattern.Equals(other.NamePattern))
                return false;
            if (this.NamePatternIgnoreCase != other.NamePatternIgnoreCase)
                return false;
            if (this.Owner == null || other.Owner == null)
            {
                if (this.Owner != other.Owner)
                    return false;
            }
            else if (!this.Owner.Equals(other.Owner))
                return false;
            // When at least one component filter is null, they match only if both are null.
            // Otherwise the filters' own Equals decides.
            if (this.ComponentFilter == null || other.ComponentFilter == null)
            {
                if (this.ComponentFilter != other.ComponentFilter)
                    return false;
            }
            else if (!this.ComponentFilter.Equals(other.ComponentFilter))
                return false;
            if (this.Filters.Length != other.Filters.Length)
                return false;
            foreach (ScmCustomAttributeFilter f in this.Filters)
            {
                ScmCustomAttributeFilter otherFilter = other.GetCustomAttributeFilter(f.Name);
                if (otherFilter == null)
                    return false;
                if (!String.Equals(otherFilter.StringValue, f.StringValue))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Scans the array in order and returns the first filter whose name matches exactly, with
        /// case counting, or null when none matches.
        /// </summary>
        public ScmCustomAttributeFilter GetCustomAttributeFilter(String name)
        {
            foreach (ScmCustomAttributeFilter f in this.Filters)
            {
                if (f.Name.Equals(name))
                    return f;
            }
            return null;
        }

        /**
         * {@inheritDoc}
         */
        public override String[] GetCriteriaString()
        {
            // Criteria are emitted in the order owner, component, name, kind, custom attributes.
            // For example, with Type BOTH, the pattern "dev", case-sensitive matching and no other
            // filters, the result is ["Name:partial\ndev", "WorkspaceKind:both"].
            List<String> criteria = new List<String>();
            if (Owner != null)
            {
                String ownerCriteria = Owner.asCriteriaString();
                if (ownerCriteria != null)
                    criteria.Add(ownerCriteria);
            }
            if (ComponentFilter != null)
            {
                String componentCriteria = ComponentFilter.asCriteriaString();
                if (componentCriteria != null)
                    criteria.Add(componentCriteria);
            }
            if (NamePattern != null && NamePattern.Length > 0)
            {
                String criteriaKind = NamePatternIgnoreCase ? "partial ignorecase" : "partial";
                criteria.Add("Name:" + criteriaKind + "\n" + NamePattern);
            }
            // The kind criterion is always added, so the result never comes back empty.
            criteria.Add("WorkspaceKind:" + GetStringForSearchType(Type));

            foreach (ScmCustomAttributeFilter filter in this.Filters)
            {
                criteria.Add(GetCriteriaString(filter));
            }

            return criteria.ToArray();
        }

        /// <summary>
        /// A filter with no value gives "CustomAttribute:" and the name alone. A filter with a
        /// value adds a newline and the value.
        /// </summary>
        private String GetCriteriaString(ScmCustomAttributeFilter filter)
        {
            if (String.IsNullOrEmpty(filter.StringValue))
                return "CustomAttribute:" + filter.Name;
            else
                return "CustomAttribute:" + filter.Name + "\n" + filter.StringValue;
        }

        /// <summary>
        /// Any value other than STREAM or WORKSPACE gives "both", which the DTO constructor maps
        /// back to BOTH.
        /// </summary>
        public String GetStringForSearchType(SearchType type)
        {
            if (type == SearchType.STREAM)
                return "streams";
            else if (type == SearchType.WORKSPACE)
                return "workspaces";
            else return "both";
        }
    }
}
