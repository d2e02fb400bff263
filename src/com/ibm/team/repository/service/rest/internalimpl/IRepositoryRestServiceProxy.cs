using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// The REST service proxy as its callers see it: hands out the service interfaces of a
    /// repository's session.
    /// </summary>
    public interface IRepositoryRestServiceProxy
    {
        ServiceInterfaceManager GetServiceInterfaceManagerForRepository(ITeamRepository repository);
    }
}
