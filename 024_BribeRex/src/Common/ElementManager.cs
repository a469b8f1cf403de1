/*
 * Holds at most one FrameworkElement for each type, keyed by the text of the generic type argument
 * T. An object stored through Add<WinBase> is therefore found only by Get<WinBase>, not by its own
 * runtime type. Add keeps the first entry for a key, Set replaces it, and Remove deletes it
 * whatever instance is passed. Get returns null when the key is missing.
 */
using System.Collections.Generic;
using System.Windows;

namespace BribeRex.Common
{
    /// <summary>
    /// 类型映射
    /// 
    /// Key:类名字符串，Value:object
    /// </summary>
    public class ElementManager
    {
        /// <summary>
        /// Key：类名称字符串，Value：类
        /// </summary>
        private Dictionary<string, FrameworkElement> dictElements;

        /// <summary>
        /// 构造
        /// </summary>
        public ElementManager()
        {
            dictElements = new Dictionary<string, FrameworkElement>();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action"></param>
        public void Add<T>(T action) where T : FrameworkElement
        {
            if (!dictElements.ContainsKey(typeof(T).ToString()))
            {
                // A second Add for the same T is ignored, so the element stored first stays in
                // place.
                dictElements.Add(typeof(T).ToString(), action);
            }
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action"></param>
        public void Remove<T>(T action) where T : FrameworkElement
        {
            if (dictElements.ContainsKey(typeof(T).ToString()))
            {
                dictElements.Remove(typeof(T).ToString());
            }
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action"></param>
        public void Set<T>(T action) where T : FrameworkElement
        {
            // Removing and then adding overwrites an existing entry; for a new key this simply
            // adds it.
            if (dictElements.ContainsKey(typeof(T).ToString()))
            {
                dictElements.Remove(typeof(T).ToString());
            }
            dictElements.Add(typeof(T).ToString(), action);
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            dictElements.Clear();
        }


        /// <summary>
        /// 获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public T Get<T>() where T : FrameworkElement
        {
            if (dictElements.ContainsKey(typeof(T).ToString()))
            {
                // An entry that was stored as null also comes back as null.
                return dictElements[typeof(T).ToString()] as T;
            }
            return null;
        }
    }
}
