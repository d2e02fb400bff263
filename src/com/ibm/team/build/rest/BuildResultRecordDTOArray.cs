/*
 * Serializes a list of BuildResultRecordDTO under the single key resultRecords.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildResultRecordDTOArray
    {

        [DataMember(Name = "resultRecords", Order = 1)]
        public BuildResultRecordDTO[] ResultRecords;
    }
}
