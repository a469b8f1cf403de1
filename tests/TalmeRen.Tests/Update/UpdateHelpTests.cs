using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TalmeRen.Update;
using Xunit;

namespace TalmeRen.Tests.Update
{
    public class UpdateHelpTests
    {
        [Fact]
        public void VersionRulesCompareNumericPartsAndPadMissingOnes()
        {
            var help = UpdateHelp.Instance;
            Assert.True(help.CompareVersion("1.10", "1.9") > 0);
            Assert.Equal(0, help.CompareVersion("1.2", "1.2.0"));
            // CheckNewestVersion is true when the first version is not older than the second, so
            // equal versions written with different part counts still count as newest.
            Assert.True(help.CheckNewestVersion("1.2", "1.2.0"));
            Assert.True(help.CheckNewestVersion("2.1", "2.0.9"));
            Assert.False(help.CheckNewestVersion("1.9", "1.10"));
            // A part like "x" is not parsed into anything, so the FormatException reaches the
            // caller instead of producing a true or false answer.
            Assert.Throws<FormatException>(() => help.CheckNewestVersion("1.x", "1.2"));
        }

        [Fact]
        public void GetUpdateConfigReadsTheJsonDescriptionAndGivesNullForABadUrl()
        {
            int port = Loopback.FreePort();
            string url = "http://127.0.0.1:" + port + "/update.json";
            // In the C# source "bin\\\\a.dll" is the JSON text bin\\a.dll, which JSON decodes to
            // bin\a.dll; that is the name asserted below.
            const string json = "{\"VersionCode\":\"2.3.1\",\"ChangeLog\":\"fixes\",\"DownloadURL\":\"http://127.0.0.1/files\",\"ForcedUpdate\":true,"
                + "\"LstFiles\":[{\"Md5\":\"abc\",\"Size\":12.5,\"Name\":\"bin\\\\a.dll\"}]}";
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // GetContext blocks until a request arrives, so the answer runs on a background
                // thread and serves exactly one request before the thread ends.
                new Thread(() =>
                {
                    var context = listener.GetContext();
                    var bytes = Encoding.UTF8.GetBytes(json);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }) { IsBackground = true }.Start();

                var config = UpdateHelp.Instance.GetUpdateConfig(url);

                Assert.Equal("2.3.1", config.VersionCode);
                Assert.Equal("fixes", config.ChangeLog);
                Assert.True(config.ForcedUpdate);
                Assert.Single(config.LstFiles);
                Assert.Equal("bin\\a.dll", config.LstFiles[0].Name);
                Assert.Equal(12.5, config.LstFiles[0].Size);
            }
            finally
            {
                // Stopping the listener here means the next request to the same URL finds nothing
                // listening, and GetUpdateConfig must return null instead of throwing.
                listener.Stop();
            }

            Assert.Null(UpdateHelp.Instance.GetUpdateConfig(url));
            Assert.Null(UpdateHelp.Instance.GetUpdateConfig("not a url"));
        }
    }

    /// <summary>Binds the service's fixed loopback port 9091; other tests that bind it join this collection.</summary>
    [Collection("Port9091")]
    public class VersionManagerSocketTests
    {
        [Fact]
        public void SendCmdToServiceSendsTheStartUpdateCommandToTheLocalService()
        {
            // The listener is started before the command is sent, so the connection made by
            // SendCmdToService has a socket to reach on 9091.
            var listener = new TcpListener(IPAddress.Loopback, 9091);
            listener.Start();
            try
            {
                SocketHelper.Instance.SendCmdToService();
                using (var client = listener.AcceptTcpClient())
                {
                    var buffer = new byte[256];
                    int read, total = 0;
                    var stream = client.GetStream();
                    // Reading continues until Read returns 0, which happens when the sender closes
                    // the connection, so the assertion sees the whole message within the 256-byte
                    // buffer.
                    while ((read = stream.Read(buffer, total, buffer.Length - total)) > 0)
                    {
                        total += read;
                    }
                    Assert.Equal("StartUpdateCommand#ss#", Encoding.UTF8.GetString(buffer, 0, total));
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
