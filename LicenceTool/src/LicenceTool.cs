/*
 * Creates and checks licence keys that encode a set of power-of-two values for a user. Creation
 * sums the values, reverses the sum's digits, packs them into five bytes, encrypts their Base64
 * text with AES-CBC and formats the 16-byte ciphertext as a 39-character key. Validation runs the
 * same chain backwards. The AES password, salt and IV all come from hashes of the user and key
 * strings, so Validate needs the same user and key that LicenseKey was given.
 */
using System;
using System.Security.Cryptography;
using LicenceTool.EnDecryptor;
using LicenceTool.Helper;

namespace LicenceTool
{
    public class LicenceTool
    {

        public static string LicenseKey(string user, string key, params int[] functions)
        {
            return CreateLicence(user, key, functions);
        }

        public static bool Validate(string user, string licencekey, string key, out int[] functions)
        {
            return Validation(user, key, out functions, licencekey);
        }

        private static string CreateLicence(string user, string key, params int[] functions)
        {
            if (!AreValidDatas(functions))
            {
                return string.Empty;
            }

            // For [1,4,8] the sum is 13, reversed to 31, packed as [31,100,100,100,100] and turned
            // into 8 Base64 characters. Those 8 bytes of text pad to one 16-byte AES block, the 16
            // bytes the key format holds.
            var bytes = Trafos.DigitsToBytes(Trafos.Reflex(Trafos.PotenciesToSum(functions)));
            var hexable = Convert.ToBase64String(bytes);

            var encrypted = Encrypt(Hasher.Hash(Hasher.Hash(key)), Hasher.BytesHash(user), Hasher.BytesHash(key),
                CipherMode.CBC, PaddingMode.PKCS7, hexable);
            return Trafos.Licence(Trafos.Hex(Convert.FromBase64String(encrypted)));
        }

        private static string Encrypt(string password, byte[] salt, byte[] iv, CipherMode mode, PaddingMode padding, string toEncrypt)
        {
            var encryptor = Encryptor(password, salt, iv, mode, padding);
            return AesEnDeCrypter.Encrypt(encryptor, toEncrypt);
        }

        private static ICryptoTransform Encryptor(string password, byte[] salt, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            var key = AesEnDeCrypter.GetKey(password, salt);
            return AesEnDeCrypter.Encryptor(key, iv, mode, padding);
        }

        private static bool Validation(string user, string key, out int[] functions, string licencekey)
        {
            if (!AreValidDatas(licencekey))
            {
                functions = null;
                return false;
            }

            // Reverses the formatting: the 39-character key becomes 16 bytes, and their Base64 is
            // the form Decrypt expects.
            var base64 = Convert.ToBase64String(Trafos.Bytes(Trafos.Hex(licencekey)));
            var lic = Decrypt(Hasher.Hash(Hasher.Hash(key)), Hasher.BytesHash(user), Hasher.BytesHash(key),
                CipherMode.CBC, PaddingMode.PKCS7, base64);

            // Only the decoding and validation of the decrypted value sit inside the try.
            // Exceptions from the format check and from decryption reach the caller.
            try
            {
                functions = Trafos.SumTo2Potencies(Trafos.Reflex(Trafos.BytesToDigits(Convert.FromBase64String(lic))));
                if (!AreValidDatas(functions))
                {
                    functions = null;
                    return false;
                }
                return true;
            }

            catch (Exception)
            {
                functions = null;
                return false;
            }
        }

        private static string Decrypt(string password, byte[] salt, byte[] iv, CipherMode mode, PaddingMode padding, string toDecrypt)
        {
            var decryptor = Decryptor(password, salt, iv, mode, padding);
            return AesEnDeCrypter.Decrypt(decryptor, toDecrypt);
        }

        private static ICryptoTransform Decryptor(string password, byte[] salt, byte[] iv, CipherMode mode, PaddingMode padding)
        {
            var key = AesEnDeCrypter.GetKey(password, salt);
            return AesEnDeCrypter.Decryptor(key, iv, mode, padding);
        }

        private static bool AreValidDatas(params int[] functions)
        {
            // Rejects values of zero or below before the logarithm test. Each check throws on
            // failure instead of returning false.
            if (!Validations.HasNonPosElements(functions)) return false;
            if (!Validations.Is2Potency(functions)) return false;
            if (!Validations.HasUniqueElements(functions)) return false;
            return true;
        }

        private static bool AreValidDatas(string licence)
        {
            if (!Validations.CheckFormat(licence)) return false;
            return true;
        }
    }
}
