using System.Runtime.Serialization;

namespace com.ibm.team.scm {
  /// <summary>
  /// Handle form of a baseline (the IBaselineHandle members such as Component.InitialBaseline
  /// arrive as this type).
  /// </summary>
  [DataContract(Namespace="com.ibm.team.scm")]
  public class BaselineHandle : com.ibm.team.repository.AuditableHandle, IBaselineHandle {
  }
}
