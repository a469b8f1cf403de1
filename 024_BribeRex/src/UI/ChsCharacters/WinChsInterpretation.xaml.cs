/*
 * Shows the readings and explanations of one Chinese character bound from an SWChsCharacter, and
 * in professional mode it can export them. Export fills a FlowDocument XAML template with the
 * character's fields and with the explanation from the selected tab. It then hands the resulting
 * XAML string to the designer page and closes the window.
 */
using MahApps.Metro.Controls;
using BribeRex.Common;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
 
namespace BribeRex.UI.ChsCharacters
{
    /// <summary>
    /// WinChsInterpretation.xaml 的交互逻辑
    /// </summary>
    public partial class WinChsInterpretation : MetroWindow
    {
        /// <summary>
        /// The FlowDocument template. Each %#Name#% token is replaced by plain string replacement
        /// in btnExport_Click, and %#Interpretation#% sits inside a Run, which the line-break
        /// handling there relies on.
        /// </summary>
        private const string strXAML = @"<FlowDocument PagePadding=""5,0,5,0"" AllowDrop=""True"" NumberSubstitution.CultureSource=""User"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""><Paragraph><Run FontFamily=""楷体"" FontWeight=""Bold"" FontSize=""86"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">%#StrCharacter#%</Run></Paragraph><Paragraph><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"" xml:space=""preserve""> </Run><Run FontFamily=""楷体"" FontSize=""24"" Foreground=""#FF262626"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">【拼音】：</Run><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">%#StrPinYinList#%</Run></Paragraph><Paragraph><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"" xml:space=""preserve""> </Run><Run FontFamily=""楷体"" FontSize=""24"" Foreground=""#FF262626"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">【五笔】：</Run><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">%#StrFivePen#%</Run></Paragraph><Paragraph><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"" xml:space=""preserve""> </Run><Run FontFamily=""楷体"" FontSize=""24"" Foreground=""#FF262626"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">【总笔画】：</Run><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">%#StrStrokeCount#%</Run></Paragraph><Paragraph><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"" xml:space=""preserve""> </Run><Run FontFamily=""楷体"" FontSize=""24"" Foreground=""#FF262626"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">【部外笔画】：</Run><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">%#StrNoRadicalStrokeCount#%</Run></Paragraph><Paragraph><Run FontFamily=""楷体"" FontWeight=""Bold"" FontSize=""45"" Background=""#00FFFFFF"" xml:lang=""zh-cn"" xml:space=""preserve""><Run.TextDecorations><TextDecoration Location=""Underline"" /></Run.TextDecorations></Run></Paragraph><Paragraph><Run FontFamily=""楷体"" FontWeight=""Bold"" FontSize=""45"" Background=""#00FFFFFF"" xml:lang=""zh-cn""><Run.TextDecorations><TextDecoration Location=""Underline"" /></Run.TextDecorations>%#Title#%</Run></Paragraph><Paragraph><Run FontFamily=""楷体""  FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">%#Interpretation#%</Run></Paragraph></FlowDocument>";
        public WinChsInterpretation(SWChsCharacter swChsCharacter)
        {         
            InitializeComponent();

            this.DataContext = swChsCharacter;
            // The export button is shown only when the application started in Professional mode.
            this.btnExport.Visibility = StartupManager.Instance.Mode == AppStartupMode.Professional ? Visibility.Visible : Visibility.Collapsed;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string str = string.Empty;

                SWChsCharacter swChsCharacter = this.DataContext as SWChsCharacter;
                string strContent = string.Empty;
                // Tab 0 exports the simple explanation under the basic title; any other tab
                // exports the detailed one.
                if (this.tbContent.SelectedIndex == 0)
                {
                    str = strXAML.Replace("%#Title#%", "基本释义");
                    strContent = swChsCharacter.StrSimple;
                }
                else
                {
                    str = strXAML.Replace("%#Title#%", "详细释义");
                    strContent = swChsCharacter.StrDetailed;
                }

                str = str.Replace("%#StrCharacter#%", swChsCharacter.StrCharacter);
                str = str.Replace("%#StrPinYinList#%", swChsCharacter.StrPinYinList);
                str = str.Replace("%#StrFivePen#%", swChsCharacter.StrFivePen);
                str = str.Replace("%#StrStrokeCount#%", swChsCharacter.StrStrokeCount);
                str = str.Replace("%#StrNoRadicalStrokeCount#%", swChsCharacter.StrNoRadicalStrokeCount);

                if (!string.IsNullOrEmpty(strContent))
                {
                    // Each "\r\n" closes the current Run, adds a LineBreak and opens a new Run
                    // with the same font settings, so the text stays inside Run elements. "a\r\nb"
                    // becomes "a</Run><LineBreak/><Run ...>b", and the template's own closing tag
                    // ends the last Run.
                    strContent = strContent.Replace("\r\n", @"</Run><LineBreak/><Run FontFamily=""楷体"" FontSize=""24"" Background=""#00FFFFFF"" xml:lang=""zh-cn"">");
                }

                str = str.Replace("%#Interpretation#%", strContent);

                // The window closes only after the designer page has accepted the XAML. Any
                // exception is shown in a message box, and the window then stays open.
                ServiceRegistry.DesignerPage.CreateTextItemByXML(str);
                this.Close();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
