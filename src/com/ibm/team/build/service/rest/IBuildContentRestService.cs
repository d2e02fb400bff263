/*
 * Declares two content contracts: one returns bytes for a parameter string, the other passes an
 * item's bytes to a reporter under a progress monitor.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.build.service.rest
{
    public interface IBuildContentRestService
    {
        byte[] getcontent(String parms);
    }

    public interface IBuildFileContentRestService
    {
        void getcontent(string contentItemId, IProgressMonitor monitor, IBytesReporter reporter);
    }
}
