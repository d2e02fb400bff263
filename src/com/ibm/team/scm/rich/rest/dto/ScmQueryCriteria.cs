/*
 * Empty base value type that ScmBaselineQueryCriteria extends with its filter fields.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {

    [DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmQueryCriteria : Value
    {
    }

}
