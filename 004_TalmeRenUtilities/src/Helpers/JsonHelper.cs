using Newtonsoft.Json;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Json 序列化。TypeNameHandling.Auto 在对象的实际类型与声明类型不同时写入 "$type"，
    /// so a list declared as base elements (SWPage.LstSwElement) reads back with each element's
    /// own class.
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        /// <summary>
        /// 将对象转换为Json字符串
        /// </summary>
        public static string ToJson<T>(this T sourceObject)
        {
            return JsonConvert.SerializeObject(sourceObject, typeof(T), Settings);
        }

        /// <summary>
        /// 将Json字符串转换为对象；空字符串或非 Json 文本得到 default(T)
        /// (undo records first try their whole text as Json, then its parts).
        /// </summary>
        public static T ToObject<T>(this string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(json, Settings);
            }
            catch (JsonReaderException)
            {
                return default(T);
            }
        }
    }
}
