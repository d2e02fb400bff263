/*
 * Wraps one AdviseData for selection-based contributions such as context menu items. It rejects
 * null data, copies the data's repository URL for the RepositoryURL override and marks the wrapper
 * with the DETAIL view hint.
 */
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.ui.teamadvisor.util;

namespace com.ibm.team.process.ui.teamadvisor.wrapper
{
    public class AdviseDataWrapper : Wrapper
    {
        public AdviseData Data { get; private set; }

        private string repositoryURL;

        public AdviseDataWrapper(AdviseData data)
        {
            AssertNotNull("Data should not be null", data);

            // The URL is read once here, so later changes to data.RepositoryURL are not reflected
            // by this wrapper.
            repositoryURL = data.RepositoryURL;
            Data = data;
            ViewHint = WrapperViewContext.DETAIL; 
        }

        public override string RepositoryURL
        {
            get { return repositoryURL;  }
        }

    }
}
