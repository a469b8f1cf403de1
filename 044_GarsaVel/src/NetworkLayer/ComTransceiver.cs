/*
 * Reports TransceiverType.Com to ITransceiver callers; its Initial, Release and SendData bodies
 * are empty and nothing in it raises ReceivedData.
 */
using GarsaVel.Model;
using System;

namespace GarsaVel.NetworkLayer
{
    public class ComTransceiver : ITransceiver
    {
        public event EventHandler<DataEventArgs> ReceivedData;

        public void Initial()
        {
        }
        public void Release()
        {
        }

        public TransceiverType GetTransceiverType()
        {
            return TransceiverType.Com;
        }

        public void SendData(DataEventArgs args)
        {
        }

    }
}
