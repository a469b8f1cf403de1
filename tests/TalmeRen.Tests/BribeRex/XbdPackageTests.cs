using System;
using System.IO;
using System.Reflection;
using BribeRex.Common.Helpers;
using Xunit;

namespace TalmeRen.Tests.BribeRex
{
    /// <summary>
    /// Opening a .xbdx unzips it into a document folder; a path that the package's own JSON names
    /// (a game config id, a theme background) must not lead outside that folder.
    /// </summary>
    public class XbdPackageTests
    {
        [Fact]
        public void PathsTakenFromThePackageMustStayInsideTheDocumentFolder()
        {
            var ensure = typeof(XBDHelper).GetMethod("EnsureInsideFolder", BindingFlags.NonPublic | BindingFlags.Static);
            string folder = Path.Combine(Path.GetTempPath(), "doc");
            string inside = Path.Combine(folder, "Files", "GameConfig", "pair-1");

            Assert.Equal(inside, ensure.Invoke(null, new object[] { folder, inside }));
            foreach (var outside in new[]
            {
                Path.Combine(folder, "Files", "..", "..", "other"),
                folder + "2" + Path.DirectorySeparatorChar + "bg.png",
                Path.Combine(folder, Path.GetFullPath(Path.Combine(Path.GetTempPath(), "bg.png")))
            })
            {
                var error = Assert.Throws<TargetInvocationException>(() => ensure.Invoke(null, new object[] { folder, outside }));
                Assert.IsType<InvalidDataException>(error.InnerException);
            }
        }
    }
}
