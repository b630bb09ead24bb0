/*
 * Loads and checks an update package stored as a tar archive, and reads entries out of it.
 * Constructing with a path runs VerifyFile, which checks the info entry's RSA signature, parses
 * its key=value lines, and then checks the parser version, the file name and the hashes of the
 * payload entries; the outcome is kept in FileState. Every entry is read through GetTarFile, which
 * decrypts entries that start with the "Salted__" header using AES-128-CBC. The
 * updateIsForSmallCapacity flag, set from the path, switches the info and signature entry names,
 * the public key, and the hash and key-derivation scheme. RdFirmware adds local and visible flags
 * that are persisted, and looks for release notes in the archive folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using ICSharpCode.SharpZipLib.Tar;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace Prilatix.NorvoLix.Base.Firmware
{
    public class RdFileBase
    {
        #region Variables

        /// <summary>
        /// Highest FILE_PARSER_VERSION this code accepts; an info file declaring a larger value
        /// marks the package Incompatible.
        /// </summary>
        private const int MaxSupportedFileVersion = 1;
        /// <summary>
        /// Set by VerifyFile when the path contains "scu_upg". Once set, it selects
        /// info2.txt/info2.sig, RdPublicKey.KeyFileSC, SHA-256 entry checks and PBKDF2-based
        /// decryption of the payload entries.
        /// </summary>
        public bool updateIsForSmallCapacity;
        /// <summary>
        /// Exact tar entry names; GetTarFile matches them with ordinal string equality.
        /// </summary>
        internal const string infoFile = "info.txt";
        internal const string signatureFile = "info.sig";
        internal const string infoFileSC = "info2.txt";
        internal const string signatureFileSC = "info2.sig";
        internal const string patchFile = "patch.bin";

        /// <summary>
        /// Filled by parseInfoTxt from the info entry. Any key missing from the file leaves its
        /// field null or 0.
        /// </summary>
        public string InfoDataFileName;
        public string InfoDataFirmwareFile;
        public string InfoDataFirmwareChecksum;
        public string InfoDataSoftwareFile;
        public string InfoDataSoftwareChecksum;
        public string InfoDataPatchChecksum;
        public string InfoDataProductionDate;

        public int InfoDataFileParserVersion;
        public int InfoDataRevision;
        public string InfoDataSoftwarePackageVersion;
        public string InfoDataSoftwareController0;
        public string InfoDataSoftwareController1;
        public string InfoDataSoftwareControllerVersion;
        public string InfoDataSoftwareDisplay0;
        public string InfoDataSoftwareDisplay1;
        public string InfoDataSoftwareDisplayVersion;

        public string InfoDataController0SHA;
        public string InfoDataController1SHA;
        public string InfoDataDisplay0SHA;
        public string InfoDataDisplay1SHA;

        /// <summary>
        /// Header that marks an encrypted entry: the 8 ASCII bytes, followed by an 8-byte salt,
        /// then the ciphertext.
        /// </summary>
        private static readonly byte[] salted = Encoding.UTF8.GetBytes("Salted__");  // salted__

        /// <summary>
        /// Path of the tar on disk. GetTarFile reopens this file on every call, and CopyTo repoints
        /// it.
        /// </summary>
        internal string FileFullPath;
        public RdFileState FileState;
        /// <summary>
        /// Filled by parseInfoTxt from the FW_VER, SW_VER, CM_VER, UI_VER, COMPATIBLE and
        /// serial-match lines.
        /// </summary>
        public RdFirmwareCompatibility Compatibility = new RdFirmwareCompatibility();

        internal byte[] signature = new byte[256];

        /// <summary>
        /// Stays unknown unless a RELEASETYPE line parses. A value of patch switches VerifyFile to
        /// the patch.bin check.
        /// </summary>
        private RdReleaseType InfoDateReleaseType = RdReleaseType.unknown;
        #endregion

        #region Constructor

        /// <summary>
        /// Performs no verification. FileFullPath stays null, so the instance GetTarFile overloads
        /// cannot be used until it is set.
        /// </summary>
        public RdFileBase()
        {
        }

        /// <summary>
        /// Constructor generates a Firmware from a given tar file.
        /// </summary>
        /// <param name="filepath"></param>
        public RdFileBase(string filepath)
        {
            // The path must be assigned before VerifyFile, because every check reads the archive
            // through FileFullPath.
            FileFullPath = filepath;
            VerifyFile();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Expects "Salted__" (8 bytes) + salt (8 bytes) + AES ciphertext; the caller has already
        /// checked the header. For example, a 48-byte input yields a 32-byte payload. Any failure
        /// returns null instead of throwing, including input shorter than 16 bytes or a wrong key
        /// that makes the PKCS7 padding check fail.
        /// </summary>
        public static byte[] decrypt(byte[] fileData, bool useSha256 = false)
        {
            try
            {
                // get salt -> 8bytes after the _salted_ text
                byte[] salt = new byte[8];
                Buffer.BlockCopy(fileData, salted.Length, salt, 0, 8);


                //get payload without salted and salt
                byte[] payload;
                // Payload length is total minus 16; e.g. 1040 bytes in gives 1024 ciphertext
                // bytes, which must be a multiple of the 16-byte AES block.
                int payloadsize = fileData.Length - salted.Length - 8;
                payload = new byte[payloadsize];
                Buffer.BlockCopy(fileData, salted.Length + 8, payload, 0, payloadsize);

                //get password to derive IV and KEY
                byte[] passwordbyte = Encoding.UTF8.GetBytes("DECRYPTION_PASSWORD_PLACEHOLDER");

                byte[] keyValue;
                byte[] IVValue;

                // The MD5 path is used for info and signature entries and for the large-capacity
                // payloads; the PBKDF2 path is used only when GetTarFile is asked for sha256.
                if (!useSha256)
                {
                    //hashing md5, 1x
                    MD5 md5 = MD5.Create();
                    //combine password with Salt
                    int ikm_size = passwordbyte.Length + salt.Length;
                    // ikm = password || salt; the key is MD5(ikm), which gives the 16 bytes
                    // AES-128 needs.
                    byte[] ikm = new byte[ikm_size];
                    Buffer.BlockCopy(passwordbyte, 0, ikm, 0, passwordbyte.Length);
                    Buffer.BlockCopy(salt, 0, ikm, passwordbyte.Length, salt.Length);

                    //first run hashing md5
                    keyValue = md5.ComputeHash(ikm);

                    //combine the first hash of password with salt
                    byte[] bkm = new byte[keyValue.Length + ikm_size];
                    // The IV is MD5(key || password || salt), so the key and IV together are two
                    // chained MD5 blocks of 16 bytes each.
                    Buffer.BlockCopy(keyValue, 0, bkm, 0, keyValue.Length);
                    Buffer.BlockCopy(ikm, 0, bkm, keyValue.Length, ikm.Length);

                    //2nd run hasding md5                
                    IVValue = md5.ComputeHash(bkm);

                    md5.Clear();
                }
                else
                {
                    //aes 128 with pbkdf2 sha256
                    byte[] derivedkey, derivedIV;
                    DeriveKeyAndIV(passwordbyte, salt, out derivedkey, out derivedIV);
                    byte[] iterations = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes("DECRYPTION_PASSWORD_PLACEHOLDER"), salt, 10000, HashAlgorithmName.SHA256).GetBytes(16 * 2);
                    // PBKDF2-HMAC-SHA256 over the password and salt, with 10000 iterations, yields
                    // 32 bytes: the first 16 are the AES key and the next 16 are the IV.
                    keyValue = iterations.Take(16).ToArray();
                    IVValue = iterations.Skip(16).Take(16).ToArray();
                }

                //generate decrypter, decrypte and return
                RijndaelManaged rijAlg = new RijndaelManaged
                {
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    KeySize = 128,
                    BlockSize = 128,
                    Key = keyValue,
                    IV = IVValue
                };

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
                // TransformFinalBlock decrypts the whole payload in one call and strips the PKCS7
                // padding; a bad key or truncated data throws here and ends up as null.
                return decryptor.TransformFinalBlock(payload, 0, payload.Length);

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Chains d = SHA256(d || password || salt), starting with an empty d, until at least 32
        /// bytes are collected. One SHA-256 output is already 32 bytes, so the loop runs once:
        /// bytes 0–15 become the key and bytes 16–31 become the IV.
        /// </summary>
        private static void DeriveKeyAndIV(byte[] password, byte[] salt, out byte[] key, out byte[] iv)
        {
            // generate key, iv for AES
            List<byte> result = new List<byte>(32); // 128 bit Key + 128 bit IV
            byte[] d = new byte[0];
            SHA256 sha256 = SHA256.Create();
            bool exit = false;
            while (!exit)
            {
                // combine
                byte[] combined = new byte[d.Length + password.Length + salt.Length];
                Buffer.BlockCopy(d, 0, combined, 0, d.Length);
                Buffer.BlockCopy(password, 0, combined, d.Length, password.Length);
                Buffer.BlockCopy(salt, 0, combined, d.Length + password.Length, salt.Length);
                // hash
                d = sha256.ComputeHash(combined);
                result.AddRange(d);
                if (result.Count >= 32)
                    exit = true;
            }
            key = new byte[16];
            iv = new byte[16];
            result.CopyTo(0, key, 0, 16);
            result.CopyTo(16, iv, 0, 16);
            sha256.Clear();
            sha256 = null;
        }

        /// <summary>
        /// Checks the signature of the given file.
        /// </summary>
        /// <returns></returns>
        internal Boolean checkSignature()
        {
            // Parses the PEM public key with BouncyCastle and converts it to .NET RSA parameters.
            // The key is chosen by the small-capacity flag, so that flag must be set before this
            // runs.
            RSAParameters rsaKeyInfo = DotNetUtilities.ToRSAParameters((RsaKeyParameters)new PemReader(new StringReader(updateIsForSmallCapacity ? RdPublicKey.KeyFileSC : RdPublicKey.KeyFile)).ReadObject());
            RSACryptoServiceProvider rsaAlg = new RSACryptoServiceProvider();
            rsaAlg.ImportParameters(rsaKeyInfo);

            // Verifies a PKCS#1 v1.5 SHA-256 signature over the info entry's bytes, decrypted with
            // the MD5 scheme if salted. If either entry is missing, GetTarFile returns null and
            // ToArray throws; VerifyFile turns that into OtherError.
            return rsaAlg.VerifyData(GetTarFile(updateIsForSmallCapacity ? infoFileSC : infoFile, false).ToArray(), "SHA256", GetTarFile(updateIsForSmallCapacity ? signatureFileSC : signatureFile, false).ToArray());
        }

        /// <summary>
        /// Parses the info.txt from an update file.
        /// </summary>
        /// <param name="fs">The filestream where to read</param>
        /// <returns>True if the info.txt could be parsed successfully.</returns>
        private bool parseInfoTxt(Stream fs)
        {
            // A null stream means the info entry was missing or failed to decrypt.
            if (fs == null)
                return false;
            // Clears matches from any earlier parse, so that repeated COMPATIBLE lines do not pile
            // up across calls.
            Compatibility.CompatibilityMatches.Clear();
            using (StreamReader sr = new StreamReader(fs))
            {
                String line;
                // Read lines from the file until the end of the file is reached.
                while ((line = sr.ReadLine()) != null)
                {
                    // Keys are matched by prefix in this order. Lines with unknown keys are
                    // ignored. The value is the text between the first and second '=', so a value
                    // that itself contains '=' is cut short.
                    try
                    {
                        if (line.StartsWith("FILENAME="))
                            InfoDataFileName = line.Split('=')[1];
                        else if (line.StartsWith("DATE="))
                            InfoDataProductionDate = line.Split('=')[1];
                        else if (line.StartsWith("FW="))
                            InfoDataFirmwareFile = line.Split('=')[1];
                        else if (line.StartsWith("FW_VER="))
                            Compatibility.FirmwareVersion = new Version(line.Split('=')[1]);
                        else if (line.StartsWith("FW_CHK="))
                            InfoDataFirmwareChecksum = line.Split('=')[1];
                        else if (line.StartsWith("SW="))
                            InfoDataSoftwareFile = line.Split('=')[1];
                        else if (line.StartsWith("SW_VER="))
                        {
                            // For small-capacity packages, SW_VER is kept only as a string with
                            // its "V" removed; CM_VER then supplies Compatibility.SoftwareVersion.
                            if (updateIsForSmallCapacity)
                                InfoDataSoftwarePackageVersion = line.Split('=')[1].Replace("V", "");
                            else
                                Compatibility.SoftwareVersion = new Version(line.Split('=')[1]);
                        }

                        else if (line.StartsWith("SW_CHK="))
                            InfoDataSoftwareChecksum = line.Split('=')[1];
                        else if (line.StartsWith("PATCH_CHK="))
                            InfoDataPatchChecksum = line.Split('=')[1];
                        else if (line.StartsWith("COMPATIBLE="))
                            Compatibility.AddMatch(line.Split('=')[1]);
                        else if (line.StartsWith("RELEASETYPE="))
                            InfoDateReleaseType = (RdReleaseType)Enum.Parse(typeof(RdReleaseType), line.Split('=')[1].ToLower());
                        else if (line.StartsWith("DSP_SN_MATCH="))
                            Compatibility.DisplaySerialMatch = line.Split('=')[1];
                        else if (line.StartsWith("SN_MATCH="))
                            Compatibility.SerialMatch = line.Split('=')[1];
                        else if (line.StartsWith("FILE_PARSER_VERSION="))
                            InfoDataFileParserVersion = Convert.ToInt16(line.Split('=')[1]);
                        else if (line.StartsWith("REVISION"))
                            InfoDataRevision = Convert.ToInt16(line.Split('=')[1]);
                        else if (line.StartsWith("CM0="))
                            InfoDataSoftwareController0 = line.Split('=')[1];
                        else if (line.StartsWith("CM1="))
                            InfoDataSoftwareController1 = line.Split('=')[1];
                        else if (line.StartsWith("UI0="))
                            InfoDataSoftwareDisplay0 = line.Split('=')[1];
                        else if (line.StartsWith("UI1="))
                            InfoDataSoftwareDisplay1 = line.Split('=')[1];
                        else if (line.StartsWith("CM_VER"))
                        {
                            // For example, "CM_VER=V2.1.0" gives Version 2.1.0 for the
                            // compatibility check, while the raw "V2.1.0" is kept for display.
                            var versionString = line.Split('=')[1].Replace("V", "");
                            Compatibility.SoftwareVersion = new System.Version(versionString);
                            InfoDataSoftwareControllerVersion = line.Split('=')[1];
                        }
                        else if (line.StartsWith("UI_VER"))
                        {
                            var versionString = line.Split('=')[1].Replace("V", "");
                            Compatibility.SoftwareDisplayVersion = new System.Version(versionString);
                            InfoDataSoftwareDisplayVersion = line.Split('=')[1];
                        }
                        else if (line.StartsWith("CM0_SHA256"))
                            InfoDataController0SHA = line.Split('=')[1];
                        else if (line.StartsWith("CM1_SHA256"))
                            InfoDataController1SHA = line.Split('=')[1];
                        else if (line.StartsWith("UI0_SHA256"))
                            InfoDataDisplay0SHA = line.Split('=')[1];
                        else if (line.StartsWith("UI1_SHA256"))
                            InfoDataDisplay1SHA = line.Split('=')[1];

                    }
                    catch (Exception)
                    {
                        // Any bad line stops the parse with false: a missing '=', a version string
                        // Version cannot read, an unknown RELEASETYPE, or a number outside Int16.
                        // Fields already set stay as they are.
                        return false;
                    }
                }
                // Reached only after every line has parsed; an empty info file also returns true.
                return true;
            }



        }

        /// <summary>
        /// Tries to verify the given file. If, the file is corrupted, or any other error occurred it tries its best to identify the errorcode.
        /// </summary>
        /// <returns></returns>
        private RdFileState VerifyFile()
        {
            // Each check below runs only if the previous one passed, so the info text is parsed
            // only after its signature has verified.
            RdFileState result = RdFileState.OK;
            // Paths ending in .zip or .txt are accepted as OK without opening them.
            if (FileFullPath.ToLower().EndsWith(".zip") || FileFullPath.ToLower().EndsWith(".txt"))
            {
                FileState = RdFileState.OK;
                return FileState;
            }
            // Must run before checkSignature, because that call, the info parse and the SHA-256
            // checks all depend on the flag.
            if (FileFullPath.Contains("scu_upg"))
            {
                updateIsForSmallCapacity = true;
            }

            try
            {
                if (!checkSignature())
                {
                    result = RdFileState.Corrupted;
                }
                else if (!parseInfoTxt(GetTarFile(updateIsForSmallCapacity ? infoFileSC : infoFile, false)))
                {
                    result = RdFileState.Corrupted;
                }
                else if (InfoDataFileParserVersion > MaxSupportedFileVersion)
                {
                    // For example, FILE_PARSER_VERSION=2 against the maximum of 1 marks the
                    // package Incompatible.
                    result = RdFileState.Incompatible;
                }
                else if (!Path.GetFileName(FileFullPath).EndsWith(InfoDataFileName))
                {
                    // The file name on disk only has to end with FILENAME. For example,
                    // "...\\7_pkg.tar" passes for FILENAME=pkg.tar, so prefixes added by downloads
                    // are tolerated.
                    result = RdFileState.Corrupted;
                }
                else if (InfoDateReleaseType == RdReleaseType.patch)
                {
                    // Patch packages check only patch.bin, against PATCH_CHK.
                    if (!verifyFileMD5(patchFile, InfoDataPatchChecksum))
                        result = RdFileState.Corrupted;
                }
                else
                {
                    if (!updateIsForSmallCapacity && InfoDateReleaseType != RdReleaseType.patch)
                    {
                        // Both the FW and SW entries named in the info must exist and match their
                        // MD5 values; the entry names come from the signed info file.
                        if (!verifyFileMD5(InfoDataFirmwareFile, InfoDataFirmwareChecksum) || !verifyFileMD5(InfoDataSoftwareFile, InfoDataSoftwareChecksum))
                        {
                            result = RdFileState.Corrupted;
                        }
                    }
                    if (updateIsForSmallCapacity && InfoDateReleaseType != RdReleaseType.patch)
                    {
                        Console.WriteLine("sha256 instead of md5");
                        bool verified = true;
                        // Each verifyFileSHA256 call comes before "&& verified", so all four
                        // entries are always hashed even after one fails; only the combined result
                        // is used.
                        verified = verifyFileSHA256(InfoDataSoftwareController0, InfoDataController0SHA);
                        verified = verifyFileSHA256(InfoDataSoftwareController1, InfoDataController1SHA) && verified;
                        verified = verifyFileSHA256(InfoDataSoftwareDisplay0, InfoDataDisplay0SHA) && verified;
                        verified = verifyFileSHA256(InfoDataSoftwareDisplay1, InfoDataDisplay1SHA) && verified;

                        if (!verified)
                        {
                            result = RdFileState.Corrupted;
                        }
                    }
                }
                // Assigns FileState as well as returning it, so callers can read the outcome from
                // the field.
                return FileState = result;
            }
            catch (Exception)
            {
                // Unexpected exceptions, such as a missing file, an unreadable tar, a bad PEM or a
                // missing signature entry, mark the package OtherError rather than Corrupted.
                return FileState = RdFileState.OtherError;
            }

        }

        /// <summary>
        /// The entry is decrypted with the MD5 scheme if salted. The hash is rendered as lowercase
        /// hex without dashes and compared ordinally, so the expected value must use the same form;
        /// a null expected value never matches.
        /// </summary>
        private bool verifyFileMD5(string entryname, string md5sum)
        {
            MD5 hash = MD5.Create();
            using (var fs = GetTarFile(entryname, false))
            {
                if (fs == null)
                    return false;
                string currentmd5sum = BitConverter.ToString(hash.ComputeHash(fs)).Replace("-", "").ToLower();
                return currentmd5sum != null && currentmd5sum.Equals(md5sum);
            }
        }

        /// <summary>
        /// Same comparison as verifyFileMD5, but with SHA-256. It passes the small-capacity flag as
        /// the decryption mode, so salted entries are decrypted with the PBKDF2 keys.
        /// </summary>
        private bool verifyFileSHA256(string entryname, string givenSha256sum)
        {
            SHA256 hash = SHA256.Create();

            using (var fs = GetTarFile(entryname, false, updateIsForSmallCapacity))
            {
                if (fs == null)
                    return false;
                // hash this memory stream and transfrom it into a string
                string currentsha256sum = BitConverter.ToString(hash.ComputeHash(fs)).Replace("-", "").ToLower();

                return currentsha256sum != null && currentsha256sum.Equals(givenSha256sum);
            }

        }

        /// <summary>
        /// extracts a single entry from a given tar archiv
        /// </summary>
        /// <param name="entryname"></param>
        /// <returns>returns a single file from the tar.gz file</returns>
        public MemoryStream GetTarFile(string entryname, bool sha256 = false)
        {
            // The bool argument here selects the decryption scheme; ignoreException is always
            // false on this path.
            return GetTarFile(entryname, false, sha256);
        }
        public MemoryStream GetTarFile(string entryname, Boolean ignoreException, bool sha256 = false)
        {
            return GetTarFile(FileFullPath, entryname, ignoreException, sha256);

        }

        /// <summary>
        /// Scans the tar from the start and returns the first entry whose name equals entryname
        /// exactly. It returns null when there is no such entry or when decryption fails. The whole
        /// entry is loaded into memory.
        /// </summary>
        public static MemoryStream GetTarFile(string filename, string entryname, Boolean ignoreException, bool sha256 = false)
        {
            Stream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            MemoryStream result = null;
            TarInputStream tarFile = new TarInputStream(fs);

            TarEntry tarEntry;
            while ((tarEntry = tarFile.GetNextEntry()) != null)
            {
                if (tarEntry == null)
                    break;

                if (tarEntry.Name.Equals(entryname))
                {
                    // this is a file we are searching for

                    // now get file raw bytes from raw file
                    bool isSalted = true;
                    // The buffer is sized from the tar header, so the entry must fit in an Int32
                    // length.
                    byte[] rawbytes = new byte[tarEntry.Size];
                    tarFile.Read(rawbytes, 0, (Int32)tarEntry.Size);

                    // look if the file is salted
                    for (int i = 0; i < salted.Length; i++)
                    {
                        // Compares the first 8 bytes with "Salted__". Entries without this header
                        // are returned as stored.
                        if (salted[i] != rawbytes[i])
                        {
                            isSalted = false;
                            break;
                        }
                    }
                    // decrypt and return raw file
                    if (isSalted)
                    {
                        // A null from decrypt leaves result null, so callers see the same outcome
                        // as a missing entry.
                        if (decrypt(rawbytes, sha256) == null)
                            break;

                        result = new MemoryStream(decrypt(rawbytes, sha256));
                        break;
                    }
                    else
                    {
                        result = new MemoryStream(rawbytes);
                        break;
                    }
                }
            }
            // Both streams are closed before returning; the returned MemoryStream is independent
            // of the file.
            tarFile.Close();
            fs.Close();

            return result;
        }

        /// <summary>
        /// Copies the actual file to the given destination. After copy the FileFullPath will be set to the new destination.
        /// </summary>
        /// <param name="destinationDir"></param>
        internal virtual void CopyTo(string destinationDir)
        {
            // The copy is named from the info file's FILENAME, not the source file name, and it
            // replaces any existing file with that name.
            string destinationFile = Path.Combine(destinationDir, InfoDataFileName);
            File.Copy(FileFullPath, destinationFile, true);
            // Later GetTarFile calls read the copy rather than the original.
            FileFullPath = destinationFile;
        }

        /// <summary>
        /// Returns the Release notes from the tar-archive to the specified language. If the release notes for the given language could not be found
        /// an alternative language will be used.
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public virtual string GetReleaseNotes(string language)
        {
            // For example, language "de" looks for "notes_de.txt". A null language skips straight
            // to "notes.txt", and null is returned if neither entry exists.
            string notesFile = string.Format("notes_{0}.txt", language);

            if (language != null)
            {
                MemoryStream notes = GetTarFile(notesFile, true, false);
                if (notes != null)
                {
                    return new StreamReader(notes).ReadToEnd();
                }
            }
            // if no release note for the given language could be found, use default release notes
            MemoryStream notesDefault = GetTarFile("notes.txt", true, false);
            if (notesDefault != null)
            {
                return new StreamReader(notesDefault).ReadToEnd();
            }

            return null;
        }

        /// <summary>
        /// A flag if the actual file is stored locally on this pc.
        /// </summary>
        public virtual bool IsLocalFile { get; set; }

        /// <summary>
        /// A flag if the actual file is visible to the user. A file is not visible if the version of the RD client is not able to support the firmware version.
        /// </summary>
        public virtual bool IsVisible { get; set; }

        #endregion
    }
    /// <summary>
    /// An update package with persisted local and visible flags, and release notes that are
    /// searched for first in the firmware archive folder.
    /// </summary>
    public class RdFirmware : RdFileBase
    {

        #region Variables

        /// <summary>
        /// Persistence record keyed by the package's FILENAME; it backs IsLocalFile and IsVisible.
        /// </summary>
        private RdFirmwarePersistenceEnrty frmPerEntry;

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor generates a Firmware from a given tar file.
        /// </summary>
        /// <param name="filepath"></param>
        public RdFirmware(string filepath) : base(filepath)
        {
            // The base constructor has already verified the package, so InfoDataFileName is filled
            // here if parsing succeeded, and may still be null otherwise.
            FileFullPath = filepath;
            frmPerEntry = new RdFirmwarePersistenceEnrty(InfoDataFileName);

        }

        #endregion

        #region Methods
        /// <summary>
        /// Copies the actual file to the given destination. After copy the FileFullPath will be set to the new destination.
        /// </summary>
        /// <param name="destinationDir"></param>
        public void CopyTo(string destinationDir)
        {
            // This method hides the base one rather than overriding it, so the local flag is set
            // only when it is called through an RdFirmware reference.
            base.CopyTo(destinationDir);
            IsLocalFile = true;
        }

        /// <summary>
        /// Returns the Release notes from the path by a given fileName. Is a vital method because Release Notes are stored in their corresponding folder 
        /// not inside the the *.tar.
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public override string GetReleaseNotes(string language)
        {
            // Without a parsed FILENAME there is no name to search with, so no notes are returned.
            if (InfoDataFileName == null || InfoDataFileName.Length == 0) return null;

            // For example, "pkg_1.2.tar" becomes "pkg_1.2", so the search pattern is
            // "*pkg_1.2_Release_Notes_de.txt"; the leading wildcard allows any prefix in front of
            // the name.
            string fileName = InfoDataFileName.Replace(".tar", "");
            // ignore FileID in Filename
            string[] fileList;
            fileList = Directory.GetFiles(RdSpecialFolder.FirmwareArchivePath, "*" + fileName + "_Release_Notes_" + language + ".txt");
            if (fileList.Length > 0 && File.Exists(fileList.Last()))
                return File.ReadAllText(fileList.Last());

            //look for default
            fileList = Directory.GetFiles(RdSpecialFolder.FirmwareArchivePath, "*" + fileName + "_Release_Notes.txt");
            // If no language-specific file exists, the language-neutral notes file in the archive
            // folder is tried before falling back to notes inside the tar.
            if (fileList.Length > 0 && File.Exists(fileList.Last()))
                return File.ReadAllText(fileList.Last());

            return base.GetReleaseNotes(language);
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            // Lists show the package under its FILENAME; this is null if the info entry was not
            // parsed.
            return InfoDataFileName;
        }
        #endregion

        #region Properties

        public override bool IsLocalFile
        {
            get
            {
                // Without a persistence record, the package counts as not local.
                if (frmPerEntry == null)
                    return false;

                return (frmPerEntry.IsLocal == true);
            }
            set
            {
                if (frmPerEntry == null)
                    return;
                // Writing the current value again does nothing, so Save runs only on an actual
                // change.
                if (value == frmPerEntry.IsLocal)
                    return;
                frmPerEntry.IsLocal = value;
                frmPerEntry.Save();
            }
        }

        public override bool IsVisible
        {
            get
            {
                // Without a persistence record, the package counts as hidden.
                if (frmPerEntry == null)
                    return false;

                return (frmPerEntry.IsVisible == true);
            }
            set
            {
                if (frmPerEntry == null)
                    return;
                // As with IsLocalFile, the record is saved only when the value actually changes.
                if (value == frmPerEntry.IsVisible)
                    return;
                frmPerEntry.IsVisible = value;
                frmPerEntry.Save();
            }
        }
        #endregion

    }
}
