/*
 * Wraps AES string encryption around a key derived from a password. GetKey turns a password and
 * salt into key bytes. Encryptor or Decryptor builds a transform from those bytes, an IV, a cipher
 * mode and a padding. Encrypt or Decrypt then runs one string through that transform. Encrypt
 * writes its input as text and returns the ciphertext as Base64, and Decrypt turns that Base64
 * back into the text, so a string round-trips only when both sides use the same key, IV, mode and
 * padding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LicenceTool.EnDecryptor
{
    public class AesEnDeCrypter
    {

        public static byte[] GetKey(string password, byte[] salt)
        {
            return PrivateGetKey(password, salt);
        }

        public static ICryptoTransform Encryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            return GetEncryptor(key, iv, mode, padding);
        }

        public static string Encrypt(ICryptoTransform encryptor, string toEncrypt)
        {
            return GetEncryptedText(encryptor, toEncrypt);
        }

        public static ICryptoTransform Decryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            return GetDecryptor(key, iv, mode, padding);
        }

        public static string Decrypt(ICryptoTransform decryptor, string toDecrypt)
        {
            return GetDecryptedText(decryptor, toDecrypt);
        }

        /// <summary>
        /// PBKDF2 runs over the UTF-16 bytes of the password with 2016 iterations and takes 16
        /// bytes, giving a 128-bit AES key. The same password and salt give the same key, which
        /// lets the decrypting side rebuild it.
        /// </summary>
        private static byte[] PrivateGetKey(string password, byte[] salt)
        {
            var key = new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(password), salt, 2016);
            return key.GetBytes(16);
        }

        private static ICryptoTransform GetEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            // An empty key or IV array raises ArgumentNullException, just as a null one does.
            if (key == null || key.Length <= 0)
            {
                throw new ArgumentNullException("key");
            }

            if (iv == null || iv.Length <= 0)
            {
                throw new ArgumentNullException("iv");
            }

            // Create an AesManaged object with the specified key and IV.
            var aesAlg = new AesManaged
            {
                KeySize = 256,
                Key = key,
                IV = iv,
                Mode = mode,
                Padding = padding
            };
            return aesAlg.CreateEncryptor();
        }

        private static string GetEncryptedText(ICryptoTransform encryptor, string toEncrypt)
        {
            if (toEncrypt == null || toEncrypt.Length <= 0)
            {
                throw new ArgumentNullException("toEncrypt");
            }
            // The result is discarded; the call only makes input that is not Base64 throw
            // FormatException before any encryption starts.
            Convert.FromBase64String(toEncrypt);
            byte[] encrypted;
            using (var msEncrypt = new MemoryStream())
            {
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        //Write all data to the stream.
                        swEncrypt.Write(toEncrypt);
                    }
                    // This read comes after the writer's using block on purpose. Disposing the
                    // writer closes the CryptoStream, which writes the final padded block, so an
                    // earlier read would miss it. ToArray still works on the closed MemoryStream.
                    encrypted = msEncrypt.ToArray();
                }
            }

            // Return the encrypted bytes from the memory stream. 
            return Convert.ToBase64String(encrypted);
        }

        private static ICryptoTransform GetDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            if (key == null || key.Length <= 0)
            {
                throw new ArgumentNullException("key");
            }

            if (iv == null || iv.Length <= 0)
            {
                throw new ArgumentNullException("iv");
            }

            // Create an AesManaged object with the specified key and IV.
            var aesAlg = new AesManaged
            {
                Key = key,
                IV = iv,
                Mode = mode,
                Padding = padding
            };
            return aesAlg.CreateDecryptor();
        }

        private static string GetDecryptedText(ICryptoTransform decryptor, string toDecrypt)
        {
            if (toDecrypt == null || toDecrypt.Length <= 0)
            {
                throw new ArgumentNullException("toDecrypt");
            }

            string plaintext;
            // The input must be Base64 as produced by Encrypt; anything else throws
            // FormatException here.
            var cipher = Convert.FromBase64String(toDecrypt);
            using (var msDecrypt = new MemoryStream(cipher))
            {
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        // ReadToEnd pulls every block through the decryptor, removes the padding
                        // and decodes the bytes as text, reversing the StreamWriter step in
                        // GetEncryptedText.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
            return plaintext;
        }
    }
}
