using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TalmeRen.Entity.ToolBar;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.BribeRex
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
        /// Every ToolBar of the file as the readers fill it: GetPrepareToolBar makes a PrepareToolBar
        /// and fills its own DicChildToolBar (which hides TeachingToolBar's), the others a
        /// TeachingToolBar (a ToolBarPicEntity also keeps a picture's GroupName); children are read
        /// only for a tool whose IsRadio is false.
        /// </summary>
        private static List<TeachingToolBar> Read(string file, string root)
        {
            var tools = new List<TeachingToolBar>();
            foreach (var headTitle in XmlHelper.Instance.ReadXDocument(Load(file), root).Elements("HeadTitle"))
            {
                foreach (var element in headTitle.Elements("ToolBar"))
                {
                    var prepare = root == "PrepareToolBar" ? new PrepareToolBar() : null;
                    var tool = (TeachingToolBar)prepare ?? new ToolBarPicEntity { StrGroupName = XmlHelper.Instance.XElementToString(element, "GroupName") };
                    tool.HeadTitle = XmlHelper.Instance.XElementToString(headTitle, "Title");
                    tool.Id = XmlHelper.Instance.XElementToString(element, "Id").ToInt32();
                    tool.Title = XmlHelper.Instance.XElementToString(element, "Title");
                    tool.Command = XmlHelper.Instance.XElementToString(element, "Command");
                    tool.IsRadio = XmlHelper.Instance.XElementToString(element, "IsRadio").ToBool();
                    tool.ObjParameter = XmlHelper.Instance.XElementToString(element, "ObjParameter");
                    tool.StrSubjectName = XmlHelper.Instance.XElementToString(element, "StrSubjectName");
                    foreach (var child in tool.IsRadio ? new XElement[0] : element.Elements("ChildToolBar"))
                    {
                        var childTool = prepare != null ? new PrepareToolBarBase() : new TeachingToolBarBase();
                        childTool.Id = XmlHelper.Instance.XElementToString(child, "Id").ToInt32();
                        childTool.Command = XmlHelper.Instance.XElementToString(child, "Command");
                        childTool.ObjParameter = XmlHelper.Instance.XElementToString(child, "ObjParameter");
                        if (prepare != null)
                            prepare.DicChildToolBar[childTool.Id] = (PrepareToolBarBase)childTool;
                        else
                            tool.DicChildToolBar[childTool.Id] = childTool;
                    }
                    tools.Add(tool);
                }
            }
            return tools;
        }

        /// <summary>
        /// The children 015 UcSubjectBottomTool.BtnSubTool_Click opens in the popup.
        /// </summary>
        private static IEnumerable<TeachingToolBarBase> Children(TeachingToolBar tool)
        {
            return tool is PrepareToolBar prepare ? prepare.DicChildToolBar.Values : (IEnumerable<TeachingToolBarBase>)tool.DicChildToolBar.Values;
        }

        /// <summary>
        /// Each file's tools in file order, a tool's children in brackets: a tool or child whose line
        /// is gone fails.
        /// </summary>
        [Theory]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar", "1 2 3 4 5 6 7 9 8 11 12 13 14 15 16 17 18 32 33 34(1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20,21,22,23,24,25,26,27,28,29,30,31,32,33) 21 22 23 24 25 31(1,2)")]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar", "1 2 3 4 5 6 11 12 13 14 15 21 22 23 30 31 7 8 9 24 25 26 27 28 29 32(1,2,3) 41 42 43 44 45(1,2,3)")]
        [InlineData("SubjectToolPicture.xml", "SubjectToolBar", "1 2 3")]
        public void EveryToolOfTheFileIsRead(string file, string root, string layout)
        {
            var read = Read(file, root).Select(t => t.Id + (Children(t).Any() ? "(" + string.Join(",", Children(t).Select(c => c.Id)) + ")" : ""));
            Assert.Equal(layout, string.Join(" ", read));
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
                foreach (var child in Children(tool))
                    Assert.EndsWith("Command", child.Command);
            }
        }

        /// <summary>
        /// A chart child's ObjParameter is parsed by AddExtendChartExcuted as an SWChartType; a shape
        /// child's by AddTeachingShapeExecuted as the SWElementType that the edit area draws, one of
        /// the TEACHINGSHAPE1-33 that SWElementFactory makes an SWTeachingShape of.
        /// </summary>
        [Theory]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar")]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar")]
        public void ChartAndShapeChildrenNameTheirKinds(string file, string root)
        {
            var type = typeof(TalmeRen.Enumerates.SWElementType);
            var shapes = Enum.GetNames(type).Where(n => n.StartsWith("TEACHINGSHAPE")).Select(n => Enum.Parse(type, n));
            foreach (var child in Read(file, root).SelectMany(Children))
            {
                if (child.Command == "AddExtendChartCommand")
                    Enum.Parse(typeof(TalmeRen.Enumerates.SWChartType), child.ObjParameter.ToString());
                if (child.Command == "AddTeachingShapeCommand")
                    Assert.Contains(Enum.Parse(type, child.ObjParameter.ToString()), shapes);
            }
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
                bool shown = root == "SubjectToolBar" ? subject && (tool as ToolBarPicEntity).StrGroupName != null : common || subject;
                Assert.True(shown, $"{file} {tool.Id} {tool.Title}: {tool.HeadTitle}/{tool.StrSubjectName}");
            }
        }

        /// <summary>
        /// The customise windows list only IsRadio tools (and choosing a subject puts only those on
        /// the bar); a tool with children opens them in the popup instead.
        /// </summary>
        [Theory]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar")]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar")]
        public void EveryToolIsListedOrOpensItsChildren(string file, string root)
        {
            foreach (var tool in Read(file, root))
            {
                Assert.True(tool.IsRadio != Children(tool).Any(), $"{file} {tool.Id} {tool.Title}: IsRadio {tool.IsRadio}");
            }
        }
    }
}
