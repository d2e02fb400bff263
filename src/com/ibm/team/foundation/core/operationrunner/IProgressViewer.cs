using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Shows the progress of an operation run by an OperationRunner: Show, then Start, ProgressChanged
    /// as work is done (percent 0 to 100), and Finish at the end.
    /// </summary>
    public interface IProgressViewer
    {
        void ShowUnhandledException(string exceptionMessage, Exception e);

        void Show(bool blocking, EventHandler cancelHandler);

        void Start();

        void ProgressChanged(double progressPercentage, string task, string subTask);

        void Finish(bool cancelled);
    }
}
