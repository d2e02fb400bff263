/*
 * Data contract wrapping an array of query items under queryItems; the array is null when that
 * member is absent.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmQueryItemList : Value
    {
        [DataMember(Name = "queryItems", Order = 1)]
        public ScmQueryItem[] QueryItems { get; set; }

        public ScmQueryItemList()
            : base()
        {
        }
    }
}
