/*
 * Empty handle type; its state comes from SimpleItemHandle, and it implements IPendingHandle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class PendingHandle : SimpleItemHandle, IPendingHandle
    {
    }

}
