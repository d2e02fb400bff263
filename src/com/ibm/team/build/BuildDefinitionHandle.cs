using System.Runtime.Serialization;

using com.ibm.team.repository;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build
{
    /// <summary>
    /// Handle for builds.
    /// Description: Instructions for building source code.
    /// Public API: yes
    /// Originating Namespace: com.ibm.team.build
    /// Category: Handle
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.build")]
    public class BuildDefinitionHandle : AuditableHandle, IBuildDefinitionHandle
    {
    }
}
