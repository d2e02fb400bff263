using System;
using System.Security.Cryptography.X509Certificates;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// A certificate of the personal store with the alias it is known by and the name shown in
    /// lists.
    /// </summary>
    public class CertificateWrapper
    {
        public CertificateWrapper(String alias, String displayName, X509Certificate2 certificate)
        {
            Alias = alias;
            DisplayName = displayName;
            Certificate = certificate;
        }

        public String Alias { get; private set; }

        public String DisplayName { get; private set; }

        public X509Certificate2 Certificate { get; private set; }

        public override String ToString()
        {
            return DisplayName;
        }
    }
}
