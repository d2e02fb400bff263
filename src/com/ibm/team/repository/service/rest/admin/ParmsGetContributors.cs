/*
 * Parameter wrapper for a contributor query: search text and field, a license filter, flags that
 * hide or restrict kinds of users, and optional paging and sorting. Every field starts as null or
 * false.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsGetContributors : IParameterWrapper {

		public string searchTerm = null;
		public string searchField = null;
		public string licenseFilter = null;
		public bool hideAdmin = false;
		public bool hideGuest = false;
		public bool hideAdminGuest = false;
		public bool hideUnassigned = false;
		public bool hideArchivedUsers = false;
		public bool isLicenseSearch = false;
		public bool onlyArchivedUsers = false;
		public int? pageNum = null;
		public int? pageSize = null;
		public string sortBy = null;
		public string sortOrder = null;
        public string filterOutUsers = null;
	}
}
