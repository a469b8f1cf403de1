/*
 * Exercises SWElementList's stacking: adding an element on top, finding the next element above or
 * below, and swapping levels, including moves past a group whose children shift with it. Levels
 * live in IntZIndex. Elements are added out of level order, so results depend on those levels and
 * not on list position.
 */
using System;
using System.Runtime.Serialization;
using TalmeRen.Entity.Elements;
using Xunit;

namespace TalmeRen.Tests.Entity
{
    /// <summary>
    /// The SWElement constructor needs a running WPF Application, so the elements here are made
    /// without it; the list's own stacking logic is what runs.
    /// </summary>
    public class ElementListTests
    {
        /// <summary>
        /// GetUninitializedObject skips constructors and field initialisers, so only the four
        /// fields set here carry values; a default ParentID marks an element that belongs to no
        /// group.
        /// </summary>
        private static SWElement Element(int level, Guid parentId = default(Guid), bool isGroup = false)
        {
            var element = (SWElement)FormatterServices.GetUninitializedObject(typeof(SWElement));
            element.ID = Guid.NewGuid();
            element.ParentID = parentId;
            element.IsGroup = isGroup;
            element.IntZIndex = level;
            return element;
        }

        [Fact]
        public void AddedElementGoesOnTopOnce()
        {
            var list = new SWElementList();
            var a = Element(0);
            var b = Element(0);
            list.Add(Element(3));
            list.Add(Element(7));

            // With levels 3 and 7 already in the list, a goes to 7 + 1 = 8; the repeat call
            // neither adds a second entry nor raises the level again, so Count stays 3.
            list.AddInPage(a);
            list.AddInPage(a);
            var empty = new SWElementList();
            // In an empty list the added element is given level 0.
            empty.AddInPage(b);

            Assert.Equal(8, a.IntZIndex);
            Assert.Equal(3, list.Count);
            Assert.Equal(0, b.IntZIndex);
        }

        [Fact]
        public void NeighboursSkipGroupChildrenAndStopAtTheEnds()
        {
            var list = new SWElementList();
            var bottom = Element(1);
            var group = Element(6, isGroup: true);
            var child = Element(4, group.ID);
            var middle = Element(3);
            var top = Element(9);
            foreach (var e in new[] { top, child, bottom, group, middle })
                list.Add(e);

            // child at level 4 sits between middle (3) and group (6) but belongs to the group, so
            // it is skipped and the group is middle's upper neighbour; the same skip makes middle
            // the group's lower neighbour.
            Assert.Same(group, list.CanLevelUp(middle));
            Assert.Same(bottom, list.CanLevelDown(middle));
            Assert.Same(middle, list.CanLevelDown(group));
            Assert.Null(list.CanLevelUp(top));
            Assert.Null(list.CanLevelDown(bottom));
        }

        [Fact]
        public void SwappingWithAPlainNeighbourTradesLevels()
        {
            var list = new SWElementList();
            var a = Element(2);
            var b = Element(5);
            list.Add(a);
            list.Add(b);

            list.UpdateLevelIndex(a, b);

            Assert.Equal(5, a.IntZIndex);
            Assert.Equal(2, b.IntZIndex);
        }

        [Fact]
        public void MovingPastAGroupShiftsTheGroupAndKeepsItsChildrenInOrder()
        {
            // The children are held out of level order, as they are after earlier moves.
            var up = new SWElementList();
            var item = Element(2);
            var group = Element(6, isGroup: true);
            var a = Element(5, group.ID);
            var b = Element(4, group.ID);
            var c = Element(3, group.ID);
            foreach (var e in new[] { item, c, b, a, group })
                up.Add(e);

            // item (2) jumps over the whole group block, levels 3 to 6: it takes the group's old
            // level 6, and the group and each child move down one, keeping a above b above c.
            up.UpdateLevelIndex(item, group);

            Assert.Equal(new[] { 6, 5, 4, 3, 2 }, new[] { item.IntZIndex, group.IntZIndex, a.IntZIndex, b.IntZIndex, c.IntZIndex });

            var down = new SWElementList();
            var over = Element(4);
            var lowGroup = Element(3, isGroup: true);
            var x = Element(0, lowGroup.ID);
            var y = Element(1, lowGroup.ID);
            var z = Element(2, lowGroup.ID);
            foreach (var e in new[] { z, over, y, lowGroup, x })
                down.Add(e);

            // The downward case mirrors it: the block spans levels 0 to 3, so over drops from 4 to
            // the block's lowest level 0, and the group and each child rise by one.
            down.UpdateLevelIndex(over, lowGroup);

            Assert.Equal(new[] { 4, 3, 2, 1, 0 }, new[] { lowGroup.IntZIndex, z.IntZIndex, y.IntZIndex, x.IntZIndex, over.IntZIndex });
        }
    }
}
