/*
 * Checks FloodFillRangeQueue as a first-in, first-out store of FloodFillRange values: order across
 * Dequeue, growth when the backing array is full, and what Dequeue gives when the queue is empty.
 * Enqueue takes its range by ref, so the helper builds a local first.
 */
using System.Linq;
using TalmeRen.Entity.Common;
using TalmeRen.ImageEditor;
using Xunit;

namespace TalmeRen.Tests.ImageEditor
{
    public class FloodFillRangeQueueTests
    {
        private static void Enqueue(FloodFillRangeQueue queue, int y)
        {
            // The same y is passed as first and third argument, with y + 10 as second; the tests
            // read back only Y, which equals y.
            var range = new FloodFillRange(y, y + 10, y);
            queue.Enqueue(ref range);
        }

        [Fact]
        public void RangesComeOutInTheOrderTheyWentIn()
        {
            var queue = new FloodFillRangeQueue();
            Enqueue(queue, 1);
            Enqueue(queue, 2);
            Enqueue(queue, 3);

            Assert.Equal(3, queue.Count);
            Assert.Equal(1, queue.First.Y);
            Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 3).Select(i => queue.Dequeue().Y));
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public void AFullQueueGrowsAndKeepsItsOrder()
        {
            // Capacity 2, so after two enqueues the backing array is full.
            var queue = new FloodFillRangeQueue(2);
            Enqueue(queue, 1);
            Enqueue(queue, 2);
            Assert.Equal(1, queue.Dequeue().Y);
            // The slot freed at the head is not reused: this Enqueue finds the array full and grows it.
            Enqueue(queue, 3);
            Enqueue(queue, 4);
            Enqueue(queue, 5);

            Assert.Equal(4, queue.Count);
            Assert.Equal(new[] { 2, 3, 4, 5 }, Enumerable.Range(0, 4).Select(i => queue.Dequeue().Y));
        }

        [Fact]
        public void DequeueOnAnEmptyQueueGivesAnEmptyRange()
        {
            var queue = new FloodFillRangeQueue(1);

            var range = queue.Dequeue();

            // An empty queue hands back default(FloodFillRange) instead of throwing, and Count
            // stays 0 rather than going negative.
            Assert.Equal(new FloodFillRange(), range);
            Assert.Equal(0, queue.Count);
        }
    }
}
