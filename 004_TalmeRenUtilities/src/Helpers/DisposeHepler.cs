using System;
using System.Net;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 释放资源；对象为 null 时什么也不做
    /// </summary>
    public static class DisposeHepler
    {
        public static void DisposeObject(IDisposable obj)
        {
            obj?.Dispose();
        }

        /// <summary>
        /// 请求没有 Dispose，中止它以释放连接
        /// </summary>
        public static void DisposeObject(WebRequest obj)
        {
            obj?.Abort();
        }
    }
}
