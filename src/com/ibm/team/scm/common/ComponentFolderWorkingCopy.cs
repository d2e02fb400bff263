using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    /// <summary>
    ///     Represents an owner folder for the SCM File System Tab display for the user. This will be used to group components in the file system tab.
    /// </summary>
    public class ComponentFolderWorkingCopy
    {
        /// <summary>
        /// The repository is taken from the project area's parent, so a null project area throws
        /// here.
        /// </summary>
        public ComponentFolderWorkingCopy(ProjectAreaWorkingCopy projectArea)
        {
            OwnerProjectArea = projectArea;
            Repository = projectArea.Parent;
            ContributorOwned = false;
        }

        /// <summary>
        /// OwnerProjectArea stays null for a contributor folder; read ContributorOwned to decide
        /// which owner property is set.
        /// </summary>
        public ComponentFolderWorkingCopy(ITeamRepository repository, Contributor contributor)
        {
            OwnerContributor = contributor;
            Repository = repository;
            ContributorOwned = true;
        }

        /// <summary>
        ///     Returns the project area associated with this folder. This will be null if this folder is owned by a contributor.
        /// </summary>
        public ProjectAreaWorkingCopy OwnerProjectArea { get; private set; }

        /// <summary>
        ///     Returns the contributor associated with this folder. This will be null if this folder is owned by a project area.
        /// </summary>
        public Contributor OwnerContributor { get; private set; }

        public ITeamRepository Repository { get; private set; }
        public bool ContributorOwned { get; private set; }
    }
}
