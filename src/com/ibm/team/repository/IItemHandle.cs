/*
 * Declares the identity members of a repository item handle: state ID, item ID and type name. Only
 * the first two carry DataMember names.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.repository
{
    public interface IItemHandle
    {
        
        [DataMember(Name = "stateId", Order = 1)]
        string StateId { get; set; }

        
        [DataMember(Name = "itemId", Order = 2)]
        string ItemId { get; set; }

        
        string TypeName { get; set; }
    }
}
