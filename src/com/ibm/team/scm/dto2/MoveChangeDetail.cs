/*
 * Records a move as a ChangeDetail: the parent id and name before and after the move, plus each
 * parent's path as a NameItemPair array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class MoveChangeDetail : ChangeDetail
	{ 
		[DataMember(Name="beforeParentId", Order=1)]
		public string BeforeParentId
		{
			get;
			set;
		}
			
		[DataMember(Name="afterParentId", Order=2)]
		public string AfterParentId
		{
			get;
			set;
		}
			
		[DataMember(Name="beforeName", Order=3)]
		public string BeforeName
		{
			get;
			set;
		}
			
		[DataMember(Name="afterName", Order=4)]
		public string AfterName
		{
			get;
			set;
		}
			
		/// <summary>
		/// Fully qualified because NameItemPair lives in com.ibm.team.scm.dto, which no using
		/// directive in this file imports.
		/// </summary>
		[DataMember(Name="beforeParentPath", Order=5)]
		public com.ibm.team.scm.dto.NameItemPair[] BeforeParentPath
		{
			get;
			set;
		}
			
		[DataMember(Name="afterParentPath", Order=6)]
		public com.ibm.team.scm.dto.NameItemPair[] AfterParentPath
		{
			get;
			set;
		}
					
		public MoveChangeDetail()
		{
		}
	}
}
