using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Part024
{
    /// <summary>
    /// The toolbar files 024 ships (Resources/ToolBar, embedded by the host program), read the way
    /// ToolBarVM.GetTeachingToolBar, GetPrepareToolBar and GetAllSubjectPicture read them: every
    /// HeadTitle's ToolBar becomes one entry keyed by Id, a repeated Id silently replacing the
    /// earlier one. Each entry is then held to the filters of the places that show it.
    /// </summary>
    public class ToolBarXmlTests
    {
        /// <summary>
        /// The subjects 015 UcSubjectBottomTool offers (one add button each); its subject row shows
        /// a tool only when StrSubjectName equals the chosen one.
        /// </summary>
        private static readonly string[] Subjects = { "语文", "数学", "英语", "物理", "化学", "生物", "地理", "历史", "音乐", "美术", "信息技术", "其它" };

        private static XDocument Load(string name)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "024_BribeRex")))
                dir = dir.Parent;
            return XmlHelper.Instance.Load(Path.Combine(dir.FullName, "024_BribeRex", "Resources", "ToolBar", name));
        }

        /// <summary>
        /// Every ToolBar of the file as the readers fill it; a ToolBarPicEntity is the TeachingToolBar
        /// that also keeps a picture's GroupName.
        /// </summary>
        private static List<ToolBarPicEntity> Read(string file, string root)
        {
            var tools = new List<ToolBarPicEntity>();
            foreach (var headTitle in XmlHelper.Instance.ReadXDocument(Load(file), root).Elements("HeadTitle"))
            {
                foreach (var element in headTitle.Elements("ToolBar"))
                {
                    var tool = new ToolBarPicEntity
                    {
                        HeadTitle = XmlHelper.Instance.XElementToString(headTitle, "Title"),
                        Id = XmlHelper.Instance.XElementToString(element, "Id").ToInt32(),
                        Title = XmlHelper.Instance.XElementToString(element, "Title"),
                        Command = XmlHelper.Instance.XElementToString(element, "Command"),
                        IsRadio = XmlHelper.Instance.XElementToString(element, "IsRadio").ToBool(),
                        ObjParameter = XmlHelper.Instance.XElementToString(element, "ObjParameter"),
                        StrSubjectName = XmlHelper.Instance.XElementToString(element, "StrSubjectName"),
                        StrGroupName = XmlHelper.Instance.XElementToString(element, "GroupName")
                    };
                    foreach (var child in element.Elements("ChildToolBar"))
                    {
                        var childTool = new TeachingToolBarBase
                        {
                            Id = XmlHelper.Instance.XElementToString(child, "Id").ToInt32(),
                            Command = XmlHelper.Instance.XElementToString(child, "Command"),
                            ObjParameter = XmlHelper.Instance.XElementToString(child, "ObjParameter")
                        };
                        tool.DicChildToolBar[childTool.Id] = childTool;
                    }
                    tools.Add(tool);
                }
            }
            return tools;
        }

        [Theory]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar")]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar")]
        [InlineData("SubjectToolPicture.xml", "SubjectToolBar")]
        public void EveryToolReadsIntoItsOwnEntryWithItsCommand(string file, string root)
        {
            var tools = Read(file, root);
            Assert.NotEmpty(tools);
            Assert.Equal(tools.Count, tools.Select(t => t.Id).Distinct().Count());
            foreach (var tool in tools)
            {
                Assert.False(string.IsNullOrEmpty(tool.HeadTitle));
                Assert.False(string.IsNullOrEmpty(tool.Title));
                Assert.EndsWith("Command", tool.Command);
                foreach (var child in tool.DicChildToolBar.Values)
                    Assert.EndsWith("Command", child.Command);
            }
        }

        /// <summary>
        /// The chart tool hands each child's ObjParameter to AddExtendChartExcuted, which parses it as
        /// an SWChartType; the curtain is a teaching tool. A tool missing from its file fails.
        /// </summary>
        [Theory]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar", "AddExtendChartCommand", "Column,Column,Lines,Pie")]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar", "OpenCurtainCommand", "")]
        public void ChartAndCurtainToolsAreOnTheirBars(string file, string root, string command, string parameters)
        {
            var tool = Assert.Single(Read(file, root), t => t.Command == command);
            var values = new[] { tool.ObjParameter }.Concat(tool.DicChildToolBar.Values.Select(c => c.ObjParameter));
            Assert.Equal(parameters, string.Join(",", values));
            foreach (var name in parameters.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                Enum.Parse(typeof(TalmeRen.Enumerates.SWChartType), name);
        }

        /// <summary>
        /// 015 UcSubjectBottomTool.Initial: its common row shows tools headed "通用" or "云资源", its
        /// subject row the tools and pictures headed "学科" whose StrSubjectName is the chosen subject
        /// (a picture also needs a GroupName). ToolBarVM's subject change takes every tool whose
        /// StrSubjectName is not "" for a subject tool, so a common tool carries "".
        /// </summary>
        [Theory]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar")]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar")]
        [InlineData("SubjectToolPicture.xml", "SubjectToolBar")]
        public void EveryToolIsInARowOfTheSubjectPopup(string file, string root)
        {
            foreach (var tool in Read(file, root))
            {
                bool common = (tool.HeadTitle == "通用" || tool.HeadTitle == "云资源") && tool.StrSubjectName == "";
                bool subject = tool.HeadTitle == "学科" && Subjects.Contains(tool.StrSubjectName);
                bool shown = root == "SubjectToolBar" ? subject && tool.StrGroupName != null : common || subject;
                Assert.True(shown, $"{file} {tool.Id} {tool.Title}: {tool.HeadTitle}/{tool.StrSubjectName}");
            }
        }

        /// <summary>
        /// The customise windows list only IsRadio tools (and choosing a subject puts only those on
        /// the bar); the readers read a tool's children only when IsRadio is false, and the popup
        /// opens them only under "学科".
        /// </summary>
        [Theory]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar")]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar")]
        public void EveryToolIsListedOrOpensItsChildren(string file, string root)
        {
            foreach (var tool in Read(file, root))
            {
                bool shown = tool.DicChildToolBar.Count > 0 ? !tool.IsRadio && tool.HeadTitle == "学科" : tool.IsRadio;
                Assert.True(shown, $"{file} {tool.Id} {tool.Title}: IsRadio {tool.IsRadio}, {tool.DicChildToolBar.Count} children");
            }
        }
    }
}
