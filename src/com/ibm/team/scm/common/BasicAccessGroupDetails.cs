/*
 * Carries an access group's id, repository URL and name. All three are set in the constructor, or
 * left null by the parameterless one, and afterwards only the name can change, through
 * setAccessGroupName.
 */
namespace com.ibm.team.scm.common
{
    public class BasicAccessGroupDetails
    {
        public BasicAccessGroupDetails() : this(null, null, null)
        {
        }

        public BasicAccessGroupDetails(string accessGroupId, string repositoryUrl, string accessGroupName)
        {
            ItemId = accessGroupId;
            this.repositoryUrl = repositoryUrl;
            Name = accessGroupName;
        }

        public string ItemId { get; private set; }
        public string repositoryUrl { get; private set; }
        public string Name { get; private set; }

        public void setAccessGroupName(string accessGroupName)
        {
            Name = accessGroupName;
        }
    }
}
