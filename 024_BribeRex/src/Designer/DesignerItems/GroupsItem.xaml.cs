/*
 * Canvas item that acts as the root of a group: the other canvas items that the selection service
 * maps to this item as their group root are its members. While one of its animations runs, the
 * members are taken off the designer canvas and placed in plRoot, with positions made relative to
 * the group, so they move with it. When the animation completes, they are put back on the canvas
 * with absolute positions restored. Resetting a path animation also shifts each member by minus
 * the path's offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface;
using TalmeRen.Entity.Elements;
using BribeRex.Common;

namespace BribeRex.Designer.DesignerItems
{
    public partial class GroupsItem : DesignerItem
    {
        public GroupsItem(SWElement swElement)
        {
            InitializeComponent();
            SwElement = swElement;
            SetBinding();
        }

        public override void OnAnimationStarted(ItemAnimation animation)
        {
            base.OnAnimationStarted(animation);
            MergeChilds();
        }
        public override void OnAnimationCompleted(ItemAnimation animation)
        {
            // For entrance animations the members return to the canvas before the base completion
            // handling; for any other type the base runs first and the members return afterwards.
            if (animation.Type == AnimationType.EntranceAnimation)
            {
                UnMergeChilds();
                base.OnAnimationCompleted(animation);
            }
            else
            {
                base.OnAnimationCompleted(animation);
                UnMergeChilds();
            }
        }

        public override void OnAnimationReset(ItemAnimation animation)
        {
            base.OnAnimationReset(animation);
            // Only items on the designer canvas are searched, and each member moves by minus the
            // path offset: an offset of (20,10) takes a member at (100,50) to (80,40).
            if (animation is IPathAnimation)
            {
                var _as = animation as IPathAnimation;
                var offsetPoint = _as.GetOffsetPoint();
                List<DesignerItem> childs = Common.ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList();
                childs.ForEach(item =>
                {
                    // The group item itself is excluded, and membership is decided by
                    // GetGroupRoot.
                    if (this != item && this.Equals(ServiceRegistry.SelectionService.GetGroupRoot(item)))
                    {
                        item.SwElement.DblX -= offsetPoint.X;
                        item.SwElement.DblY -= offsetPoint.Y;
                    }
                });
            }
        }

        public override FrameworkElement GetMirrorContent()
        {
            // Returns the default mirror rather than building one from the group's content.
            return DefaultMirror;
        }

        private void MergeChilds()
        {
            List<DesignerItem> lstChild = new List<DesignerItem>();
            List<DesignerItem> childs = Common.ServiceRegistry.DesignerCanvas.Children.OfType<DesignerItem>().ToList();
            childs.ForEach(item =>
            {
                if (this != item && this.Equals(ServiceRegistry.SelectionService.GetGroupRoot(item)))
                {
                    lstChild.Add(item);
                }
            });
            // Positions become relative to the group: a group at (200,100) and a member at
            // (250,130) give (50,30) inside plRoot.
            lstChild.ForEach(item =>
            {
                ServiceRegistry.DesignerCanvas.Children.Remove(item);
                this.plRoot.Children.Add(item);
                item.SwElement.DblX -= this.SwElement.DblX;
                item.SwElement.DblY -= this.SwElement.DblY;
            });
        }

        private void UnMergeChilds()
        {
            List<DesignerItem> lstChild = new List<DesignerItem>();
            // Every DesignerItem in plRoot is treated as a member. Adding the group's current
            // position back restores absolute coordinates, so (50,30) returns to (250,130) if the
            // group is still at (200,100).
            List<DesignerItem> childs = plRoot.Children.OfType<DesignerItem>().ToList();
            childs.ForEach(item =>
            {
                item.SwElement.DblX += this.SwElement.DblX;
                item.SwElement.DblY += this.SwElement.DblY;
                lstChild.Add(item);
            });
            lstChild.ForEach(item =>
            {
                plRoot.Children.Remove(item);
                Common.ServiceRegistry.DesignerCanvas.Children.Add(item);
            });
        }
    }
}
