/*
 * An IProgressMonitor that discards all progress reports; ProgressMonitorUtil.BeginWork
 * substitutes it when given a null monitor.
 */
namespace com.ibm.team.foundation.core.operationrunner
{
    public class NullProgressMonitor : IProgressMonitor
    {
        #region IProgressMonitor Members

        public void BeginWork(string taskName, int work)
        {
            // ignore
        }

        public string Subtask
        {
            set {}
        }

        public void Worked(int work)
        {
            // ignore
        }

        public void InternalWorked(double work)
        {
            // ignore
        }

        public void Done()
        {
            // ignore
        }

        public bool Canceled
        {
            // Always reports not canceled, so cancellation checks against it never throw.
            get { return false; }
        }

        #endregion
    }
}
