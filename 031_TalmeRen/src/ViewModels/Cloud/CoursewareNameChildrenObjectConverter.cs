/*
 * Reads a JSON file name string into a FileItem that carries the name, its extension and a file
 * type derived from that extension. FileItem applies this converter to its coursewareName field,
 * and that property's setter copies the three values into the item. WriteJson writes nothing.
 */
using Newtonsoft.Json;
using TalmeRen.Entity;
using TalmeRen.Utilities;
using System;
using System.Linq;

namespace TalmeRen.ViewModels.Cloud
{
    /// <summary>
    /// 对象转行
    /// </summary>
    class CoursewareNameChildrenObjectConverter : JsonConverter
    {
        /// <summary>
        /// 是否许可转换
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // Matches only the declared type IFileItem, not the types that implement it.
            return objectType == typeof(IFileItem);
        }

        /// <summary>
        /// 读取Json
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The whole token is read as a string, e.g. "lesson.PPTX" gives the name "lesson.PPTX"
            // and the extension ".PPTX".
            string _fname = serializer.Deserialize<string>(reader);
            FileItem fileItem = new FileItem() { CoursewareName = _fname, Extension = System.IO.Path.GetExtension(_fname) };
            // The type is classified after the extension is set, so both come from the same name.
            fileItem.FileType = GetFileType(fileItem.Extension);
            return fileItem;
        }

        /// <summary>
        /// 写入Json
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        /// <summary>
        /// Tests run in order and the first match wins: documents, then pictures, then media, then
        /// the xbdx and folder markers. The extension is lowercased before each list lookup, and
        /// null is treated as "".
        /// </summary>
        private EnumFileType GetFileType(string value)
        {
            EnumFileType fileType = EnumFileType.Unknow;
            if (GlobalVariables.SWFileSuffix.ArrStrTxt.Contains((value ?? "").ToLower()) ||
                GlobalVariables.SWFileSuffix.ArrTeachingDocument.Contains((value ?? "").ToLower()))
            {
                fileType = EnumFileType.Doc;
            }
            else if (GlobalVariables.SWFileSuffix.ArrStrPictur.Contains((value ?? "").ToLower()))
            {
                fileType = EnumFileType.Pic;
            }
            else if (
                GlobalVariables.SWFileSuffix.ArrStrVideo.Contains((value ?? "").ToLower()) ||
                GlobalVariables.SWFileSuffix.ArrStrAudio.Contains((value ?? "").ToLower()) ||
                GlobalVariables.SWFileSuffix.ArrStrFlash.Contains((value ?? "").ToLower()))
            {
                fileType = EnumFileType.Media;
            }
            else if (
                (value ?? "").Equals("0", StringComparison.CurrentCultureIgnoreCase) ||
                (value ?? "").Equals(".xbdx", StringComparison.CurrentCultureIgnoreCase))
            {
                fileType = EnumFileType.Xbdx;
            }
            else if (
              (value ?? "").Equals("1", StringComparison.CurrentCultureIgnoreCase) ||
              (value ?? "").Equals(".xbdx", StringComparison.CurrentCultureIgnoreCase))
            {
                fileType = EnumFileType.NewFolder;
            }
            else
            {
                // Any value matched by none of the tests above stays Unknow.
                fileType = EnumFileType.Unknow;
            }

            return fileType;
        }
    }
}
