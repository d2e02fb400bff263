using com.ibm.team.filesystem.rest.client.lifecycle.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.service.rest
{
    /// <summary>
    /// The daemon's own life: shut it down, and check that it offers the service interface
    /// versions this client expects.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.rest.ILifecycleRestClient")]
    public interface ILifecycleRestClient
    {
        void postShutdown(IProgressMonitor monitor);

        CompatabilityDTO getVerifyVersions(ExpectedVersionParam parms, IProgressMonitor monitor);
    }

    /// <summary>The interface versions to check, one entry per service interface.</summary>
    public class ExpectedVersionParam : IParameterWrapper
    {
        public ServiceVersionParam[] services;
    }

    /// <summary>A service interface and the version this client expects of it.</summary>
    public class ServiceVersionParam : IParameterWrapper
    {
        public string interfaceId;

        public string expectedVersion;
    }
}
