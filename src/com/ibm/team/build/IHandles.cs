/*
 * Marker interfaces for build item handles, with no members of their own. Each one only ties a
 * build item kind to a repository base: ISimpleItemHandle or IAuditableHandle. BuildClient passes
 * handles such as IJUnitTestClassHandle and ICompilePackageHandle to its Id helper or reads their
 * ItemId. That helper takes an IItemHandle, so these bases must convert to it.
 */
namespace com.ibm.team.build
{
    // Handle interfaces: shared by an item DTO and its handle DTO (e.g. BuildActivities and BuildActivitiesHandle).
    public interface IBuildActivitiesHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IBuildAverageDataHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    /// <summary>
    /// Definitions, engines, requests and results extend IAuditableHandle. Every other handle here
    /// extends ISimpleItemHandle.
    /// </summary>
    public interface IBuildDefinitionHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IBuildEngineActivityHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IBuildEngineHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IBuildRequestHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IBuildResultContributionsHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IBuildResultHandle : com.ibm.team.repository.IAuditableHandle
    {
    }

    public interface IBuildSecretsHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface ICompileContributionHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface ICompilePackageHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    /// <summary>
    /// BuildClient turns these handles, taken from a suite's TestClasses, into the item ids it
    /// later fetches one by one.
    /// </summary>
    public interface IJUnitTestClassHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }

    public interface IJUnitTestSuiteContributionHandle : com.ibm.team.repository.ISimpleItemHandle
    {
    }
}
