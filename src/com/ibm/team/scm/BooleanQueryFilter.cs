/*
 * A query filter that carries one serialized boolean, Value, which stays false when the input
 * omits it.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class BooleanQueryFilter : com.ibm.team.scm.QueryFilter {

    [DataMember(Name="value", Order=1)]
    public Boolean Value { get; set; }

    public BooleanQueryFilter() {}
  } //class

} //namespace
