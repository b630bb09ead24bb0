/*
 * Checks that CheckLicense returns false with LicenseLevel.None for null input, an arbitrary key
 * string and a key made for another product.
 */
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.Licensing;
using Xunit;

namespace Prilatix.Tests
{
    public class LicensingTests
    {
        [Theory]
        [InlineData(null, null)]
        [InlineData("alice", "0123-4567-89AB-CDEF-0123-4567-89AB-CDEF")]
        [InlineData("alice", "FOREIGN")]
        public void KeysThatDoNotValidateGiveNoLevel(string user, string key)
        {
            if (key == "FOREIGN")
            {
                // This key comes from the real generator, only under a different validation key,
                // and it must still be refused.
                key = LicenceTool.LicenceTool.LicenseKey(user, "a-validation-key-of-another-product", 2);
            }

            Assert.False(LicenseChecker.CheckLicense(user, key, out LicenseLevel level));
            Assert.Equal(LicenseLevel.None, level);
        }
    }
}
