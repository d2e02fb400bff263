/*
 * Parameter wrapper carrying one email address for an admin request.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsEmailAddress : IParameterWrapper {

		public string emailAddress;

    }
}
