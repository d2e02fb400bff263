/*
 * Declares the contract for a team repository connection: its id, login state, error state and
 * message, connection and server details, and the calls to log in, cancel, reauthenticate, log out
 * and invalidate. Login takes an ILoginHandler, and an overload also takes a progress monitor. A
 * proxy handler is supplied separately.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Values run STATE_INITIAL=0 to STATE_LOGGED_OUT=5. Aliases share a value, so LoggedIn ==
    /// STATE_LOGGED_IN is true, a switch cannot list both as cases, and ToString on a shared value
    /// may give any of its names.
    /// </summary>
    public enum TeamRepositoryState
    {
        STATE_INITIAL, STATE_LOGGING_IN, STATE_LOGIN_PHASE_1, STATE_LOGGED_IN, STATE_LOGGING_OUT, STATE_LOGGED_OUT,
        // Other names the callers use for the same states.
        LOGGING_IN = STATE_LOGGING_IN,
        LOGGED_IN = STATE_LOGGED_IN, LoggedIn = STATE_LOGGED_IN, CONNECTED = STATE_LOGGED_IN, Connected = STATE_LOGGED_IN,
        LOGGED_OUT = STATE_LOGGED_OUT, DISCONNECTED = STATE_LOGGED_OUT
    }

    /// <summary>
    /// ERROR_STATE_NONE=0, ERROR_STATE_AUTH=2 and MAPPING_CHANGED=9. NONE, NO_ERROR and
    /// AUTH_FAILURE are equal to the values they name, so compare states by value, not by name
    /// text.
    /// </summary>
    public enum TeamRepositoryErrorState
    {
        ERROR_STATE_NONE, ERROR_STATE_IO, ERROR_STATE_AUTH, ERROR_STATE_AUTH_REQUIRED,ERROR_STATE_CLIENT_SERVER_VERSION_MISMATCH,ERROR_STATE_DAEMON_IO,ERROR_STATE_PROXY_AUTH_REQUIRED,ERROR_STATE_PROXY_AUTH,INVALID_RENAMED,MAPPING_CHANGED,
        // Other names the callers use for the same error states.
        NONE = ERROR_STATE_NONE, NO_ERROR = ERROR_STATE_NONE, AUTH_FAILURE = ERROR_STATE_AUTH
    }
    
    public interface ITeamRepository
    {
        String RepositoryId { get; set;}
        TeamRepositoryState State {get;set;}
        TeamRepositoryErrorState ErrorState { get; set; }
        String ErrorMessage { get; set; }
    
        ConnectionInformation ConnectionInfo { get; set; }
        bool VirtualEndpoint {get; set;}

        ServerInformation ServerInfo {get; set;}
    
        void Login(ILoginHandler loginHandler);
    
        /// <summary>
        /// Same as the one-argument Login, with a monitor for progress reporting.
        /// </summary>
        void Login(ILoginHandler loginHandler, IProgressMonitor monitor);
    
        void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler);

        void CancelLogin();
    
        bool CanReauthenticate();
    
        void ReAuthenticate();

        void Logout();
    
        void InvalidateRepository();
        
        Boolean IsARenamedRepository();
    }
}
