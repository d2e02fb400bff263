/*
 * Holds the settings for one connection to a repository: its address, the login type and that
 * type's credentials, the timeout and the proxy details. Setting RepositoryURI parses the address
 * and asks the system proxy, taken at construction, whether a proxy applies. It fills the proxy
 * fields when one does, then calls the overridable SetConnectURI. The copy constructor copies
 * settings from another instance and runs that setter again, so the proxy state is worked out
 * again rather than copied. Equals checks the shared settings and the address first, then only the
 * credentials of the chosen login type.
 */
using com.ibm.team.repository.common.data;
using System;
using System.Net;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Subclasses can override SetConnectURI, DisplayName and ShortName; all three fall back to the
    /// repository address here.
    /// </summary>
    public abstract class ConnectionInformation
    {
        /// <summary>
        /// Each alias shares its number with the member it names, so CERTIFICATE == SSL_CERTIFICATE
        /// is true. Calling ToString on such a value may give either name.
        /// </summary>
        public enum AuthenticationType
        {
            USERNAME_PASSWORD,
            SMARTCARD,
            SSL_CERTIFICATE,
            KERBEROS,
            WINDOWSINTEGRATED,
            // A login made by a script, not by a user (ContributorClient keeps its display name).
            SCRIPTED,
            // Other names the callers use; TeamRepositoryPersistenceManager stores the number, so
            // members above keep their order.
            CERTIFICATE = SSL_CERTIFICATE, SMART_CARD = SMARTCARD, HTTPS_KERBEROS = KERBEROS, WINDOWS_INTEGRATED = WINDOWSINTEGRATED
        }
        /// <summary>
        /// Neither constructor applies this value, so ConnectionTimeout starts at 0 unless a caller
        /// sets it.
        /// </summary>
        public static int DEFAULT_TIMEOUT = 480;
        public static string SLASH_SEPARATOR = "/";

        /// <summary>
        /// Equals and the copy constructor read this field directly. Writing it without the
        /// property skips the proxy and ConnectURI setup.
        /// </summary>
        protected string repositoryURI;
        public string RepositoryURI
        {
            get
            {
                return repositoryURI;
            }
            set
            {
                repositoryURI = value;
                // The Uri constructor throws on a null or malformed address, after the field has
                // already taken the new value.
                Uri url = new Uri(repositoryURI);
                // ProxyUri is set on every call, whether or not a proxy applies.
                ProxyUri = OptionalProxy.GetProxy(url);
                // GetProxy returns the address itself when no proxy applies, so any other result
                // means a proxy is in use.
                if (!url.Equals(ProxyUri))
                {
                    // Nothing in this setter clears the flag, host or port, so they keep the
                    // values from an earlier address that used a proxy.
                    IsProxyEnabled = true;
                    ProxyPort = ProxyUri.Port;
                    ProxyHost = ProxyUri.Host;
                }
                // Subclasses may override SetConnectURI, so it runs last, once the proxy fields
                // are set.
                SetConnectURI();
            }
        }
        /// <summary>
        /// By default the connect address is the repository address unchanged.
        /// </summary>
        protected virtual void SetConnectURI()
        {
            this.ConnectURI = RepositoryURI;
        }
        /// <summary>
        /// Stays null until RepositoryURI is first set, because only SetConnectURI writes it.
        /// </summary>
        public string ConnectURI { get; protected set; }
        public string Name { get; set; }
        public string LoginDisplayName { get; set; }
        public string Password { get; set; }
        public bool AutoLogin { get; set; }
        public bool SavePassword { get; set; }
        public string CertificateLocation { get; set; }
        public SmartCardInfo ConnectionSmartCardInfo { get; set; }
        public string CertificatePassword { get; set; }
        public AuthenticationType AuthType { get; set; }
        public int ConnectionTimeout { get; set; }
        public IWebProxy OptionalProxy { get; private set; }
        /// <summary>
        /// ProxyUser and ProxyPassword are written only by SetProxyCredentials, and the copy
        /// constructor does not carry them over.
        /// </summary>
        public string ProxyUser { get; protected set; }
        public string ProxyPassword { get; protected set; }
        /// <summary>
        /// This setter is public, so a caller can turn proxy use on without the setter having found
        /// a proxy. SetProxyCredentials then stores credentials anyway.
        /// </summary>
        public bool IsProxyEnabled { get; set; }
        public string ProxyHost { get; protected set; }
        public Uri ProxyUri { get; protected set; }
        public int ProxyPort { get; protected set; }
        public SharedKerberosConfiguration KerberosConfiguration { get; set; }
        public bool IsOidcAuthentication { get; set; }

        public ConnectionInformation()
        {
            // Must be set before RepositoryURI is assigned, because the setter calls GetProxy on
            // it.
            OptionalProxy = WebRequest.GetSystemWebProxy();
            // ConnectionTimeout starts at 0, and Name and the credentials start at null.
            AuthType = AuthenticationType.USERNAME_PASSWORD;
            IsOidcAuthentication = false;
        }

        protected ConnectionInformation(ConnectionInformation info)
        {
            // This line has to come before the RepositoryURI assignment below. If it came after,
            // OptionalProxy would be null when the setter calls GetProxy, and the setter would
            // throw.
            OptionalProxy = WebRequest.GetSystemWebProxy();
            AuthType = AuthenticationType.USERNAME_PASSWORD;

            // The source must have a repository address, because a null one makes the setter's Uri
            // constructor throw. Proxy user, password and credentials are not copied, so callers
            // must set them again.
            LoginDisplayName = info.LoginDisplayName;
            AutoLogin = info.AutoLogin;
            Password = info.Password;
            SavePassword = info.SavePassword;
            ConnectionTimeout = info.ConnectionTimeout;
            Name = info.Name;
            // Setting RepositoryURI runs its setter, which fills ProxyUri, the proxy fields and
            // ConnectURI again for this instance.
            RepositoryURI = info.RepositoryURI;
            CertificateLocation = info.CertificateLocation;
            CertificatePassword = info.CertificatePassword;
            AuthType = info.AuthType;
            ConnectionSmartCardInfo = info.ConnectionSmartCardInfo;
            KerberosConfiguration = info.KerberosConfiguration;
            IsOidcAuthentication = info.IsOidcAuthentication;

            // Compares Uri objects, as the setter does.
            if (!new Uri(repositoryURI).Equals(ProxyUri))
            {
                // These are the same values the setter has just worked out for the same address.
                IsProxyEnabled = true;
                ProxyPort = ProxyUri.Port;
                ProxyHost = ProxyUri.Host;
            }
        }

        /// <summary>
        /// Credentials are stored only while a proxy is enabled; otherwise the call does nothing.
        /// </summary>
        public void SetProxyCredentials(string proxyUserName, string proxyPassword)
        {
            if (IsProxyEnabled)
            {
                // The credentials go on the system proxy object held by this instance, so later
                // requests through OptionalProxy can use them.
                OptionalProxy.Credentials = new NetworkCredential(proxyUserName, proxyPassword);
                ProxyUser = proxyUserName;
                ProxyPassword = proxyPassword;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return RepositoryURI;
            }
        }

        public virtual string ShortName
        {
            get
            {
                return RepositoryURI;
            }
        }

        /// <summary>
        /// Compares only the settings that matter to the login type in use, so a stored certificate
        /// or password under another type does not make two connections differ. The argument must
        /// not be null.
        /// </summary>
        public bool Equals(ConnectionInformation info)
        {
            // This overload does not override object.Equals or GetHashCode, so object.Equals and
            // hash-based collections still compare by reference. The cheap flag checks run first.
            if (AutoLogin != info.AutoLogin
                    || ConnectionTimeout != info.ConnectionTimeout
                    || SavePassword != info.SavePassword)
            {
                return false;
            }

            // string.Equals is ordinal and case-sensitive. For example, an address with an
            // upper-case host name and the same address in lower case count as different.
            if (repositoryURI != null)
            {
                if (!repositoryURI.Equals(info.RepositoryURI))
                {
                    return false;
                }
            }
            else if (info.RepositoryURI != null)
            {
                return false;
            }

            // Because the aliases share numbers, CERTIFICATE against SSL_CERTIFICATE passes here.
            if (AuthType != info.AuthType)
            {
                return false;
            }

            // Only this login type compares LoginDisplayName and Password, so two certificate
            // logins with different stored passwords are still equal.
            if (AuthType == AuthenticationType.USERNAME_PASSWORD)
            {
                if (LoginDisplayName != null)
                {
                    if (!LoginDisplayName.Equals(info.LoginDisplayName))
                    {
                        return false;
                    }
                }
                else if (info.LoginDisplayName != null)
                {
                    return false;
                }

                if (Password != null)
                {
                    if (!Password.Equals(info.Password))
                    {
                        return false;
                    }
                }
                else if (info.Password != null)
                {
                    return false;
                }
            }

            // This branch also covers the CERTIFICATE alias.
            if (AuthType == AuthenticationType.SSL_CERTIFICATE)
            {
                if (CertificateLocation != null)
                {
                    if (!CertificateLocation.Equals(info.CertificateLocation))
                    {
                        return false;
                    }
                }
                else if (info.CertificateLocation != null)
                {
                    return false;
                }

                if (CertificatePassword != null)
                {
                    if (!CertificatePassword.Equals(info.CertificatePassword))
                    {
                        return false;
                    }
                }
                else if (info.CertificatePassword != null)
                {
                    return false;
                }
            }

            // Smart card data is compared through SmartCardInfo.Equals, where key or alias
            // decides.
            if (AuthType == AuthenticationType.SMARTCARD)
            {
                // When neither side has smart card data, the two count as equal. When only the
                // other side has it, they differ.
                if (IsSmartCardInfoProvided())
                {
                    if (!ConnectionSmartCardInfo.Equals(info.ConnectionSmartCardInfo))
                    {
                        return false;
                    }
                }
                else if (info.IsSmartCardInfoProvided())
                {
                    return false;
                }
            }

            // With KERBEROS, both instances must have a KerberosConfiguration, or this throws.
            if (AuthType == AuthenticationType.KERBEROS)
            {
                // Only the realm, the KDC and the config file are compared. Each one may be null,
                // and null is equal only to null.
                if (KerberosConfiguration.KerberosRealm != null)
                {
                    if (!KerberosConfiguration.KerberosRealm.Equals(info.KerberosConfiguration.KerberosRealm))
                    {
                        return false;
                    }
                }
                else if (info.KerberosConfiguration.KerberosRealm != null)
                {
                    return false;
                }

                if (KerberosConfiguration.KerberosKDC != null)
                {
                    if (!KerberosConfiguration.KerberosKDC.Equals(info.KerberosConfiguration.KerberosKDC))
                    {
                        return false;
                    }
                }
                else if (info.KerberosConfiguration.KerberosKDC != null)
                {
                    return false;
                }

                if (KerberosConfiguration.KerberosConfigFile != null)
                {
                    if (!KerberosConfiguration.KerberosConfigFile.Equals(info.KerberosConfiguration.KerberosConfigFile))
                    {
                        return false;
                    }
                }
                else if (info.KerberosConfiguration.KerberosConfigFile != null)
                {
                    return false;
                }
            }

            // This check runs for every login type.
            if (IsOidcAuthentication != info.IsOidcAuthentication)
            {
                return false;
            }

            if (Name != null)
            {
                if (!Name.Equals(info.Name))
                {
                    return false;
                }
            }
            else if (info.Name != null)
            {
                return false;
            }

            // ProxyUser, ProxyPassword, the proxy host and port, and ConnectURI are never
            // compared.
            return true;
        }

        public bool IsSmartCardInfoProvided()
        {
            return ConnectionSmartCardInfo != null;
        }

        /// <summary>
        /// After this call IsSmartCardInfoProvided returns false. Equals under SMARTCARD then
        /// matches only another instance that also has no smart card data.
        /// </summary>
        public void ResetSmartCardInfo()
        {
            this.ConnectionSmartCardInfo = null;
        }
    }
}
