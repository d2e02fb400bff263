using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Receives the bytes of a download chunk by chunk. Returning false stops the download; exp
    /// then tells why.
    /// </summary>
    public interface IBytesReporter
    {
        bool ReportBytes(byte[] reportedBytes, out Exception exp);
    }
}
