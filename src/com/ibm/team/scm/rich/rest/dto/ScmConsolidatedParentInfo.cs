/*
 * Data contract pairing a parent item id with an array of integer item indices sent as
 * affectedItemIndices; the array is null rather than empty when that member is absent.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedParentInfo : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        [DataMember(Name = "affectedItemIndices", Order = 2)]
        public int[] AffectedItemIndices { get; set; }

        public ScmConsolidatedParentInfo()
            : base()
        {
        }
    }
}
