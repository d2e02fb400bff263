/*
 * Check-in settings: automatic check-in and non-atomic commit, which carries an integer threshold.
 */
namespace com.ibm.team.scm.common
{
    public interface ICheckinOptions
    {
        bool AutoCheckin
        {
            get;
            set;
        }

        bool NonAtomicCommit
        {
            get;
            set;
        }

        int NonAtomicCommitThreshold
        {
            get;
            set;
        }
    }
}
