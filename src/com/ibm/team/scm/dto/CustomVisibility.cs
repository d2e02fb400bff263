/*
 * Empty data contract type deriving from Value, with no serialized members.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class CustomVisibility : Value
    {
    }
}
