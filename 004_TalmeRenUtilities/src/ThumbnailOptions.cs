/*
 * Two flag enums with matching bit values, so casting between them keeps meaning; flags combine by
 * OR, e.g. BiggerOk | MemoryOnly = 3.
 */
using System;

namespace TalmeRen.Utilities
{
    [Flags]
    public enum ThumbOptions
    {
        None = 0,
        BiggerOk = 1,
        MemoryOnly = 2,
        IconOnly = 4,
        ThumbOnly = 8,
        CacheOnly = 16,

    }

    [Flags]
    public enum ThumbnailOptions
    {
        None = 0,
        BiggerSizeOk = 0x00000001,
        InMemoryOnly = 0x00000002,
        IconOnly = 0x00000004,
        ThumbnailOnly = 0x00000008,
        InCacheOnly = 0x00000010,
    }
}
