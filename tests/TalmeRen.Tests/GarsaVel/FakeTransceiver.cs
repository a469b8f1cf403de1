using System;
using System.Collections.Generic;
using GarsaVel.Model;
using GarsaVel.NetworkLayer;

namespace TalmeRen.Tests.GarsaVel
{
    /// <summary>
    /// A transceiver of one type that records what the service hands it to send.
    /// </summary>
    internal class FakeTransceiver : ITransceiver
    {
        private readonly TransceiverType type;

        public FakeTransceiver(TransceiverType type)
        {
            this.type = type;
        }

        public List<DataEventArgs> Sent { get; } = new List<DataEventArgs>();

        public event EventHandler<DataEventArgs> ReceivedData { add { } remove { } }

        public void Initial() { }

        public void Release() { }

        public TransceiverType GetTransceiverType() => type;

        public void SendData(DataEventArgs args) => Sent.Add(args);
    }
}
