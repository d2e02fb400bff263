using System.Runtime.Serialization;

using com.ibm.team.build.rest;

namespace com.ibm.team.foundation.dtos.wrappers.build
{
    /// <summary>
    /// A utility class to handle multiple BuildItemNamePairDTO on sending/receiving
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildItemNamePairDTOArray
    {
        /// <summary>
        /// The array travels under the JSON key "children" in the "com.ibm.team.build" namespace.
        /// </summary>
        [DataMember(Name = "children", Order = 1)]
        public BuildItemNamePairDTO[] Children;
    }
}
