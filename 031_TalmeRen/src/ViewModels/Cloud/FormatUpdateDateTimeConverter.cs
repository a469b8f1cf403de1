using Newtonsoft.Json;
using TalmeRen.Utilities;
using System;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// 更新时间转行: the server's updateTime (a Unix stamp or a date text) becomes a FileItem that
    /// carries the local time as text and as Unix milliseconds.
    /// </summary>
    class FormatUpdateDateTimeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(FileItem);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string _time = serializer.Deserialize<string>(reader);
            if (string.IsNullOrEmpty(_time))
            {
                return new FileItem();
            }
            DateTime time = TimeHelper.Instance.GetTime(_time);
            return new FileItem() { UpdateTime = time.ToString("yyyy-MM-dd HH:mm:ss"), L_UpdateTime = new DateTimeOffset(time).ToUnixTimeMilliseconds() };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }
}
