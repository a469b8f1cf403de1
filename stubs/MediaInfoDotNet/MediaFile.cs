// Stand-in for MediaInfoDotNet's MediaFile (the native MediaInfo library is not served by any registry
// here): it reads the size, the audio and video streams and the duration from the file's own headers for
// WAV, MP3, MP4/MOV and AVI; for other containers the streams come from the file extension and the duration
// is 0 (unknown). Only the headers are read, so large videos are not loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MediaInfoDotNet
{
    /// <summary>
    /// Unlike MediaInfoDotNet, which hands the file to the native MediaInfo library, this stub
    /// reads only a few container headers itself, so General holds just Size and Duration, and each
    /// audio or video stream is an empty MediaStream with none of the codec, bit rate or frame
    /// details the real streams carry.
    /// </summary>
    public class MediaFile
    {
        private static readonly string[] AudioExtensions = { ".mp3", ".wav", ".wma", ".ogg", ".flac", ".aac", ".m4a", ".ape", ".amr", ".mid", ".midi" };
        private static readonly string[] VideoExtensions = { ".mp4", ".mov", ".avi", ".wmv", ".mkv", ".flv", ".mpg", ".mpeg", ".m4v", ".rmvb", ".rm", ".3gp", ".webm", ".vob", ".ts", ".asf", ".f4v" };

        private Stream _stream;

        public GeneralStream General { get; } = new GeneralStream();

        public List<MediaStream> Audio { get; } = new List<MediaStream>();

        public List<MediaStream> Video { get; } = new List<MediaStream>();

        public MediaFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            using (_stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                General.Size = _stream.Length;
                if (_stream.Length == 0)
                {
                    return;
                }
                // The header parsers are tried in this order and the first that recognises the
                // file wins; where none does, the streams are guessed from the extension below, so
                // a file whose content does not match its name is reported by its name, whereas
                // MediaInfo identifies the format from the content.
                if (!ReadWav() && !ReadMp4() && !ReadAvi() && !ReadMp3())
                {
                    string extension = Path.GetExtension(path).ToLowerInvariant();
                    if (VideoExtensions.Contains(extension))
                    {
                        Video.Add(new MediaStream());
                        Audio.Add(new MediaStream());
                    }
                    else if (AudioExtensions.Contains(extension))
                    {
                        Audio.Add(new MediaStream());
                    }
                }
            }
        }

        /// <summary>
        /// count bytes at offset; fewer at the end of the file
        /// </summary>
        private byte[] Read(long offset, int count)
        {
            if (offset < 0 || offset >= _stream.Length)
            {
                return new byte[0];
            }
            _stream.Position = offset;
            var buffer = new byte[(int)Math.Min(count, _stream.Length - offset)];
            int read = 0;
            while (read < buffer.Length)
            {
                int n = _stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    break;
                }
                read += n;
            }
            return buffer;
        }

        private static string Tag(byte[] data, int offset)
        {
            return offset + 4 <= data.Length ? Encoding.ASCII.GetString(data, offset, 4) : string.Empty;
        }

        private static uint ReadUInt32BE(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static ulong ReadUInt64BE(byte[] data, int offset)
        {
            return (ulong)ReadUInt32BE(data, offset) << 32 | ReadUInt32BE(data, offset + 4);
        }

        /// <summary>
        /// RIFF/WAVE: one audio stream; duration = data size / byte rate
        /// </summary>
        private bool ReadWav()
        {
            byte[] header = Read(0, 12);
            if (Tag(header, 0) != "RIFF" || Tag(header, 8) != "WAVE")
            {
                return false;
            }
            Audio.Add(new MediaStream());
            int byteRate = 0;
            for (long offset = 12; offset + 8 <= _stream.Length;)
            {
                byte[] chunk = Read(offset, 20);
                string id = Tag(chunk, 0);
                uint size = BitConverter.ToUInt32(chunk, 4);
                if (id == "fmt " && chunk.Length >= 20)
                {
                    byteRate = BitConverter.ToInt32(chunk, 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    General.Duration = (int)(size * 1000L / byteRate);
                    break;
                }
                offset += 8 + size + (size & 1);
            }
            return true;
        }

        /// <summary>
        /// MP4/MOV: a stream per track handler ("vide", "soun"); duration from mvhd
        /// </summary>
        private bool ReadMp4()
        {
            string type = Tag(Read(4, 4), 0);
            if (type != "ftyp" && type != "moov" && type != "mdat" && type != "wide")
            {
                return false;
            }
            ReadBoxes(0, _stream.Length);
            return true;
        }

        private void ReadBoxes(long start, long end)
        {
            for (long offset = start; offset + 8 <= end;)
            {
                byte[] box = Read(offset, 16);
                long size = ReadUInt32BE(box, 0);
                string type = Tag(box, 4);
                int header = 8;
                if (size == 1 && box.Length == 16)
                {
                    size = (long)ReadUInt64BE(box, 8);
                    header = 16;
                }
                else if (size == 0)
                {
                    size = end - offset;
                }
                if (size < header || offset + size > end)
                {
                    break;
                }
                long body = offset + header;
                if (type == "moov" || type == "trak" || type == "mdia")
                {
                    ReadBoxes(body, offset + size);
                }
                else if (type == "mvhd")
                {
                    byte[] data = Read(body, 32);
                    if (data.Length == 32)
                    {
                        bool isVersion1 = data[0] == 1;
                        uint timeScale = ReadUInt32BE(data, isVersion1 ? 20 : 12);
                        ulong duration = isVersion1 ? ReadUInt64BE(data, 24) : ReadUInt32BE(data, 16);
                        if (timeScale > 0)
                        {
                            General.Duration = (int)(duration * 1000 / timeScale);
                        }
                    }
                }
                else if (type == "hdlr")
                {
                    string handler = Tag(Read(body + 8, 4), 0);
                    if (handler == "vide")
                    {
                        Video.Add(new MediaStream());
                    }
                    else if (handler == "soun")
                    {
                        Audio.Add(new MediaStream());
                    }
                }
                offset += size;
            }
        }

        /// <summary>
        /// RIFF/AVI: a stream per strh ("vids", "auds"); duration from avih (frames × µs per frame)
        /// </summary>
        private bool ReadAvi()
        {
            byte[] header = Read(0, 12);
            if (Tag(header, 0) != "RIFF" || Tag(header, 8) != "AVI ")
            {
                return false;
            }
            for (long offset = 12; offset + 8 <= _stream.Length;)
            {
                byte[] chunk = Read(offset, 28);
                string id = Tag(chunk, 0);
                uint size = BitConverter.ToUInt32(chunk, 4);
                if (id == "LIST")
                {
                    // A list holds a four-letter type and then its own chunks; the media data ends the headers.
                    if (Tag(chunk, 8) == "movi")
                    {
                        break;
                    }
                    offset += 12;
                    continue;
                }
                if (id == "avih" && chunk.Length >= 28)
                {
                    long microSecPerFrame = BitConverter.ToInt32(chunk, 8);
                    long totalFrames = BitConverter.ToInt32(chunk, 24);
                    General.Duration = (int)(microSecPerFrame * totalFrames / 1000);
                }
                else if (id == "strh" && chunk.Length >= 12)
                {
                    string streamType = Tag(chunk, 8);
                    if (streamType == "vids")
                    {
                        Video.Add(new MediaStream());
                    }
                    else if (streamType == "auds")
                    {
                        Audio.Add(new MediaStream());
                    }
                }
                offset += 8 + size + (size & 1);
            }
            return true;
        }

        /// <summary>
        /// MP3: one audio stream when an MPEG audio frame follows the optional ID3v2 tag; the duration
        /// comes from the first frame's bit rate (constant bit rate)
        /// </summary>
        private bool ReadMp3()
        {
            byte[] tag = Read(0, 10);
            long offset = 0;
            if (Tag(tag, 0).StartsWith("ID3") && tag.Length == 10)
            {
                offset = 10 + (tag[6] << 21 | tag[7] << 14 | tag[8] << 7 | tag[9]);
            }
            byte[] frame = Read(offset, 4);
            if (frame.Length < 4 || frame[0] != 0xFF || (frame[1] & 0xE0) != 0xE0)
            {
                return false;
            }
            Audio.Add(new MediaStream());
            int[] bitRates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
            int bitRate = bitRates[frame[2] >> 4];
            // The table is MPEG-1 layer III; other layers and versions leave the duration unknown.
            bool isMpeg1Layer3 = (frame[1] & 0x1E) == 0x1A;
            // The duration assumes a constant bit rate taken from the first frame, so for a
            // variable-bit-rate MP3 it can differ from what MediaInfo reports, since MediaInfo
            // also reads the VBR headers.
            if (isMpeg1Layer3 && bitRate > 0)
            {
                General.Duration = (int)((_stream.Length - offset) * 8L / bitRate);
            }
            return true;
        }

        public class GeneralStream
        {
            /// <summary>
            /// 文件大小（字节）
            /// </summary>
            public long Size { get; set; }

            /// <summary>
            /// 时长（毫秒），未知时为 0
            /// </summary>
            public int Duration { get; set; }
        }

        public class MediaStream
        {
        }
    }
}
