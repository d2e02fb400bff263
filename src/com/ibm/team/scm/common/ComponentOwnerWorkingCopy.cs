/*
 * Describes who owns a component: the two-argument constructor marks a contributor owner with no
 * OwnerType, and the three-argument one marks a process-area owner of the given type.
 */
namespace com.ibm.team.scm.common
{
    public class ComponentOwnerWorkingCopy
    {
        public ComponentOwnerWorkingCopy(string id, string name)
        {
            OwnerId = id;
            OwnerName = name;
            ContributorOwned = true;
        }

        public ComponentOwnerWorkingCopy(string id, string name, string processAreaType)
        {
            OwnerId = id;
            OwnerName = name;
            ContributorOwned = false;
            OwnerType = processAreaType;
        }

        public string OwnerId { get; private set; }
        public string OwnerType { get; private set; }
        public bool ContributorOwned { get; private set; }
        public string OwnerName { get; private set; }
        /// <summary>
        /// Read by ComponentWorkingCopy.GetDefersToNameForVisibility for the two project-scoped
        /// visibilities.
        /// </summary>
        public string OptionalProjectAreaName { get; set; } //name of optional project area

    }
}
