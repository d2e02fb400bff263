/*
 * Declares empty marker interfaces for SCM item handles, each extending one of three repository
 * handle bases: IAuditableHandle, ISimpleItemHandle or IUnmanagedItemHandle. They add no members.
 * What they contribute is the type hierarchy, so code can take a parameter of one kind of handle
 * and accept both the item and its handle form.
 */
namespace com.ibm.team.scm
{
    // Handle interfaces: shared by an item DTO and its handle DTO (e.g. Baseline and BaselineHandle).
    public interface IBaselineHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IBaselineSetHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IChangeHistoryHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    /// <summary>
    /// Baselines, change sets and components are the auditable kinds here. The other handles that
    /// do not go through IVersionableHandle derive from ISimpleItemHandle.
    /// </summary>
    public interface IChangeSetHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IComponentEntryHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IComponentHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IComponentOwnerHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IConfigurationHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IContributorSCMRecordHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    /// <summary>
    /// Folders reach the unmanaged base only through IVersionableHandle, so a folder handle is
    /// accepted wherever a versionable handle is.
    /// </summary>
    public interface IFolderHandle : IVersionableHandle
    {
    }

    public interface IFolderLastModifiedInWorkspaceEntryHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IHistoricBasisHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IPendingHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IRepositoryProgressMonitorHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface ISuspendedHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    /// <summary>
    /// This is the only interface here that extends IUnmanagedItemHandle directly.
    /// </summary>
    public interface IVersionableHandle : com.ibm.team.repository.IUnmanagedItemHandle
    {
    }

    public interface IWorkspaceHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }
}
