/*
 * Tests KeyboardListenerService's private config reading and its message to the EDU service
 * without running its constructor. The factory makes an uninitialized instance, gives it an empty
 * _dicKeyDefinitions and calls LoadKeyBoardDefinition by reflection. That method reads
 * RemoteCommand.config from the test's base directory into a map from command name to chords, each
 * chord being a list of modifier and key values. The last test listens on loopback port 9091
 * itself and reads what SendMessageToEDUService writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Input;
using SolviVo.Service;
using Xunit;

namespace TalmeRen.Tests.SolviVo
{
    /// <summary>
    /// KeyboardListenerService's constructor hooks Application.Current (PresentationFramework), so
    /// the service is made without it and given the fields its methods use.
    /// </summary>
    internal static class KeyboardListenerServiceFactory
    {
        internal const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        internal static KeyboardListenerService Create()
        {
            // GetUninitializedObject skips the constructor and all field initializers, so every
            // field a tested method touches has to be set here by hand.
            var service = (KeyboardListenerService)FormatterServices.GetUninitializedObject(typeof(KeyboardListenerService));
            typeof(KeyboardListenerService).GetField("_dicKeyDefinitions", Private)
                .SetValue(service, new Dictionary<string, List<List<object>>>());
            return service;
        }

        internal static Dictionary<string, List<List<object>>> LoadDefinitions(KeyboardListenerService service)
        {
            // The field is read after the load, so the caller gets whatever map the load left in
            // it.
            typeof(KeyboardListenerService).GetMethod("LoadKeyBoardDefinition", Private).Invoke(service, null);
            return (Dictionary<string, List<List<object>>>)typeof(KeyboardListenerService).GetField("_dicKeyDefinitions", Private).GetValue(service);
        }
    }

    public class RemoteCommandConfigTests
    {
        private static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteCommand.config");

        [Fact]
        public void TheShippedRemoteCommandConfigReadsIntoKeyChords()
        {
            var definitions = KeyboardListenerServiceFactory.LoadDefinitions(KeyboardListenerServiceFactory.Create());

            Assert.Equal(new[] { "PageUp", "PageDown", "EnterOrExit", "Escape", "BlackScreen", "Magnifier", "WriteInk", "LaunchWhiteBoard" }, definitions.Keys);
            Assert.Equal(new object[] { Key.PageDown }, definitions["PageDown"].Single());
            // Alternatives become separate chords, and in the Ctrl+P chord the modifier comes
            // before the key.
            var writeInk = definitions["WriteInk"];
            Assert.Equal(2, writeInk.Count);
            Assert.Equal(new object[] { ModifierKeys.Control, Key.P }, writeInk[0]);
            Assert.Equal(new object[] { Key.F8 }, writeInk[1]);
        }

        [Fact]
        public void ReloadingReplacesTheChordsAndDropsNamesThatAreNoKey()
        {
            // The shipped config is saved first and written back in finally, because the other
            // test in this class reads the same file.
            var shipped = File.ReadAllText(ConfigPath);
            var service = KeyboardListenerServiceFactory.Create();
            KeyboardListenerServiceFactory.LoadDefinitions(service);
            try
            {
                // BlackScreen's value has three comma-separated parts: "Shift+Ctrl+B", an empty
                // one, and "Nothing".
                File.WriteAllText(ConfigPath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>"
                    + "<add key=\"BlackScreen\" value=\"Shift+Ctrl+B,,Nothing\" /></appSettings></configuration>");

                var definitions = KeyboardListenerServiceFactory.LoadDefinitions(service);

                // The earlier commands are gone, so a reload rebuilds the map instead of adding to
                // it.
                Assert.Equal(new[] { "BlackScreen" }, definitions.Keys);
                // Three parts give two chords, because "Nothing" is not a key name.
                Assert.Equal(2, definitions["BlackScreen"].Count);
                Assert.Equal(new object[] { ModifierKeys.Shift, Key.B }, definitions["BlackScreen"][0]);
                // The empty part yields an empty chord rather than being skipped.
                Assert.Empty(definitions["BlackScreen"][1]);
            }
            finally
            {
                File.WriteAllText(ConfigPath, shipped);
            }
        }
    }

    /// <summary>Binds the service's fixed loopback port 9091; other tests that bind it join this collection.</summary>
    [Collection("Port9091")]
    public class EDUServiceMessageTests
    {
        [Fact]
        public void ACommandForAnotherProgramGoesToTheServiceAsTypeKeyMessage()
        {
            // The test plays the EDU service by listening on 9091 before the call, so the
            // service's connect finds it.
            var listener = new TcpListener(IPAddress.Loopback, 9091);
            listener.Start();
            try
            {
                var service = KeyboardListenerServiceFactory.Create();
                typeof(KeyboardListenerService).GetMethod("SendMessageToEDUService", KeyboardListenerServiceFactory.Private)
                    .Invoke(service, new object[] { "BlackScreen" });

                // ReadToEnd waits until the sender closes the connection, so it gets the whole
                // message.
                using (var client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    // GarsaVel's SocketMessageBizlogic reads the command between "06TypeKey" and "#ss#".
                    Assert.Equal("06TypeKeyBlackScreen#ss#", reader.ReadToEnd());
                }
            }
            finally
            {
                // Stop in finally frees the port even when an assert fails, for the other tests in
                // the Port9091 collection.
                listener.Stop();
            }
        }
    }
}
