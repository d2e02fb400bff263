using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>
    /// The items offered for one attribute.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class UIItemSetDTO : Value
    {
        [DataMember(Name = "uiItems", Order = 1)]
        public UIItemDTO[] UiItems { get; set; }
    }
}
