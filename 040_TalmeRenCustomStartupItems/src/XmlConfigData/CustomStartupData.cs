/*
 * Holds the tile configuration as XML-serializable data: the tile limit, the item entries and the
 * path of the file it belongs to. Loading and saving go through XmlHelper and report failure as
 * null or false.
 */
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TalmeRen.CustomStartupItems.XmlConfigData
{
    public class CustomStartupData
    {
        public int MaxCount { get; set; }
        public List<CustomStartupItemData> Items { get; set; } = new List<CustomStartupItemData>();

        public string CustomStartupDataFilePath { get; set; }

        /// <summary>
        /// 记载配置文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static CustomStartupData LoadCustomStartupData(string path)
        {
            var xmlDoc = new XmlDocument();
            if (!File.Exists(path))
            {
                return null;
            }

            try
            {
                xmlDoc.Load(path);
                // The loaded document is written back out to a string because XmlHelper
                // deserializes from text; any failure, including malformed XML, returns null.
                var stringWriter = new StringWriter();
                var xmlWriter = new XmlTextWriter(stringWriter);
                xmlDoc.WriteTo(xmlWriter);
                var customData= XmlHelper.DESerializer<CustomStartupData>(stringWriter.ToString());
                // Stamping the path lets a later save with an empty argument write back to the
                // same file.
                customData.CustomStartupDataFilePath = path;
                return customData;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="path">文件保存地址</param>
        /// <returns></returns>
        public bool SaveCustomStartupDataAsFile(string path = "")
        {
            if (string.IsNullOrEmpty(path)&& string.IsNullOrEmpty(CustomStartupDataFilePath)) return false;
            var xml = XmlHelper.XmlSerialize(this);
            var doc = new XmlDocument();
            // Serializing and reparsing happen outside the try, so their exceptions propagate;
            // only a failed write returns false.
            doc.LoadXml(xml);
            try
            {
                var savePath = string.IsNullOrEmpty(path) ? CustomStartupDataFilePath :  path;
                doc.Save(savePath);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
