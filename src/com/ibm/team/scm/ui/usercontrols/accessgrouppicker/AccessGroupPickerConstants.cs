using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    public static class AccessGroupPickerConstants
    {
        private static AccessGroupItem dummyAccessGroup;

        /// <summary>
        /// The separator row of the result list; it stands for no access group. Created once and
        /// shared, so it is recognised by reference.
        /// </summary>
        public static AccessGroupItem DUMMY_ACCESS_GROUP
        {
            get
            {
                return dummyAccessGroup ?? (dummyAccessGroup = new AccessGroupItem(
                    new BasicAccessGroupDetails(null, null, SCMUILibraryResources.RepositoryMatchesSeparator)));
            }
        }
    }
}
