/*
 * Report pairing a component item id with the ScmFolderEntry array listed for it;
 * ScmComponentFolderEntryReportList collects these reports into one response object.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentFolderEntryReport : Value
    {

        [DataMember(Name="entries", Order=1)]
        public ScmFolderEntry[] Entries
        {
            get;
            set;
        }


        [DataMember(Name="componentItemId", Order=2)]
        public string ComponentItemId
        {
            get;
            set;
        }

    }

}
