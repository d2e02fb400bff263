using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.debug.core
{
    /// <summary>
    /// Metronome statistics of one service method.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.debug.core")]
    public class MetronomeMethodDTO : MetronomeBaseDTO
    {
    }
}
