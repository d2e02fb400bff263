/*
 * Holds a baseline set's id, name, owning workspace and repository, plus a list of baseline
 * working copies that starts empty and that callers fill through the Baselines getter.
 */
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    public class BaselineSetWorkingCopy
    {
        /// <summary>
        /// The reference is never replaced, so Baselines always hands out this same live list.
        /// </summary>
        private readonly List<BaselineWorkingCopy> baselines = new List<BaselineWorkingCopy>();
        public string Name { get; set; }
        public string ItemId { get; set; }
        public Workspace Owner { get; set; }
        public ITeamRepository Repository { get; set; }

        public List<BaselineWorkingCopy> Baselines
        {
            get { return baselines; }
        }

        public BaselineSetWorkingCopy(string baselineSetId, string baselineSetName, Workspace workspace, ITeamRepository repository)
        {
            Owner = workspace;
            Repository = repository;
            Name = baselineSetName;
            ItemId = baselineSetId;
        }
    }
}
