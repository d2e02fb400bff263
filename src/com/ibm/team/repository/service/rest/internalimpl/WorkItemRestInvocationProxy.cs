/*
 * A proxy for modeled REST calls that changes what gets traced for the postWorkItem2 method. The
 * static constructor reads the environment variable once per process into _isUnMaskSet; only a
 * value that bool.TryParse reads as true turns it on. For postWorkItem2 on a username/password
 * connection, the trace shows either the URI with the password text replaced by *** or a fixed
 * notice naming the variable. Every other call uses the base trace body. CreateServerRestProxy
 * builds an instance and returns its transparent proxy cast to the requested interface.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.service;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// This class provides a way of tracing SubmitWorkItem rest api calls
    /// </summary>
    public class WorkItemRestInvocationProxy : ModeledRestInvocationProxy
    {
        private static bool _isUnMaskSet = false;
        private const string EnvVar = "RTC_VS_TRACE_UNMASK";
        private const string msg = "attribute values are masked, set the environment variable '{0}' to 'true' to print the uri string";

        static WorkItemRestInvocationProxy()
        {
            GetTraceEnvVariable();
        }

        private static void GetTraceEnvVariable()
        {
            try
            {
                string envVar = Environment.GetEnvironmentVariable(EnvVar);

            if (!string.IsNullOrEmpty(envVar))
            {
                // TryParse ignores case, so true, TRUE and True all enable unmasking. A value such
                // as yes or 1 fails to parse and leaves the flag false.
                bool.TryParse(envVar, out _isUnMaskSet);
            }
        }
            catch (Exception )
            {
                _isUnMaskSet = false;
            }
        }

        /*
         * We don't want to write a generated version of WorkItemRestInvocationProxy, so we'll hand
         * code it here.
         */
        internal WorkItemRestInvocationProxy(Type myType, ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
        /// Passes typeof(T) as the proxied type, so the transparent proxy it returns can be cast to
        /// T.
        /// </summary>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
        {
            return (T)new WorkItemRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
        }

        /// <summary>
        /// Mask values posted 
        /// </summary>
        protected override string GetBodyForTrace(RequestState rs, string uri)
        {
          
            // Only postWorkItem2 on a username/password connection is handled here; repository is
            // checked for null before its ConnectionInfo is read. Every other case falls through
            // to the base body.
            if (rs.MethodCallMessage.MethodName.Equals("postWorkItem2") && repository != null && repository.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.USERNAME_PASSWORD)
            {
                if (((_isUnMaskSet))  && !String.IsNullOrEmpty(uri))
                {
                    // Only the literal password text is replaced. For example, with password abc,
                    // a URI containing p=abc is traced as p=***.
                    return uri.Replace(repository.ConnectionInfo.Password, "***");
                }
                else
                {
                    // When unmasking is off or the URI is empty, the trace shows only the notice
                    // naming the environment variable, not the URI.
                    return String.Format(msg, EnvVar);
                }

            }

            return base.GetBodyForTrace(rs, uri);
        }
    }
}
