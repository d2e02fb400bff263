/*
 * Describes one port change by an id, a resolved marker, a flags int and its detailed changes as
 * ChangeDetailEntry items.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{

	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PortChange : Value
	{ 
		[DataMember(Name="id", Order=1)]
		public string Id
		{
			get;
			set;
		}
			
		[DataMember(Name="resolved", Order=2)]
		public bool Resolved
		{
			get;
			set;
		}
			
		[DataMember(Name="flags", Order=3)]
		public int Flags
		{
			get;
			set;
		}
			
		/// <summary>
		/// Null when absent from the payload, rather than an empty array.
		/// </summary>
		[DataMember(Name="detailedChanges", Order=4)]
		public ChangeDetailEntry[] DetailedChanges
		{
			get;
			set;
		}
					
		public PortChange()
		{
		}
	}
}
