/*
 * Wrapper around an array of ScmComponentFolderEntryReport objects; nothing here merges reports
 * that share a component item id.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentFolderEntryReportList : Value
    {

        [DataMember(Name="folderEntryReports", Order=1)]
        public ScmComponentFolderEntryReport[] FolderEntryReports
        {
            get;
            set;
        }

    }

}
