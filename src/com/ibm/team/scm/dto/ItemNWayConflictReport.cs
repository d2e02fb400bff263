/*
 * Adds no members to the base item report, so it serializes only previousStateId, item and
 * component.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository.dtos;

using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
    [DataContract(Namespace = "com.ibm.team.scm.dto")]
    public class ItemNWayConflictReport : ItemBaseReport
    {
    }
}
