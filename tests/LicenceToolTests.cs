/*
 * Checks LicenceTool keys: a key made for one user and a list of function numbers validates for
 * that user and returns the same numbers, while validating it for another user fails.
 */
using Xunit;

namespace Prilatix.Tests
{
    public class LicenceToolTests
    {
        private const string TestKey = "test-key-of-this-test";

        [Fact]
        public void KeyValidatesForItsUserWithTheSameFunctions()
        {
            string licence = LicenceTool.LicenceTool.LicenseKey("alice", TestKey, 1, 4, 16);

            Assert.True(LicenceTool.LicenceTool.Validate("alice", licence, TestKey, out int[] functions));
            Assert.Equal(new[] { 1, 4, 16 }, functions);
        }

        [Fact]
        public void KeyIsRefusedForAnotherUser()
        {
            string licence = LicenceTool.LicenceTool.LicenseKey("alice", TestKey, 2, 8);
            bool valid;
            // Refusal may show as a false result or as a CryptographicException; either counts as
            // invalid.
            try
            {
                valid = LicenceTool.LicenceTool.Validate("bob", licence, TestKey, out _);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                valid = false;
            }
            Assert.False(valid);
        }
    }
}
