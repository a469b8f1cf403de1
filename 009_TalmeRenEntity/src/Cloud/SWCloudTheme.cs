/*
 * Defines the theme models and the toolbar configuration exchanged as JSON. SWCloudTheme maps a
 * theme's id, name, preview URL and package code, and adds client-side download and selection
 * state whose setters notify bound views. SWCloudThemeCollection carries a list of themes as a
 * response's result. SWToolBar holds two XML strings for custom toolbars and substitutes a default
 * XML document whenever one is read while null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.Cloud
{
    /// <summary>
    /// 主题模型
    /// </summary>
    [JsonObject]
    public class SWCloudTheme : NotificationObject
    {
        
        /// <summary>
        /// The id, name, preview URL and package code setters raise no notification, so a view does
        /// not update if these change after binding.
        /// </summary>
        private string themeId;
        /// <summary>
        /// 获取或设置主题ID
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string StrThemeId
        {
            get { return themeId; }
            set { themeId = value; }
        }

        private string themeName;
        /// <summary>
        /// 获取或设置主题名称
        /// </summary>
         [JsonProperty(PropertyName = "themeName")]
        public string StrThemeName
        {
             get { return themeName; }
            set { themeName = value; }
        }

        private string themeThumbnalUrl;
        /// <summary>
        /// 获取或设置主题缩略图URL
        /// </summary>
         [JsonProperty(PropertyName = "themePreview")]
        public string StrThemeThumbnalUrl
        {
             get { return themeThumbnalUrl; }
            set { themeThumbnalUrl = value; }
        }
        
        private string strFileCode;
        /// <summary>
        /// 获取或设置主题课件编码
        /// </summary>
         [JsonProperty(PropertyName = "themePackage")]
         public string StrFileCode
        {
            get { return strFileCode; }
            set { strFileCode = value; }
        }
         /// <summary>
         /// Excluded by JsonIgnore, so it never comes from the server and is null after every
         /// deserialization until set locally.
         /// </summary>
         private string thumbnalFilePath;
         /// <summary>
         /// 缩略图在本地保存的完整路径
         /// </summary>
         [JsonIgnore]
         public string StrThumbnalFilePath
         {
             get { return thumbnalFilePath; }
             set { thumbnalFilePath = value; }
         }

         /// <summary>
         /// IsLoaded, IsLoading, LoadingPercent and IsSelect carry no JsonIgnore, so Json.NET
         /// writes them under their own names and reads them back if present.
         /// </summary>
         private Boolean isLoaded;
         /// <summary>
         /// 是否已下载
         /// </summary>
         public Boolean IsLoaded
         {
             get { return isLoaded; }
             set { isLoaded = value; RaisePropertyChanged("IsLoaded"); }
         }

         private Boolean isLoading;
         /// <summary>
         /// 是否正在下载
         /// </summary>
         public Boolean IsLoading
         {
             get { return isLoading; }
             set { isLoading = value; RaisePropertyChanged("IsLoading"); }
         }

         /// <summary>
         /// The setter stores whatever it is given. Nothing here limits the value to 0–100.
         /// </summary>
         private int loadingPercent;
         /// <summary>
         /// 是否加载比例
         /// </summary>
         public int LoadingPercent
         {
             get { return loadingPercent; }
             set { loadingPercent = value; RaisePropertyChanged("LoadingPercent"); }
         }
         private Boolean isSelect;
         /// <summary>
         /// 是否选择 
         /// </summary>
         public Boolean IsSelect
         {
             get { return isSelect; }
             set { isSelect = value; RaisePropertyChanged("IsSelect"); }
         }
    }

    /// <summary>
    /// HottVpad工具栏配置
    /// </summary>
    public class SWToolBar : NotificationObject
    {
         /// <summary>
         /// None of SWToolBar's setters raise notifications. The class has no JsonObject attribute,
         /// but Json.NET still maps its properties through their JsonProperty names.
         /// </summary>
         private string strSubjectName;
        /// <summary>
        /// 学科名称
        /// </summary>
         [JsonProperty(PropertyName = "subjectName")]
        public string StrSubjectName
        {
            get { return strSubjectName; }
            set { strSubjectName = value; }
        }

        private string strPrepareTool;
        /// <summary>
        /// 获取或设置 备课下自定义工具栏
        /// </summary>
        [JsonProperty(PropertyName = "prepareTool")]
        public string StrPrepareTool
        {
            get {
                // Lazily supplies a default. When the field is null or empty, the getter builds a
                // minimal XML document with an empty PrepareCustomizedToolBar element and stores
                // it. Later reads therefore return the same string, and serializing an unset
                // toolbar emits this default. Assigning null or an empty string resets it on the
                // next read.
                if (string.IsNullOrEmpty(strPrepareTool))
                {
                    StringBuilder sbPrepare = new StringBuilder();
                    sbPrepare.Append("<?xml version='1.0' encoding='UTF-8' ?>");
                    sbPrepare.Append("<ToolBar>");
                    sbPrepare.Append("<PrepareCustomizedToolBar>");
                    sbPrepare.Append("</PrepareCustomizedToolBar>");
                    sbPrepare.Append("</ToolBar>");
                    strPrepareTool = sbPrepare.ToString();
                }
                return strPrepareTool; }
            set { strPrepareTool = value; }
        }

        private string strTeachingTool;
        /// <summary>
        /// 授课下自定义工具栏
        /// </summary>
        [JsonProperty(PropertyName = "teachingTool")]
        public string StrTeachingTool
        {
            get
            {
                // Uses the same lazy default pattern as StrPrepareTool.
                if (string.IsNullOrEmpty(strTeachingTool))
                {
                    StringBuilder sbTeaching = new StringBuilder();
                    sbTeaching.Append("<?xml version='1.0' encoding='UTF-8' ?>");
                    // Unlike the prepare default, this root element has a type attribute. The
                    // document holds two TeachingCustomizedToolBar entries, each with one ToolBar
                    // element that has an Id and an OrderIndex of 0.
                    sbTeaching.Append("<ToolBar  type=\"array\">");
                    sbTeaching.Append("<TeachingCustomizedToolBar>");
                    sbTeaching.Append("<ToolBar Id = '17' OrderIndex = '0' />");
                    sbTeaching.Append("</TeachingCustomizedToolBar>");
                    sbTeaching.Append("<TeachingCustomizedToolBar>");
                    sbTeaching.Append("<ToolBar Id = '321' OrderIndex = '0' />");
                    sbTeaching.Append("</TeachingCustomizedToolBar>");
                    sbTeaching.Append("</ToolBar>");
                    strTeachingTool = sbTeaching.ToString();
                }
                return strTeachingTool; }
            set { strTeachingTool = value; }
        }
        
    }

    /// <summary>
    /// 主题集合
    /// </summary>
    [JsonObject]
    public class SWCloudThemeCollection : Results.SWResponseMessage
    {
        private List<SWCloudTheme> lstSWCloudTheme;
        /// <summary>
        /// 获取或设置云台主题集合
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public List<SWCloudTheme> LstSWCloudTheme
        {
            // Swaps a null field for a new empty list, so callers can enumerate it without a null
            // check. The lazy creation raises no notification.
            get { return lstSWCloudTheme == null ? lstSWCloudTheme = new List<SWCloudTheme>() : lstSWCloudTheme; }
            set { lstSWCloudTheme = value; RaisePropertyChanged("LstSWCloudTheme"); }
        }


    }

   
   
}
