/*
 * Filter that adds a context string, an Auditable owner and an integer read-permission mode,
 * mirroring QueryItem's owner and permission fields; these follow the inherited identifier when
 * serialized.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class ReadScopeQueryFilter : QueryFilter
    {

        [DataMember(Name="context", Order=1)]
        public string Context
        {
            get;
            set;
        }


        [DataMember(Name="owner", Order=2)]
        public Auditable Owner
        {
            get;
            set;
        }


        [DataMember(Name="readPermissionMode", Order=3)]
        public int ReadPermissionMode
        {
            get;
            set;
        }

    }

}
