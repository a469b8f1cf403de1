/*
 * Shows a question element as plain text blocks and sizes the element to fit the text. LoadSource,
 * run from SetDynamicAssignment, flattens the question, option, answer and analysis HTML through
 * HtmlToText and reletters choice options A, B, C and onward. Once the item is loaded, FontSize
 * and ShowAnswer changes on the SWQuestion go through UpdateFontSize. That method remeasures each
 * visible block, sets DblHeight and records a history entry as a pair of JSON snapshots.
 * preElement holds the last snapshot, and recoverflag stops recording while RecoveryByElement
 * restores a state.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using System.Text;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// QuestionItem.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionItem : MaskableDesignerItem
    {
        /// <summary>
        /// JSON snapshot of the element as of the last recorded change. It stays null until Loaded,
        /// so no history is written before then.
        /// </summary>
        string preElement;
        /// <summary>
        /// True only while RecoveryByElement copies values, so that changes it causes are not
        /// recorded as new history.
        /// </summary>
        private bool recoverflag;

        public QuestionItem(SWQuestion sWQuestion)
        {
            this.InitializeComponent();
            this.SwElement = sWQuestion;
            this.SetBinding();
            this.Loaded += QuestionItem_Loaded;
        }

        private void QuestionItem_Loaded(object sender, RoutedEventArgs e)
        {
            var sWQuestion = SwElement as SWQuestion;
            double size = sWQuestion.FontSize;
            UpdateFontSize(size);
            // Finds the key whose value equals the current FontSize, then takes that key's
            // position among all keys. If the second key maps to the current size, FontIndex
            // becomes 1.
            double fontSizeKey = sWQuestion.FontSizeCollection.FirstOrDefault(x => x.Value == sWQuestion.FontSize).Key;
            int index = Array.IndexOf(sWQuestion.FontSizeCollection.Keys.ToArray(), fontSizeKey);
            sWQuestion.FontIndex = index;
            // The handler is attached only after FontIndex is set, so change events raised above
            // do not reach it.
            sWQuestion.PropertyChanged += QuestionItem_PropertyChanged;

            // The snapshot is taken last, so the UpdateFontSize call above records nothing.
            this.preElement = JsonHelper.ToJson(SwElement);
        }

        /// <summary>
        /// A FontSize change and a ShowAnswer change both trigger a full remeasure at the current
        /// font size.
        /// </summary>
        private void QuestionItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FontSize")
            {
                var size = (SwElement as SWQuestion).FontSize;                
                UpdateFontSize(size);
            }else if(e.PropertyName=="ShowAnswer")
            {
                var size = (SwElement as SWQuestion).FontSize;
                UpdateFontSize(size);
            }
        }

        private void UpdateFontSize(double size)
        {
            this.tbContent.FontSize = size;
            this.tbOptions.FontSize = size;
            this.tbAnalysis.FontSize = size;
            this.tbAnswer.FontSize = size;

            // Height is the sum of the visible blocks, plus 30 when the answer shows, plus 80.
            // With content 40 and answer 20 visible, DblHeight = 40 + 20 + 30 + 80 = 170.
            double totalHeight = 0d;
            tbContent.Height = CaculateDirectHeight(tbContent.Text, this.Width, size);
            totalHeight += tbContent.Height;
            if (tbOptions.Visibility == Visibility.Visible)
            {
                tbOptions.Height = CaculateDirectHeight(tbOptions.Text, this.Width, size);
                totalHeight += tbOptions.Height;
            }
            if (tbAnalysis.Visibility == Visibility.Visible)
            {
                tbAnalysis.Height = CaculateDirectHeight(tbAnalysis.Text, this.Width, size);
                totalHeight += tbAnalysis.Height;
            }
            if (tbAnswer.Visibility == Visibility.Visible)
            {
                tbAnswer.Height = CaculateDirectHeight(tbAnswer.Text, this.Width, size);
                totalHeight += tbAnswer.Height + 30;
            }
            SwElement.DblHeight = totalHeight + 80;
            // The selection decorator is refreshed so its frame follows the new height.
            ServiceRegistry.DesignerCanvas.UpdateSelectorDecorator();

            //记录历史
            if (this.preElement != null && !recoverflag)
            {
                // The stored snapshot is the old state and the new JSON is the new state. The
                // snapshot then advances, so the next change is compared against this one.
                string newElement = JsonHelper.ToJson(SwElement);
                QuestionOperaterParam param = new QuestionOperaterParam();
                param.ID = SwElement.ID;
                param.OldAttribute = this.preElement;
                param.NewAttribute = newElement;
                ServiceRegistry.HistoryHelper.AddHistory(param);
                this.preElement = newElement;
            }
        }


        /// <summary>
        /// Measures a throwaway wrapping TextBlock at the given width with unlimited height. Its
        /// arranged height is the height the wrapped text needs.
        /// </summary>
        private double CaculateDirectHeight(string content, double constrainwidth, double fontsize)
        {
            TextBlock textBlock = new TextBlock()
            {
                Text = content,
                TextWrapping = TextWrapping.Wrap,
                FontSize = fontsize
            };
            textBlock.Measure(new System.Windows.Size(constrainwidth, Double.PositiveInfinity));
            textBlock.Arrange(new System.Windows.Rect(textBlock.DesiredSize));
            return textBlock.ActualHeight;
        }

        /// <summary>
        /// Restores width, font index and answer visibility from a saved copy. Any UpdateFontSize
        /// these setters trigger runs while recoverflag is set, so it adds no history.
        /// </summary>
        public void RecoveryByElement(SWQuestion requestion)
        {
            recoverflag = true;

            var sWQuestion = SwElement as SWQuestion;
            sWQuestion.DblWidth = requestion.DblWidth;
            sWQuestion.FontIndex = requestion.FontIndex;
            sWQuestion.ShowAnswer= requestion.ShowAnswer;

            // The flag is cleared before the snapshot is refreshed, so the next real edit is
            // compared against the restored state.
            recoverflag = false;
            if (this.preElement != null)
            {
                this.preElement = JsonHelper.ToJson(SwElement);
            }
        }

        public override Size GetDefaultSize()
        {
            return new Size(700, 400);
        }

        /// <summary>
        /// Fills the text blocks from the question. Any exception, including one from parsing
        /// malformed options, is shown in an error dialog instead of being thrown.
        /// </summary>
        private void LoadSource()
        {
            try
            {
                var sWQuestion = SwElement as SWQuestion;

                string content = this.HtmlToText(sWQuestion.question);
                string answer = this.HtmlToText(sWQuestion.answer);
                string analysis = this.HtmlToText(sWQuestion.analysis);

                // tbOptions is made visible only for choice questions; otherwise its visibility is
                // left as it was.
                if (sWQuestion.choice)
                {
                    this.tbOptions.Visibility = Visibility.Visible;
                    var optionsText = this.HtmlToText(sWQuestion.options);
                    // A comma-free option string produces one token and is parsed by spaces below;
                    // otherwise each comma-separated token is one option.
                    string[] optionTexts = optionsText.Split(',');
                    char[] option = new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G' };

                    if (optionTexts.Count() == 1)
                    {
                        string xuanxiang = "";
                        // optionIndex starts at 0 and is raised before use; the first token lowers
                        // it first, so lettering starts at A.
                        int optionIndex = 0;
                        string[] spaceParts = optionTexts[0].Split(' ');

                        for (int i = 0; i < spaceParts.Count(); i++)
                        {
                            string optionText = spaceParts[i];
                            if (i == 0)
                            {
                                // A lone "[" as the first token is skipped, and optionIndex drops
                                // to -1 so the next option is lettered A.
                                if (optionText == "[")
                                {
                                    optionIndex--;
                                    continue;
                                }
                                else
                                {
                                    // The first token loses its first character.
                                    optionText = optionText.Substring(1);
                                    optionIndex--;
                                }
                            }

                            if (i == spaceParts.Count() - 1)
                            {
                                // The last token loses its final three characters before it is
                                // lettered.
                                optionText = optionText.Substring(0, optionText.Length - 3);
                            }
                            optionIndex = optionIndex + 1;
                            xuanxiang = xuanxiang + option[optionIndex] + ". " + optionText + "\n";
                        }
                        this.tbOptions.Text = xuanxiang;
                    }

                    // For tokens "Xa", "b" and "cYYY", the first drops X and the last drops YYY,
                    // giving "A. a", "B. b" and "C. c" on separate lines.
                    if (optionTexts.Count() > 1)
                    {
                        string xuanxiang = "";

                        for (int i = 0; i < optionTexts.Count(); i++)
                        {
                            string optionText = optionTexts[i];
                            if (i == 0)
                            {
                                optionText = optionText.Substring(1);
                            }

                            if (i == optionTexts.Count() - 1)
                            {
                                optionText = optionText.Substring(0, optionText.Length - 3);
                            }
                            // Letters come from the fixed A–G array by position, so each option is
                            // lettered by its index.
                            xuanxiang = xuanxiang + option[i] + ". " + optionText + "\n";
                        }
                        this.tbOptions.Text = xuanxiang;
                    }
                }
                this.tbType.Text = sWQuestion.type;
                this.tbContent.Text = content;
                this.tbAnalysis.Text = analysis;
                // The answer line always carries the 【答案】 prefix, even when the answer is empty.
                this.tbAnswer.Text = "【答案】 " + answer;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Flattens HTML to text with one line per text-bearing leaf node. A null input gives an
        /// empty string.
        /// </summary>
        private string HtmlToText(string html)
        {
            if (html == null)
            {
                return "";
            }
            string pattern = "\n<input[^>]+>";
            // Each input tag preceded by a newline is replaced by three underscores before
            // parsing.
            html = Regex.Replace(html, pattern, "___");

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);

            HtmlNode root = doc.DocumentNode;
            StringBuilder textBuilder = new StringBuilder();

            // Only leaf nodes are read, so text is not repeated through the InnerText of parent
            // elements. Each leaf is trimmed and written on its own line.
            foreach (var node in root.DescendantsAndSelf())
            {
                if (!node.HasChildNodes)
                {
                    string text = node.InnerText;
                    if (!string.IsNullOrEmpty(text))
                        textBuilder.AppendLine(text.Trim());
                }
            }

            // Any &nbsp; entity left in the collected text becomes an ordinary space.
            return textBuilder.ToString().Replace("&nbsp;", " ");
        }

        public override void SetDynamicAssignment()
        {
            // Rebuilds all displayed text from the current element; base.SetDynamicAssignment is
            // not called here.
            LoadSource();
        }

    }
}
