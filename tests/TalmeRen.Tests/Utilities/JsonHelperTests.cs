/*
 * Checks that JsonHelper.ToJson followed by ToObject keeps the runtime class of each item in a
 * collection declared with a base type. A Page holds a TextElement and an ImageElement, and after
 * the round trip each one must come back as the same subclass with its own property intact.
 */
using System.Collections.ObjectModel;
using TalmeRen.Utilities;
using Xunit;

namespace TalmeRen.Tests.Utilities
{
    public class JsonHelperTests
    {
        // Shaped like SWPage.LstSwElement: a collection declared with the base element type that
        // holds subclasses. (SWElement itself needs WPF's Application, which Mono cannot load.)
        public class Element
        {
            public string Id { get; set; }
        }

        public class TextElement : Element
        {
            public string Text { get; set; }
        }

        public class ImageElement : Element
        {
            public string Path { get; set; }
        }

        public class Page
        {
            /// <summary>
            /// The collection is typed as the base Element, so only type information written into
            /// the JSON can bring the subclasses back.
            /// </summary>
            public ObservableCollection<Element> LstSwElement { get; set; } = new ObservableCollection<Element>();
        }

        [Fact]
        public void ElementsKeepTheirOwnClassesThroughARoundTrip()
        {
            var page = new Page();
            page.LstSwElement.Add(new TextElement { Id = "1", Text = "hello" });
            page.LstSwElement.Add(new ImageElement { Id = "2", Path = "a.png" });

            Page copy = JsonHelper.ToJson(page).ToObject<Page>();

            // Assert.IsType fails unless the item is exactly TextElement, and it returns the cast
            // object so that Text can be checked.
            Assert.Equal("hello", Assert.IsType<TextElement>(copy.LstSwElement[0]).Text);
            Assert.Equal("a.png", Assert.IsType<ImageElement>(copy.LstSwElement[1]).Path);
        }
    }
}
