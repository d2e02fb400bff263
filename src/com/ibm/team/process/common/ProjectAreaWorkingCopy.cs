/*
 * Wraps a project-area DTO together with its owning repository, a login state, a list of team
 * areas and a cached display name. The display name is computed in the constructor and is only
 * recomputed when RepositoryNameChanged or ProjectAreaDTOChanged is called. Assigning DTO or
 * Parent directly leaves the old name in place.
 */
namespace com.ibm.team.process.common
{
    using com.ibm.team.process.common.resources;
    using com.ibm.team.repository.common;
    using com.ibm.team.vs.@internal.service.dto;
    using System.Collections.Generic;

    public class ProjectAreaWorkingCopy
    {
        /// <summary>
        /// Public, mutable list that starts empty and is never filled by this class itself.
        /// </summary>
        public List<TeamAreaWorkingCopy> teamAreas = new List<TeamAreaWorkingCopy>();

        public ProjectAreaWorkingCopy()
        {
        }

        /// <summary>
        /// Defaults to STATE_INITIAL, the enum's zero value, unless the three-argument constructor
        /// sets it.
        /// </summary>
        ProjectAreaState state;
        public ProjectAreaState State
        {
            get
            {
                return state;
            }
            set
            {
                this.state = value;
            }
        }

        ITeamRepository parentRepository;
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

        ProjectAreaDTO projectAreaDTO;
        public ProjectAreaDTO DTO
        {
            get
            {
                return this.projectAreaDTO;
            }
            set
            {
                this.projectAreaDTO = value;
            }
        }

        public ProjectAreaWorkingCopy(ITeamRepository repository, ProjectAreaDTO dto) : this()
        {
            this.parentRepository = repository;
            this.DTO = dto;
            // With a repository, dto Alpha on a repository whose short name is prod gives "Alpha
            // [prod]". If the DTO is archived, that text is then passed through the archived-name
            // resource format.
            if (repository != null)
            {
                this.DisplayName = this.DTO.Name + " [" + repository.ConnectionInfo.ShortName + "]";
                if (this.DTO.Archived)
                    this.DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, this.DisplayName);
            }
            else
            {
                // Without a repository, the bare DTO name is always passed through the
                // archived-name format, whatever DTO.Archived holds. The dto must not be null on
                // either branch.
                this.DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, this.DTO.Name);
            }
        }

        /// <summary>
        /// The two-argument constructor runs first and builds DisplayName; only then is the state
        /// applied.
        /// </summary>
        public ProjectAreaWorkingCopy(ITeamRepository repository, ProjectAreaDTO dto, ProjectAreaState state) : this(repository, dto)
        {
            this.state = state;
        }

        /// <summary>
        /// Only this class can set it, so callers refresh it through the two change methods.
        /// </summary>
        public string DisplayName
        {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilds the name with the same rule as the constructor and needs a non-null Parent.
        /// Call it after the repository's short name changes.
        /// </summary>
        public void RepositoryNameChanged()
        {
            this.DisplayName = this.DTO.Name + " [" + parentRepository.ConnectionInfo.ShortName + "]";
            if (this.DTO.Archived)
                this.DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, this.DisplayName);
        }

        /// <summary>
        /// Same rebuild as RepositoryNameChanged. Call it after the DTO's name or archived flag
        /// changes, or after a new DTO is assigned.
        /// </summary>
        public void ProjectAreaDTOChanged()
        {
            this.DisplayName = this.DTO.Name + " [" + parentRepository.ConnectionInfo.ShortName + "]";
            if (this.DTO.Archived)
                this.DisplayName = string.Format(ProcessCommonResources.ARCHIVED_PROJECTAREA_NAME, this.DisplayName);
        }
    }
}
