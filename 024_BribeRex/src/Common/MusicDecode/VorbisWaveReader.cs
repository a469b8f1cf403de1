/*
 * Lets NAudio play Ogg Vorbis: the constructor opens the file with NVorbis and builds an IEEE
 * float format from its sample rate and channels. Length and Position convert NVorbis sample
 * counts to bytes through BlockAlign, and Read decodes into a reused float array before copying
 * the bytes out.
 */
using System;
using NAudio.Wave;
using NVorbis;

namespace BribeRex.Common.MusicDecode
{
    /// <summary>
    /// Reads an Ogg Vorbis file as a 32-bit float wave stream (decoded by NVorbis), so the music
    /// list plays .ogg files through the same WaveOut as the other formats.
    /// </summary>
    public class VorbisWaveReader : WaveStream
    {
        private readonly VorbisReader _reader;
        private readonly WaveFormat _waveFormat;
        private float[] _samples;

        public VorbisWaveReader(string fileName)
        {
            _reader = new VorbisReader(fileName);
            _waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(_reader.SampleRate, _reader.Channels);
        }

        public override WaveFormat WaveFormat => _waveFormat;

        public override long Length => _reader.TotalSamples * _waveFormat.BlockAlign;

        public override long Position
        {
            get => _reader.SamplePosition * _waveFormat.BlockAlign;
            // Integer division drops any partial frame from the byte position.
            set => _reader.SamplePosition = value / _waveFormat.BlockAlign;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int floats = count / sizeof(float);
            // Rounds down to whole frames so the channels stay interleaved; for stereo, 4100 bytes
            // give 1025 floats, cut to 1024.
            floats -= floats % _waveFormat.Channels;
            // The array only grows, so one buffer is reused across reads.
            if (_samples == null || _samples.Length < floats)
                _samples = new float[floats];
            int read = _reader.ReadSamples(_samples, 0, floats);
            Buffer.BlockCopy(_samples, 0, buffer, offset, read * sizeof(float));
            return read * sizeof(float);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _reader.Dispose();
            base.Dispose(disposing);
        }
    }
}
