/*
 * Shows one SWPoetry item in a tabbed window, with translation, annotation, appreciation and
 * author detail each on their own tab. The constructor keeps the poem in a WeakReference, takes
 * the title from it and selects the starting tab. OnApplyTemplate then collapses every tab whose
 * text is null or empty. Each scroll viewer's Loaded handler turns its HTML field into XAML,
 * parses it into a Section and styles the document. Exceptions in those handlers are swallowed,
 * and the viewer then keeps whatever document it had.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Utilities;


namespace BribeRex.UI.Poetry
{
    /// <summary>
    /// WinAuthor.xaml 的交互逻辑
    /// </summary>
    public partial class WinAuthor
    {
        /// <summary>
        /// Members are declared in tab order, so each maps to tab index 0 through 3 in the switch
        /// below.
        /// </summary>
        public enum DefaultTabItem
        {
            /// <summary>
            /// 默认为译文选项卡
            /// </summary>
            Translation,
            /// <summary>
            /// 默认为注释选项卡
            /// </summary>
            Annotation,
            /// <summary>
            /// 默认为赏析选项卡
            /// </summary>
            Appreciation,
            /// <summary>
            /// 默认为作者选项卡
            /// </summary>
            Author,
        }

        /// <summary>
        /// Every read casts Target back with "as SWPoetry", so all members rely on the object
        /// stored by the constructor.
        /// </summary>
        System.WeakReference wr = new System.WeakReference(null);

        public WinAuthor(SWPoetry swElement,DefaultTabItem defaultTabItem= DefaultTabItem.Translation)
        {
            this.InitializeComponent();
            this.wr.Target = swElement;
            this.Title = swElement.Title;
            switch (defaultTabItem)
            {
                case DefaultTabItem.Translation:
                    this.tbContent.SelectedIndex = 0;
                    break;
                case DefaultTabItem.Annotation:
                    this.tbContent.SelectedIndex = 1;
                    break;
                case DefaultTabItem.Appreciation:
                    this.tbContent.SelectedIndex = 2;
                    break;
                case DefaultTabItem.Author:
                    this.tbContent.SelectedIndex = 3;
                    break;
                // Reached only by an enum value cast from an integer outside the four names, which
                // falls back to the first tab.
                default:
                    this.tbContent.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Visibility is decided once the template is applied, using the same fields the Loaded
        /// handlers render.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The same null-or-empty test is repeated for Annotation/ti1, Appreciation/ti2 and
            // AuthorDetail/ti3.
            if(string.IsNullOrEmpty((this.wr.Target as SWPoetry).Translation))
            {
                this.ti0.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.ti0.Visibility = Visibility.Visible;
            }
            if (string.IsNullOrEmpty((this.wr.Target as SWPoetry).Annotation))
            {
                this.ti1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.ti1.Visibility = Visibility.Visible;
            }
            if (string.IsNullOrEmpty((this.wr.Target as SWPoetry).Appreciation))
            {
                this.ti2.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.ti2.Visibility = Visibility.Visible;
            }
            if (string.IsNullOrEmpty((this.wr.Target as SWPoetry).AuthorDetail))
            {
                this.ti3.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.ti3.Visibility = Visibility.Visible;
            }
        }



        /// <summary>
        /// A new FlowDocument is built on every Loaded event. An empty Translation still yields an
        /// empty but styled document.
        /// </summary>
        private void fdsv0_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FlowDocument doc = new FlowDocument();
                if (!string.IsNullOrEmpty((this.wr.Target as SWPoetry).Translation))
                {
                    // Exact "<Paragraph />" text is removed from the converter output before
                    // parsing. The cast needs the parsed root to be a Section; any other root
                    // throws InvalidCastException, which the catch below absorbs.
                    doc.Blocks.Add((Section)System.Windows.Markup.XamlReader.Parse(HtmlToXamlHelper.Instance
                        .ConvertHtmlToXaml((this.wr.Target as SWPoetry).Translation, false).Replace("<Paragraph />", "")));
                }
                // These are attached inherited properties, so the blocks in the document take this
                // font, color and size unless they set their own.
                TextElement.SetFontFamily(doc, (FontFamily)new FontFamilyConverter().ConvertFromString("KaiTi"));
                TextElement.SetForeground(doc, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#464646")));
                TextElement.SetFontSize(doc, 18);
                // The document is assigned last, so the viewer only changes once conversion,
                // parsing and styling have all succeeded.
                this.fdsv0.Document = doc;
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Same steps as fdsv0_Loaded, using Annotation for fdsv1.
        /// </summary>
        private void fdsv1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FlowDocument doc = new FlowDocument();
                if (!string.IsNullOrEmpty((this.wr.Target as SWPoetry).Annotation))
                {
                    doc.Blocks.Add((Section)System.Windows.Markup.XamlReader.Parse(HtmlToXamlHelper.Instance
                        .ConvertHtmlToXaml((this.wr.Target as SWPoetry).Annotation, false).Replace("<Paragraph />", "")));
                }
                TextElement.SetFontFamily(doc, (FontFamily)new FontFamilyConverter().ConvertFromString("KaiTi"));
                TextElement.SetForeground(doc, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#464646")));
                TextElement.SetFontSize(doc, 18);
                this.fdsv1.Document = doc;
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Same steps as fdsv0_Loaded, using Appreciation for fdsv2.
        /// </summary>
        private void fdsv2_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FlowDocument doc = new FlowDocument();
                if (!string.IsNullOrEmpty((this.wr.Target as SWPoetry).Appreciation))
                {
                    doc.Blocks.Add((Section)System.Windows.Markup.XamlReader.Parse(HtmlToXamlHelper.Instance
                        .ConvertHtmlToXaml((this.wr.Target as SWPoetry).Appreciation, false).Replace("<Paragraph />", "")));
                }
                TextElement.SetFontFamily(doc, (FontFamily)new FontFamilyConverter().ConvertFromString("KaiTi"));
                TextElement.SetForeground(doc, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#464646")));
                TextElement.SetFontSize(doc, 18);
                this.fdsv2.Document = doc;
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Same steps as fdsv0_Loaded, using AuthorDetail for fdsv3.
        /// </summary>
        private void fdsv3_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FlowDocument doc = new FlowDocument();
                if (!string.IsNullOrEmpty((this.wr.Target as SWPoetry).AuthorDetail))
                {
                    doc.Blocks.Add((Section)System.Windows.Markup.XamlReader.Parse(HtmlToXamlHelper.Instance
                        .ConvertHtmlToXaml((this.wr.Target as SWPoetry).AuthorDetail, false).Replace("<Paragraph />", "")));
                }
                TextElement.SetFontFamily(doc, (FontFamily)new FontFamilyConverter().ConvertFromString("KaiTi"));
                TextElement.SetForeground(doc, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#464646")));
                TextElement.SetFontSize(doc, 18);
                this.fdsv3.Document = doc;
            }
            catch
            {
                
            }
        }
    }
}
