/*
 * A query filter bounding a date range by two text dates, each with its own inclusive flag.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.scm;

namespace com.ibm.team.scm {
  [System.Runtime.Serialization.DataContract(Namespace="com.ibm.team.scm")]
  public class DateRangeQueryFilter : com.ibm.team.scm.QueryFilter {

    [DataMember(Name="beforeDate", Order=1)]
    public String BeforeDate { get; set; }

    [DataMember(Name="afterDate", Order=2)]
    public String AfterDate { get; set; }

    /// <summary>
    /// Both flags read as false when absent, so an input that omits them gets exclusive bounds.
    /// </summary>
    [DataMember(Name="beforeDateInclusive", Order=3)]
    public Boolean BeforeDateInclusive { get; set; }

    [DataMember(Name="afterDateInclusive", Order=4)]
    public Boolean AfterDateInclusive { get; set; }

    public DateRangeQueryFilter() {}
  } //class

} //namespace
