/*
 * Adds no members, so only the type and any QueryPageDescriptor members reach the wire.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto2
{
    [DataContract(Namespace = "com.ibm.team.scm.dto2")]
    public class InitialPageDescriptor : QueryPageDescriptor
    {
    }
}
