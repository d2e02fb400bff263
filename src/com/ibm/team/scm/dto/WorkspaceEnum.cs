/*
 * Declares no data members; WorkspaceSearchCriteria uses it as the type of its kind member.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceEnum : com.ibm.team.repository.dtos.Value {
		public WorkspaceEnum() {}
	}
}
