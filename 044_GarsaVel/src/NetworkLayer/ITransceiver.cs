/*
 * Contract for one transport: Initial and Release bracket its use, ReceivedData reports inbound
 * messages, and SendData sends outbound ones.
 */
using GarsaVel.Model;
using System;

namespace GarsaVel.NetworkLayer
{
    /// <summary>
    /// 处理通讯事物的接口
    /// </summary>
    public interface ITransceiver
    {
        void Initial();
        void Release();
        TransceiverType GetTransceiverType();
        event EventHandler<DataEventArgs> ReceivedData;

        void SendData(DataEventArgs args);
    }
}
