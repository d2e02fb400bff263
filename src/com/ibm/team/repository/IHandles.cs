namespace com.ibm.team.repository
{
    /// <summary>Handle of an item that the repository manages (auditable or simple).</summary>
    public interface IManagedItemHandle : IItemHandle
    {
    }

    public interface IAuditableHandle : IManagedItemHandle
    {
    }

    public interface ISimpleItemHandle : IManagedItemHandle
    {
    }

    public interface IUnmanagedItemHandle : IItemHandle
    {
    }

    public interface IContributorHandle : IAuditableHandle
    {
    }
}
