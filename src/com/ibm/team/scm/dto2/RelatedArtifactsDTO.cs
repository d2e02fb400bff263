/*
 * Wraps an array of OslcFileLinkDTO links; RelatedArtifactsReportEntry holds the same array type
 * next to a Versionable.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class RelatedArtifactsDTO : Value
	{ 
		[DataMember(Name="relatedArtifacts", Order=1)]
		public OslcFileLinkDTO[] RelatedArtifacts
		{
			get;
			set;
		}
					
		public RelatedArtifactsDTO()
		{
		}
	}
}
