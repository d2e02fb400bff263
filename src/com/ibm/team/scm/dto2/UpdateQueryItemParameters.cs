/*
 * Carries the new name, description, owner, scope and criteria to apply to a QueryItem.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class UpdateQueryItemParameters : Value
	{ 
		[DataMember(Name="item", Order=1)]
		public QueryItem Item
		{
			get;
			set;
		}
			
		[DataMember(Name="name", Order=2)]
		public string Name
		{
			get;
			set;
		}
			
		[DataMember(Name="description", Order=3)]
		public string Description
		{
			get;
			set;
		}
			
		[DataMember(Name="owner", Order=4)]
		public Auditable Owner
		{
			get;
			set;
		}
			
		/// <summary>
		/// Scope and Criteria are typed as object, so DataContractSerializer needs their runtime
		/// types declared as known types before it can serialize them.
		/// </summary>
		[DataMember(Name="scope", Order=5)]
		public object Scope
		{
			get;
			set;
		}
			
		[DataMember(Name="criteria", Order=6)]
		public object Criteria
		{
			get;
			set;
		}
					
		public UpdateQueryItemParameters()
		{
		}
	}
}
