/*
 * Displays one QuestionDetail as a card and lets the user mark it selected. Setting the
 * QuestionData dependency property calls LoadData. LoadData turns the stem, answer, analysis and,
 * for choice questions, the option list from HTML into plain text, labelling options from A to G.
 * Clicking most of the card toggles Selected on the QuestionDetail and swaps the border and
 * background brushes, and the answer button shows or hides the answer and analysis. Html2Text and
 * FilterHtmlTag are standalone regex-based helpers.
 */
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using HtmlAgilityPack;
using TalmeRen.TestQuestion.Models;
using TalmeRen.TestQuestion.ViewModels;
using TalmeRen.TestQuestion.UI;
using TalmeRen.Utilities;

namespace TalmeRen.TestQuestion.UserControls
{
    /// <summary>
    /// UCQuestion.xaml 的交互逻辑
    /// </summary>
    public partial class UcQuestion : UserControl
    {
        public static readonly DependencyProperty QuestionDataProperty =
           DependencyProperty.Register("QuestionData", typeof(Object), typeof(UcQuestion), new PropertyMetadata(null, OnDataChanged));

        public EventHandler<Object> SelectedChanged;

        private Boolean showAnswer = false;

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not a QuestionDetail, including null, are ignored and the card keeps
            // its previous content.
            if (e.NewValue is QuestionDetail && d is UcQuestion)
            {
                QuestionDetail newDetail = e.NewValue as QuestionDetail;

                (d as UcQuestion).LoadData(newDetail);
            }
        }

        public Object QuestionData
        {
            get { return GetValue(QuestionDataProperty); }
            set { SetValue(QuestionDataProperty, value); }
        }

        private QuestionDetail qDetail { get; set; }

        public UcQuestion()
        {
            InitializeComponent();
        }

        public void LoadData(QuestionDetail detail)
        {
            try
            {
                // Kept so the mouse handlers can toggle Selected on the same object.
                qDetail = detail;
                string sTitle = HtmlToText(detail.stem);
                string sAnswer = HtmlToText(detail.answer);
                string sAnalysis = HtmlToText(detail.analysis);

                if (detail.choice_question)
                {
                    tbOptions.Visibility = Visibility.Visible;

                    if (detail.options != null)
                    {
                        try
                        {
                            // Options arrive as one bracketed list. The first item loses its
                            // opening bracket, and the last item loses three characters: the
                            // closing bracket plus the two-character line break that AppendLine in
                            // HtmlToText adds.
                            string htmlopts = HtmlToText(detail.options);
                            string[] strOpts = htmlopts.Split(',');
                            char[] chs = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G' };
                            // Without a comma the list is split on spaces instead: "[a b c]" gives
                            // A. a, B. b, C. c.
                            if (strOpts.Count() == 1)
                            {
                                string options = "";
                                int count = 0;
                                var arrs = strOpts[0].Split(' ');
                                for (int i = 0; i < arrs.Count(); i++)
                                {
                                    string opt = arrs[i];
                                    // count starts one lower for the first item, so the +1 below
                                    // yields index 0; a lone "[" token is skipped the same way, so
                                    // the next token still gets A.
                                    if (i == 0)
                                    {
                                        if (opt == "[")
                                        {
                                            count = count - 1;
                                            continue;
                                        }

                                        opt = opt.Substring(1);
                                        count = count - 1;
                                    }
                                    if (i == arrs.Count() - 1)
                                    {
                                        opt = opt.Substring(0, opt.Length - 3);
                                    }
                                    count = count + 1;
                                    options += (chs[count].ToString() + ". " + opt + "\n");
                                }
                                tbOptions.Text = options;
                            }

                            // Comma case: "[a,b,c]" gives A. a, B. b, C. c. chs has seven letters,
                            // so an eighth option throws, and the catch below leaves tbOptions
                            // unchanged.
                            if (strOpts.Count() > 1)
                            {
                                string options = "";
                                for (int i = 0; i < strOpts.Count(); i++)
                                {
                                    string opt = strOpts[i];
                                    if (i == 0)
                                    {
                                        opt = opt.Substring(1);
                                    }
                                    if (i == strOpts.Count() - 1)
                                    {
                                        opt = opt.Substring(0, opt.Length - 3);
                                    }
                                    options += (chs[i].ToString() + ". " + opt + "\n");
                                }
                                tbOptions.Text = options;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }

                tbType.Text = detail.num.ToString() + ". " + detail.type;
                tbContent.Text = sTitle;
                tbAnalysis.Text = sAnalysis;
                tbAnswer.Text = "【答案】 " + sAnswer;
            }
            catch (Exception ex)
            {
                // Failures are only logged; controls not yet assigned when the exception occurs
                // keep their previous text.
                ConsoleHelper.WriteLine(ex.Message);            
            }
        }

        private string HtmlToOptions(string html)
        {
            return "";
        }

        private string HtmlToText(string html)
        {
            if (html == null)
                return "";

            // An input element that follows a line break becomes a three-underscore blank before
            // parsing, so fill-in gaps survive as text.
            string pattern = @"\n<input[^>]+>";
            html = Regex.Replace(html, pattern, "___");
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            HtmlAgilityPack.HtmlNode docNode = doc.DocumentNode;
            var sb = new StringBuilder();
            // Only leaf nodes contribute text, each trimmed and written on its own line; empty
            // elements such as br add nothing, while whitespace-only text adds an empty line.
            foreach (var node in docNode.DescendantsAndSelf())
            {
                if (node.HasChildNodes) continue;
                var text = node.InnerText;
                if (!string.IsNullOrEmpty(text)) sb.AppendLine(text.Trim());
            }
            // "&nbsp;" is still literal in InnerText, so it is replaced here after extraction.
            return sb.ToString().Replace("&nbsp;", " ");
        }
        

        public static string Html2Text(string htmlStr)
        {
            if (string.IsNullOrEmpty(htmlStr))
                return "";

            // Works purely with regexes. Style and script blocks go first, a newline-preceded
            // input becomes six underscores, then every other tag is stripped, double quotes are
            // removed and &nbsp; becomes a space.
            string regExStyle = @"<style[^>]*?>[\s\S]*?<\/style>";
            string regExScript = @"<script[^>]*?>[\s\S]*?<\/script>";
            string regExInput = @"\n<input[^>]+>";
            string regExHtml = @"<[^>]+>";
            htmlStr = Regex.Replace(htmlStr, regExStyle, "");
            htmlStr = Regex.Replace(htmlStr, regExScript, "");
            htmlStr = Regex.Replace(htmlStr, regExInput, "______");
            htmlStr = Regex.Replace(htmlStr, regExHtml, "");

            htmlStr = htmlStr.Replace("\"", "");
            htmlStr = htmlStr.Replace("\"", "");
            htmlStr = htmlStr.Replace("&nbsp;", " ");
            return htmlStr;
        }

        public static string FilterHtmlTag(string s)
        {
            return Regex.Replace(s, @"<[^>]*>", match =>
            {
                String mStr = match.ToString();

                // Only tags that are exactly p or br, or that start with img, are kept,
                // case-insensitively: <P> and <img src=a> stay, while </p>, <br/> and <p class=x>
                // are removed.
                Regex reg = new Regex("^<(p|br|img.*)>$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                if (reg.IsMatch(mStr))
                {
                    return mStr;
                }

                return "";
            });
        }

        private void QueryAnswer_Click(object sender, RoutedEventArgs e)
        {
            if (showAnswer)
            {
                btnQueryTxt.Text = "查看答案";
                showAnswer = false;
                tbAnalysis.Visibility = Visibility.Collapsed;
                tbAnswer.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnQueryTxt.Text = "收起答案";
                showAnswer = true;
                tbAnalysis.Visibility = Visibility.Visible;
                tbAnswer.Visibility = Visibility.Visible;
            }
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click toggles selection unless it lands in the top 30 pixels between 30 and 130
            // pixels from the right edge. With width 400, a click at (300, 10) has right 100 and
            // is ignored, while one at (380, 10) has right 20 and toggles.
            Point pt = e.GetPosition(this);
            double right = this.ActualWidth - pt.X;
            double top = pt.Y;
            if (right >130 || top >30|| (right < 30 && top < 30))
            {
                // Setting Selected raises a change notification; unselecting restores the plain
                // border brush and a transparent background.
                if(qDetail.Selected)
                {
                    cbSelect.IsChecked = false;
                    qDetail.Selected = false;

                    plborder.Background = Brushes.Transparent;
                    plborder.BorderBrush = this.FindResource("C31_Brush") as SolidColorBrush;
                }
                else
                {
                    cbSelect.IsChecked = true;
                    qDetail.Selected = true;
                    plborder.Background = this.FindResource("C1A1_Brush") as SolidColorBrush;
                    plborder.BorderBrush = this.FindResource("C1_Brush") as SolidColorBrush;
                }            
            }
        }

        private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Hover always shows the highlight border; MouseLeave resets it only for unselected
            // questions, so a selected card keeps it.
            plborder.BorderBrush = this.FindResource("C1_Brush") as SolidColorBrush;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if(!qDetail.Selected)
                plborder.BorderBrush = this.FindResource("C31_Brush") as SolidColorBrush;
        }
    }
}
