/*
 * Name and value pair used in the attribute filter array of ScmBaselineQueryCriteria; the value is
 * kept only as a string, with no other value types supported by this class.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmCustomAttributeFilter : Value
    {

        [DataMember(Name="name", Order=1)]
        public string Name
        {
            get;
            set;
        }


        [DataMember(Name="stringValue", Order=2)]
        public string StringValue
        {
            get;
            set;
        }

    }

}
