/*
 * Value object naming one versionable by handle, together with state, parent and name strings, an
 * override flag and a lockedBy string. Parent and LockedBy are plain strings rather than handles,
 * so nothing in this type ties them to item objects or checks that they exist.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class StateSelection : Value {

        [DataMember(Name="item", Order=1)]
        public IVersionableHandle Item
        {
            get;
            set;
        }


        [DataMember(Name="state", Order=2)]
        public string State
        {
            get;
            set;
        }


        [DataMember(Name="parent", Order=3)]
        public string Parent
        {
            get;
            set;
        }


        [DataMember(Name="name", Order=4)]
        public string Name
        {
            get;
            set;
        }


        [DataMember(Name="override", Order=5)]
        /* override is a keyword in C# */ public bool Override
        {
            get;
            set;
        }


        [DataMember(Name="lockedBy", Order=6)]
        public string LockedBy
        {
            get;
            set;
        }

    }

}
