/*
 * Pairs a workspace DTO with its repository and keeps DisplayVisibility in step with the
 * visibility assigned through WorkspaceVisibility.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    public class WorkspaceWorkingCopy
    {
        private ITeamRepository parentRepository;
        private Workspace workspaceDTO;
        /// <summary>
        /// Assigning this public field directly leaves DisplayVisibility unchanged; only the
        /// property setter refreshes it.
        /// </summary>
        public SourceArtifactVisibility workspaceVisibility = null;

        public ITeamRepository Parent
        {
            get
            {
                return this.parentRepository;
            }
            set
            {
                this.parentRepository = value;
            }
        }

        public Workspace DTO
        {
            get
            {
                return this.workspaceDTO;
            }
            set
            {
                this.workspaceDTO = value;
            }
        }

        public WorkspaceWorkingCopy(ITeamRepository repository, Workspace dto)
        {
            this.Parent = repository;
            this.DTO = dto;
        }

        public SourceArtifactVisibility WorkspaceVisibility 
        {
            get
            {
                return workspaceVisibility;
            }
            set
            {
                workspaceVisibility = value;
                // A null visibility clears DisplayVisibility. Otherwise the text includes the
                // visibility's OptionalDeferToName when it is set, unlike StreamWorkingCopy, which
                // also derives the name from its parent areas.
                if (workspaceVisibility != null)
                {
                    DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(WorkspaceVisibility.Visibility, workspaceVisibility.OptionalDeferToName);
                }
                else
                {
                    DisplayVisibility = null;
                }
            }
        }

        public string DisplayVisibility { get; private set; }

    }
}
