/*
 * Plays a WAV clip by copying the stream's bytes into memory and passing them to the winmm
 * sndPlaySoundA function.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace TalmeRen.QrCodeScanner;

internal class HWQPlayer
{
    //1.指定异步方式发送声音
    private const int SND_ASYNC = 0x1;

    //3.SND_MEMORY-pszSound指向装载到内存中的声音数据
    private const int SND_MEMORY = 0x4;

    //4.PlatformInvokeCSharp引用
    [DllImport("winmm.dll")]
    private static extern int sndPlaySoundA(
        byte[] lpszSoundName,
        int uFlags);

    //将stream转为byte[]，用于音频播放使用
    private byte[] StreamToBytes(Stream stream)
    {
        // The buffer is sized to the full stream length, and the read starts at the stream's
        // current position.
        var bytes = new byte[stream.Length];
        stream.Read(bytes, 0, bytes.Length);
        // 设置当前流的位置为流的开始
        stream.Seek(0, SeekOrigin.Begin);
        return bytes;
    }

    //播放音乐
    public void PlayWav(Stream stream)
    {
        // Only SND_MEMORY is passed, without SND_ASYNC, so playback is synchronous and the call
        // returns when the clip ends.
        sndPlaySoundA(StreamToBytes(stream), SND_MEMORY);
    }
}
