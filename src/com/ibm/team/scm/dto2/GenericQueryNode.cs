/*
 * Pairs an operation string with an array of SubQueryOrArgument children as one serializable query
 * node.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class GenericQueryNode : Value
    {
        [DataMember(Name = "operation", Order = 1)]
        public string Operation { get; set; }
        [DataMember(Name = "child", Order = 2)]
        public SubQueryOrArgument[] Child { get; set; }
    }
}
