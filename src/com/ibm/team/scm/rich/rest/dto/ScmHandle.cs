/*
 * Data contract referring to another item by three strings, its item id, item type and item
 * namespace; several other contracts here nest it as a reference.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmHandle : Value
    {
        [DataMember(Name = "itemId", Order = 1)]
        public String ItemId { get; set; }
        [DataMember(Name = "itemType", Order = 2)]
        public String ItemType { get; set; }
        [DataMember(Name = "itemNamespace", Order = 3)]
        public String ItemNamespace { get; set; }

        public ScmHandle()
            : base()
        {
        }
    }
}
