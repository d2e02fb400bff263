/*
 * Describes one link between a file and a related artifact: the artifact URL, a display name and
 * icon for the relationship, the relationship URI and the link direction.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class OslcFileLinkDTO : Value
	{ 
		[DataMember(Name="relatedArtifactUrl", Order=1)]
		public string RelatedArtifactUrl
		{
			get;
			set;
		}
			
		[DataMember(Name="relationshipDisplayName", Order=2)]
		public string RelationshipDisplayName
		{
			get;
			set;
		}
			
		[DataMember(Name="relationshipIcon", Order=3)]
		public string RelationshipIcon
		{
			get;
			set;
		}
			
		[DataMember(Name="oslcRelationshipUri", Order=4)]
		public string OslcRelationshipUri
		{
			get;
			set;
		}
			
		/// <summary>
		/// Reads as false when absent from the payload, so such a link deserializes as not
		/// outgoing.
		/// </summary>
		[DataMember(Name="isOutgoingLink", Order=5)]
		public bool IsOutgoingLink
		{
			get;
			set;
		}
					
		public OslcFileLinkDTO()
		{
		}
	}
}
