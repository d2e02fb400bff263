/*
 * Identifies a repository by two strings, id then URL. UpdateReport uses this type for its
 * remoteRepositoryInfo member.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class RepositoryInfo : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "repoId", Order = 1)]
		public string RepoId { get; set; }
		
		[DataMember(Name = "repoURL", Order = 2)]
		public string RepoURL { get; set; }
		
		public RepositoryInfo() { }
	}
}
