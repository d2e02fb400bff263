/*
 * Empty handle type built on UnmanagedItemHandle, not SimpleItemHandle, and implementing
 * IVersionableHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class VersionableHandle : UnmanagedItemHandle, IVersionableHandle
    {
    }

}
