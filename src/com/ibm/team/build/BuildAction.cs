using System;
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// Description: The action to perform
    /// Originating Namespace: com.ibm.team.build
    /// Category: Command
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildAction : Value
    {
        #region Properties

        /// <summary>
        /// (uri: com.ibm.team.build.action)(Name: action, PropertyType: String)
        /// </summary>
        [DataMember(Name = "action", Order = 1)]
        public string Action { get; set; }

        #endregion
    }
}
