using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// Encrypts secrets (passwords, smart card data) kept in preference files. Rijndael (AES,
    /// 256-bit key, CBC) with a fresh random IV per value; the result is base64 of IV + cipher
    /// text. The key is derived with PBKDF2 from the current user and machine, so a value can
    /// only be read back by the same user on the same machine.
    /// </summary>
    public static class DataEncryption
    {
        private const int KeySize = 32;
        private const int BlockSize = 16;
        private const int Iterations = 10000;

        private static readonly Lazy<byte[]> key = new Lazy<byte[]>(DeriveKey);

        private static byte[] DeriveKey()
        {
            string owner = Environment.UserName + "@" + Environment.MachineName;
            byte[] salt;
            using (SHA256 sha = SHA256.Create())
            {
                salt = sha.ComputeHash(Encoding.UTF8.GetBytes(typeof(DataEncryption).FullName + "/" + owner.ToLowerInvariant()));
            }
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(owner), salt, Iterations))
            {
                return kdf.GetBytes(KeySize);
            }
        }

        /// <summary>
        /// Encrypts text; null or empty text gives an empty string.
        /// </summary>
        public static string EncryptRijndael(string plainText)
        {
            if (String.IsNullOrEmpty(plainText))
            {
                return String.Empty;
            }
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.KeySize = KeySize * 8;
                rijndael.BlockSize = BlockSize * 8;
                rijndael.Mode = CipherMode.CBC;
                rijndael.Padding = PaddingMode.PKCS7;
                rijndael.Key = key.Value;
                rijndael.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(rijndael.IV, 0, rijndael.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(data, 0, data.Length);
                        crypto.FlushFinalBlock();
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Decrypts what EncryptRijndael wrote; null or empty text gives an empty string. Text
        /// that is not such a value (damaged, or written by another user) throws a
        /// FormatException, which the callers restoring stored values catch to skip that value.
        /// </summary>
        public static string DecryptRijndael(string cipherText)
        {
            if (String.IsNullOrEmpty(cipherText))
            {
                return String.Empty;
            }
            byte[] data = Convert.FromBase64String(cipherText);
            if (data.Length < 2 * BlockSize || data.Length % BlockSize != 0)
            {
                throw new FormatException("Not an encrypted value");
            }
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.KeySize = KeySize * 8;
                rijndael.BlockSize = BlockSize * 8;
                rijndael.Mode = CipherMode.CBC;
                rijndael.Padding = PaddingMode.PKCS7;
                rijndael.Key = key.Value;
                byte[] iv = new byte[BlockSize];
                Array.Copy(data, iv, BlockSize);
                rijndael.IV = iv;
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                {
                    try
                    {
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, BlockSize, data.Length - BlockSize));
                    }
                    catch (CryptographicException e)
                    {
                        throw new FormatException("Not an encrypted value of this user and machine", e);
                    }
                }
            }
        }

        /// <summary>
        /// Encrypts a password for storage; same scheme as EncryptRijndael.
        /// </summary>
        public static string EncryptPassword(string password)
        {
            return EncryptRijndael(password);
        }

        /// <summary>
        /// Reads a password written by EncryptPassword.
        /// </summary>
        public static string DecryptPassword(string encryptedPassword)
        {
            return DecryptRijndael(encryptedPassword);
        }
    }
}
