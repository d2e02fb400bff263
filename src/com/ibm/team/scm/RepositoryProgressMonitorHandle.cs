/*
 * Empty handle type inheriting its state from SimpleItemHandle and implementing
 * IRepositoryProgressMonitorHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class RepositoryProgressMonitorHandle : SimpleItemHandle, IRepositoryProgressMonitorHandle
    {
    }

}
