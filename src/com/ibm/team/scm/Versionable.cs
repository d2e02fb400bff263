/*
 * Unmanaged item with a name, a parent id string and a Property array; it implements
 * IVersionableHandle, so the handle fields of StateSelection and VersionedContent can refer to it.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class Versionable : UnmanagedItem, IVersionableHandle
    {

        [DataMember(Name="name", Order=1)]
        public string Name
        {
            get;
            set;
        }


        [DataMember(Name="parentId", Order=2)]
        public string ParentId
        {
            get;
            set;
        }


        [DataMember(Name="properties", Order=3)]
        public Property[] Properties
        {
            get;
            set;
        }

    }

}
