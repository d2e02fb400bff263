/*
 * Declares the process area data types used for data-contract serialization, each under the
 * "com.ibm.team.process" contract namespace. Every full item derives from Auditable and its handle
 * from AuditableHandle, and both implement the same handle interface. As a result, a full item can
 * be passed wherever only its handle is expected.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    /// <summary>Handle of a project or team area (the owner of workspaces, components, builds).</summary>
    public interface IProcessAreaHandle : IAuditableHandle
    {
    }

    /// <summary>
    /// Project areas and team areas share IProcessAreaHandle, so code that takes a process area
    /// accepts either one.
    /// </summary>
    public interface IProjectAreaHandle : IProcessAreaHandle
    {
    }

    public interface ITeamAreaHandle : IProcessAreaHandle
    {
    }

    /// <summary>Handle of an access group (a read scope can defer to one).</summary>
    public interface IAccessGroupHandle : IAuditableHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessArea : Auditable, IProcessAreaHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProjectArea : ProcessArea, IProjectAreaHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class TeamArea : ProcessArea, ITeamAreaHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProjectAreaHandle : AuditableHandle, IProjectAreaHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class TeamAreaHandle : AuditableHandle, ITeamAreaHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class AccessGroup : Auditable, IAccessGroupHandle
    {
    }

    [DataContract(Namespace = "com.ibm.team.process")]
    public class AccessGroupHandle : AuditableHandle, IAccessGroupHandle
    {
    }
}
