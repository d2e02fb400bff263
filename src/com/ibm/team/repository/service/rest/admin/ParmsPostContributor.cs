/*
 * Parameter wrapper for posting one contributor's details: identity, credentials, email, photo
 * metadata, and roles and licenses carried as JSON strings. Every field starts null, so an unset
 * value stays distinct from false or zero.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsPostContributor : IParameterWrapper {

		public bool? archived = null;
		public bool? repoOnly = null;
		public long? photoChecksum = null;
		public long? photoSize = null;
		public string emailAddress = null;
		public string itemId = null;
		public string stateId = null;
		public string jsonRoles = null;
		public string jsonLicenses = null;
		public string name = null;
		public string password = null;
		public string photoContentType = null;
		public string photoLocation = null;
		public string userId = null;

	}
}
