/*
 * Parameter wrapper carrying one UUID string as the request parameter.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsUUID : IParameterWrapper {

		public string uuid;

    }
}
