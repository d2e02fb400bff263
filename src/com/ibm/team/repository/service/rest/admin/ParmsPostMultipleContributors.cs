/*
 * Parameter wrapper carrying information for several users as one JSON string.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsPostMultipleContributors : IParameterWrapper {

		public string jsonUserInfo = null;

	}
}
