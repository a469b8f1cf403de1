// Stand-in for the O2S PDF page renderer (O2S.Components.PDFRender4NET.PDFFile), a renderer no registry here
// serves. It is not a PDF renderer: Open reads the file and counts its pages from the "/Type /Page" objects,
// and GetPageImage gives a blank white page of A4 proportions at the requested DPI. A file that is missing or
// is not a PDF makes Open throw, as the renderer does.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace O2S.Components.PDFRender4NET
{
    public class PDFFile : IDisposable
    {
        private const double PageWidthInches = 8.27;
        private const double PageHeightInches = 11.69;
        private static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![a-zA-Z])");

        public int PageCount { get; private set; }

        private PDFFile()
        {
        }

        public static PDFFile Open(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
            if (!text.StartsWith("%PDF-"))
            {
                throw new InvalidDataException("Not a PDF file: " + path);
            }
            return new PDFFile { PageCount = PageObject.Matches(text).Count };
        }

        public Bitmap GetPageImage(int pageIndex, float dpi)
        {
            if (pageIndex < 0 || pageIndex >= PageCount)
            {
                throw new ArgumentOutOfRangeException("pageIndex");
            }
            Bitmap page = new Bitmap((int)(PageWidthInches * dpi), (int)(PageHeightInches * dpi));
            page.SetResolution(dpi, dpi);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
            }
            return page;
        }

        public void Dispose()
        {
        }
    }
}
