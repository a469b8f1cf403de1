/*
 * Round-trips text, including non-ASCII text, through QrCodeWriter and QrCodeReader by way of a
 * PNG file. An image that holds no code reads back as an empty string.
 */
using System.Drawing;
using System.IO;
using TalmeRen.QrCodeScanner;
using Xunit;

namespace TalmeRen.Tests.Build
{
    public class QrCodeTests
    {
        [Theory]
        [InlineData("https://example.invalid/share?id=42")]
        [InlineData("课件分享 ✓")]
        public void WrittenCodeReadsBack(string text)
        {
            // A random temporary name keeps runs apart, and the finally block deletes the file
            // even when the assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            try
            {
                QrCodeWriter.CreateQrCode(text, path);
                Assert.Equal(text, QrCodeReader.Read(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BlankImageReadsEmpty()
        {
            using (var bitmap = new Bitmap(200, 200))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.White);
                Assert.Equal("", QrCodeReader.Read(bitmap));
            }
        }
    }
}
