/*
 * Records a smart card certificate's alias, display name and raw public key bytes, built through
 * Create from a CertificateWrapper or from explicit values. Equality goes to CertificateUtil
 * whenever this instance has an alias or a key. Hashing uses the public key first, then the alias.
 */
using System;
using com.ibm.team.foundation.core.encryption;
using System.Globalization;

namespace com.ibm.team.repository.common.data
{
    public class SmartCardInfo
    {
        private readonly string _alias;
        private readonly string _displayName;
        private readonly byte[] _publicKey;

        public String Alias
        {
            get { return _alias; }
        }

        public static SmartCardInfo Create(CertificateWrapper wrapper)
        {
            // Takes the raw bytes of the certificate's encoded public key value, not the whole
            // certificate.
            SmartCardInfo sci = new SmartCardInfo(wrapper.Alias, wrapper.DisplayName, wrapper.Certificate.PublicKey.EncodedKeyValue.RawData);
            return sci;
        }

        public static SmartCardInfo Create(string smartCardAlias, 
            string displayName, byte[] publicKey)
        {
            SmartCardInfo sci = new SmartCardInfo(smartCardAlias, displayName, publicKey);
            return sci;
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public byte[] PublicKey
        {
            get { return _publicKey; }
        }
       
        /// <summary>
        /// Has default private access, so instances come only from the Create methods.
        /// </summary>
        SmartCardInfo(string smartCardAlias, string displayName, 
            byte[] publicKey) : 
            base()
        {
            _alias = smartCardAlias;
            _displayName = displayName;
            _publicKey = publicKey;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SmartCardInfo))
            {
                return false;
            }
            return Equals((SmartCardInfo)obj);
        }

        public virtual bool Equals(SmartCardInfo obj)
        {
            if (null == obj)
            {
                return false;
            }

            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            // When this side has an alias or a key, CertificateUtil.CompareCertificateParms
            // decides the result, including how a missing value on either side is handled.
            if (!String.IsNullOrEmpty(Alias) || null != PublicKey)
            {
                return CertificateUtil.CompareCertificateParms(Alias, PublicKey, obj.Alias, obj.PublicKey);
            }
            // This side is blank, so the other side is equal only if it also lacks both alias and
            // key.
            if (!String.IsNullOrEmpty(obj.Alias) || null != obj.PublicKey)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Key first, then alias, then the reference-based object hash when both are missing.
            if (null != _publicKey)
            {
                return GetPublicKeyHashCode(_publicKey);
            }
            if (!String.IsNullOrEmpty(Alias))
            {
                return Alias.GetHashCode();
            }
            return base.GetHashCode();
        }

        /// <summary>
        /// Computes a hash code that reflects the same computational logic
        /// as java.security.PublicKey.
        /// </summary>
        /// <param name="publicKeyBytes">the public key</param>
        /// <returns>a hash code</returns>
        public static int GetPublicKeyHashCode(byte[] publicKeyBytes)
        {
            int key = 0;
            int mask = System.Int32.Parse("7FFF0000", System.Globalization.NumberStyles.HexNumber);
            int mask2 = System.Int32.Parse("7FFF", System.Globalization.NumberStyles.HexNumber);
            int temp;
            int hkey;
            int lkey;
            // Per byte, bits 0-14 of key move to bits 16-30, the byte shifted left 16 is added
            // there, and the old bits 16-30 drop to the low half. lkey from temp >> 16 is 0 for
            // any byte. Example: for bytes {1, 2}, the first byte gives 0x10000. For the second,
            // 0x10000 << 16 wraps to 0, so key becomes 0x20000 | 1 = 0x20001.
            foreach (byte element in publicKeyBytes)
            {
                temp = element;
                hkey = key << 16;
                hkey = hkey & mask;
                lkey = temp << 16;
                lkey = lkey & mask;
                hkey = hkey + lkey;
                key = key >> 16;
                key = key & mask2;
                lkey = temp >> 16;
                lkey = lkey & mask2;
                key = key + lkey;
                key = hkey | key;
            }
            return key;
        }
    }
}
