using System;
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// Description: Build activity child reference.
    /// Originating Namespace: com.ibm.team.build
    /// Category: BuildActivity
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildActivityId : Value
    {
        #region Properties

        /// <summary>
        /// (uri: com.ibm.team.build.activityId)(Name: id, PropertyType: String)
        /// </summary>
        [DataMember(Name = "id", Order = 1)]
        public string Id { get; set; }

        #endregion
    }
}
