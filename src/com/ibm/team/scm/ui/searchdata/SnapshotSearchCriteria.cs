/*
 * Holds the filters for a snapshot search and turns them into the criteria strings the search
 * request uses. The filters are a name pattern with a case option, one owner and a set of
 * custom-attribute filters. The criteria can be built from plain values or from a snapshot query
 * criteria DTO. A DTO with several owners keeps only the first. Equals compares every field, and
 * it matches custom-attribute filters by name, so their order does not matter. GetCriteriaString
 * emits the owner criterion first, then the name criterion, then one criterion for each
 * custom-attribute filter.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.scm.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.searchdata
{
    public class SnapshotSearchCriteria : AbstractSearchCriteria
    {

        private String namePattern;
        public String NamePattern
        {
            get
            {
                // A null or empty pattern both read back as null, so an empty string counts the
                // same as no pattern in Equals and GetCriteriaString.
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

        /// <summary>
        /// Chooses the match kind written into the name criterion: "partial ignorecase" when true,
        /// "partial" when false.
        /// </summary>
        public bool NamePatternIgnoreCase;

        public OwnerFilter Owner;

        /// <summary>
        /// Starts as an empty array because Equals and GetCriteriaString read its Length and loop
        /// over it directly.
        /// </summary>
        public ScmCustomAttributeFilter[] Filters = new ScmCustomAttributeFilter[0];




        public SnapshotSearchCriteria()
        {
        }

        public SnapshotSearchCriteria(String namePattern, bool isIgnoreCase, OwnerFilter ownerFilter)
        {
            this.NamePattern = namePattern;
            this.NamePatternIgnoreCase = isIgnoreCase;
            this.Owner = ownerFilter;
        }

        /// <summary>
        /// A null DTO leaves every default in place: no pattern, case-sensitive matching, no owner
        /// and no custom-attribute filters.
        /// </summary>
        public SnapshotSearchCriteria(ScmSnapshotQueryCriteria dto)
        {
            if (dto != null)
            {
                //DTOs properly support multiple owners and multiple component filters... but the UI doesn't, so these are all lowest common denominator conversions.
                if (dto.OwnerFilters != null && dto.OwnerFilters.Length > 0)
                {
                    // Only the first owner handle is used. Any further owners in the DTO are
                    // dropped.
                    ScmHandle ownerFilter = dto.OwnerFilters[0];
                    this.Owner = new OwnerFilter(ownerFilter);
                }

                if (dto.NameFilter != null)
                {
                    this.NamePattern = dto.NameFilter.Pattern;
                    // Only the exact match kind "partial ignorecase" turns on case-insensitive
                    // matching. Any other kind gives false.
                    this.NamePatternIgnoreCase = dto.NameFilter.MatchKind.Equals("partial ignorecase");
                }

                if (dto.CustomAttributeFilters != null && dto.CustomAttributeFilters.Length > 0)
                {
                    // The filters are copied into a new array of the same length, so the DTO's
                    // array is not shared. The filter objects themselves are shared.
                    Filters = new ScmCustomAttributeFilter[dto.CustomAttributeFilters.Length];
                    int i = 0;
                    foreach (ScmCustomAttributeFilter f in dto.CustomAttributeFilters)
                    {
                        Filters[i++] = f;
                    }
                }

            }
        }

        /// <summary>
        /// The other criteria object must not be null. Custom-attribute filters count as equal when
        /// both sides have the same number of them and each of this side's filters finds a filter
        /// of the same name on the other side with an equal StringValue. For example, {a="1", b=""}
        /// equals {b="", a="1"}.
        /// </summary>
        public bool Equals(SnapshotSearchCriteria other)
        {
            if (this.NamePattern == null || other.NamePattern == null)
            {
                // At least one side is null here, so the patterns match only when both are null.
                if (this.NamePattern != other.NamePattern)
                    return false;
            }
            else if (!this.NamePattern.Equals(other.NamePattern))
                return false;
            if (this.NamePatternIgnoreCase != other.NamePatternIgnoreCase)
                return false;
            if (this.Owner == null || other.Owner == null)
            {
                // At least one owner is null here, so this check passes only when both owners are
                // null.
                if (this.Owner != other.Owner)
                    return false;
            }
            else if (!this.Owner.Equals(other.Owner))
                return false;
            if (this.Filters.Length != other.Filters.Length)
                return false;
            foreach (ScmCustomAttributeFilter f in this.Filters)
            {
                // The lookup goes by name, so the order of the two filter arrays does not matter.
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
            // Criteria are added in a fixed order: owner, then name, then custom attributes. If
            // nothing is set, the result is an empty array.
            List<String> criteria = new List<String>();
            if (Owner != null)
            {
                // When the owner filter yields no string, no owner criterion is added.
                String ownerCriteria = Owner.asCriteriaString();
                if (ownerCriteria != null)
                    criteria.Add(ownerCriteria);
            }
            if (NamePattern != null && NamePattern.Length > 0)
            {
                String criteriaKind = NamePatternIgnoreCase ? "partial ignorecase" : "partial";
                // For example, the pattern "rel" with ignore case set gives "Name:partial
                // ignorecase\nrel".
                criteria.Add("Name:" + criteriaKind + "\n" + NamePattern);
            }

            foreach (ScmCustomAttributeFilter filter in this.Filters)
            {
                criteria.Add(GetCriteriaString(filter));
            }

            return criteria.ToArray();
        }

        /// <summary>
        /// A filter named "x" with an empty value gives "CustomAttribute:x". With the value "y" it
        /// gives "CustomAttribute:x\ny".
        /// </summary>
        private String GetCriteriaString(ScmCustomAttributeFilter filter)
        {
            if (String.IsNullOrEmpty(filter.StringValue))
                return "CustomAttribute:" + filter.Name;
            else
                return "CustomAttribute:" + filter.Name + "\n" + filter.StringValue;
        }
    }
}
