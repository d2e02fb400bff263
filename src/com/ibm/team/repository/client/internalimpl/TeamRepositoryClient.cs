using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.NetworkInformation;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.service.cachemanager;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common.events;
using com.ibm.team.process.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.client.internalimpl {
    /// <summary>
    /// This implementaton of ITeamRepositoryClient can manage multiple different Team Repository instances.
    /// It offers methods for managing the cache like addition and removal.
    /// </summary>
    public class TeamRepositoryClient : ITeamRepositoryClient {
        private const int DEFAULT_HTTPS_PORT= 443;
        private const string COLON = ":";
        private ICache<string> repositoryCache;
        private Dictionary<string, Contributor> contributors;
        private TeamRepositoryPersistenceManager persistenceManager;
        private SecurityPreferenceManager securityPersistenceManager;
        private KerberosPreferencesManager kerberosPreferencesManager;
        private RepositoryServerStatusClient serverStatusClient;
        private LicenseAdminClient licenseAdminClient;
        private static object lockInstance = new object();
        private Object repositoryLock = new Object();

        public SharedKerberosConfiguration CurrentKerberosConfiguration { get; private set; }

        // Singleton instance of the repositoryClient
        private static TeamRepositoryClient instance;
        private ContributorClient contributorClient;
        private TeamRepositoryEventMediator mediator = (TeamRepositoryEventMediator)TeamPlatform.GetTeamRepositoryEventMediator();
        private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

        /// <summary>
        /// The order matters: Kerberos settings are loaded before preferences so that repositories
        /// read from disk can take the shared configuration in the loop below.
        /// </summary>
        private TeamRepositoryClient() {
            repositoryCache = new SimpleCache<string>();
            contributors = new Dictionary<string,Contributor>();
            contributorClient = new ContributorClient();
            // The singleton subscribes to process-wide mediators and to NetworkChange and never
            // unsubscribes, so it stays alive for the life of the process.
            transportMediator.IOError += new EventHandler<FailedRequestEventArgs>(transportMediator_IOError);
            transportMediator.AuthRequiredError += new EventHandler<FailedRequestEventArgs>(transportMediator_AuthRequiredError);
            transportMediator.ProxyAuthRequiredError += new EventHandler<FailedRequestEventArgs>(transportMediator_ProxyAuthRequiredError);
            mediator.RepositoryIdChanged += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryIdChanged);

            // Initialize and load the CurrentKerberosConfiguration
            kerberosPreferencesManager = new KerberosPreferencesManager();
            CurrentKerberosConfiguration = new SharedKerberosConfiguration();
            CurrentKerberosConfiguration.KerberosConfigFile = kerberosPreferencesManager.GetCurrentKerberosConfigFile();
            CurrentKerberosConfiguration.KerberosKDC = kerberosPreferencesManager.GetCurrentKerberosKDC();
            CurrentKerberosConfiguration.KerberosRealm = kerberosPreferencesManager.GetCurrentKerberosRealm();

            // note: THIS must be before the preferences manager is initialized
            persistenceManager = new TeamRepositoryPersistenceManager(this);
            persistenceManager.LoadRepositoriesFromPreferences();
            // Retrieve security info from disk
            securityPersistenceManager = SecurityPreferenceManager.Instance;
            serverStatusClient = new RepositoryServerStatusClient();
            licenseAdminClient = new LicenseAdminClient();

            // Every Kerberos repository is given the same SharedKerberosConfiguration object, so
            // later changes made through ChangeKerberosConfiguration reach them all.
            foreach (ITeamRepository repository in GetTeamRepositories()) {
                // is the repository a Kerberos repository?
                if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.KERBEROS) {
                    repository.ConnectionInfo.KerberosConfiguration = CurrentKerberosConfiguration;
                }
            }
            // register for network address change events
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);
        }

        /// <summary>
        /// used for unit tests
        /// </summary>
        internal TeamRepositoryClient(string preferenceFileName) {
            // This constructor leaves contributors, the mediator subscriptions and the Kerberos,
            // status and license clients unset; members that use them are unavailable on an
            // instance built this way.
            repositoryCache = new SimpleCache<string>();
            persistenceManager = new TeamRepositoryPersistenceManager(preferenceFileName, this);
            persistenceManager.LoadRepositoriesFromPreferences();
        }

        public static TeamRepositoryClient DefaultInstance {
            get {
                // The lock makes creation happen once even when the first accesses are concurrent;
                // every call takes the lock.
                lock (lockInstance) {
                    if (instance == null) {
                        instance = new TeamRepositoryClient();
                    }
                    return instance;
                }
            }
        }

        internal TeamRepositoryPersistenceManager PreferencePersistenceManager {
            get { return persistenceManager; }
        }

        /// <summary>
        /// Creates a client for a team repository. The repository will already receive all properties provided by the ConnectionInfo
        /// parameter but needs to be connected by calling the logon method on the object returned.
        /// This method is preferrably used to create a repository in an application with encrypted passwords
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <returns>a repository to that connection if the connection information could be used, null otherwise</returns>
        public ITeamRepository CreateNewRepositoryConnection(TeamRepositoryConnectionInfo connectionInfo) {
            return CreateSharedTeamRepository(connectionInfo);
        }

        /// <summary>
        /// Gets an instance of ITeamRepository that points to the given repositoryURI.
        /// If a repository with that URI is already in the shared cache, that instance will be returned.
        /// If it is not, null will be returned.
        /// </summary>
        /// <param name="repositoryURI">the URI for the team repository</param>
        /// <returns>the team repository interface</returns>
        public ITeamRepository GetTeamRepository(string repositoryURI) {
            // The value 4 is passed as the flags argument; because the overload only creates when
            // (flags & 4) is zero, this lookup never creates a repository and returns null on a
            // miss.
            return GetTeamRepository(repositoryURI, 4);
        }

        /// <summary>
        /// Get team repository object for the given repository Id if there
        /// is one.  Otherwise return null.
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <returns></returns>
        public ITeamRepository GetTeamRepositoryById(string repositoryId) {
            lock (repositoryLock) {
                // Blank ids and the UNKNOWN_UUID and RENAMED_UUID markers are shared by many
                // repositories, so matching on them would return an arbitrary one; they always
                // yield null.
                if ((repositoryId == null) || string.IsNullOrEmpty(repositoryId)
                    || (repositoryId.Equals(TeamRepository.UNKNOWN_UUID)) 
                    || (repositoryId.Equals(TeamRepository.RENAMED_UUID))) {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::GetTemRepository: got a null repository Id");
                    return null; // bail out
                }

                // GetTeamRepositories takes repositoryLock again; this works because Monitor locks
                // are re-entrant on the same thread.
                ITeamRepository[] repos = GetTeamRepositories();

                // The first repository with a matching id wins; if several share an id, the one
                // returned depends on the cache's iteration order.
                foreach (ITeamRepository repo in repos) {
                    if (String.Equals(repo.RepositoryId, repositoryId)) {
                        return repo;
                    }
                }
            }
        
            return null;
            
        }

        /// <summary>
        /// Gets an instance of ITeamRepository that points to the given repositoryURI.
        /// If a repository with that URI is already in the shared cache, that instance will be returned.
        /// If a repository with that URI is not yet in the cache and the flags parameter is set to the FLAGS_LOOKUP_AND_CREATE value
        /// a new repository will be created, put into the cache and returned. If the repository could not be found and the 
        /// flags parameter does not contain the flag FLAG_CREATE, the method will return null.
        /// </summary>
        /// <param name="repositoryURI">the URI for the team repository</param>
        /// <param name="flags">if the repository could not be found and the flag is set to FLAG_LOOKUP_AND_CREATE, a new 
        /// ITeamRepository will be created and returned. If only LOOKUP is set and the repository could not be found, the
        /// method will return null</param>
        /// <returns>the team repository interface</returns>
        public ITeamRepository GetTeamRepository(string repositoryURI, int flags) {
            lock (repositoryLock) {
                if (string.IsNullOrEmpty(repositoryURI)) {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::GetTemRepository: got a null repository URI");
                    return null; // bail out
                }

                if (!repositoryURI.EndsWith(ConnectionInformation.SLASH_SEPARATOR)) {
                    repositoryURI = repositoryURI + ConnectionInformation.SLASH_SEPARATOR;
                }

                ITeamRepository repo = repositoryCache.GetObject(repositoryURI) as ITeamRepository;
                if (repo == null) {
                    int port;
                    string hostName;
                    RepositoryUtils.ParseRepositoryURI(repositoryURI, out hostName, out port);

                    // apply heuristics to determine matching equivalent URI
                    if (port == -1) {
                        // try to match the default secure url
                        string alternativeURI = com.ibm.team.repository.common.resources.RepositoryCommonResources.HTTPS + hostName + COLON + DEFAULT_HTTPS_PORT + 
                            ConnectionInformation.SLASH_SEPARATOR + RepositoryClientResources.JAZZ + ConnectionInformation.SLASH_SEPARATOR;
                        repo = repositoryCache.GetObject(alternativeURI) as ITeamRepository;
                    } else if (port == DEFAULT_HTTPS_PORT) {
                        // try to match the URL without port number to take advantage of default secure port
                        string alternativeURI = com.ibm.team.repository.common.resources.RepositoryCommonResources.HTTPS + hostName + 
                                ConnectionInformation.SLASH_SEPARATOR + RepositoryClientResources.JAZZ + ConnectionInformation.SLASH_SEPARATOR;
                        repo = repositoryCache.GetObject(alternativeURI) as ITeamRepository;
                    }
                }
                // return if found
                if (repo != null) {
                    return repo;
                }
            }
            // create if necessary
            if ((flags & 4) == 0) {
                return CreateSharedTeamRepository(repositoryURI);
            }

            return null;
        }

        /// <summary>
        /// This method retrieves a managed repository for the given artifactUri. A managed
        /// repository is a repository under management of RTC. A managed repository is either a repository for which
        /// an Eclipse client has been used at some point and has recorded a connection of (discovered when opening RTC views and such).
        /// The artifactUri usually is the WebUI Url for a workitem.
        /// True will be returned in case if given repositoryUri belongs to a managed repository.
        /// False if given URiidoes not belong to managed repository.
        /// </summary>
        /// <param name="artifactUri">Uri to an artifact (e.g. to a workitem)</param>
        /// <param name="repository">Resulting repository for given artifactUri.</param>
        /// <returns></returns>
        public bool DoesArtifactBelongToaManagedRepository(string artifactUri, out ITeamRepository repository) {
            repository = null;

            ITeamRepository[] repositories = GetTeamRepositories();

            // Need to check TestFor GetTeamRepositories because if it is not a K&A RTC installation, there are no registered repositories
            // because some RTC client with a KA repository has been connected to this repository
            if (!string.IsNullOrEmpty(artifactUri)) {
                foreach (ITeamRepository repo in repositories) {
                    if (artifactUri.StartsWith(repo.ConnectionInfo.RepositoryURI)) {
                        repository = repo;
                        return true;
                    }
                    else if (!string.IsNullOrEmpty(repo.ServerInfo.PublicUri) && artifactUri.StartsWith(repo.ServerInfo.PublicUri)) {
                        repository = repo;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Add method for objects. Uses a shared hashtable with all adapters that also contains type information.
        /// A repository might be invalid (eg. no valid connection info) and therefore there is no need for 
        /// reflection pulling the given repository into the removed repositories cache since the next call to 
        /// RemoveTeamRepository might fail.
        /// </summary>
        /// <param name="repository"></param>
        public void AddTeamRepository(ITeamRepository repository) {
            AddTeamRepository(repository, /*updateRepository*/ true);
        }

        /// <summary>
        /// To prevent recursive TeamRepository::Initialization using this method and giving false info to internal::TeamRepositoryLogin about login required.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="updateRepository">update existing repository with same Repository Id is set to true</param>
        public void AddTeamRepository(ITeamRepository repository, bool updateRepository) {
            try {
                lock (repositoryLock) {
                    // The constructor loading preferences passes false here, since comparing ids
                    // while the cache is still being filled would invalidate entries that have not
                    // finished loading.
                    if (updateRepository) {
                        // If there is another repository object with same RepositoryId it is marked as invalid
                        UpdateCacheWithRepositoryId(repository);
                    }

                    // storing the repository under its uri acts as cache for later usages of GetTeamRepository(uri)
                    repositoryCache.StoreObject(repository.ConnectionInfo.RepositoryURI, repository, /* overwrite */ true);
                }

                // The event is raised outside the lock so that handlers which call back into this
                // client cannot deadlock on repositoryLock.
                mediator.OnRepositoryAdded(repository);
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::AddTeamRepository: failed to add repository in cache:" + e);
            }
        }

        public void RemoveTeamRepository(ITeamRepository repository) {
            try {
                lock (repositoryLock) {
                    // PreRemove should be called by the repository
                    repositoryCache.RemoveObject(repository.ConnectionInfo.RepositoryURI);
                }
                // The cache entry is dropped first, so a failure while persisting still leaves the
                // repository out of the cache; the removal event is then skipped.
                persistenceManager.RemoveRepository(repository);
                mediator.OnRepositoryRemoved(repository);
            }
            catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::RemoveTeamRepository: Error removing repository " + e);
            }
        }

        /// <summary>
        /// Return the Contributor for the given repository and the currently used credentials.
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        public Contributor GetCurrentLoggedInContributor(ITeamRepository repository) {
            lock (contributors) {
                if (contributors.ContainsKey(repository.ConnectionInfo.RepositoryURI)) {
                    return contributors[repository.ConnectionInfo.RepositoryURI];
                }
            }
            return null;
        }

        public ITeamRepository[] GetTeamRepositories() {
            ITeamRepository[] retVal;

            lock (repositoryLock) {
                ICollection<Object> allRepositories = repositoryCache.GetAllObjects();
                retVal = new ITeamRepository[allRepositories.Count];
                int i = 0;
                foreach (Object o in allRepositories) {
                    retVal[i++] = o as ITeamRepository;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns all repository connections that are in connected state.
        /// </summary>
        /// <returns></returns>
        public ITeamRepository[] GetConnectedTeamRepositories() {
            ITeamRepository[] repositories = GetTeamRepositories();

            List<ITeamRepository> connectedRepositories = new List<ITeamRepository>();
            lock (repositoryLock) {
                for (int i = 0; i < repositories.Length; i++) {
                    // need to filter also by ErrorState
                    if ((repositories[i].State.Equals(TeamRepositoryState.CONNECTED)) &&
                        (repositories[i].ErrorState.Equals(TeamRepositoryErrorState.NONE))) {
						 connectedRepositories.Add(repositories[i]);
                    }
                }
            }
            return connectedRepositories.ToArray();
        }

        public LicensesInfo2DTO GetServerLicenseInfo(ITeamRepository repository, IProgressMonitor monitor) {
            return licenseAdminClient.GetLicenseInfo(repository, monitor);
        }

        public ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor) {
            return licenseAdminClient.GetAssignedUserLicenses(repository, monitor);
        }

        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor) {
            return serverStatusClient.GetServerInformation(repository, monitor);
        }

        public void TerminateLeases(ITeamRepository repository) {
            licenseAdminClient.TerminateLeases(repository, new NullProgressMonitor());
        }

        /// <summary>
        /// Used by the persistence manager to add new repositories from the preferences store
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="connectionInfo"></param>
        /// <returns></returns>
        internal ITeamRepository CreateSharedTeamRepositoryFromPreferences(String uuid, TeamRepositoryConnectionInfo connectionInfo) {
            ITeamRepository repository = new TeamRepository(uuid, connectionInfo);
            AddTeamRepository(repository, /*updateRepository*/ false);

            // if renamed, set ErrorMessage and ErrorState
            if (string.Equals(uuid, TeamRepository.RENAMED_UUID)) {
                repository.ErrorMessage = RepositoryClientResources.REPOSITORY_RENAMED;
                repository.ErrorState = TeamRepositoryErrorState.INVALID_RENAMED;
            }

            return repository;
        }

        /// <summary>
        /// Convenience method for creating the instance and setting all fields of the connection information
        /// </summary>
        /// <param name="repositoryURI"></param>
        /// <returns></returns>
        /// 
        private ITeamRepository CreateSharedTeamRepository(string repositoryURI) {
            ITeamRepository newTeamRepository = new TeamRepository(repositoryURI);
            AddTeamRepository(newTeamRepository);
            return newTeamRepository;
        }

        private ITeamRepository CreateSharedTeamRepository(TeamRepositoryConnectionInfo connectionInfo) {
            // Reuse is keyed only on URI: if an instance already exists it is logged out and takes
            // the new properties, so callers holding that instance see its settings change.
            ITeamRepository repository = GetTeamRepository(connectionInfo.RepositoryURI);
            if (repository == null) {
                ITeamRepository newTeamRepository = new TeamRepository(connectionInfo);
                AddTeamRepository(newTeamRepository);

                try {
                    persistenceManager.StoreRepository(newTeamRepository);
                }
                catch (Exception e) {
                    // A failed write to the preferences file is traced but still returns the new
                    // repository, which stays cached but will not be reloaded on the next start.
                    RTCTrace.Msg(TraceLevel.Warning,string.Format("TeamRepositoryClient::CreateSharedTeamRepository: Exception writing repository information to preferences file: {0}", e.ToString()));
                }

                return newTeamRepository;
            } else {
                // log the existing repository out (because the user might want to connect to it later
                // with a new set of connection properties)
                repository.Logout();

                // copy connection properties to the existing repository instead of creating a new one
                ChangeTeamRepositoryProperties(repository, connectionInfo);

                return repository;
            }
        }


        internal void RemoveContributorForRepository(ITeamRepository repository) {
			lock (contributors) {
				if (contributors.ContainsKey(repository.ConnectionInfo.RepositoryURI)) {
					contributors.Remove(repository.ConnectionInfo.RepositoryURI);
				}
			}
		}

        internal void AddContributorForRepository(Contributor contributor, ITeamRepository repository) {
            string repositoryURI = repository.ConnectionInfo.RepositoryURI;
            lock (contributors) {
                // The existing entry is removed first because Dictionary.Add throws on a duplicate
                // key; the net effect is to replace it.
                if (contributors.ContainsKey(repositoryURI)) {
                    contributors.Remove(repositoryURI);
                }
                contributors.Add(repositoryURI, contributor);
            }
        }

        /// <summary>
        /// This method should be called when a change of kerberos configuration should be applied to all
        /// kerberos configurations and also persisted to the global kerberos preferences
        /// </summary>
        /// <param name="configuration"></param>
        public void ChangeKerberosConfiguration(SharedKerberosConfiguration configuration) {
            try {
                // The fields of the shared object are changed in place rather than the object
                // being replaced, so repositories already holding it pick up the values at once.
                CurrentKerberosConfiguration.KerberosConfigFile = configuration.KerberosConfigFile;
                CurrentKerberosConfiguration.KerberosKDC = configuration.KerberosKDC;
                CurrentKerberosConfiguration.KerberosRealm = configuration.KerberosRealm;

                kerberosPreferencesManager.StoreCurrentKerberosConfigFile(CurrentKerberosConfiguration.KerberosConfigFile);
                kerberosPreferencesManager.StoreCurrentKerberosKDC(CurrentKerberosConfiguration.KerberosKDC);
                kerberosPreferencesManager.StoreCurrentKerberosRealm(CurrentKerberosConfiguration.KerberosRealm);
                // apply to all Kerberos repositories
                foreach (ITeamRepository repository in GetTeamRepositories()) {
                    // is the repository a Kerberos repository?
                    if (repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.KERBEROS) {
                        repository.ConnectionInfo.KerberosConfiguration = CurrentKerberosConfiguration;
                    }
                }
            } catch (Exception e) {
				RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
			}
        }

        /// <summary>
        /// Properties are always copied, but the change event fires only when auth type, the
        /// identity relevant to that auth type, or the name differs. A changed password alone
        /// raises no event.
        /// </summary>
        public void ChangeTeamRepositoryProperties(ITeamRepository repository, ConnectionInformation newConnectionInfo) {
            bool authTypeChange = false;
            bool usernameChange = false;
            bool certTypeChange = false;
            bool smartCardChange = false;
            // repo name change is the only change which does _not_ require session context invalidation
            bool repoNameChange = false;
            ConnectionInformation.AuthenticationType type = repository.ConnectionInfo.AuthType;
            authTypeChange = (!type.Equals(newConnectionInfo.AuthType));
            if (!authTypeChange) {
                // Only the credential that matters for the unchanged auth type is compared; for
                // example, a certificate path change under BASIC is not counted.
                switch (newConnectionInfo.AuthType) {
                    case ConnectionInformation.AuthenticationType.USERNAME_PASSWORD:
                        if (!repository.ConnectionInfo.LoginDisplayName.Equals(newConnectionInfo.LoginDisplayName)) {
                            usernameChange = true;
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.CERTIFICATE:
                        if (!repository.ConnectionInfo.CertificateLocation.Equals(newConnectionInfo.CertificateLocation)) {
                            certTypeChange = true;
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.SMARTCARD:
                        if (repository.ConnectionInfo.IsSmartCardInfoProvided()) {
                            if (!repository.ConnectionInfo.ConnectionSmartCardInfo.Equals(
                                    newConnectionInfo.ConnectionSmartCardInfo)) {
                                smartCardChange = true;
                            }
                        } else if (newConnectionInfo.IsSmartCardInfoProvided()) {
                            smartCardChange = true;
                        }
                        break;
                }

            }

            repoNameChange = false;
            // An empty old name compared with a non-empty new one counts as a rename, while empty
            // compared with empty does not.
            if (!string.IsNullOrEmpty(repository.ConnectionInfo.Name)) {
                if (!repository.ConnectionInfo.Name.Equals(newConnectionInfo.Name)) {
                    repoNameChange = true;
                }

            } else if (!string.IsNullOrEmpty(newConnectionInfo.Name)) {
                repoNameChange = true;
            }


            // always update the connection properties
            repository.ConnectionInfo.AuthType =  newConnectionInfo.AuthType;
            repository.ConnectionInfo.LoginDisplayName = newConnectionInfo.LoginDisplayName;
            repository.ConnectionInfo.Password = newConnectionInfo.Password;
            repository.ConnectionInfo.CertificateLocation = newConnectionInfo.CertificateLocation;
            repository.ConnectionInfo.CertificatePassword = newConnectionInfo.CertificatePassword;
            repository.ConnectionInfo.ConnectionSmartCardInfo = newConnectionInfo.ConnectionSmartCardInfo;
            repository.ConnectionInfo.SavePassword = newConnectionInfo.SavePassword;
            repository.ConnectionInfo.AutoLogin = newConnectionInfo.AutoLogin;
            repository.ConnectionInfo.Name = newConnectionInfo.Name;
            repository.ConnectionInfo.ConnectionTimeout = newConnectionInfo.ConnectionTimeout;

            // The non-short-circuit | has the same result as || here because every operand is a
            // plain bool.
            if (authTypeChange | usernameChange | certTypeChange | smartCardChange | repoNameChange) {
                mediator.OnRepositoryConnectionPropertiesChanged(repository);
            }

            // persist with the preferences manager
			try {
				persistenceManager.StoreRepository(repository);
			} catch (Exception e) {
				RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
			}
        }

        private void mediator_RepositoryIdChanged(object sender, RepositoryOperationEventArgs e) {
            if (e.repository != null) {
                UpdateCacheWithRepositoryId(e.repository);

                // The persisted id is updated only when it is real, so placeholder ids never
                // overwrite a stored UUID.
                if (!string.IsNullOrEmpty(e.repository.RepositoryId)
                    && !e.repository.RepositoryId.Equals(TeamRepository.UNKNOWN_UUID)
                    && !e.repository.RepositoryId.Equals(TeamRepository.RENAMED_UUID)) {
                    // store it in the preferences to remember the new uuid
                    persistenceManager.StoreRepository(e.repository);
                }
            }
        }

        /// <summary>
        /// When a repository gets a real id, any other cached instance with that id whose
        /// connection settings differ is invalidated, logged out and persisted, and the given
        /// repository is itself marked INVALID. Placeholder ids are skipped because many
        /// repositories share them.
        /// </summary>
        private void UpdateCacheWithRepositoryId(ITeamRepository repository) {
            ITeamRepository[] repositories = GetTeamRepositories();

            if (!string.IsNullOrEmpty(repository.RepositoryId)
                && !repository.RepositoryId.Equals(TeamRepository.UNKNOWN_UUID)
                && !repository.RepositoryId.Equals(TeamRepository.RENAMED_UUID)) {
                // look through the cache to see if a repo with this ID is already in there
                foreach (ITeamRepository repo in repositories) {
                    // if a new entry was stored and contains all connection parameters, then we
                    // want to remove all other cached ones that have the same UUID but do not
                    // contain all parameters.
                    // If a repository gets renamed, it will usually get a new load ID and appear as new entry with
                    // new ErrorMessage --> filter it out
                    if (repo.RepositoryId.Equals(repository.RepositoryId) && 
                        !repo.ErrorState.Equals(TeamRepositoryErrorState.INVALID_RENAMED) &&
                        !new RepositoryComparer().Equals(repo, repository)) {
                        repo.InvalidateRepository();
                        repo.Logout();

                        // store the removal for persistence
                        persistenceManager.StoreRepository(repo);

                        // notify the new repository instance that it should be invalidated
                        repository.ErrorState = TeamRepositoryErrorState.MAPPING_CHANGED;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for a not being able to connect. this will log out the team repositories that
        /// </summary>
        /// <param name="e"></param>
        void transportMediator_IOError(object sender, FailedRequestEventArgs e) {
            if (e.repository != null) {
                try {
                    // Only connected repositories are flagged and logged out, so repeated
                    // transport errors after the logout are ignored.
                    if (e.repository.State == TeamRepositoryState.CONNECTED) {
                        e.repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_IO;
                        if (e.innerException != null) {
                            e.repository.ErrorMessage = e.innerException.Message;
                        }
                        e.repository.Logout();
                    }
                } catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Warning,"TeamRepositoryClient::transportMediator_Error: exception handling IO errors " + ex);
                }
            }
        }

        void transportMediator_ProxyAuthRequiredError(object sender, FailedRequestEventArgs e) {
            if (e.repository != null) {
                try {
                    if (e.repository.State == TeamRepositoryState.CONNECTED) {
                        e.repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_PROXY_AUTH_REQUIRED;
                        if (e.innerException != null) {
                            e.repository.ErrorMessage = e.innerException.Message;
                        }
                        e.repository.Logout();
                    }
                } catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_Error: exception handling proxy authentication " + ex);
                }
            }
        }

        /// <summary>
        /// Handler for a not being able to login due to incorrect authentication credentials
        /// This can be two types of credentials in the context of RTC - Repository Authentication or Proxy Authentication.
        /// Both are handled separately in the hander methods.
        /// 
        /// AuthRequiredError --> Repository authentication
        /// </summary>
        /// <param name="e"></param>
        void transportMediator_AuthRequiredError(object sender, FailedRequestEventArgs e) {
            if (e.repository != null) {
                try {
                    // here we do NOT call repository.Logout() because even in case of not providing credentials, IRepository::login
                    // expects to get a HTTP 401/407: see ContextTest.testLogoutHandling
                    if (e.repository.State == TeamRepositoryState.CONNECTED) {
                        e.repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH_REQUIRED;
                        if (e.innerException != null) {
                            e.repository.ErrorMessage = e.innerException.Message;
                        } else {
                            e.repository.ErrorMessage = string.Empty;
                        }
                    }
                } catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_AuthRequiredError: exception handling AuthRequired errors " + ex);
                }
            }
        }

        /// <summary>
        /// Called when the network adapter address list changes.
        /// 
        /// Refreshes the server information of the connected Team Repositories.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddressChangedCallback(object sender, EventArgs e) {
            ITeamRepository[] repositories = GetTeamRepositories();
            foreach (ITeamRepository repository in repositories) {
                try {
                    // if the repository is in its error state, we should not try to call the serverstatus service
                    if (repository.State == TeamRepositoryState.CONNECTED) {
                        ServerInformation newInfo = serverStatusClient.GetServerInformation(repository);
                        repository.ServerInfo = newInfo;
                        // An unavailable database is reported as AUTH_REQUIRED, which makes the
                        // repository need a new login.
                        if (!newInfo.IsDatabaseAvailable) {
                            repository.ErrorState = TeamRepositoryErrorState.ERROR_STATE_AUTH_REQUIRED;
                        }
                    }
                } catch (Exception ex) {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::AddressChangCallback: exception handling address change " + ex);
                }
            }
        }

        internal bool AreThereRenamedRepositories() {
            ITeamRepository[] repositories = GetTeamRepositories();
            // A renamed repository counts only while it is not disconnected.
            if (repositories != null && repositories.Length > 0) {
                // look through the cache to see if a repo was renamed
                foreach (ITeamRepository repo in repositories) {
                    if (repo.ErrorState.Equals(TeamRepositoryErrorState.INVALID_RENAMED) &&
                        !repo.State.Equals(TeamRepositoryState.DISCONNECTED)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public void StoreTeamRepositoryPreferences(ITeamRepository repository) {
            try {
                persistenceManager.StoreRepository(repository);
            } catch (Exception e) {
                RTCTrace.Msg(TraceLevel.Warning, string.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
            }
        }

        public Contributor GetContributor(string contributorId) {
            // This walks the dictionary without taking the contributors lock that the other
            // members use, and returns the first contributor whose ItemId matches.
            foreach(Contributor contributor in contributors.Values) {
                if(contributor.ItemId.Equals(contributorId)) {
                    return contributor;
                }
            }
            return null;

        }
    }
}
