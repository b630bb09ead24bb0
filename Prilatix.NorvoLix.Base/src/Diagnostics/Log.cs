/*
 * Writes formatted log lines to one file as plain text or as encrypted, base64-encoded lines, or
 * drops them, depending on the public Mode field. The constructor replaces any existing file and,
 * on Windows NT, adds write-type rights for the world SID. WriteLine formats each message, picks
 * the output path by mode and flushes after every line. Encrypt and Decrypt derive the same AES
 * key and IV from a fixed passphrase and salt, so Decrypt reverses what Encrypt produced.
 */
namespace Prilatix.NorvoLix.Base.Diagnostics
{


    /// <summary>
    /// We estmae meaning full log books
    /// </summary> 
    public enum LogFileMode
    {
        On = 0,
        /// <summary>
        /// With Off, WriteLine writes nothing, but the constructor has still created the file.
        /// </summary>
        Off = 1,
        Encryted = 2,
    }

    public class LogFile
    {
        public LogFile(string name)
        {
            // Deleting first means each LogFile starts from an empty file.
            if (System.IO.File.Exists(name))
            {
                System.IO.File.Delete(name);
            }

            this._file = new System.IO.StreamWriter(name, false);

            // Add security rule to file
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
            {
                // The rule is added to the file's existing ACL rather than replacing it, and
                // grants only write, append and attribute rights, not read.
                var fs = System.IO.File.GetAccessControl(name);
                fs.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                    new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null),
                    System.Security.AccessControl.FileSystemRights.WriteData |
                    System.Security.AccessControl.FileSystemRights.AppendData |
                    System.Security.AccessControl.FileSystemRights.WriteExtendedAttributes |
                    System.Security.AccessControl.FileSystemRights.WriteAttributes,
                    System.Security.AccessControl.AccessControlType.Allow));
                System.IO.File.SetAccessControl(name, fs);
            }

        }


        private System.IO.StreamWriter _file = null;
        /// <summary>
        /// Public and changeable between calls; any value other than On or Encryted silently drops
        /// the line.
        /// </summary>
        public LogFileMode Mode = LogFileMode.On;
        private System.Collections.Generic.List<string> encdata = new System.Collections.Generic.List<string>();

        public void WriteLine(string message, params object[] args)
        {
            if (this.Mode == LogFileMode.On)
            {
                // Composite formatting: a brace placeholder in message without a matching arg
                // throws FormatException.
                this._file.WriteLine(message, args);
                this._file.Flush();
            }
            else if (this.Mode == LogFileMode.Encryted)
            {
                // Each line is encrypted on its own, so every line can be decrypted independently.
                this._file.WriteLine(LogFile.Encrypt(string.Format(message, args)));
                this._file.Flush();
            }

        }


        #region implementation

        /// <summary>
        /// Encryption key for encryption fimly
        /// </summary>
        private static string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Encryt Logfile fimly
        /// </summary>
        public static string Encrypt(string clearText)
        {

            string EncryptionKey = LogFile.EncryptionKey;
            string encrypted = "";
            // UTF-16 bytes; Decrypt decodes with the same encoding.
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create())
            {
                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(
                    EncryptionKey, 
                    System.Text.Encoding.ASCII.GetBytes("ENCRYPTION_SALT_PLACEHOLDER"));
                // Key and IV come one after the other from the same PBKDF2 stream: the first 32
                // bytes form an AES-256 key, the next 16 bytes the IV. Decrypt must take them in
                // the same order.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, 
                            encryptor.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream writes the final padded block into ms; without
                        // it, ToArray would miss the last block.
                        cs.Close();
                    }
                    encrypted = System.Convert.ToBase64String(ms.ToArray());
                }
            }
            // Adds a three-character marker before the base64 text, which Decrypt strips off.
            return string.Format("::={0}", encrypted);
        }




        /// <summary>
        /// Decrypt innerhalb der Anwendung nicht im benutzen
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            // The first three characters are skipped without being checked; input shorter than
            // three characters throws.
            byte[] cipherBytes = System.Convert.FromBase64String(cipherText.Substring(3, cipherText.Length - 3));
            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create())
            {
                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(
                    EncryptionKey, 
                    System.Text.Encoding.ASCII.GetBytes("ENCRYPTION_SALT_PLACEHOLDER"));
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    // Decoded as UTF-16 to match Encrypt.
                    cipherText = System.Text.Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return cipherText;
        }
        #endregion
    }


}
