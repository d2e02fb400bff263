using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;
using com.ibm.team.repository;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto {

    /// <summary>
    /// Search criteria for components. Members named Optional may be left null, and a null member
    /// applies no filter of that kind.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ComponentSearchCriteria : Value {

        /// <summary>
        ///  nameFilter Filters on the name of the item
        ///  dateRange range of item modification dates
        ///  owners owner filter
        ///  oldestFirst sort by modification date, oldest first
        ///  readScopeFilters filter for components that the user should read.
        /// </summary>

        [DataMember(Name = "optionalNameFilter", Order = 1)]
        public NameFilter OptionalNameFilter { get; set; }

        /// <summary>
        ///  Modification date filter
        /// </summary>

        [DataMember(Name = "optionalDateRange", Order = 2)]
        public DateRange OptionalDateRange { get; set; }

        /// <summary>
        ///  Owner filtering.
        /// </summary>

        [DataMember(Name = "optionalOwnerFilters", Order = 3)]
        public IAuditableHandle[] OptionalOwnerFilters { get; set; }

        /// <summary>
        ///  Sorting/paging
        /// </summary>

        [DataMember(Name = "oldestFirst", Order = 4)]
        public bool OldestFirst { get; set; }

        /// <summary>
        ///  Read scope filter
        /// </summary>

        [DataMember(Name = "optionalReadScopeFilters", Order = 5)]
        public object[] OptionalReadScopeFilters { get; set; }

        /// <summary>
        ///  Custom attribute filter
        /// </summary>

        [DataMember(Name = "optionalCustomAttributeFilters", Order = 6)]
        public CustomAttributeSearchFilter[] OptionalCustomAttributeFilters { get; set; }
    }
}
