namespace com.ibm.team.repository.service.rest.@internal
{
    /// <summary>
    /// Hands out the typed proxy of a modelled REST service for one repository.
    /// </summary>
    public interface IRepositoryRestServiceInterfaceManager
    {
        T GetModeledRestServiceInterface<T>();
    }
}
