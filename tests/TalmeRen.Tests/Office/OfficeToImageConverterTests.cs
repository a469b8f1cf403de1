/*
 * Calls each of OfficeToImageConverter's three conversion methods by name through reflection on a
 * machine without Office. It checks that ErrorEvent is the only event raised, with the converter
 * as sender and a COMException, and that the output folder is never created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using TalmeRen.Office;
using Xunit;

namespace TalmeRen.Tests.Office
{
    public class OfficeToImageConverterTests
    {
        [Theory]
        [InlineData("PPT2JPG", "slides.pptx")]
        [InlineData("Word2JPG", "letter.docx")]
        [InlineData("Excel2JPG", "sheet.xlsx")]
        public void WithoutOfficeEachConversionReportsAnErrorAndNeverCompletes(string method, string file)
        {
            var converter = new OfficeToImageConverter();
            var events = new List<string>();
            object errorSender = null;
            Exception error = null;
            converter.InitEvent += (s, count) => events.Add("init");
            converter.ProgressEvent += (s, path) => events.Add("progress");
            converter.CompleteEvent += () => events.Add("complete");
            converter.ErrorEvent += (s, ex) => { events.Add("error"); errorSender = s; error = ex; };
            string folder = Path.Combine(Path.GetTempPath(), "Part036_" + Guid.NewGuid().ToString("N"));

            // Neither the folder nor the source file exists beforehand, and the test never creates
            // them.
            typeof(OfficeToImageConverter).GetMethod(method).Invoke(converter, new object[] { Path.Combine(folder, file), folder });

            Assert.Equal(new[] { "error" }, events);
            Assert.Same(converter, errorSender);
            Assert.IsType<COMException>(error);
            Assert.False(Directory.Exists(folder));
        }
    }
}
