/*
 * Records one property change as a ChangeDetail: the property name and its before and after
 * values, all held as strings.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto2;


namespace com.ibm.team.scm.dto2
{
	[DataContract(Namespace="com.ibm.team.scm.dto2")]
	public class PropertyChangeDetail : ChangeDetail
	{ 
		[DataMember(Name="propertyName", Order=1)]
		public string PropertyName
		{
			get;
			set;
		}
			
		/// <summary>
		/// Both values are strings whatever the property's type, and either one is null when absent
		/// from the payload.
		/// </summary>
		[DataMember(Name="beforeValue", Order=2)]
		public string BeforeValue
		{
			get;
			set;
		}
			
		[DataMember(Name="afterValue", Order=3)]
		public string AfterValue
		{
			get;
			set;
		}
					
		public PropertyChangeDetail()
		{
		}
	}
}
