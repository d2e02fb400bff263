/*
 * Holds the filters for a baseline search and turns them into tagged criterion strings. The DTO
 * constructor copies only the query fields that are present into name, component, creator,
 * date-range and custom-attribute settings. GetCriteriaString then emits one string for each
 * filter that is set, always adds a date-range entry, and adds one string for each custom
 * attribute. Each string starts with a tag such as Name:, Creator: or DateRange:, and a newline
 * separates the parts after the tag.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.core.utils;
using System;

namespace com.ibm.team.scm.ui.searchdata
{
    public class BaselineSearchCriteria : AbstractSearchCriteria
    {
        /// <summary>
        /// Paired with NamePattern; when true, the name criterion uses the partial ignorecase match
        /// kind instead of plain partial.
        /// </summary>
        public bool NamePatternIgnoreCase;

        private string namePattern;

        private ComponentAndBaselineFilter component;

        private ContributorWorkingCopy creator;

        public string NamePattern
        {
            get
            {
                // An empty pattern reads back as null, so callers see only two states: no name
                // filter, or a non-empty one.
                if (string.IsNullOrEmpty(namePattern))
                {
                    return null;
                }
                return namePattern;
            }
            set { namePattern = value; }
        }

        public ComponentAndBaselineFilter Component
        {
            get { return component; }
            set { component = value; }
        }

        public ContributorWorkingCopy Creator
        {
            get { return creator; }
            set { creator = value; }
        }

        /// <summary>
        /// Dates are held as millisecond counts; null leaves that end of the range open.
        /// </summary>
        public long? ModifiedAfterFilter { get; set; }

        public long? ModifiedBeforeFilter { get; set; }

       
        /// <summary>
        /// Starts as an empty array, so GetCriteriaString can loop over it without a null check
        /// when no attribute filters were given.
        /// </summary>
        public ScmCustomAttributeFilter[] Filters = new ScmCustomAttributeFilter[0];

        public BaselineSearchCriteria()
        {
        }

        /// <summary>
        /// Each DTO field is copied only when it is non-null; a null DTO, or null fields, leave the
        /// defaults from the field initializers in place.
        /// </summary>
        public BaselineSearchCriteria(ScmBaselineQueryCriteria dto)
        {
            if(dto != null)
            {
                if(dto.NameFilter != null)
                {
                    NamePattern = dto.NameFilter.Pattern;
                    // Any other match kind, plain partial included, leaves matching case
                    // sensitive.
                    NamePatternIgnoreCase = dto.NameFilter.MatchKind.Equals("partial ignorecase");
                }
                if(dto.ComponentItemId != null)
                {
                    // Only the component id is known from the DTO, so the component name is left
                    // empty.
                    Component = new ComponentAndBaselineFilter(dto.ComponentItemId, string.Empty);
                }
                if(dto.CreatorItemId != null)
                {
                    Creator = new ContributorWorkingCopy(dto.CreatorItemId, null);
                }
                if(dto.ModifiedAfterFilter != null)
                {
                    ModifiedAfterFilter = DateUtils.GetTotalMilliseconds(dto.ModifiedAfterFilter);
                }
                if(dto.ModifiedBeforeFilter != null)
                {
                    ModifiedBeforeFilter = DateUtils.GetTotalMilliseconds(dto.ModifiedBeforeFilter);
                }
                // An empty DTO array is skipped, which keeps the zero-length default.
                if(dto.CustomAttributeFilters != null && dto.CustomAttributeFilters.Length != 0)
                {
                    Filters = new ScmCustomAttributeFilter[dto.CustomAttributeFilters.Length];
                    int i = 0;
                    foreach(var dtoFilter in dto.CustomAttributeFilters)
                    {
                        Filters[i++] = dtoFilter;
                    }
                }
            }
        }

        public override string[] GetCriteriaString()
        {
            List<string> ret = new List<string>();

            if (!string.IsNullOrEmpty(NamePattern))
            {
                ret.Add(GetNameCriteriaAsString(NamePattern, NamePatternIgnoreCase));
            }

            if (Component != null)
            {
                ret.Add(Component.asCriteriaString());
            }

            if (Creator != null)
            {
                ret.Add("Creator:" + Creator.ItemId);
            }
            // Added unconditionally: with neither date set, this gives "DateRange:\n", an entry
            // whose two halves are both empty.
            ret.Add(GetDateRangeCriteriaAsString(ModifiedBeforeFilter, ModifiedAfterFilter));

            ret.AddRange(GetCustomAttributesAsString(Filters));

            return ret.ToArray();

        }
        
        private string GetNameCriteriaAsString(string name, bool ignoreCase)
        {
            string ret = null;
            if (!string.IsNullOrEmpty(name))
            {
                string queryType;
                if (ignoreCase)
                {
                    queryType = "partial ignorecase";
                }
                else
                {
                    queryType = "partial";
                }
                // For example, pattern abc with ignore case gives "Name:partial ignorecase\nabc";
                // an empty name returns null.
                ret = "Name:" + queryType + "\n" + name;
            }
            return ret;
        }

        /// <summary>
        /// The after bound comes first and the before bound second, so after 1000 with no before
        /// gives "DateRange:1000\n".
        /// </summary>
        private string GetDateRangeCriteriaAsString(long? modifiedBefore, long? modifiedAfter)
        {
            string ret = "DateRange:";
            ret += modifiedAfter.HasValue ? modifiedAfter.Value.ToString() : string.Empty;
            ret += "\n";
            ret += modifiedBefore.HasValue ? modifiedBefore.Value.ToString() : string.Empty;
            return ret;
        }

        private List<string> GetCustomAttributesAsString(ScmCustomAttributeFilter[] customAttributes)
        {
            var customAttributesAsStrings = new List<string>();
            foreach(var filter in customAttributes)
            {
                customAttributesAsStrings.Add(GetCriteriaString(filter));
            }
            return customAttributesAsStrings;
        }

        /// <summary>
        /// An attribute with an empty or null string value produces only the tag and its name, with
        /// no newline.
        /// </summary>
        private string GetCriteriaString(ScmCustomAttributeFilter filter)
        {
            var stringValue = filter.StringValue;
            if (string.IsNullOrEmpty(stringValue))
                return "CustomAttribute:" + filter.Name;
            return "CustomAttribute:" + filter.Name + "\n" + stringValue;
        }
    }
}
