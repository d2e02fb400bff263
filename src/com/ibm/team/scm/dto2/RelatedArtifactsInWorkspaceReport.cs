/*
 * Collects component-level related artifact reports into one array, forming the top of the
 * workspace, component and entry hierarchy. ResumableRelatedArtifactsInWorkspaceReport extends it
 * with a resume token.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class RelatedArtifactsInWorkspaceReport : Value
	{ 
		[DataMember(Name="componentReports", Order=1)]
		public RelatedArtifactsInConfigurationReport[] ComponentReports
		{
			get;
			set;
		}
					
		public RelatedArtifactsInWorkspaceReport()
		{
		}
	}
}
