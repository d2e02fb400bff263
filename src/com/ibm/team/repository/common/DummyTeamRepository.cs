/*
 * Stands in for a team repository that has no server behind it. The only member that returns a
 * value is the ConnectionInfo getter, whose display name comes from a resource entry. Every other
 * property accessor and method throws NotImplementedException. Adding or removing a handler on any
 * of the three events throws NotSupportedException. Code holding this object may read
 * ConnectionInfo and its DisplayName, but must not touch state, log in or subscribe to events.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.resources;
using System;

namespace com.ibm.team.repository.common
{

    public class DummyTeamRepository : ITeamRepository
    {
        /// <summary>
        /// Connection details whose DisplayName is fixed to the NEW_DROPDOWN resource string; every
        /// other member is inherited unchanged from ConnectionInformation.
        /// </summary>
        class DummyConnnectionInfo : ConnectionInformation
        {
            override public string DisplayName
            {
                get
                {
                    return RepositoryCommonResources.NEW_DROPDOWN;
                }
            }
        }

        #region state

        public string RepositoryId
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public TeamRepositoryState State
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public TeamRepositoryErrorState ErrorState
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool VirtualEndpoint
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public ConnectionInformation ConnectionInfo
        {
            get
            {
                // A new DummyConnnectionInfo is built on every read, so two reads never return the
                // same reference, and any change made to a returned object is not seen by the next
                // read.
                return new DummyConnnectionInfo();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public ServerInformation ServerInfo
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public string ErrorMessage
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Both Login overloads, Logout, CancelLogin and ReAuthenticate throw, so this object
        /// cannot take part in a login cycle.
        /// </summary>
        public void Login(ILoginHandler handler)
        {
            throw new NotImplementedException();
        }

        public void Logout()
        {
            throw new NotImplementedException();
        }

        public void InvalidateRepository()
        {
            throw new NotImplementedException();
        }

        public bool IsARenamedRepository()
        {
            throw new NotImplementedException();
        }

        public void CancelLogin()
        {
            throw new NotImplementedException();
        }

        public bool CanReauthenticate()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Subscribing with += or unsubscribing with -= throws NotSupportedException, so listeners
        /// of LoggedIn, LoginError and AboutToLogOut must not attach to this repository type; none
        /// of these events is ever raised.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> LoggedIn
        {
            add
            {
                throw new NotSupportedException();
            }
            remove
            {
                throw new NotSupportedException();
            }
        }
        public event EventHandler<RepositoryOperationEventArgs> LoginError
        {
            add
            {
                throw new NotSupportedException();
            }
            remove
            {
                throw new NotSupportedException();
            }
        }
        public event EventHandler<RepositoryOperationEventArgs> AboutToLogOut
        {
            add
            {
                throw new NotSupportedException();
            }
            remove
            {
                throw new NotSupportedException();
            }
        }

        #region never implemented
        public void ReAuthenticate() { throw new NotImplementedException(); }
        public void Login(ILoginHandler loginHandler, IProgressMonitor monitor) { throw new NotImplementedException(); }
        public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler) { throw new NotImplementedException(); }

        #endregion
    }
}
