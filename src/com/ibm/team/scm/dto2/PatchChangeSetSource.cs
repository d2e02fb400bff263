/*
 * Specializes ChangeSetSource with a CurrentPatchInput, so a change set source can be backed by
 * patch input when serialized.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PatchChangeSetSource : ChangeSetSource
	{ 
		[DataMember(Name="input", Order=1)]
		public CurrentPatchInput Input
		{
			get;
			set;
		}
					
		public PatchChangeSetSource()
		{
		}
	}
}
