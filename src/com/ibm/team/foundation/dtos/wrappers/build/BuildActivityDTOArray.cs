using System.Runtime.Serialization;

using com.ibm.team.build.rest;

namespace com.ibm.team.foundation.dtos.wrappers.build
{
    /// <summary>
    /// Wrapper class needed to make it work with Jetty, JAXB, and CLR
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildActivityDTOArray
    {
        /// <summary>
        /// The JSON key "activities" and the contract namespace must match the server's names for
        /// binding to work.
        /// </summary>
        [DataMember(Name = "activities", Order = 1)]
        public BuildActivityDTO[] Activities;
    }
}
