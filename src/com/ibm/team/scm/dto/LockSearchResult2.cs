using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
    /// <summary>
    /// Paged lock search result. Next and Prev are null at either end, and Stale warns that the
    /// paging may have skipped or repeated rows.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class LockSearchResult2 : Value
    {
        /// <summary>
        /// Lock reports for this page only.
        /// </summary>
        [DataMember(Name = "streamReports", Order = 1)]
        public WorkspaceLocks[] StreamReports { get; set; }

        ///
        ///	 Descriptor that is used, if you want fetch later the next page of results.
        ///	 The descriptor contains 'hot pointers' into the DB table based on the rows of the current page.
        ///	 <p>If null, there were no more result pages to load.</p>
        ///	 @see LockPageFetchDescriptor
        /// 
        [DataMember(Name = "next", Order = 2)]
        public LockPageFetchDescriptor Next { get; set; }

        ///
        ///	 Descriptor that is used, if you want fetch later the previous page of results.
        ///	 The descriptor contains 'hot pointers' into the DB table based on the rows of the current page.
        ///	 <p>If null, there were no previous result pages to load.</p>
        ///	 @see LockPageFetchDescriptor
        /// 
        [DataMember(Name = "prev", Order = 3)]
        public LockPageFetchDescriptor Prev { get; set; }

        ///
        ///	 Shall be true, if from the first fetch of this descriptor till getting the page for this attribute,
        ///	 at some time an event occurred, which made the attributes 'Next' and 'Prev' invalid.
        ///	 This could have happened, because in the meantime locks were created or destroyed or workspaces modified in the contributor.
        ///	 In this case rows might miss or could be shown in other pages.
        /// 
        [DataMember(Name = "stale", Order = 4)]
        public bool Stale { get; set; }

        ///
        ///	 Number of locks in all workspaces.
        ///	 Might be left unset in pages loaded via the 'Next' and 'Prev' attribute.
        ///	 If all criteria including name filter are in the SQL 'where' caluse - therefore filtering on the server,
        ///	 the count is accurate.
        /// 
        [DataMember(Name = "lockCount", Order = 5)]
        public int LockCount { get; set; }
    }
}
