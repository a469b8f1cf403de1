/*
 * Checks EncryptionHelper. Encrypt gives uppercase hex that Decrypt turns back into the original
 * text. Getmd5 gives a lowercase hex digest. StringToUnicode and UnicodeToString escape text and
 * restore it.
 */
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class EncryptionHelperTests
    {
        [Fact]
        public void DesEncryptionRoundTripsThroughHex()
        {
            string cipher = EncryptionHelper.Encrypt("ticket-12345");

            Assert.Matches("^[0-9A-F]+$", cipher);
            Assert.NotEqual("ticket-12345", cipher);
            Assert.Equal("ticket-12345", EncryptionHelper.Decrypt(cipher));
        }

        [Fact]
        public void Md5GivesLowercaseHexDigest()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", EncryptionHelper.Getmd5("abc"));
        }

        [Fact]
        public void UnicodeEscapesRoundTrip()
        {
            string escaped = EncryptionHelper.StringToUnicode("中a");

            Assert.Equal("\\u4e2d\\u0061", escaped);
            Assert.Equal("中a", EncryptionHelper.UnicodeToString(escaped));
        }
    }
}
