/*
 * Data contract for one folder entry pairing a string key with a versionable handle; value
 * serializes before key because of their Order settings.
 */
using System;
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmFolderEntry : Value
    {
        [DataMember(Name = "value", Order = 1)]
        public IVersionableHandle Value { get; set; }
        [DataMember(Name = "key", Order = 2)]
        public String Key { get; set; }

        public ScmFolderEntry()
            : base()
        {
        }
    }
}
