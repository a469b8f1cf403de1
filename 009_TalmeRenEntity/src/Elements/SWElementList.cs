/*
 * Holds one page's elements and manages their layer numbers in IntZIndex. Adding an element gives
 * it one more than the current highest level, and removal leaves gaps. The stepping methods find
 * the nearest top-level neighbour above or below, so that UpdateLevelIndex can swap levels with it
 * and carry a group's children along. The maxLevel and minLevel fields are caches that are
 * refreshed only when the GetCurrent methods run.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.Entity.Elements
{
    /// <summary>
    /// 页面对应的元素集合，用于索引层级
    /// </summary>
    public class SWElementList : ObservableCollection<SWElement>
    {
        public void AddInPage(SWElement element)
        {
            // An element already in the list keeps its level and is not added twice.
            if (this.Contains(element))
                return;
            // Example: with levels 0, 1 and 4 present, the new element gets 5; on an empty list it
            // gets 0.
            element.IntZIndex = GetNewMaxLevelIndex();
            this.Add(element);
            GetCurrentMaxLevel();
        }

        public void RemoveInPage(SWElement element)
        {
            // Remaining levels are not renumbered, so gaps such as 0, 2, 3 can appear.
            this.Remove(element);
            GetCurrentMaxLevel();
        }

        int maxLevel;
        int minLevel;
        public int GetCurrentMaxLevel()
        {
            if (this.Count > 0)
            {
                maxLevel = this.Select(l => l.IntZIndex).Max();
            }
            else
            {
                maxLevel = 0;
            }
            return maxLevel;
        }

        public int GetCurrentMinLevel()
        {
            if (this.Count > 0)
            {
                minLevel = this.Select(l => l.IntZIndex).Min();
            }
            else
            {
                minLevel = 0;
            }

            return minLevel;
        }

        public int GetNewMaxLevelIndex()
        {
            int maxLevelIndex = 0;
            if (this.Count > 0)
            {
                maxLevelIndex = this.Select(item => item.IntZIndex).Max() + 1;
            }

            return maxLevelIndex;
        }

        public void UpdateLevelIndex(SWElement currentEle, SWElement newEle)
        {
            // Saved because the non-group swap below overwrites newEle's level first. Example:
            // current 3 and newEle 5 end as current 5 and newEle 3.
            var tempIndex = newEle.IntZIndex;
            if (newEle.IsGroup)
            {
                if (newEle.IntZIndex > currentEle.IntZIndex)
                {
                    // The group's children, sorted by level once, before the loop below changes
                    // the levels.
                    var newIndexes = this.Where(item => item.ParentID == newEle.ID).OrderByDescending(item => item.IntZIndex).ToList();
                    // Group above current, which needs at least one child because ElementAt(0)
                    // reads it. The group takes its top child's level, each child takes the next
                    // lower child's level, the lowest child takes current's level, and current
                    // takes the group's old level. Example: current 2, group 7 and children 6, 5,
                    // 4 give group 6, children 5, 4, 2 and current 7.
                    var lastIndex = newEle.IntZIndex;
                    newEle.IntZIndex = newIndexes.ElementAt(0).IntZIndex;

                    int i = 0;
                    for (i = 0; i < newIndexes.Count() - 1; i++)
                    {
                        newIndexes.ElementAt(i).IntZIndex = newIndexes.ElementAt(i + 1).IntZIndex;
                    }
                    newIndexes.ElementAt(i).IntZIndex = currentEle.IntZIndex;
                    currentEle.IntZIndex = lastIndex;
                }
                else
                {
                    // Group below current, children in ascending order: each child takes the next
                    // higher child's level, the highest child takes the group's level, the group
                    // takes current's, and current drops to the lowest child's old level. Example:
                    // children 2, 3, 4, group 5 and current 6 give children 3, 4, 5, group 6 and
                    // current 2.
                    var newIndexes = this.Where(item => item.ParentID == newEle.ID).OrderBy(item => item.IntZIndex).ToList();
                    var lastIndex = newIndexes.ElementAt(0).IntZIndex;

                    int i = 0;
                    for (i = 0; i < newIndexes.Count() - 1; i++)
                    {
                        newIndexes.ElementAt(i).IntZIndex = newIndexes.ElementAt(i + 1).IntZIndex;
                    }
                    newIndexes.ElementAt(i).IntZIndex = newEle.IntZIndex;
                    newEle.IntZIndex = currentEle.IntZIndex;
                    currentEle.IntZIndex = lastIndex;
                }
                return;
            }
            newEle.IntZIndex = currentEle.IntZIndex;
            currentEle.IntZIndex = tempIndex;
        }

        /// <summary>
        /// Returns the top-level element with the highest level below currentEle, or null if there
        /// is none; int.MinValue marks that nothing has been found yet. Example: with top-level
        /// levels 1, 3 and 5 and current at 5, the element at 3 is returned.
        /// </summary>
        public SWElement CanLevelDown(SWElement currentEle)
        {
            SWElement element = null;
            var currlevel = currentEle.IntZIndex;
            var tonewlevel = int.MinValue;
            foreach (var item in this)
            {
                if (tonewlevel == int.MinValue)
                {
                    if (item.IntZIndex < currlevel && item.ParentID == Guid.Empty)
                    {
                        tonewlevel = item.IntZIndex;
                        element = item;
                    }
                }
                else
                {
                    if (item.IntZIndex < currlevel && item.IntZIndex > tonewlevel && item.ParentID == Guid.Empty)
                    {
                        tonewlevel = item.IntZIndex;
                        element = item;
                    }
                }
            }
            return element;
        }

        public SWElement CanLevelUp(SWElement currentEle)
        {
            SWElement element = null;
            // Refreshes the cached maxLevel before the comparison below.
            GetCurrentMaxLevel();
            // 将当前位置和最大层级相比，若等于最大层级则无法再向上
            if (currentEle.IntZIndex < maxLevel)
            {
                var currlevel = currentEle.IntZIndex;
                var tonewlevel = int.MinValue;
                // Mirror of CanLevelDown: keeps the top-level element with the lowest level above
                // currentEle.
                foreach (var item in this)
                {
                    if (tonewlevel == int.MinValue)
                    {
                        if (item.IntZIndex > currlevel && item.ParentID == Guid.Empty)
                        {
                            tonewlevel = item.IntZIndex;
                            element = item;
                        }
                    }
                    else
                    {
                        if (item.IntZIndex > currlevel && item.IntZIndex < tonewlevel && item.ParentID == Guid.Empty)
                        {
                            tonewlevel = item.IntZIndex;
                            element = item;
                        }
                    }
                }
            }
            return element;
        }
    }
}
