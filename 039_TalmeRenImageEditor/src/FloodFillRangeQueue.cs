/*
 * Holds pending FloodFillRange spans for the scanline fill in an array-backed FIFO. Enqueue writes
 * after the live span that starts at head, and Dequeue takes from head and advances it. When the
 * span reaches the array's end, the array doubles.
 */
using TalmeRen.Entity.Common;

namespace TalmeRen.ImageEditor
{
    public class FloodFillRangeQueue
    {
        //当前队列的第一个元素
        public FloodFillRange First { get { return floodFillRanges[head]; } }
        public int Count { get { return count; } }

        /// <summary>
        /// Live items occupy indices head to head + count - 1; slots before head are left from
        /// dequeued items.
        /// </summary>
        private FloodFillRange[] floodFillRanges;
        private int head;
        private int count;

        public FloodFillRangeQueue()
            : this(10000)
        { }

        public FloodFillRangeQueue(int initialSize)
        {
            floodFillRanges = new FloodFillRange[initialSize];
            head = 0;
            count = 0;//队列实例中的元素个数
        }

        public void Enqueue(ref FloodFillRange r)
        {
            // 数组已满时扩容为两倍
            if (count + head == floodFillRanges.Length)
            {
                FloodFillRange[] copy = new FloodFillRange[2 * floodFillRanges.Length];
                // Only the count live items move to index 0 of the doubled array, so dequeued
                // slots are reclaimed; e.g. length 4, head 2, count 2 becomes length 8, head 0,
                // count 2.
                System.Array.Copy(floodFillRanges, head, copy, 0, count);
                floodFillRanges = copy;
                head = 0;
            }
            floodFillRanges[head + count++] = r;
        }

        public FloodFillRange Dequeue()
        {
            // On an empty queue a default FloodFillRange comes back and head and count stay
            // unchanged.
            FloodFillRange r = new FloodFillRange();
            if (count > 0)
            {
                r = floodFillRanges[head];
                floodFillRanges[head] = new FloodFillRange();
                head++;
                count--;
            }
            return r;
        }
    }
}
