/*
 * Parameter wrapper for a password reset: a user id and its email addresses.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsResetPassword : IParameterWrapper {

		public string userId;
		public string[] emailAddresses;

    }
}
