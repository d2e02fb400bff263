/*
 * Holds an UpdateReport together with an array of change set handles as one serializable value.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;

namespace com.ibm.team.filesystem.dto
{
    [DataContract(Namespace = "com.ibm.team.filesystem.dto")] 
	public class Resolution : com.ibm.team.repository.dtos.Value {
		[DataMember(Name = "updateReport", Order = 1)] 
		public com.ibm.team.scm.dto.UpdateReport UpdateReport { get; set; }
		/// <summary>
		/// Despite the singular wire name changeSet, this member holds an array of handles.
		/// </summary>
		[DataMember(Name = "changeSet", Order = 2)] 
		public com.ibm.team.scm.IChangeSetHandle[] ChangeSet { get; set; }
		
		public Resolution() {}
	}
}
