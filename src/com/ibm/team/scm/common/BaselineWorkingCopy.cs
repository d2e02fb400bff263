/*
 * Holds a baseline's item id, id, component id, owning workspace and repository as settable
 * properties, with no logic.
 */
using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    public class BaselineWorkingCopy
    {
        public String ItemId { get; set; }
        public String Id { get; set; }
        public String ComponentId { get; set; }
        public Workspace Owner { get; set; }
        public ITeamRepository Repository { get; set; }
    }
}
