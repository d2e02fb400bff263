namespace com.ibm.team.process.ui.authentication {
    using System.Windows;
    using System.Windows.Threading;

    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client;

    using com.ibm.team.foundation.core;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;

    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Handler to prompt the user for authentication when using Kerberos 
    /// </summary>
    public sealed class KerberosLoginHandler : AuthenticationDialog {

        /// <summary>
        /// Both constructors defer to the base dialog, which owns the parent or dispatcher used for
        /// marshalling.
        /// </summary>
        public KerberosLoginHandler(DependencyObject parent)
            : base( parent) {
        }

        public KerberosLoginHandler(Dispatcher dispatcher)
            : base(dispatcher) {
        }

        /// <summary>
        /// Don't do anything with the user credentials except show the error 
        /// message to provide the 'context' under which the login error was produced
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected override bool AcceptUserCredentials(ITeamRepository repository, string message) {
            // Returning false declines to accept credentials, since Kerberos has nothing for the
            // user to type in.
            MessageDialog.Warn(parent, resources.AuthenticationUIResources.LOGIN_ERROR_TITLE, message);
            return false;
        }
    }
}
