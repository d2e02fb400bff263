/*
 * Carries the settings for a login request to a repository as plain public fields, covering user
 * and password, certificate or smart card, Kerberos, proxy and timeout options; it holds no logic
 * of its own.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLogin")]
    public class ParmsLogin : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String name;
        public String userId;
        public String password;
        public String passwordFile;
        public String certificateFile;
        public Boolean? smartCard;
        public sbyte[] smartCardPublicKey;
        public Boolean? kerberos;
        public String kerberosConfigPath;
        public String kerberosKdc;
        public String kerberosRealm;
        /// <summary>
        /// Nullable, so an unset timeout stays null rather than reading as zero seconds.
        /// </summary>
        public Int32? connectionTimeoutInSeconds;
        public String proxyHost;
        public Int32? proxyPort;
        public String proxyUserName;
        public String proxyPassword;
        public Boolean? integratedWindows;
    }
}
