using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base of the change request handlers of ChangeRequestUtility: they act on the work items
    /// linked with outgoing change sets of one repository (the first change set's). They run on
    /// the caller's dispatcher thread and have no parent control.
    /// </summary>
    public abstract class ChangeRequestCommandHandler : OperationCommandHandler
    {
        private readonly string actionTitle;
        private readonly string errorMessage;

        protected ChangeRequestCommandHandler(ChangeSetWrapper[] changeSets, ICommand command, string actionTitle, string errorMessage)
            : base(null, command)
        {
            ChangeSets = changeSets;
            this.actionTitle = actionTitle;
            this.errorMessage = errorMessage;
        }

        public override string ActionTitle
        {
            get { return actionTitle; }
        }

        protected override string ErrorMessage
        {
            get { return errorMessage; }
        }

        protected ChangeSetWrapper[] ChangeSets { get; private set; }

        protected ITeamRepository Repository
        {
            get { return TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(ChangeSets[0].RepositoryURL); }
        }

        protected List<ChangeSetData> ChangeSetDataList()
        {
            return ChangeSets.Select(cs => new ChangeSetData(cs.RepositoryURL, cs.WorkspaceId, cs.ChangeSetId, cs.WorkItems)).ToList();
        }
    }
}
