/*
 * Extension methods that convert objects to JSON and back with Newtonsoft.Json. UpdateHelp uses
 * ToObject to read the downloaded update configuration.
 */
using Newtonsoft.Json;

namespace ScreenRecorder.Utility
{
    public static class JsonHelper
    {
        /// <summary>
        /// 将对象转换为Json字符串
        /// </summary>
        /// <typeparam name="T">输出类型</typeparam>
        /// <param name="sourceObject">输出对象</param>
        /// <returns></returns>
        public static string ToJson<T>(this T sourceObject)
        {
            // TypeNameHandling.All writes a $type property with the .NET type name for the object
            // and its nested objects.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All
            };
            return JsonConvert.SerializeObject(sourceObject, settings);
        }

        /// <summary>
        /// 将Json字符串序列化成对象
        /// </summary>
        /// <typeparam name="T">需要序列化的类型</typeparam>
        /// <param name="json">需要序列化的字符串</param>
        /// <returns></returns>
        public static T ToObject<T>(this string json)
        {
            // Null or empty input returns default(T) without calling the serializer. Any parsing
            // failure is also caught and returns default(T), so callers get null for class types
            // instead of an exception.
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }

            try
            {

                // With TypeNameHandling.None the result types come from T and its members, not
                // from type names in the text.
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None
                };

                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
