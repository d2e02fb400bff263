/*
 * Key and value string pair; arrays of it carry properties on Versionable and Workspace, and
 * duplicate keys are not prevented here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm {

    [DataContract(Namespace="com.ibm.team.scm")]
    public class Property : Value {

        [DataMember(Name="key", Order=1)]
        public string Key
        {
            get;
            set;
        }


        [DataMember(Name="value", Order=2)]
        public string Value
        {
            get;
            set;
        }

    }

}
