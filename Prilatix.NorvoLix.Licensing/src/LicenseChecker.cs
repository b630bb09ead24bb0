using Prilatix.NorvoLix.GUI.Base;

namespace Prilatix.NorvoLix.Licensing
{
    /// <summary>
    /// Resolves a user's licence key to a feature level; returns true only when validation
    /// succeeds, and every other path leaves the level at None.
    /// </summary>
    public class LicenseChecker
    {
        private static string KEY = "<LICENCE_VALIDATION_KEY>";

        public static bool CheckLicense(string user, string licensekey, out LicenseLevel liclevel)
        {
            log4net.ILog logger = log4net.LogManager.GetLogger("LicenseCheck");
            logger.DebugFormat("Checking license key for user {0}", user);
            // Set before any check so the out value is None on null input, failed validation
            // or a cryptographic error.
            liclevel = LicenseLevel.None;
            int[] intArray;
            if (user != null && licensekey != null)
            {
                try
                {
                    bool valid = LicenceTool.LicenceTool.Validate(user, licensekey, KEY, out intArray);
                    if (valid)
                    {
                        // The first value carried by the validated key is cast directly to the
                        // level.
                        liclevel = (LicenseLevel)intArray[0];
                        logger.DebugFormat("License check OK. Level = {0}", (int)liclevel);
                        return true;
                    }
                }
                catch (System.Security.Cryptography.CryptographicException ex)
                {
                    logger.DebugFormat("License check failed: {0}", ex.Message);
                }
            }
            return false;
        }
    }
}
