using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// Reads client certificates from a file or from the current user's personal store, where a
    /// certificate is known by its alias (friendly name, else subject) and its public key.
    /// </summary>
    public static class CertificateUtil
    {
        /// <summary>
        /// Loads a certificate file (PKCS#12 with its password, or DER/PEM).
        /// </summary>
        public static X509Certificate2 GetCertificate(String path, String password)
        {
            try
            {
                return new X509Certificate2(path, password);
            }
            catch (Exception e)
            {
                throw new CertificateNotFoundException(String.Format(CoreResources.ErrorReadingFromCertFile, path), e);
            }
        }

        /// <summary>
        /// The certificate of the personal store matching the alias and public key (a key, when
        /// given, decides; else the alias).
        /// </summary>
        public static CertificateWrapper GetCertificateFromPersonalStore(String alias, byte[] publicKey)
        {
            foreach (CertificateWrapper wrapper in GetPersonalAliasesFromStore())
            {
                if (CompareCertificateParms(alias, publicKey, wrapper.Alias, wrapper.Certificate.PublicKey.EncodedKeyValue.RawData))
                {
                    return wrapper;
                }
            }
            throw new CertificateNotFoundException(String.Format(CoreResources.ErrorReadingFromCertStore, alias));
        }

        /// <summary>
        /// Every certificate of the current user's personal store that is valid now.
        /// </summary>
        public static IList<CertificateWrapper> GetPersonalAliasesFromStore()
        {
            List<CertificateWrapper> result = new List<CertificateWrapper>();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                DateTime now = DateTime.Now;
                foreach (X509Certificate2 certificate in store.Certificates)
                {
                    if (certificate.NotBefore > now || certificate.NotAfter < now)
                    {
                        continue;
                    }
                    String alias = String.IsNullOrEmpty(certificate.FriendlyName) ? certificate.Subject : certificate.FriendlyName;
                    String displayName = certificate.GetNameInfo(X509NameType.SimpleName, false);
                    if (String.IsNullOrEmpty(displayName))
                    {
                        displayName = alias;
                    }
                    result.Add(new CertificateWrapper(alias, displayName, certificate));
                }
            }
            catch (System.Security.Cryptography.CryptographicException e)
            {
                throw new CertificateNotFoundException(String.Format(CoreResources.ErrorReadingFromCertStore, String.Empty), e);
            }
            finally
            {
                store.Close();
            }
            return result;
        }

        /// <summary>
        /// The DER encoding of the store certificate, as signed bytes for the Java-based daemon;
        /// null when the certificate is not in the store.
        /// </summary>
        public static sbyte[] GetJComplaintEncodedCertificate(String alias, byte[] publicKey)
        {
            CertificateWrapper wrapper;
            try
            {
                wrapper = GetCertificateFromPersonalStore(alias, publicKey);
            }
            catch (CertificateNotFoundException)
            {
                return null;
            }
            byte[] raw = wrapper.Certificate.RawData;
            sbyte[] encoded = new sbyte[raw.Length];
            Buffer.BlockCopy(raw, 0, encoded, 0, raw.Length);
            return encoded;
        }

        /// <summary>
        /// Two certificate identities match when both public keys are given and equal; when
        /// either key is missing, when the aliases are equal.
        /// </summary>
        public static bool CompareCertificateParms(String alias1, byte[] publicKey1, String alias2, byte[] publicKey2)
        {
            if (publicKey1 != null && publicKey2 != null)
            {
                if (publicKey1.Length != publicKey2.Length)
                {
                    return false;
                }
                for (int i = 0; i < publicKey1.Length; i++)
                {
                    if (publicKey1[i] != publicKey2[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return String.Equals(alias1 ?? String.Empty, alias2 ?? String.Empty, StringComparison.Ordinal);
        }
    }
}
