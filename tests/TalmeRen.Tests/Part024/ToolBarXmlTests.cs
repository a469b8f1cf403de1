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
    /// ToolBarVM.GetTeachingToolBar and GetPrepareToolBar read them: every HeadTitle's ToolBar
    /// becomes one entry keyed by Id, a repeated Id silently replacing the earlier one.
    /// </summary>
    public class ToolBarXmlTests
    {
        private static XDocument Load(string name)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "024_BribeRex")))
                dir = dir.Parent;
            return XmlHelper.Instance.Load(Path.Combine(dir.FullName, "024_BribeRex", "Resources", "ToolBar", name));
        }

        [Theory]
        [InlineData("TeachingToolBar.xml", "TeachingToolBar")]
        [InlineData("PrepareToolBar.xml", "PrepareToolBar")]
        [InlineData("SubjectToolPicture.xml", "SubjectToolBar")]
        public void EveryToolReadsIntoItsOwnEntryWithItsCommand(string file, string root)
        {
            var tools = new Dictionary<int, TeachingToolBar>();
            int count = 0;
            foreach (var headTitle in XmlHelper.Instance.ReadXDocument(Load(file), root).Elements("HeadTitle"))
            {
                foreach (var element in headTitle.Elements("ToolBar"))
                {
                    var tool = new TeachingToolBar
                    {
                        HeadTitle = XmlHelper.Instance.XElementToString(headTitle, "Title"),
                        Id = XmlHelper.Instance.XElementToString(element, "Id").ToInt32(),
                        Title = XmlHelper.Instance.XElementToString(element, "Title"),
                        Command = XmlHelper.Instance.XElementToString(element, "Command"),
                        IsRadio = XmlHelper.Instance.XElementToString(element, "IsRadio").ToBool()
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
                        Assert.EndsWith("Command", childTool.Command);
                    }
                    tools[tool.Id] = tool;
                    count++;
                    Assert.False(string.IsNullOrEmpty(tool.HeadTitle));
                    Assert.False(string.IsNullOrEmpty(tool.Title));
                    Assert.EndsWith("Command", tool.Command);
                }
            }
            Assert.NotEmpty(tools);
            Assert.Equal(count, tools.Count);
        }

        /// <summary>
        /// The chart tool hands each child's ObjParameter to AddExtendChartExcuted, which parses it as
        /// an SWChartType; the curtain is a teaching tool.
        /// </summary>
        [Theory]
        [InlineData("PrepareToolBar.xml", "AddExtendChartCommand", "Column,Column,Lines,Pie")]
        [InlineData("TeachingToolBar.xml", "OpenCurtainCommand", "")]
        public void ChartAndCurtainToolsAreOnTheirBars(string file, string command, string parameters)
        {
            var elements = Load(file).Descendants().Where(e => (string)e.Attribute("Command") == command).ToList();
            Assert.Equal(parameters, string.Join(",", elements.Select(e => (string)e.Attribute("ObjParameter"))));
            foreach (var name in parameters.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                Enum.Parse(typeof(TalmeRen.Enumerates.SWChartType), name);
        }
    }
}
