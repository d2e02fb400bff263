using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    /// <summary>
    /// One licence type as shown to a user: product, edition, description, links, and why it is
    /// disabled if it is.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class ContributorLicenseTypeDTO : Value
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "productName")]
        public string ProductName { get; set; }

        [DataMember(Name = "variantName")]
        public string VariantName { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "trial")]
        public bool Trial { get; set; }

        [DataMember(Name = "disabledReason")]
        public string DisabledReason { get; set; }

        [DataMember(Name = "infoURL")]
        public string InfoURL { get; set; }

        [DataMember(Name = "buyURL")]
        public string BuyURL { get; set; }
    }
}
