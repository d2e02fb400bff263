/*
 * Extends ComponentFilter with an array of full Baseline objects. Its type fits the
 * optionalComponentFilter member of WorkspaceSearchCriteria.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2 {
	[DataContract(Namespace = "com.ibm.team.scm.dto2")]
	public class ComponentAtBaselineFilter : com.ibm.team.scm.dto2.ComponentFilter {
		[DataMember(Name = "baselines", Order = 1)]
		public com.ibm.team.scm.Baseline[] Baselines { get; set; }
		
		public ComponentAtBaselineFilter() { }
	}
}
