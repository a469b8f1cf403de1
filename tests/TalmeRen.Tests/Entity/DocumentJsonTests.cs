/*
 * Round-trips a document header and a page list through JsonHelper and checks that each value
 * comes back, along with the concrete background and game-data classes. Some document fields are
 * set but expected back as null, so the test also pins down what the saved JSON leaves out. The
 * second test subscribes to PropertyChanged on two entity classes and checks the names their
 * setters raise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TalmeRen.Entity.Cloud;
using TalmeRen.Entity.Document;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Entity.Pages;
using TalmeRen.Entity.Pages.Background;
using TalmeRen.Entity.RegionInfo;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Entity
{
    /// <summary>
    /// A saved document is its SWDocument and its List&lt;SWPage&gt;, each written by JsonHelper (see
    /// 024's XBDHelper). Elements on a page are left out here: every SWElement constructor reads
    /// brushes from the running WPF Application, which Mono cannot load.
    /// </summary>
    public class DocumentJsonTests
    {
        [Fact]
        public void DocumentAndPagesComeBackWithTheirOwnClassesAndValues()
        {
            // StrFileCode and DocumentPath get values here only so that the null checks below can
            // show they are not carried through the JSON.
            var doc = new SWDocument
            {
                DocumentID = Guid.NewGuid(),
                StrFolderName = Guid.NewGuid(),
                StrTitle = "古诗两首",
                StrAuthor = "TALMEREN",
                IntGradeID = 3,
                DblVerson = 2.5,
                StrFileCode = "not saved",
                DocumentPath = "/tmp/not saved"
            };
            var page = new SWPage(1024, 768)
            {
                Guid = Guid.NewGuid(),
                IntPageNumber = 2,
                SwBackground = new SWImageBackground { StrSourceOrKey = "Files/bg.png" },
                GameData = new SWPairGameData { StrGameConfigId = "pair-1", DblInsertOffset = 12, DropRect = new Size(300, 200) }
            };

            var docBack = JsonHelper.ToObject<SWDocument>(JsonHelper.ToJson(doc));
            // The second, default-constructed page shows what an untouched page restores to: a
            // brush background, no game data and an empty element list.
            var pagesBack = JsonHelper.ToObject<List<SWPage>>(JsonHelper.ToJson(new List<SWPage> { page, new SWPage() }));

            Assert.Equal(doc.DocumentID, docBack.DocumentID);
            Assert.Equal(doc.StrFolderName, docBack.StrFolderName);
            Assert.Equal("古诗两首", docBack.StrTitle);
            Assert.Equal(3, docBack.IntGradeID);
            Assert.Equal(2.5, docBack.DblVerson);
            Assert.Null(docBack.StrFileCode);
            Assert.Null(docBack.DocumentPath);

            Assert.Equal(2, pagesBack.Count);
            var first = pagesBack[0];
            Assert.Equal(page.Guid, first.Guid);
            Assert.Equal(2, first.IntPageNumber);
            Assert.Equal(1024, first.DblWidth);
            // PreviewWidth is never assigned above, so the expected 107 is what the restored page
            // produces on its own.
            Assert.Equal(107, first.PreviewWidth);
            var background = Assert.IsType<SWImageBackground>(first.SwBackground);
            Assert.Equal(SWBackgroundType.Image, background.SwBackgroundType);
            Assert.Equal("Files/bg.png", background.StrSourceOrKey);
            // IsGamePage is expected to be true because GameData was set; the default page below
            // has no game data and expects false.
            Assert.True(first.IsGamePage());
            var game = Assert.IsType<SWPairGameData>(first.GameData);
            Assert.Equal("pair-1", game.StrGameConfigId);
            Assert.Equal(new Size(300, 200), game.DropRect);
            Assert.IsType<SWBrushBackground>(pagesBack[1].SwBackground);
            Assert.False(pagesBack[1].IsGamePage());
            Assert.Empty(pagesBack[1].LstSwElement);
        }

        [Fact]
        public void SettersNotifyUnderTheirOwnPropertyNames()
        {
            var raised = new List<string>();
            var files = new SWCloudFileCollection();
            files.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var school = new SWSchoolByArea();
            school.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            files.LstSwCloudFiles = new List<SWCloudFile>();
            school.EnumState = EnumSchoolState.Closed;

            // Both handlers feed one list, so the order checks that each setter raises exactly one
            // event, under its own property name.
            Assert.Equal(new[] { "LstSwCloudFiles", "EnumState" }, raised);
        }
    }
}
