/*
 * Tests drive the repository client against an in-process stub server that has one user, alice.
 * Each test creates a connection with Connect, may log in, and then checks the connection's state
 * and error state, the events it raised, the requests the server recorded and what was written to
 * repository.prefs. xUnit builds a new instance for each test, so the constructor gives every test
 * its own server and Dispose closes it. The event mediator and the repository client come from
 * TeamPlatform and are shared, so each handler is attached only around the call it watches. Typed
 * REST calls go through RepositoryRestServiceProxy.DefaultInstance, covering login again after a
 * lost session and the mapping of server errors to exceptions.
 */
using System;
using System.IO;
using System.Linq;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Repository connections, login and typed REST calls against the stand-in repository server.
    /// </summary>
    public partial class RepositoryTests : IDisposable
    {
        /// <summary>
        /// The RepositoryUri of this server is the key that connections are stored and looked up
        /// under in repository.prefs.
        /// </summary>
        private readonly RepositoryServer server;

        public RepositoryTests()
        {
            server = new RepositoryServer();
            // Tests expecting a successful login pass this same password to Connect; any other
            // password, such as "wrong", fails at j_security_check.
            server.AddUser("alice", "s3cret", "Alice Example", "alice@example.org");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Registers the connection with the shared client but does not log in. SavePassword is
        /// true, so the password is written to repository.prefs with the connection.
        /// </summary>
        private ITeamRepository Connect(string userId, string password)
        {
            var info = new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri,
                Name = "stub",
                LoginDisplayName = userId,
                Password = password,
                SavePassword = true,
                ConnectionTimeout = 30,
            };
            return TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(info);
        }

        [Fact]
        public void LogsInWithThePasswordAndOut()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            int loggedIn = 0;
            // The mediator is process-wide, so the handler counts only events whose repository is
            // this connection.
            EventHandler<RepositoryOperationEventArgs> onLoggedIn = (s, e) => { if (e.repository == repository) loggedIn++; };
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += onLoggedIn;
            try
            {
                repository.Login(null);
            }
            finally
            {
                // Detached in finally so the handler does not outlive the test, even when Login
                // throws.
                TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn -= onLoggedIn;
            }

            Assert.Equal(TeamRepositoryState.STATE_LOGGED_IN, repository.State);
            Assert.Equal(TeamRepositoryErrorState.ERROR_STATE_NONE, repository.ErrorState);
            // Exactly one RepositoryLoggedIn event is raised for this single login.
            Assert.Equal(1, loggedIn);
            Assert.Equal(server.RepositoryId, repository.RepositoryId);
            Assert.Equal(server.BuildId, repository.ServerInfo.BuildId);
            Assert.Contains(repository, TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories());
            // The login posts a form carrying the user id, and the repository id is fetched as
            // plain text.
            Assert.Contains(server.Requests, r => r.Path == "j_security_check" && r.Body.Contains("j_username=alice"));
            Assert.Contains(server.Requests, r => r.Path == "repo/repositoryId" && r.Headers["Accept"] == "text/plain");

            repository.Logout();
            Assert.Equal(TeamRepositoryState.STATE_LOGGED_OUT, repository.State);
            // After Logout the proxy holds no session for the repository, so asking it for one
            // throws instead of returning one.
            Assert.Throws<AuthenticationRequiredException>(() => RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository));
        }

        [Fact]
        public void AWrongPasswordEndsInTheAuthenticationErrorState()
        {
            ITeamRepository repository = Connect("alice", "wrong");
            int loginErrors = 0;
            EventHandler<RepositoryOperationEventArgs> onError = (s, e) => { if (e.repository == repository) loginErrors++; };
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoginError += onError;
            try
            {
                // A failed login both throws AuthenticationFailedException and raises
                // RepositoryLoginError exactly once, as counted below.
                Assert.Throws<AuthenticationFailedException>(() => repository.Login(null));
            }
            finally
            {
                TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoginError -= onError;
            }

            Assert.Equal(1, loginErrors);

            Assert.Equal(TeamRepositoryState.STATE_LOGGED_OUT, repository.State);
            Assert.Equal(TeamRepositoryErrorState.ERROR_STATE_AUTH, repository.ErrorState);
            // The rejected credentials leave the server with no open session for any user.
            Assert.Empty(server.SessionUsers);
        }

        [Fact]
        public void ALoginToARenamedServerRaisesServerRenamed()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            repository.Login(null);
            repository.Logout();
            // A state id different from the one seen at the first login makes the next login
            // report the server as renamed, with this message as the repository's ErrorMessage.
            server.StateId = Guid.NewGuid().ToString("N");
            server.StateChangeMessage = "Moved to a new host";
            TeamRepositoryErrorState? stateWhenRaised = null;
            // Captures ErrorState at the moment the event is raised, which shows INVALID_RENAMED
            // is already set before listeners run.
            EventHandler<ServerRenamedEventArgs> onRenamed = (s, e) => { if (e.repository == repository) stateWhenRaised = e.repository.ErrorState; };
            TeamPlatform.GetTeamRepositoryEventMediator().ServerRenamed += onRenamed;
            try
            {
                Assert.Throws<ServerRenamedException>(() => repository.Login(null));
            }
            finally
            {
                TeamPlatform.GetTeamRepositoryEventMediator().ServerRenamed -= onRenamed;
            }

            Assert.Equal(TeamRepositoryErrorState.INVALID_RENAMED, stateWhenRaised);
            Assert.Equal("Moved to a new host", repository.ErrorMessage);
            Assert.Equal(TeamRepositoryState.STATE_LOGGED_OUT, repository.State);
        }

        [Fact]
        public void AConnectionIsSavedToRepositoryPrefsAndReadBack()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            // Reads the raw prefs file to check that the password is stored in some encoded form,
            // not as plain text.
            string file = Path.Combine(UserPreferences.GetCurrentPreferences("repository.prefs").GetPreferencesFolder(), "repository.prefs");
            Assert.DoesNotContain("s3cret", File.ReadAllText(file));

            // Reloading makes the new client read the file from disk rather than the preferences
            // already cached in memory.
            UserPreferences.ReloadCurrentPreferences("repository.prefs");
            ITeamRepository read = new TeamRepositoryClient("repository.prefs").GetTeamRepository(server.RepositoryUri);

            Assert.NotNull(read);
            // A separate client builds its own repository object from the stored values rather
            // than sharing the first one.
            Assert.NotSame(repository, read);
            Assert.Equal("stub", read.ConnectionInfo.Name);
            Assert.Equal("alice", read.ConnectionInfo.LoginDisplayName);
            Assert.Equal("s3cret", read.ConnectionInfo.Password);
            Assert.Equal(ConnectionInformation.AuthenticationType.USERNAME_PASSWORD, read.ConnectionInfo.AuthType);
            Assert.Equal(30, read.ConnectionInfo.ConnectionTimeout);
        }

        [Fact]
        public void APasswordNoLongerToBeSavedIsRemovedFromRepositoryPrefs()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            // The copy constructor keeps every other setting; only SavePassword changes.
            var changed = new TeamRepositoryConnectionInfo(repository.ConnectionInfo) { SavePassword = false };

            TeamPlatform.GetTeamRepositoryClient().ChangeTeamRepositoryProperties(repository, changed);

            UserPreference stored = UserPreferences.ReloadCurrentPreferences("repository.prefs").GetPreferences("repository", server.RepositoryUri);
            // The flag is stored as the string "False", and the password key is removed entirely
            // rather than emptied.
            Assert.Equal("False", stored.Get("savepassword"));
            Assert.Null(stored.Get("password"));
        }

        [Fact]
        public void ACertificatePasswordNoLongerToBeSavedIsRemovedFromRepositoryPrefs()
        {
            // Certificate authentication keeps its secret under certificatepassword, which must be
            // dropped in the same way when saving is turned off.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri, Name = "stub", AuthType = ConnectionInformation.AuthenticationType.CERTIFICATE,
                CertificateLocation = "alice.p12", CertificatePassword = "pw", SavePassword = true, ConnectionTimeout = 30,
            });
            var changed = new TeamRepositoryConnectionInfo(repository.ConnectionInfo) { SavePassword = false };

            TeamPlatform.GetTeamRepositoryClient().ChangeTeamRepositoryProperties(repository, changed);

            UserPreference stored = UserPreferences.ReloadCurrentPreferences("repository.prefs").GetPreferences("repository", server.RepositoryUri);
            Assert.Equal("False", stored.Get("savepassword"));
            Assert.Null(stored.Get("certificatepassword"));
        }

        [Fact]
        public void ACopiedConnectionUsesNoProxyWhenTheOriginalDoesNot()
        {
            // No proxy is set on the original, and the copy must not turn one on.
            var info = new TeamRepositoryConnectionInfo { RepositoryURI = "https://127.0.0.1:9443" };
            Assert.False(info.IsProxyEnabled);

            Assert.False(new TeamRepositoryConnectionInfo(info).IsProxyEnabled);
        }

        [Fact]
        public void AnAddressWithoutTheDefaultSecurePortFindsTheConnectionThatNamesIt()
        {
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            // 443 is the default https port, so the same address written without a port must find
            // this exact instance.
            ITeamRepository repository = client.CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo { RepositoryURI = "https://repo.example:443/jazz/" });

            Assert.Same(repository, client.GetTeamRepository("https://repo.example/jazz/"));
        }

        [Fact]
        public void ATypedCallBringsBackTheDtoOfWhatWasSent()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            repository.Login(null);
            // The typed interface sends each method as a REST request on the connection's
            // logged-in session.
            IContributorRestService service = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IContributorRestService>();

            Contributor[] found = service.getContributors(new ParmsGetContributors { userId = "alice" }, null);

            Contributor alice = Assert.Single(found);
            Assert.Equal("alice", alice.UserId);
            Assert.Equal("Alice Example", alice.Name);
            Assert.Equal("alice@example.org", alice.EmailAddress);
            // The client's current contributor matches the DTO the server returned for alice.
            Assert.Equal("alice", TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).UserId);
        }

        [Fact]
        public void ACallWhoseSessionEndedLogsInAgainAndIsRetried()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            repository.Login(null);
            IContributorRestService service = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IContributorRestService>();
            // The server forgets its sessions while the client still holds its own, so the next
            // call is answered as needing authentication.
            server.EndSessions();
            int authRequired = 0;
            EventHandler<FailedRequestEventArgs> onAuthRequired = (s, e) => { if (e.repository == repository) authRequired++; };
            TransportErrorEventMediator.DefaultInstance.AuthRequiredError += onAuthRequired;
            Contributor current;
            try
            {
                // The call meets the ended session, raises AuthRequiredError, logs in again and is
                // retried, so a contributor still comes back.
                current = service.getCurrentContributor(null);
            }
            finally
            {
                TransportErrorEventMediator.DefaultInstance.AuthRequiredError -= onAuthRequired;
            }

            Assert.Equal("alice", current.UserId);
            // At least one because other requests made during the re-login may also meet the ended
            // session.
            Assert.True(authRequired >= 1);
            // A listener of the login that called the server on its own thread, met the ended
            // session too and may still be logging in again.
            System.Threading.SpinWait.SpinUntil(() => repository.State != TeamRepositoryState.STATE_LOGIN_PHASE_1, 10000);
            // Once any re-login running on another thread has finished, the connection is logged
            // in with no error state.
            Assert.Equal(TeamRepositoryState.STATE_LOGGED_IN, repository.State);
            Assert.Equal(TeamRepositoryErrorState.ERROR_STATE_NONE, repository.ErrorState);
            // A new session of the user (a filesystem daemon of another test, told of the login,
            // may open one of its own).
            Assert.Contains("alice", server.SessionUsers);
            Assert.All(server.SessionUsers, user => Assert.Equal("alice", user));
        }

        [Fact]
        public void ACallAfterTheSessionWasDroppedLogsInAgain()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            repository.Login(null);
            IContributorRestService service = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IContributorRestService>();
            // Only the proxy's session is dropped. The next typed call has to log in again on its
            // own before it can succeed.
            RepositoryRestServiceProxy.DefaultInstance.Logout(repository);

            Assert.Equal("alice", service.getCurrentContributor(null).UserId);
        }

        [Fact]
        public void AServerErrorComesBackAsTheRepositoryException()
        {
            ITeamRepository repository = Connect("alice", "s3cret");
            repository.Login(null);
            IContributorRestService service = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IContributorRestService>();

            // Giving neither userId nor name makes the server answer 400, which the client turns
            // into a TeamRepositoryException.
            var e = Assert.Throws<TeamRepositoryException>(() => service.getContributors(new ParmsGetContributors(), null));

            Assert.Equal(400, e.StatusCode);
            Assert.Equal("IllegalArgumentException", e.RemoteExceptionType);
            Assert.Equal("Either userId or name must be given", e.Message);
            // With both parameters empty, the request URI ends in a bare "?" with no query.
            Assert.EndsWith("/Contributors?", e.RequestURI);
            // A server error on a single call does not change the connection's login state.
            Assert.Equal(TeamRepositoryState.STATE_LOGGED_IN, repository.State);
        }
    }
}
