/*
 * Extends RemoteDescriptor with an ScmAuthToken, a signature algorithm name and raw signature
 * bytes for the server certificate.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto {
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class RemoteRepoDescriptor : com.ibm.team.scm.RemoteDescriptor {
		[DataMember(Name = "authToken", Order = 1)]
		public com.ibm.team.scm.dto.ScmAuthToken AuthToken { get; set; }
		
		[DataMember(Name = "serverCertificateSignatureAlgorithm", Order = 2)]
		public string ServerCertificateSignatureAlgorithm { get; set; }
		
		/// <summary>
		/// DataContractSerializer writes this byte array as base64 text; a null array is written as
		/// nil rather than as an empty value.
		/// </summary>
		[DataMember(Name = "serverCertificateSignature", Order = 3)]
		public byte[] ServerCertificateSignature { get; set; }
		
		public RemoteRepoDescriptor() { }
	}
}
