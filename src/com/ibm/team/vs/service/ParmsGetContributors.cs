/*
 * Request parameters for a contributor search, covering term, field, paging and several filters.
 */
namespace com.ibm.team.vs.service
{
    using com.ibm.team.foundation.dtos;

    public class ParmsGetContributors : IParameterWrapper
    {
        public string searchTerm;

        public string searchField;

        /// <summary>
        /// Both are nullable, so paging values can be left out.
        /// </summary>
        public int? pageNum;

        public int? pageSize;

        public bool hideAdminGuest;

        public bool hideUnassigned;

        public bool hideArchivedUsers;

        public string filterOutUsers;
    }
}
