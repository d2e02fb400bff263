/*
 * Wraps an array of BuildDefinitionStatusRecordDTO so a list of status records serializes under
 * the single key statusRecords.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildDefinitionStatusRecordDTOArray : Virtual
    {

        [DataMember(Name = "statusRecords", Order = 1)]
        public BuildDefinitionStatusRecordDTO[] StatusRecords;
    }
}
