using System;
using System.Collections;
using System.Collections.Generic;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// 弱引用列表：列表不阻止元素被回收，已回收的元素以 null 出现在原位置。
    /// </summary>
    public class WeakList<T> : IEnumerable<T> where T : class
    {
        private readonly List<WeakReference<T>> items = new List<WeakReference<T>>();

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get
            {
                T target;
                return items[index].TryGetTarget(out target) ? target : null;
            }
        }

        public void Add(T item)
        {
            items.Add(new WeakReference<T>(item));
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            items.RemoveAt(index);
            return true;
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public int IndexOf(T item)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (ReferenceEquals(this[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < items.Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
