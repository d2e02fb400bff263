using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// Handle for build activities.
    /// Description: Build activities.
    /// Public API: yes
    /// Originating Namespace: com.ibm.team.build
    /// Category: Handle
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildActivitiesHandle : SimpleItemHandle, IBuildActivitiesHandle
    {
    }
}
