/*
 * Renders a list of text-art parameters into one DrawingVisual hosted by this element. Draw stores
 * the list in LstParam, then DrawTextArt reopens the visual and, for each entry, builds a
 * FormattedText with its brush and optional underline, and hands it to an outline, shadow or
 * reflection routine chosen by ArtStyle. LstParam only holds the list for the length of one Draw
 * call: it is cleared and set to null afterwards. Exceptions are passed to
 * ShowMessageBox.ShowError and are not rethrown.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace TalmeRen.ExRichTextBox.Controls
{
    public class TextArtView : FrameworkElement
    {
        /// <summary>
        /// 将文字通过参数绘画为一个对象
        /// </summary>
        internal DrawingVisual TextArtVisual;
        /// <summary>
        /// 艺术字符的绘制参数集合
        /// </summary>
        internal List<TextArtParam> LstParam { get; set; }
        public TextArtView()
        {
            // The single visual is registered as a child here, and GetVisualChild and
            // VisualChildrenCount report only this one object.
            AddVisualChild(TextArtVisual = new DrawingVisual());
        }
        /// <summary>
        /// 获取指定序号的子可视化对象。
        /// </summary>
        /// <param name="index">整数，表示一个要返回的 System.Windows.Media.Visual 子对象的索引。</param>
        /// <returns>System.Windows.Media.Visual，表示指定索引位置的子可视化对象。</returns>
        protected override Visual GetVisualChild(int index)
        {
            // The index is ignored, which matches the child count of 1.
            return TextArtVisual;
        }
        /// <summary>
        /// 获取 System.Windows.Media.VisualCollection 中可视化子元素的数目。
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// 绘制艺术字体
        /// </summary>
        /// <param name="lstParam">艺术字符的参数集合</param>
        internal void Draw(List<TextArtParam> lstParam)
        {
            try
            {
                // DrawTextArt reads its input from this property, so it must be set before the
                // call.
                LstParam = lstParam;
                DrawTextArt();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
            finally
            {
                // Clear runs on the same List instance the caller passed in, so the caller's list
                // is empty after every Draw, whether or not drawing failed.
                LstParam?.Clear();
                LstParam = null;
            }
        }
        /// <summary>
        /// 绘制艺术字
        /// </summary>
        private void DrawTextArt()
        {
            // RenderOpen discards the visual's previous content, so with a null list the early
            // return leaves the visual blank.
            using (DrawingContext dc = TextArtVisual.RenderOpen())
            {
                if (LstParam == null)
                {
                    return;
                }
                foreach (TextArtParam param in LstParam)
                {
                    // Foreground must be a colour string ColorConverter accepts; an invalid one
                    // throws, which ends the loop and is reported by Draw.
                    SolidColorBrush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(param.Foreground));
                    // Culture and flow direction are fixed, so layout does not follow the system
                    // culture.
                    FormattedText formattedText = new FormattedText(
                        param.Text,
                        CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface(param.FontFamily, param.FontStyle, param.FontWeight, param.FontStretch), param.FontSize, brush);
                    if (param.UnderLine)
                    {
                        TextDecorationCollection collection = new TextDecorationCollection();
                        collection.Add
                            (
                                new TextDecoration
                                {
                                    Location = TextDecorationLocation.Underline
                                }
                            );
                        formattedText.SetTextDecorations(collection);
                    }
                    // Any ArtStyle not listed here draws nothing for that entry, though its
                    // FormattedText is still built.
                    switch (param.ArtStyle)
                    {
                        case SWArtStyle.Outline111Arts:
                        case SWArtStyle.Outline123Arts:
                        case SWArtStyle.OutlineArts:
                            //描边
                            DrawOutline(formattedText, param, dc, brush);
                            break;
                        case SWArtStyle.ShadowArt111SA:
                        case SWArtStyle.ShadowArt123SA:
                        case SWArtStyle.ShadowArtSA:
                            //添加阴影
                            DrawShadow(formattedText, param, dc, brush);
                            break;
                        case SWArtStyle.InvertedArtsDaoQing:
                        case SWArtStyle.InvertedArtsDaoRong:
                        case SWArtStyle.InvertedArtsDaoZhong:
                            //添加艺术效果 倒影
                            DrawInverted(formattedText, param, dc, brush);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 绘制描边效果
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="param"></param>
        /// <param name="drawingContext"></param>
        /// <param name="stroke"></param>
        private void DrawOutline(FormattedText formattedText, TextArtParam param, DrawingContext drawingContext, Brush stroke)
        {
            // The glyph shapes are filled white and edged with a 1-unit pen in the foreground
            // colour, so the text colour appears only as an outline.
            Geometry geometry = formattedText.BuildGeometry(new Point(param.Point.X, param.Point.Y));
            drawingContext.DrawGeometry(Brushes.White, new Pen(stroke, 1), geometry);
        }
        /// <summary>
        /// 绘制阴影效果
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="param"></param>
        /// <param name="drawingContext"></param>
        /// <param name="stroke"></param>
        private void DrawShadow(FormattedText formattedText, TextArtParam param, DrawingContext drawingContext, Brush stroke)
        {
            SolidColorBrush sb = new SolidColorBrush();
            double x = param.Point.X;
            double y = param.Point.Y;
            // Each shadow style has its own fixed colour string and offset: for a point of (10,
            // 20), the first two styles draw the shadow at (13, 23) and ShadowArtSA at (7, 23).
            switch (param.ArtStyle)
            {
                case SWArtStyle.ShadowArt111SA:
                    sb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3A253C51"));
                    x = x + 3;
                    y = y + 3;
                    break;
                case SWArtStyle.ShadowArt123SA:
                    sb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3A254C2E"));
                    x = x + 3;
                    y = y + 3;
                    break;
                case SWArtStyle.ShadowArtSA:
                    sb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3A493E25"));
                    x = x - 3;
                    y = y + 3;
                    break;
            }
            // The shadow is drawn first so the upright text drawn next covers it.
            Geometry geometry = formattedText.BuildGeometry(new Point(x, y));
            drawingContext.DrawGeometry(sb, new Pen(), geometry);
            geometry = formattedText.BuildGeometry(new Point(param.Point.X, param.Point.Y));
            // The text itself is filled with the foreground brush and edged with a thin gray line.
            drawingContext.DrawGeometry(stroke, new Pen(Brushes.Gray, 0.3), geometry);
        }
        /// <summary>
        /// 绘制倒影效果
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="param"></param>
        /// <param name="drawingContext"></param>
        /// <param name="stroke"></param>
        private void DrawInverted(FormattedText formattedText, TextArtParam param, DrawingContext drawingContext, Brush stroke)
        {
            // The upright text is drawn at the parameter point before the reflection is built.
            Geometry backgroundGeo = formattedText.BuildGeometry(new Point(param.Point.X, param.Point.Y));
            drawingContext.DrawGeometry(stroke, new Pen(), backgroundGeo);
            //倒影部分
            Geometry fmtTextGeo = formattedText.BuildGeometry(new Point(0, 0)).CloneCurrentValue();
            Matrix matrix = new Matrix();
            // Scale then Translate gives (x, y) → (x + offsetX, offsetY − y): the glyphs are
            // mirrored upside down below the baseline of the original.
            matrix.Scale(1, -1);
            double offsetX = param.Point.X;
            double offsetY = 0;
            // For a single punctuation character with Point.Y 20 and Height 30, offsetY is 20 + 60
            // = 80, so the flipped rows 0..30 land at 80..50.
            if (formattedText.Text.ToCharArray().Length == 1 && char.IsPunctuation(formattedText.Text.ToCharArray()[0]))
            {
                //简单处理：当艺术字符为一个标点符号时
                //则标点符号的倒影区域为其本身的Y轴 切换到标点符号的Y轴+标点符号字体高度的 两倍
                offsetY = param.Point.Y + (formattedText.Height * 2);
            }
            else
            {
                //艺术字体符号的Y轴  + 艺术字符的高度 +艺术字符的字体高度
                offsetY = param.Point.Y + formattedText.Height + fmtTextGeo.GetRenderBounds(new Pen()).Height + 10;
            }
            matrix.Translate(offsetX, offsetY);
            fmtTextGeo.Transform = new MatrixTransform(matrix);
            // The cast needs a SolidColorBrush; DrawTextArt always passes one.
            var colorValue = ((SolidColorBrush)stroke).Color;
            LinearGradientBrush lgBrush = new LinearGradientBrush();
            //渐变方向
            lgBrush.EndPoint = new Point(0.5, 1);
            lgBrush.StartPoint = new Point(0.5, 0);
            lgBrush.GradientStops.Add(new GradientStop(Color.FromArgb(127, colorValue.R, colorValue.G, colorValue.B), 0.0));
            lgBrush.GradientStops.Add(new GradientStop(Color.FromArgb(15, colorValue.R, colorValue.G, colorValue.B), 0.4));
            lgBrush.GradientStops.Add(new GradientStop(Color.FromArgb(0, colorValue.R, colorValue.G, colorValue.B), 1.0));
            drawingContext.DrawGeometry(lgBrush, new Pen(), fmtTextGeo);
        }
    }
}
