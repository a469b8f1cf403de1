/*
 * Holds one page's animations: an optional page transition and an ordered list of item animations
 * whose order is the play order. Adding or inserting replaces any item with the same OwnerID and
 * Type, so each owner has at most one animation of each type. Every add, insert and remove ends
 * with RefreshOrder, which numbers the page-turn items, marks click-triggered items with a star,
 * moves the page-turn items to the front and rewrites every Index.
 */
using Newtonsoft.Json;
using TalmeRen.Animation.Enumerates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalmeRen.Animation.Entity
{
    /// <summary>
    /// 动画播放器
    /// </summary>
    public class AnimationPlayer
    {
        /// <summary>
        /// Starts at -1 and is not written to JSON.
        /// </summary>
        [JsonIgnore]
        public int AnimationIndex = -1;
        /// <summary>
        /// 页面ID
        /// </summary>
        public Guid PageID
        {
            get; set;
        }
        /// <summary>
        /// 页面动画
        /// </summary>
        public PageAnimation Page
        {
            get; set;
        }
        /// <summary>
        /// 子项动画
        /// </summary>
        public ObservableCollection<ItemAnimation> Items = new ObservableCollection<ItemAnimation>();
        /// <summary>
        /// 添加子项动画
        /// </summary>
        public void AddItemAnimation(ItemAnimation animation)
        {
            // An empty list just gets the item appended.
            if (this.Items.Count == 0)//List中还没有动画还是 在后面添加
            {
                this.Items.Add(animation);
            }
            else
            {
                // A match on the same owner and type means replacement in place. For [A,B,C] with
                // a new B', B is removed at 1 and B' is inserted at 1, giving [A,B',C].
                ItemAnimation animationFirstOrDefault = this.Items.FirstOrDefault(item => item.OwnerID == animation.OwnerID && item.Type == animation.Type);
                if (animationFirstOrDefault == null)//List中不存在此动画仍然是在后面添加
                {
                    this.Items.Add(animation);
                }
                else//List中存在
                {
                    int index = this.Items.IndexOf(animationFirstOrDefault);
                    this.Items.RemoveAt(index);
                    // This branch is taken when the replaced item was the only entry.
                    if (this.Items.Count == 0)
                    {
                        this.Items.Add(animation);
                    }
                    else
                    {
                        this.Items.Insert(index, animation);//在List中找到之前的动画，插在被替换的动画之前即可，其它项优先级顺次往后退一格
                    }
                }
            }
            this.RefreshOrder();
        }
        /// <summary>
        /// 插入子项动画
        /// </summary>
        /// <param name="index">index参数用于排序移动幻灯片中动画的优先级，Items中的动画排序即是动画顺序</param>
        public void InsertItemAnimation(int index, ItemAnimation animation)
        {
            if (this.Items.Count == 0)
            {
                this.Items.Add(animation);
            }
            else
            {
                ItemAnimation animationFirstOrDefault = this.Items.FirstOrDefault(item => item.OwnerID == animation.OwnerID && item.Type == animation.Type);
                if (animationFirstOrDefault == null)
                {
                    // Insert throws ArgumentOutOfRangeException if index is greater than Count.
                    this.Items.Insert(index, animation);
                }
                else
                {
                    // The old entry is removed first, so index refers to the shortened list. For
                    // [A,B,C] with A' at 2, the list becomes [B,C] and then [B,C,A'].
                    this.Items.Remove(animationFirstOrDefault);
                    this.Items.Insert(index, animation);
                }
            }
            this.RefreshOrder();
        }
        /// <summary>
        /// 删除子项动画
        /// </summary>
        public ItemAnimation RemoveItemAnimation(Guid ownerID, AnimationType animationType)
        {
            ItemAnimation itemAnimation = null;
            if (this.Items != null)
            {
                itemAnimation = this.Items.FirstOrDefault(item => item.OwnerID == ownerID && item.Type == animationType);
                if (itemAnimation != null)
                {
                    // Index is set to the position before removal and returned with the item.
                    itemAnimation.Index = Items.IndexOf(itemAnimation);
                    this.Items.Remove(itemAnimation);
                }
                // Runs even when nothing matched, so the numbering is recomputed anyway.
                this.RefreshOrder();
            }
            return itemAnimation;
        }
        /// <summary>
        /// 删除子项动画
        /// </summary>
        public ItemAnimation RemoveItemAnimation(Guid animationID)
        {
            ItemAnimation itemAnimation = null;
            if (this.Items != null)
            {
                itemAnimation = this.Items.FirstOrDefault(item => item.ID == animationID);
                if (itemAnimation != null)
                {
                    itemAnimation.Index = Items.IndexOf(itemAnimation);
                    this.Items.Remove(itemAnimation);
                }
                this.RefreshOrder();
            }
            return itemAnimation;
        }
        /// <summary>
        /// 刷新序号
        /// </summary>
        public void RefreshOrder()
        {
            // itemOrderNum is the next step number, and curTimeOrderNum is the last number given
            // out. For TurnPage items [After, SameTime, After] the numbers are "1","1","2"; a
            // SameTime first item also gets "1".
            int itemOrderNum = 1;
            int curTimeOrderNum = 1;
            foreach (ItemAnimation item in Items)
            {
                if (item.Trigger == AnimationTrigger.TurnPage)
                {
                    if (item.TriggerTime == AnimationTriggerTime.SameTime)
                    {
                        item.OrderNum = curTimeOrderNum.ToString();
                    }
                    else
                    {
                        item.OrderNum = itemOrderNum.ToString();
                        curTimeOrderNum = itemOrderNum;
                        itemOrderNum++;
                    }
                }
                else if (item.Trigger == AnimationTrigger.ClickItem)
                {
                    // Items with any other trigger keep their current OrderNum.
                    item.OrderNum = "☆";
                }
            }
            if (Items.Count > 0)
            {
                int inPagePlayIndex = 0;
                // Page-turn items are moved to the front in their current relative order, and the
                // others follow in theirs. [C1,T1,C2,T2] becomes [T1,T2,C1,C2], so the numbers
                // given above still rise down the list.
                List<ItemAnimation> newItems = Items.Where(item => item.Trigger == AnimationTrigger.TurnPage).ToList();
                foreach (ItemAnimation item in newItems)
                {
                    Items.Remove(item);
                    Items.Insert(inPagePlayIndex, item);
                    inPagePlayIndex++;
                }
                int index = 0;
                // Index ends equal to each item's final position in Items.
                Items.ToList().ForEach(item => item.Index = index++);
            }
        }
        /// <summary>
        /// 克隆
        /// </summary>
        public AnimationPlayer Clone()
        {
            // Only Page and Items are copied. PageID and AnimationIndex keep their default values
            // in the copy.
            AnimationPlayer animationPlayer = new AnimationPlayer();
            animationPlayer.Page = Page?.Clone(true) as PageAnimation;
            animationPlayer.Items = new ObservableCollection<ItemAnimation>();
            if (Items.Count > 0)
            {
                foreach (ItemAnimation item in Items)
                {
                    // Every item is cloned with a new ID, so RemoveItemAnimation(Guid) on the copy
                    // never matches the source's IDs.
                    animationPlayer.Items.Add(item.Clone(true) as ItemAnimation);
                }
            }
            return animationPlayer;
        }
    }
}
