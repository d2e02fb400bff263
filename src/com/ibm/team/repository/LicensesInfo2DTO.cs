using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    /// <summary>
    /// The licence types installed on the server.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.repository")]
    public class LicensesInfo2DTO : Value
    {
    }
}
