/*
 * Wraps a stream's Workspace DTO together with the team area and project area it belongs to, and
 * keeps two derived strings current: DisplayName, rebuilt whenever DTO is assigned, and
 * DisplayVisibility, rebuilt whenever StreamVisibility is assigned. Lock state is read from the
 * DTO's key-value properties. Lock ownership by the current user is decided by comparing the
 * owner's user ID with the repository connection's login display name. Constructors must set the
 * parent areas before assigning DTO, because building the display name reads them.
 */
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.scm.common.resources;

namespace com.ibm.team.scm.common
{
    public class StreamWorkingCopy
    {
        private const char LRM = '\u200E';

        public ITeamRepository Repository { get; private set; }

        public TeamAreaWorkingCopy ParentTeamArea 
        { 
            get 
            {
                return this.teamArea; 
            }
            set
            {
                this.teamArea = value;
            }
        }

        public ProjectAreaWorkingCopy ParentProjectArea 
        { 
            get 
            {
                return this.projectArea; 
            } 
            set
            {
                this.projectArea = value;
            }
        }
        
        public Workspace DTO 
        { 
            get 
            {
                return this.streamDTOObject; 
            } 
            set
            {
                this.streamDTOObject = value;
                // Rebuilds DisplayName from the new DTO, so ParentTeamArea or ParentProjectArea
                // must already be set, or the rebuild dereferences null.
                this.UpdateDisplayName();
            }
        }

        public string DisplayName { get; private set; }

        public SourceArtifactVisibility StreamVisibility
        {
            get 
            {
                return this.streamVisibility;
            }
            set 
            {
                this.streamVisibility = value;
                // Prefers the name derived from the parent areas and falls back to the
                // visibility's own OptionalDeferToName; the value must be non-null, because its
                // OptionalDeferToName is read when no derived name exists.
                string optionalDeferName = this.GetVisibilityDefersToName() != null ? this.GetVisibilityDefersToName() : this.StreamVisibility.OptionalDeferToName;
                this.DisplayVisibility = VisibilityUtils.GetDisplayStringForVisibility(this.StreamVisibility.Visibility, optionalDeferName);
            }
        }

        public string DisplayVisibility { get; private set; }

        private TeamAreaWorkingCopy teamArea;
        private ProjectAreaWorkingCopy projectArea;
        private Workspace streamDTOObject;
        private readonly string parentProjectAreaItemId;
        /// <summary>
        /// Assigning this public field directly skips the DisplayVisibility refresh that the
        /// StreamVisibility setter performs.
        /// </summary>
        public SourceArtifactVisibility streamVisibility = null;

        public string ParentProjectAreaItemId
        {
            get 
            {
                return this.parentProjectAreaItemId;
            }
        }

        /// <summary>
        /// Takes the project area from the team area's Parent and the repository from that project
        /// area's Parent; parentProjectAreaItemId stays null.
        /// </summary>
        public StreamWorkingCopy(TeamAreaWorkingCopy teamArea, Workspace dto)
        {
            this.ParentTeamArea = teamArea;
            this.ParentProjectArea = teamArea.Parent;
            this.Repository = teamArea.Parent.Parent;
            this.DTO = dto;
            this.UpdateDisplayName();
        }

        public StreamWorkingCopy(TeamAreaWorkingCopy teamArea, Workspace dto, string parentProjectAreaItemId) :
            this(teamArea, dto)
        {
            
            this.parentProjectAreaItemId = parentProjectAreaItemId;
        }

        public StreamWorkingCopy(ProjectAreaWorkingCopy projectArea, Workspace dto)
        {
            // ParentTeamArea stays null here, so display names and defer-to names use the project
            // area's DTO name instead.
            this.ParentProjectArea = projectArea;
            this.Repository = projectArea.Parent;
            this.DTO = dto;
            this.UpdateDisplayName();
        }

        public StreamWorkingCopy(ProjectAreaWorkingCopy projectArea, Workspace dto, string parentProjectAreaItemId) :
            this(projectArea, dto)
        {
            this.parentProjectAreaItemId = parentProjectAreaItemId;
        }

        // Structural element that device if visibility is defined
        public string GetVisibilityDefersToName()
        {
            if (this.StreamVisibility != null)
            {

                // Project-scoped visibilities, whether owned by a process area or by a
                // contributor, defer to the parent project area, whose DTO must be non-null.
                if (StreamVisibility.Visibility.Equals(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE) ||
                  StreamVisibility.Visibility.Equals(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE))
                {
                    ProcessAreaDTO projArea = ParentProjectArea.DTO;
                    return projArea.Name;
                }
                else if (StreamVisibility.Visibility.Equals(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE) && (!(null==ParentTeamArea)))
                {
                    return ParentTeamArea.Name;
                }
                else if (StreamVisibility.Visibility.Equals(VisibilityData.ACCESS_GROUP_SCOPE))
                {
                    return StreamVisibility.OptionalDeferToName;
                }
                else
                {
                    return null;
                }
            }
            return null;

        }

        /// <summary>
        /// For a stream named Main in team area Dev, the result is Main, a space, the LRM, then
        /// (Dev). When a lock owner is present, it adds a space and the lock text in parentheses:
        /// LOCKED_BY_ME when IsLockedByLoggedInUser holds, otherwise LOCKED_BY filled with the
        /// owner name.
        /// </summary>
        public void UpdateDisplayName()
        {
            string teamAreaName;
            if (this.ParentTeamArea != null)
            {
                teamAreaName = this.ParentTeamArea.Name;
            }
            else
            {
                ProcessAreaDTO projArea = ParentProjectArea.DTO;
                teamAreaName = projArea.Name;
            }
            // Whether the stream counts as locked depends only on the user name property, while
            // IsLockedByLoggedInUser compares the separate user ID property.
            string lockOwnerName = this.getLockedByUserName();
            if (lockOwnerName != null)
            {
                string lockedByString;
                if( IsLockedByLoggedInUser() )
                {
                    lockedByString = ScmCommonResources.LOCKED_BY_ME;
                }
                else
                {
                    lockedByString = string.Format(ScmCommonResources.LOCKED_BY, lockOwnerName);
                }
                this.DisplayName = string.Format("{0} {3}({1}) ({2})", this.DTO.Name, teamAreaName, lockedByString, LRM);
            }
            else
            {
                this.DisplayName = string.Format("{0} {2}({1})", this.DTO.Name, teamAreaName, LRM);
            }
        }

        /// <summary>
        /// Returns the value of the first property whose key matches exactly, or null when none
        /// does; DTO and its Properties must be non-null. The two lookups below work the same way
        /// with other keys.
        /// </summary>
        public string getLockedByUserName()
        {
            foreach (Property property in this.DTO.Properties)
            {
                if (property.Key.Equals("scmLockOwnerUserName"))
                {
                    return property.Value;
                }
            }
            return null;
        }

        public string getLockedByContributorId()
        {
            foreach (Property property in this.DTO.Properties)
            {
                if (property.Key.Equals("scmLockOwnerContributorID"))
                {
                    return property.Value;
                }
            }
            return null;
        }

        public string GetLockedByUserId()
        {
            foreach (Property property in this.DTO.Properties)
            {
                if (property.Key.Equals("scmLockOwnerUserID"))
                {
                    return property.Value;
                }
            }
            return null;
        }

        public bool IsLockedByLoggedInUser()
        {
            ITeamRepository repository = this.Repository;
            string lockOwnerUserId = GetLockedByUserId();

            // Any missing piece, including no lock at all, counts as not locked by the current
            // user.
            if (lockOwnerUserId == null || repository == null || repository.ConnectionInfo == null || repository.ConnectionInfo.LoginDisplayName == null)
                return false;

            return repository.ConnectionInfo.LoginDisplayName.Equals(lockOwnerUserId);
        }
    }

}
