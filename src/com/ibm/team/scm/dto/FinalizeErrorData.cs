/*
 * Reports an integer error code with two versionable handles, itemOrphaned and missingParent. This
 * type does not define the code's values, and either handle may be null.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class FinalizeErrorData : Value
    {
        [DataMember(Name = "errorCode", Order = 1)]
        public int ErrorCode { get; set; }

        [DataMember(Name = "itemOrphaned", Order = 2)]
        public IVersionableHandle ItemOrphaned { get; set; }

        [DataMember(Name = "missingParent", Order = 3)]
        public IVersionableHandle MissingParent { get; set; }
    }
}
