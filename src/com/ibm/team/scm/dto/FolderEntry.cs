/*
 * Maps a string key to a versionable handle. The Order values put value before key on the wire,
 * the reverse of the usual key-value reading.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

using com.ibm.team.scm.dto;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class FolderEntry : Value
    {
        [DataMember(Name = "value", Order = 1)]
        public IVersionableHandle Value { get; set; }

        [DataMember(Name = "key", Order = 2)]
        public string Key { get; set; }
    }
}
