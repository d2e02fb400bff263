/*
 * Provides one process-wide event hub for transport failures. Code that detects a failure calls a
 * Raise method, which fires the matching event with FailedRequestEventArgs wrapping the
 * repository. Only the SCM login error also carries the server exception. The instance is created
 * on first access to DefaultInstance and kept for the life of the process. Subscribers attach to
 * that shared instance, so handlers added anywhere receive every raise.
 */
using System;
namespace com.ibm.team.repository.common.events
{
    public class TransportErrorEventMediator
    {
        private static TransportErrorEventMediator instance = null;
        private static Object lockInstance = new Object();

        public event EventHandler<FailedRequestEventArgs> IOError;
        public event EventHandler<FailedRequestEventArgs> AuthRequiredError;
        public event EventHandler<FailedRequestEventArgs> ProxyAuthRequiredError;
        public event EventHandler<FailedRequestEventArgs> ScmLoginError;

        private TransportErrorEventMediator()
        {
        }

        public static TransportErrorEventMediator DefaultInstance 
        {
            get
            {
                // Checking and creating under the lock ensures concurrent first callers share one
                // instance. Returning outside the lock works because the field is never reset once
                // set.
                lock(lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new TransportErrorEventMediator() ;
                    }
                }
                return instance ;
            }
        }


        public void RaiseIOError(ITeamRepository repository)
        {        
            // With no subscribers this does nothing. Handlers run synchronously on the raising
            // thread, and an exception from one handler reaches the caller and skips any later
            // handlers.
            if (IOError != null)
            {
                IOError(this, new FailedRequestEventArgs(repository));
            }
        }

        public void RaiseAuthRequiredError(ITeamRepository repository)
        {       
            if (AuthRequiredError != null)
            {
                AuthRequiredError(this, new FailedRequestEventArgs(repository));
            }
        }

        public void RaiseProxyAuthRequiredError(ITeamRepository repository)
        {       
            if (ProxyAuthRequiredError != null)
            {
                ProxyAuthRequiredError(this, new FailedRequestEventArgs(repository));
            }
        }

        public void RaiseScmLoginError(ITeamRepository repository, Exception serverException)
        {
            if (ScmLoginError != null)
            {
                ScmLoginError(this, new FailedRequestEventArgs(repository, serverException));
            }
        }

    }

}
