/*
 * Source control provider settings: whether projects are shared and the maximum thread count.
 */
namespace com.ibm.team.scm.common
{
    public interface ISccProviderOptions
    {
        bool ShareProjects
        {
            get;
            set;
        }

        int MaximumThreads
        {
            get;
            set;
        }
    }
}
