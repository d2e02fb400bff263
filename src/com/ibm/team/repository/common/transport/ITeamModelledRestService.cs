namespace com.ibm.team.repository.common.transport
{
    /// <summary>
    /// Marks an interface as a modelled REST service: its getX/postX methods are turned into
    /// requests to service/[RestServiceName]/X by the typed proxies of the service layer.
    /// </summary>
    public interface ITeamModelledRestService
    {
    }
}
