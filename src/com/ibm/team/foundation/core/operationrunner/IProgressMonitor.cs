namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Receives the progress of an operation: its task, the work done and whether it was cancelled.
    /// </summary>
    public interface IProgressMonitor
    {
        void BeginWork(string taskName, int work);

        string Subtask { set; }

        void Worked(int work);

        void InternalWorked(double work);

        void Done();

        bool Canceled { get; }
    }
}
