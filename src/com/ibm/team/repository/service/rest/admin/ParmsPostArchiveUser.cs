/*
 * Parameter wrapper pairing a user item id with a nullable archive flag.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsPostArchiveUser : IParameterWrapper {

		public string itemId = null;
		public bool? archived = null;

    }
}
