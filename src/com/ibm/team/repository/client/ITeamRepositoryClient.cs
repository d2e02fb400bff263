/*
 * Declares the application's registry of repository connections. It creates, looks up, adds and
 * removes ITeamRepository objects and reads who is logged in to each. It also asks the server
 * about itself and its licences, and changes and stores each connection's settings. Lookups go by
 * URI, by server id or by an artifact's URI. The licence and server-information queries take a
 * progress monitor.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.client
{
    /// <summary>
    /// The application's list of repository connections (kept in repository.prefs), with the
    /// contributor logged in to each and the server's status and licences.
    /// </summary>
    public interface ITeamRepositoryClient
    {
        SharedKerberosConfiguration CurrentKerberosConfiguration { get; }

        ITeamRepository CreateNewRepositoryConnection(TeamRepositoryConnectionInfo connectionInfo);

        ITeamRepository GetTeamRepository(string repositoryURI);

        ITeamRepository GetTeamRepository(string repositoryURI, int flags);

        /// <summary>
        /// Looks up by the server's id rather than by URI; a connection whose server has not been
        /// reached still holds TeamRepository.UNKNOWN_UUID.
        /// </summary>
        ITeamRepository GetTeamRepositoryById(string repositoryId);

        /// <summary>
        /// Returns whether the artifact URI matches a known connection and hands that connection
        /// back through the out parameter.
        /// </summary>
        bool DoesArtifactBelongToaManagedRepository(string artifactUri, out ITeamRepository repository);

        void AddTeamRepository(ITeamRepository repository);

        void AddTeamRepository(ITeamRepository repository, bool updateRepository);

        void RemoveTeamRepository(ITeamRepository repository);

        Contributor GetCurrentLoggedInContributor(ITeamRepository repository);

        ITeamRepository[] GetTeamRepositories();

        ITeamRepository[] GetConnectedTeamRepositories();

        LicensesInfo2DTO GetServerLicenseInfo(ITeamRepository repository, IProgressMonitor monitor);

        ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor);

        ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor);

        void TerminateLeases(ITeamRepository repository);

        void ChangeKerberosConfiguration(SharedKerberosConfiguration configuration);

        /// <summary>
        /// Replaces the connection's settings; StoreTeamRepositoryPreferences is the separate call
        /// that stores them.
        /// </summary>
        void ChangeTeamRepositoryProperties(ITeamRepository repository, ConnectionInformation newConnectionInfo);

        void StoreTeamRepositoryPreferences(ITeamRepository repository);

        Contributor GetContributor(string contributorId);
    }
}
