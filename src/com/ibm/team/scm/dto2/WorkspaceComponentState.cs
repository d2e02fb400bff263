/*
 * Pairs a component and a workspace with a long state value for that pairing; this type does not
 * define how the state is encoded.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class WorkspaceComponentState : Value
	{ 
		[DataMember(Name="component", Order=1)]
		public Component Component
		{
			get;
			set;
		}
			
		[DataMember(Name="workspace", Order=2)]
		public Workspace Workspace
		{
			get;
			set;
		}
			
		[DataMember(Name="state", Order=3)]
		public long State
		{
			get;
			set;
		}
					
		public WorkspaceComponentState()
		{
		}
	}
}
