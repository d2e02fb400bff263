using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Base of the metronome (call statistics) nodes.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class MetronomeBaseDTO : Value
    {
    }
}
