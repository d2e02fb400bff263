/*
 * Parameter wrapper for a password change: a user id plus the old and new passwords.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin {
	public class ParmsPostUserPassword : IParameterWrapper {

		public string userId;
		public string oldPassword;
		public string newPassword;

    }
}
