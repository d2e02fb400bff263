using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Receives a download piece by piece; returns false (with the reason in exp) to stop the
    /// download.
    /// </summary>
    public interface IBytesReporter
    {
        bool ReportBytes(byte[] reportedBytes, out Exception exp);
    }
}
