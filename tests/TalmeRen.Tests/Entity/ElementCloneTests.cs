using System;
using System.Runtime.Serialization;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Media;
using Xunit;

namespace TalmeRen.Tests.Entity
{
    /// <summary>
    /// The SWElement constructor needs a running WPF Application, so the elements here are made
    /// without it; only the clones' own copying runs.
    /// </summary>
    public class ElementCloneTests
    {
        private static T Make<T>() where T : SWElement
        {
            var element = (T)FormatterServices.GetUninitializedObject(typeof(T));
            element.ID = Guid.NewGuid();
            return element;
        }

        [Fact]
        public void EditingACloneOfAudioBookmarksLeavesTheSourceList()
        {
            foreach (SWMedia source in new SWMedia[] { Make<SWMusic>(), Make<SWMusicPart>() })
            {
                source.LstLocation.Add(10);
                source.LstLocation.Add(20);

                var clone = (SWMedia)source.Clone();
                clone.LstLocation[0] = 99;

                Assert.Equal(new double[] { 10, 20 }, source.LstLocation);
                Assert.Equal(new double[] { 99, 20 }, clone.LstLocation);
            }
        }
    }
}
