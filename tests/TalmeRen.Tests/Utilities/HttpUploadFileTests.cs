/*
 * Runs the uploader against a loopback server whose every reply claims the whole 100-byte file is
 * already stored, and checks that the upload finishes once, raises no error and sends only a HEAD
 * request. Dispose closes the server and deletes the temp file.
 */
using System;
using System.IO;
using System.Net;
using TalmeRen.Utilities.Cloud.Uploader;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class HttpUploadFileTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string file = Path.GetTempFileName();

        [Fact]
        public void AFileTheServerAlreadyHoldsFinishesWithoutAPost()
        {
            File.WriteAllBytes(file, new byte[100]);
            string methods = "";
            string url = Loopback.Serve(listener, context =>
            {
                methods += context.Request.HttpMethod + " ";
                // These headers report the file as existing, with position and size both 100,
                // which matches the length of the local file.
                context.Response.Headers["x-file-exists"] = "1";
                context.Response.Headers["x-current-position"] = "100";
                context.Response.Headers["x-file-size"] = "100";
                context.Response.Close();
            }) + "/upload";
            var upload = new HttpUploadFile_QcxService();
            int finished = 0, errors = 0;
            upload.UploadFinish += (s, e) => finished++;
            upload.UploadError += (s, e) => errors++;

            upload.StartAsync(url, url, file, 5000, false);

            Assert.Equal(1, finished);
            Assert.Equal(0, errors);
            Assert.Equal("HEAD ", methods);
        }

        public void Dispose()
        {
            listener.Close();
            File.Delete(file);
        }
    }
}
