using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Entity.Font;

namespace TalmeRen.Interface.Text
{
    /// <summary>
    /// A designer item that holds text and takes the text toolbar's formatting and the format
    /// brush.
    /// </summary>
    public interface ITextInputable
    {
        /// <summary>
        /// Called with the format at the caret when the text selection changes.
        /// </summary>
        Action<FontFormat> TextSelectionChangedCallBack { get; set; }

        void SetText(string text);

        void SetForeground(Color foreground);

        void SetFontSize(double fontSize);

        void SetFontFamily(string fontFamily);

        void SetTextBold(bool isBold);

        void SetTextItalic(bool isItalic);

        void SetTextUnderLine(bool isUnderLine);

        void SetTextAlignment(TextAlignment textAlignment);

        void ClearText();

        List<FontFormat> GetFontFormat();

        void SetIsFormatBrushMode(bool isBrushMode);

        void SetIsFormatBrushModeValid(bool isFormatBrushModeValid);

        /// <summary>
        /// The format the brush applies (a FontFormat), or null to drop it.
        /// </summary>
        void SetFormatBrush(object formatBrush);

        void ClearAllFormat();

        FontFormat GetFirstTextFontFormart();

        string GetDocument();
    }
}
