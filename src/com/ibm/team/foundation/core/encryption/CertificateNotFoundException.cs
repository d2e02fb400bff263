using System;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// A client certificate could not be read from its file or found in the personal store.
    /// </summary>
    [System.Serializable]
    public class CertificateNotFoundException : Exception
    {
        public CertificateNotFoundException(String message) : base(message)
        {
        }

        public CertificateNotFoundException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
