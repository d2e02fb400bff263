using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    /// <summary>
    /// One page of query results. LastTimestamp and LastItemId mark where the next page should
    /// resume.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemQueryResult : Value
    {
        [DataMember(Name = "itemHandles", Order = 1)]
        public Item[] ItemHandles { get; set; }

        /// <summary>
        /// Used together with LastItemId as the cursor, because many items can share a timestamp.
        /// </summary>
        [DataMember(Name = "lastTimestamp", Order = 2)]
        public string LastTimestamp { get; set; }

        [DataMember(Name = "lastItemId", Order = 3)]
        public string LastItemId { get; set; }

        /// <summary>
        ///  Maximum number of items to load timestamps for in any single call to the DB when iterating over results.
        ///  This is primarily a concern when we're polling for changes, and querying with both timestamps
        ///  and item id fields, since most timestamps will be the same, and we'll get
        ///  some inefficient query plans.  Currently, caps the number of items at the IN limit for Oracle.
        /// </summary>

        [DataMember(Name = "maxPageSize", Order = 4)]
        public int MaxPageSize { get; set; }
    }
}
