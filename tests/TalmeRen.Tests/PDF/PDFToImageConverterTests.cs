/*
 * Feeds PDFToImageConverter minimal PDFs written on the fly and records its events in order, along
 * with the image path each ProgressEvent reports. A successful run raises InitEvent with the page
 * count, one ProgressEvent per page converted, then CompleteEvent; a file that cannot be opened
 * raises only ErrorEvent. Each test gets its own temp folder and converter, and Dispose removes
 * the reported images and the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using TalmeRen.PDF;
using Xunit;

namespace TalmeRen.Tests.PDF
{
    public class PDFToImageConverterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "Part017_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> events = new List<string>();
        private readonly List<string> images = new List<string>();
        private readonly PDFToImageConverter converter = new PDFToImageConverter();

        public PDFToImageConverterTests()
        {
            Directory.CreateDirectory(dir);
            converter.InitEvent += count => events.Add("init " + count);
            converter.ProgressEvent += path => { events.Add("progress"); images.Add(path); };
            converter.CompleteEvent += () => events.Add("complete");
            converter.ErrorEvent += ex => events.Add("error " + ex.GetType().Name);
        }

        public void Dispose()
        {
            // The converter joins folder and name with a backslash, so off Windows the images sit
            // beside the folder; each is removed by the path the converter reported.
            foreach (string image in images.Where(File.Exists))
            {
                File.Delete(image);
            }
            Directory.Delete(dir, true);
        }

        private string WritePdf(int pages)
        {
            // The file has no cross-reference table and its pages have no content; the tests rely
            // on the converter reading the page count from it anyway.
            var pdf = new StringBuilder("%PDF-1.4\n1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n");
            pdf.Append("2 0 obj << /Type /Pages /Count " + pages + " >> endobj\n");
            for (int i = 0; i < pages; i++)
            {
                // Page objects are numbered from 3, after the catalog (1) and the page tree (2),
                // and each names object 2 as its parent.
                pdf.Append(3 + i).Append(" 0 obj << /Type /Page /Parent 2 0 R >> endobj\n");
            }
            pdf.Append("%%EOF\n");
            string path = Path.Combine(dir, "doc.pdf");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            return path;
        }

        private string Output => Path.Combine(dir, "out");

        [Fact]
        public void ConvertsEveryPageInOrderThenCompletes()
        {
            converter.ConvertPDF2Image(WritePdf(3), Output, ImageFormat.Png, 10, "page");

            Assert.Equal(new[] { "init 3", "progress", "progress", "progress", "complete" }, events);
            // Images are named name-page.format, with pages counted from 1; Substring drops the
            // output folder and one separator character.
            Assert.Equal(new[] { "page-1.Png", "page-2.Png", "page-3.Png" }, images.Select(i => i.Substring(Output.Length + 1)));
            Assert.All(images, i => Assert.True(File.Exists(i)));
            Assert.True(Directory.Exists(Output));
        }

        /// <summary>
        /// 4 and 2 are swapped to give pages 2 to 4, 99 is cut back to the last page, 5, -999 is
        /// raised to page 1, and 0 with -5 converts every page.
        /// </summary>
        [Theory]
        [InlineData(4, 2, new[] { 2, 3, 4 })]
        [InlineData(3, 99, new[] { 3, 4, 5 })]
        [InlineData(0, -5, new[] { 1, 2, 3, 4, 5 })]
        [InlineData(-999, 2, new[] { 1, 2 })]
        public void PageRangeIsClampedAndSwapped(int start, int end, int[] expectedPages)
        {
            converter.ConvertPDF2Image(WritePdf(5), Output, ImageFormat.Jpeg, 10, "p", start, end);

            // InitEvent reports all 5 pages of the document, not the size of the chosen range.
            Assert.Equal("init 5", events.First());
            Assert.Equal("complete", events.Last());
            Assert.Equal(expectedPages.Select(n => "p-" + n + ".Jpeg"), images.Select(i => i.Substring(Output.Length + 1)));
        }

        [Fact]
        public void WithoutANameEachPageGetsItsOwnFile()
        {
            // With the name left out, the two pages still get distinct paths, so neither
            // overwrites the other.
            converter.ConvertPDF2Image(WritePdf(2), Output, ImageFormat.Png, 10);

            Assert.Equal(2, images.Distinct().Count());
            Assert.All(images, i => Assert.True(File.Exists(i)));
        }

        [Fact]
        public void AFileThatCannotBeOpenedRaisesErrorAndNoCompletion()
        {
            converter.ConvertPDF2Image(Path.Combine(dir, "missing.pdf"), Output, ImageFormat.Png, 10, "page");

            // The exception reaches ErrorEvent with its own type, and no InitEvent comes before
            // it.
            Assert.Equal(new[] { "error FileNotFoundException" }, events);
        }
    }
}
