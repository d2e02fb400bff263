/*
 * Adds a string resume token to the workspace report. Its Order of 1 applies only within this
 * type, because the serializer writes the base type's componentReports first.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class ResumableRelatedArtifactsInWorkspaceReport : RelatedArtifactsInWorkspaceReport
	{ 
		[DataMember(Name="resumeToken", Order=1)]
		public string ResumeToken
		{
			get;
			set;
		}
					
		public ResumableRelatedArtifactsInWorkspaceReport()
		{
		}
	}
}
