/*
 * Groups related artifact entries under one component, with each entry pairing a Versionable with
 * its links. RelatedArtifactsInWorkspaceReport collects these reports in an array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class RelatedArtifactsInConfigurationReport : Value
	{ 
		[DataMember(Name="component", Order=1)]
		public Component Component
		{
			get;
			set;
		}
			
		[DataMember(Name="entries", Order=2)]
		public RelatedArtifactsReportEntry[] Entries
		{
			get;
			set;
		}
					
		public RelatedArtifactsInConfigurationReport()
		{
		}
	}
}
