using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;



using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
     /// <summary>
     /// @deprecated
     ///  Use {@link com.ibm.team.scm.dto.SiloedWorkspaceOperationDescriptor}
     /// </summary>

    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class DiscardOperationDescriptor : SiloedWorkspaceOperationDescriptor
    {
    }
}
