/*
 * Holds an array of key-to-versionable folder entries, serialized as the single member entries.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class FolderEntryReport : Value
    {
        [DataMember(Name = "entries", Order = 1)]
        public FolderEntry[] Entries { get; set; }
    }
}
