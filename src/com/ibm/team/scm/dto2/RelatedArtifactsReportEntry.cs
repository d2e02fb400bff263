/*
 * Ties one Versionable to the OslcFileLinkDTO links related to it, and is the innermost level of
 * the workspace and component report types.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class RelatedArtifactsReportEntry : Value
	{ 
		[DataMember(Name="versionable", Order=1)]
		public Versionable Versionable
		{
			get;
			set;
		}
			
		[DataMember(Name="relatedArtifacts", Order=2)]
		public OslcFileLinkDTO[] RelatedArtifacts
		{
			get;
			set;
		}
					
		public RelatedArtifactsReportEntry()
		{
		}
	}
}
