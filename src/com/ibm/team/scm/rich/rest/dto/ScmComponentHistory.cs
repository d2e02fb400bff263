/*
 * Data contract for the history of one component within a context handle, given as an array of
 * history entries, each naming a change set and its predecessor change set ids.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponentHistory : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public String ComponentItemId { get; set; }
        [DataMember(Name = "context", Order = 2)]
        public ScmHandle Context { get; set; }
        [DataMember(Name = "historyEntries", Order = 3)]
        public ScmHistoryEntry[] HistoryEntries { get; set; }

        public ScmComponentHistory()
            : base()
        {
        }
    }
}
