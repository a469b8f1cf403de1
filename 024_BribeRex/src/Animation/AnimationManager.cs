/*
 * Keeps one AnimationPlayer per page, found by page ID, and plays page transitions and item
 * animations on the designer canvas for the page chosen with SetCurrentPage. Item animations sit
 * in order in the current player's Items list. Playback groups them by Trigger (TurnPage or
 * OneClick) and TriggerTime (Start, WithLast, AfterLast), and FindNextAnimation and the click
 * lookup helpers build each group. The group in flight is held in currentTurnPagePlayingAnimation.
 * Each item completion handler detaches itself, updates the designer item and removes the finished
 * entry; except in single preview, the next chained group may start once the group is empty. Edits
 * notify the page controller and record or return history entries serialized as JSON, and sound
 * effects play through one shared MediaPlayer started from a background thread.
 */
using TalmeRen.Animation.Entity;
using BribeRex.Common;
using BribeRex.ViewModels.Page;
using System.Linq;
using System;
using TalmeRen.Entity;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using BribeRex.Designer.DesignerItems;
using System.Collections.Generic;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.Animation;
using System.Windows.Threading;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;

namespace BribeRex.Animation
{
    /// <summary>
    /// 动画管理器
    /// </summary>
    public class AnimationManager
    {
        /// <summary>
        /// Shared sound effect player. PlayAudio creates it on the application dispatcher the first
        /// time a sound plays and reuses it for every later sound; StopAudio touches it only once
        /// it exists.
        /// </summary>
        private MediaPlayer soundPlayer = null;

        /// <summary>
        /// 当前批量翻页播放的动画组
        /// </summary>
        private List<ItemAnimation> currentTurnPagePlayingAnimation = new List<ItemAnimation>();

        /// <summary>
        /// 当前页面播放器
        /// </summary>
        private AnimationPlayer currentPlayer => GetAnimationPlayer(currentPageID);
        /// <summary>
        /// 动画播放器列表
        /// </summary>
        public List<AnimationPlayer> PlayerList { get; set; }
        /// <summary>
        /// 当前页面播放器ID
        /// </summary>
        private Guid currentPageID;
        /// <summary>
        /// 当前页面播放器ID
        /// </summary>
        public Guid CurrentPageID => currentPageID;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AnimationManager()
        {
            // Players are added only as pages need them, through InitAnimationPlayer or
            // ClonePlayer, so the list starts empty.
            PlayerList = new List<AnimationPlayer>();
            currentTurnPagePlayingAnimation = new List<ItemAnimation>();
        }

        /// <summary>
        /// 页面动画播放结束事件
        /// </summary>
        public event EventHandler PageAnimationCompleted;

        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // 终止正在播放的动画
            this.StopCurrentPlayingAnimation();
            // Drops the group in flight and every per-page player but keeps currentPageID, so a
            // later add on the same page creates a fresh player for it.
            currentTurnPagePlayingAnimation?.Clear();
            PlayerList?.Clear();
        }

        /// <summary>
        /// 设置当前页面播放器
        /// </summary>
        public void SetCurrentPage(Guid pageID)
        {
            // This runs before the ID changes, so currentPlayer still resolves to the outgoing
            // page: its transition is stopped and the end handling is raised for that page.
            this.StopPageAnimation();
            if (pageID != currentPageID)
            {
                currentPageID = pageID;
            }
            if (currentPlayer != null)
            {
                // Puts the playback position before the first item. FindNextAnimation searches
                // from index + 1, so -1 makes the next Next start at Items[0].
                currentPlayer.AnimationIndex = -1;
            }
        }

        /// <summary>
        /// 获取动画播放器
        /// </summary>
        public AnimationPlayer GetAnimationPlayer(Guid pageID)
        {
            // Returns the first player whose PageID matches, so if two players share an ID the
            // earlier one hides the other. currentPlayer runs this lookup on every access, so a
            // player just added by InitAnimationPlayer is found at once.
            if (PlayerList == null)
            {
                return null;
            }
            return PlayerList.FirstOrDefault(item => item.PageID == pageID);
        }

        /// <summary>
        /// 初始化动画播放器
        /// </summary>
        public AnimationPlayer InitAnimationPlayer(Guid pageID)
        {
            // Appends a new player without checking for an existing one with this ID; callers look
            // it up first.
            AnimationPlayer animationPlayer = new AnimationPlayer();
            animationPlayer.PageID = pageID;
            PlayerList.Add(animationPlayer);

            return animationPlayer;
        }

        /// <summary>
        /// 更新页面动画
        /// </summary>
        public void UpdatePageAnimation(PageAnimation animation)
        {
            // Creates the player on first use. The lines below reach it through currentPlayer,
            // which repeats the lookup and finds the new entry.
            if (currentPlayer == null)
            {
                this.InitAnimationPlayer(currentPageID);
            }
            if (animation != null)
            {
                // Stamps the page ID so Page_Completed can map a finished transition back to its
                // page.
                animation.OwnerID = currentPageID;
            }
            if (currentPlayer.Page != null)
            {
                // The outgoing transition is stopped, and its Duration and Audio are copied onto
                // the replacement, so changing the effect keeps the page's timing and sound.
                currentPlayer.Page.Stop();
                if (animation != null)
                {
                    animation.Duration = currentPlayer.Page.Duration;
                    animation.Audio = currentPlayer.Page.Audio;
                }
            }
            // History is taken before the assignment below, so OldAttribute holds the previous
            // transition's JSON. Either side is null when there is no transition, and a null
            // animation removes the page's transition.
            ServiceRegistry.HistoryHelper.AddHistory(new UpdatePageAnimationOperaterParam()
            {
                OldAttribute = currentPlayer.Page == null ? null : JsonHelper.ToJson(currentPlayer.Page),
                NewAttribute = animation == null ? null : JsonHelper.ToJson(animation),
            });
            currentPlayer.Page = animation;

            bool hasPage = currentPlayer.Page != null;
            // Tells the page controller whether this page now has a transition.
            ServiceRegistry.DocumentVM.PageControllerVM.PageAnimationChanged(hasPage, currentPlayer.PageID);
        }

        /// <summary>
        /// 应用所有页面动画
        /// </summary>
        public void ApplayAllPageAnimation()
        {
            // Requires the current page to have a player with a page transition, because that
            // transition is cloned onto every page in the page controller's list; a player is
            // created for any page that lacks one.
            PageAnimation animation = currentPlayer.Page;
            var pageList = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM;

            List<OperaterParamBase> historys = new List<OperaterParamBase>();
            foreach (PageVM item in pageList)
            {
                AnimationPlayer player = PlayerList.FirstOrDefault(i => { return i.PageID == item.SwPage.Guid; });
                if (player == null)
                {
                    player = this.InitAnimationPlayer(item.SwPage.Guid);
                }
                UpdatePageAnimationOperaterParam history = new UpdatePageAnimationOperaterParam();
                history.OldAttribute = JsonHelper.ToJson(player.Page);
                // Each page gets its own clone made with Clone(true) and owned by that page, so
                // pages do not share one instance.
                player.Page = animation.Clone(true) as PageAnimation;
                player.Page.OwnerID = player.PageID;
                history.NewAttribute = JsonHelper.ToJson(animation);
                historys.Add(history);
                bool hasPage = player.Page != null;
                ServiceRegistry.DocumentVM.PageControllerVM.PageAnimationChanged(hasPage, player.PageID);
            }
            // All per-page entries go to history in a single AddHistory call.
            ServiceRegistry.HistoryHelper.AddHistory(historys);

        }


        /// <summary>
        /// 更新页面动画
        /// </summary>
        public void UpdatePageAnimationByID(PageAnimation animation, Guid pageID)
        {
            // Unlike UpdatePageAnimation, this works on any page by ID, does not stop or copy from
            // the previous transition and records no history.
            AnimationPlayer player = PlayerList.FirstOrDefault(i => { return i.PageID == pageID; });
            if (player == null)
            {
                player = this.InitAnimationPlayer(pageID);
            }
            if (animation != null)
            {
                animation.OwnerID = pageID;
            }
            player.Page = animation;
            bool hasPage = player.Page != null;
            ServiceRegistry.DocumentVM.PageControllerVM.PageAnimationChanged(hasPage, player.PageID);
        }

        /// <summary>
        /// 播放页面动画
        /// </summary>
        public bool PlayPageAnimation(UIElement pageCanvas)
        {
            // Plays the current page's transition on the given canvas. It returns false when there
            // is no player or no transition, so the caller can move on.
            if (this.currentPlayer != null && this.currentPlayer.Page != null)
            {
                // Unsubscribing first keeps exactly one Page_Completed subscription, however often
                // the same transition is played.
                this.currentPlayer.Page.Completed -= Page_Completed;
                this.currentPlayer.Page.Completed += this.Page_Completed;
                if (this.currentPlayer.Page.Audio != null)
                {
                    // Page audio starts before the visual animation, with no delay.
                    this.PlayAudio(this.currentPlayer.Page.Audio);
                }
                this.currentPlayer.Page.Begin(pageCanvas);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 页面动画播放完成
        /// </summary>
        private void Page_Completed(object sender, EventArgs e)
        {
            // The sender is the PageAnimation whose OwnerID was stamped when it was stored, which
            // identifies the page that finished.
            Guid pageID = (sender as PageAnimation).OwnerID;
            this.OnPageAnimationEnd(pageID);
        }

        /// <summary>
        /// 停止页面动画
        /// </summary>
        private void StopPageAnimation()
        {
            // The end handling runs even when no transition was playing, so the page before the
            // current one is reported whenever the page changes.
            this.currentPlayer?.Page?.Stop();
            this.OnPageAnimationEnd(currentPageID);
        }

        /// <summary>
        /// 页面动画结束后，上一页的内容才展示
        /// </summary>
        private void OnPageAnimationEnd(Guid pageID)
        {
            // Finds the finished page by ID, then the page whose IntPageNumber is one lower. For
            // example, page 5 ending raises PageAnimationCompleted with page 4's PageContent as
            // sender. Nothing is raised for the first page or for an unknown ID.
            PageVM nowpage = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(i => { return i.SwPage.Guid == pageID; });
            if (nowpage != null)
            {
                PageVM page = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(i => { return i.SwPage.IntPageNumber == nowpage.SwPage.IntPageNumber - 1; });
                if (page != null)
                {
                    PageAnimationCompleted?.Invoke(page.PageContent, null);
                }
            }
        }

        /// <summary>
        /// 预览页面动画
        /// </summary>
        public void PreviewPageAnimation(PageAnimation pageAnimation)
        {
            // The transition's OwnerID must match a page in the page controller's list, because
            // that page's PageContent is what it animates.
            PageVM page = ServiceRegistry.DocumentVM.PageControllerVM.LstPageVM.FirstOrDefault(i => { return i.SwPage.Guid == pageAnimation.OwnerID; });
            pageAnimation.Begin(page.PageContent);
        }

        /// <summary>
        /// 增加动画
        /// </summary>
        public void AddItemAnimation(ItemAnimation animation)
        {
            // Creates the current page's player on first use, then tells the page controller that
            // the page has item animations.
            if (currentPlayer == null)
            {
                this.InitAnimationPlayer(currentPageID);
            }
            this.currentPlayer.AddItemAnimation(animation);
            ServiceRegistry.DocumentVM.PageControllerVM.ItemAnimationCollectionChanged(true, currentPageID);
        }

        /// <summary>
        /// Works like AddItemAnimation but puts the animation at the given position. List order is
        /// the order that Next and the click lookups play in.
        /// </summary>
        public void InsertItemAnimation(int index, ItemAnimation animation)
        {
            if (currentPlayer == null)
            {
                this.InitAnimationPlayer(currentPageID);
            }
            this.currentPlayer.InsertItemAnimation(index, animation);
            ServiceRegistry.DocumentVM.PageControllerVM.ItemAnimationCollectionChanged(true, currentPageID);
        }

        /// <summary>
        /// 根据Owner删除动画
        /// </summary>
        public List<RemoveItemAnimationOperaterParam> RemoveAnimationByOwner(List<Guid> lstOwnerID)
        {
            List<RemoveItemAnimationOperaterParam> historys = null;
            // Returns null, not an empty list, when the current page has no player or no item
            // list.
            if (currentPlayer != null && currentPlayer.Items != null)
            {
                // Runs before any removal, so every clone taken below carries its Index as
                // refreshed at that point.
                this.currentPlayer.RefreshOrder();
                historys = new List<RemoveItemAnimationOperaterParam>();
                foreach (var ownerID in lstOwnerID)
                {
                    // GetAnimationByOwner returns a new list, so removing from Items inside this
                    // loop does not disturb the enumeration.
                    foreach (var ani in this.GetAnimationByOwner(ownerID))
                    {
                        this.currentPlayer.Items.Remove(ani);
                        historys.Add(new RemoveItemAnimationOperaterParam() { OldItem = ani.Clone(false) as ItemAnimation });
                    }
                }
                if (historys.Count > 0)
                {
                    // Negating y compared with x gives the same result as x compared with y, so
                    // entries end up in ascending old Index. For example, indexes 5, 2, 7 become
                    // 2, 5, 7.
                    historys.Sort((RemoveItemAnimationOperaterParam x, RemoveItemAnimationOperaterParam y) => { return -y.OldItem.Index.CompareTo(x.OldItem.Index); });
                    ServiceRegistry.DesignerVM.RefreshAnimationView();
                }
                // When the last item animation is gone, the page controller is told the page has
                // none left.
                if (this.currentPlayer.Items.Count <= 0)
                {
                    ServiceRegistry.DocumentVM.PageControllerVM.ItemAnimationCollectionChanged(false, currentPageID);
                }
            }
            return historys;
        }

        /// <summary>
        /// 根据已删除的Target更新动画
        /// </summary>
        public List<UpdateAnimationInfoOperaterParam> UpdateAnimationByTargetRemoved(List<Guid> lstTargetID)
        {
            // Returns null when the current page has no player or item list; otherwise one entry
            // for each animation whose target is in the list.
            List<UpdateAnimationInfoOperaterParam> historys = null;
            if (currentPlayer != null && currentPlayer.Items != null)
            {
                this.currentPlayer.RefreshOrder();
                historys = new List<UpdateAnimationInfoOperaterParam>();
                foreach (var targetID in lstTargetID)
                {
                    var anis = this.GetAnimationByTarget(targetID);
                    foreach (var ani in anis)
                    {
                        historys.Add(new UpdateAnimationInfoOperaterParam()
                        {
                            ID = ani.ID,
                            OldTrigger = ani.Trigger,
                            OldTargetID = ani.TargetID,
                            OldTargetName = ani.TargetName,
                            OldTriggerTime = ani.TriggerTime,
                            OldIndex = ani.Index
                        });
                        // Each affected animation is switched to OneClick with TriggerTime Start.
                        // Its previous trigger, target, timing and index are captured first, so
                        // the history entry holds both states.
                        ani.SetTrigger(AnimationTrigger.OneClick);
                        ani.TriggerTime = AnimationTriggerTime.Start;
                    }
                }
                if (historys.Count > 0)
                {
                    // Sorted in ascending OldIndex, the same way as in RemoveAnimationByOwner.
                    historys.Sort((UpdateAnimationInfoOperaterParam x, UpdateAnimationInfoOperaterParam y) => { return -y.OldIndex.CompareTo(x.OldIndex); });
                    ServiceRegistry.DesignerVM.RefreshAnimationView();
                    // The new side is filled from a fresh lookup by ID after the view refresh.
                    // Each entry therefore records the animation as it stands once both SetTrigger
                    // and the refresh have run.
                    foreach (var item in historys)
                    {
                        var ani = this.GetItemAnimationById(item.ID);
                        item.NewTrigger = ani.Trigger;
                        item.NewTargetID = ani.TargetID;
                        item.NewTargetName = ani.TargetName;
                        item.NewTriggerTime = ani.TriggerTime;
                        item.NewIndex = ani.Index;
                    }
                }
            }
            return historys;
        }

        /// <summary>
        /// 根据Owner删除动画
        /// </summary>
        public void RemoveItemAnimation(Guid ownerID, AnimationType animationType)
        {
            // Removes by owner and animation type through the player, creating the player first if
            // needed. The empty check afterwards clears the page's has-animations state.
            if (currentPlayer == null)
            {
                this.InitAnimationPlayer(currentPageID);
            }
            this.currentPlayer.RemoveItemAnimation(ownerID, animationType);
            if (currentPlayer.Items.Count <= 0)
            {
                ServiceRegistry.DocumentVM.PageControllerVM.ItemAnimationCollectionChanged(false, currentPageID);
            }
        }

        /// <summary>
        /// 删除动画
        /// </summary>
        public void RemoveItemAnimation(Guid animationID)
        {
            // Removes by animation ID. When this was the last item animation, the page controller
            // is told the page has none.
            if (currentPlayer == null)
            {
                this.InitAnimationPlayer(currentPageID);
            }
            this.currentPlayer.RemoveItemAnimation(animationID);
            if (currentPlayer.Items.Count <= 0)
            {
                ServiceRegistry.DocumentVM.PageControllerVM.ItemAnimationCollectionChanged(false, currentPageID);
            }
        }

        /// <summary>
        /// 克隆页面动画播放器
        /// </summary>
        public AnimationPlayerOperaterParam ClonePlayer(Guid pageID, AnimationPlayer player)
        {

            // Clones the given player, re-keys the clone to the new page and appends it. The
            // returned history carries only NewAttribute, the clone's JSON.
            AnimationPlayer animationPlayer = player.Clone();
            animationPlayer.PageID = pageID;
            PlayerList.Add(animationPlayer);
            return new AnimationPlayerOperaterParam()
            {
                ID = animationPlayer.PageID,
                NewAttribute = JsonHelper.ToJson(animationPlayer)
            };
        }

        /// <summary>
        /// 移除动画播放器
        /// </summary>
        public AnimationPlayerOperaterParam RemovePlayer(Guid pageID)
        {
            // Returns null when no player has this page ID. The player is serialized after it
            // leaves the list, which does not alter the object, so OldAttribute holds its full
            // state.
            AnimationPlayerOperaterParam history = null;
            AnimationPlayer player = PlayerList.FirstOrDefault(item => item.PageID == pageID);
            if (player != null)
            {
                this.RemovePlayer(player);
                history = new AnimationPlayerOperaterParam() { ID = player.PageID, OldAttribute = JsonHelper.ToJson(player) };
            }
            return history;
        }

        /// <summary>
        /// 移除动画播放器
        /// </summary>
        public void RemovePlayer(AnimationPlayer animationPlayer)
        {
            // Removes this exact instance; other players with the same PageID stay.
            PlayerList.Remove(animationPlayer);
        }

        /// <summary>
        /// 查找下一播放动画
        /// </summary>
        private List<ItemAnimation> FindNextAnimation(ObservableCollection<ItemAnimation> lstAnimations, int index, AnimationTrigger trigger, AnimationTriggerTime triggerTime)
        {
            // Builds the next playback group after position index. For Start it scans forward to
            // the first entry with the requested trigger and Start time. For other times only the
            // entry right after index can qualify, and only if trigger and time match exactly.
            // Example: with Items [TurnPage Start, TurnPage WithLast, TurnPage AfterLast], index
            // -1 with Start gives items 0 and 1, and index 1 with AfterLast gives item 2.
            List<ItemAnimation> animations = new List<ItemAnimation>();
            int temp = index + 1;
            // Nothing follows the last entry, so an empty group is returned.
            if (temp >= lstAnimations.Count) return animations;
            if (triggerTime == AnimationTriggerTime.Start)
            {
                for (int i = temp; i < lstAnimations.Count; i++)
                {
                    ItemAnimation animation = lstAnimations[i];
                    if (animation.Trigger == trigger && animation.TriggerTime == AnimationTriggerTime.Start)
                    {
                        // temp moves to the found entry, so the WithLast scan begins right after
                        // it.
                        temp = i;
                        animations.Add(animation);
                        break;
                    }
                }
            }
            else
            {
                ItemAnimation animation = lstAnimations[temp];
                if (animation.Trigger == trigger && animation.TriggerTime == triggerTime)
                {
                    animations.Add(animation);
                }
            }

            // Without a leading entry there is no group, even if WithLast entries follow.
            if (animations.Count <= 0) return animations;
            for (int i = temp + 1; i < lstAnimations.Count; i++)
            {
                ItemAnimation animation = lstAnimations[i];
                // The group extends only over directly following WithLast entries of the same
                // trigger; the first other entry ends it.
                if (animation.Trigger != trigger || animation.TriggerTime != AnimationTriggerTime.WithLast) break;
                animations.Add(animation);
            }

            return animations;
        }

        /// <summary>
        /// 终止正在播放的动画
        /// </summary>
        public void StopCurrentPlayingAnimation()
        {
            // Stops the shared sound, then every entry of the group in flight. Each entry is
            // stopped, reported as completed to its designer item and removed, until the list is
            // empty.
            this.StopAudio();
            if (currentTurnPagePlayingAnimation != null && currentTurnPagePlayingAnimation.Count > 0)
            {
                while (currentTurnPagePlayingAnimation.Count != 0)
                {
                    // Takes the first entry on each pass; removing it after handling moves the
                    // loop forward.
                    ItemAnimation animation = currentTurnPagePlayingAnimation[0];
                    animation.Stop();
                    ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID).OnAnimationCompleted(animation);
                    if (currentTurnPagePlayingAnimation.Contains(animation))
                    {
                        currentTurnPagePlayingAnimation.Remove(animation);
                    }
                }
                currentTurnPagePlayingAnimation.Clear();
            }
        }

        /// <summary>
        /// 获取点击动画后收集的动画
        /// </summary>
        private List<ItemAnimation> FindAfterAnimationLst(ItemAnimation lstAnimations)
        {
            // Finds the AfterLast step that follows a click animation on the same target. Only
            // OneClick animations with that TargetID are considered, in Items order. WithLast
            // entries after the given one are skipped, the first AfterLast is returned with its
            // own WithLast followers, and a Start entry ends the search. Example: A Start, B
            // WithLast, C AfterLast, D WithLast, E Start gives C and D for A.
            List<ItemAnimation> entityAnimations = currentPlayer.Items.Where(item => { return item.Trigger == AnimationTrigger.OneClick && item.TargetID == lstAnimations.TargetID; }).ToList();
            // If the given animation is not in the filtered list, IndexOf gives -1 and the scan
            // starts at the first entry.
            int index = entityAnimations.IndexOf(lstAnimations);
            List<ItemAnimation> lstAnimation = new List<ItemAnimation>();
            for (int i = index + 1; i < entityAnimations.Count; i++)
            {
                ItemAnimation animations = entityAnimations[i];
                if (animations.TriggerTime == AnimationTriggerTime.AfterLast)
                {
                    lstAnimation.Add(animations);
                    lstAnimation.AddRange(this.FindSameTimeAnimationLst(animations));
                    break;
                }
                    
                else if(animations.TriggerTime == AnimationTriggerTime.Start)
                {
                    break;
                }
                    
            }
            return lstAnimation;
        }

        /// <summary>
        /// 获取同时动画
        /// </summary>
        private List<ItemAnimation> FindSameTimeAnimationLst(ItemAnimation lstAnimations)
        {
            // Collects the WithLast entries right after the given click animation among the
            // OneClick animations on the same target; any other timing ends the list. From A in A
            // Start, B WithLast, C AfterLast this returns only B.
            List<ItemAnimation> entityAnimations = currentPlayer.Items.Where(item => { return item.Trigger == AnimationTrigger.OneClick && item.TargetID == lstAnimations.TargetID; }).ToList();
            int index = entityAnimations.IndexOf(lstAnimations);
            List<ItemAnimation> lstAnimation = new List<ItemAnimation>();
            for (int i = index + 1; i < entityAnimations.Count; i++)
            {
                ItemAnimation animations = entityAnimations[i];
                if (animations.TriggerTime == AnimationTriggerTime.WithLast)
                    lstAnimation.Add(animations);
                else
                    break;
            }
            return lstAnimation;
        }

        /// <summary>
        /// 是否有下一个
        /// </summary>
        public bool HasNext()
        {
            // True when a TurnPage group led by a Start entry exists after the current
            // AnimationIndex. AfterLast groups are not counted, because the TurnPage completion
            // handler starts them by itself.
            bool hasNext = false;
            if (currentPlayer != null && currentPlayer.Items != null && currentPlayer.Items.Count > 0)
            {
                if (this.FindNextAnimation(currentPlayer.Items, currentPlayer.AnimationIndex, AnimationTrigger.TurnPage, AnimationTriggerTime.Start).Count > 0)
                {
                    hasNext = true;
                }
            }
            return hasNext;
        }

        /// <summary>
        /// 下一个
        /// </summary>
        public void Next()
        {
            // Next assumes HasNext is true: the group found must be non-empty, because its last
            // entry is read below.
            this.StopCurrentPlayingAnimation();
            List<ItemAnimation> aniList = this.FindNextAnimation(currentPlayer.Items, currentPlayer.AnimationIndex, AnimationTrigger.TurnPage, AnimationTriggerTime.Start);
            // AnimationIndex moves to the group's last entry, for example to 1 for a group of
            // items 0 and 1. Both the AfterLast chaining and the next Next search then start after
            // the whole group.
            int aniIndex = currentPlayer.Items.IndexOf(aniList.Last());
            this.currentPlayer.AnimationIndex = aniIndex;
            //初始化当前批量翻页播放的动画组
            this.currentTurnPagePlayingAnimation = aniList;
            // The group is stored before playback starts, because completion handlers remove
            // finished entries from it.
            this.PlayAnimation(aniList);
        }

        /// <summary>
        /// 查找上一个
        /// </summary>
        private List<ItemAnimation> FindPrevious(ObservableCollection<ItemAnimation> lstAnimations, int index)
        {
            // Walks back from index, collecting TurnPage entries until it reaches a TurnPage
            // Start, which is included; click entries are skipped. Example: from index 2 in
            // TurnPage Start, TurnPage WithLast, TurnPage AfterLast it returns items 2, 1, 0. An
            // index of -1 returns nothing, and if no Start is met the walk runs down to item 0.
            List<ItemAnimation> animations = new List<ItemAnimation>();
            int temp = index;
            for (int i = temp; i >= 0; i--)
            {
                ItemAnimation animation = lstAnimations[i];
                if (animation.Trigger == AnimationTrigger.TurnPage)
                {
                    animations.Add(animation);
                    if (animation.TriggerTime == AnimationTriggerTime.Start)
                        break;
                }
            }
            return animations;
        }

        /// <summary>
        /// 是否有上一个
        /// </summary>
        public bool HasPrevious()
        {
            bool hasPrevious = false;
            // True when any TurnPage entry lies at or before AnimationIndex.
            if (currentPlayer != null && currentPlayer.Items != null && currentPlayer.Items.Count > 0)
            {
                if (this.FindPrevious(currentPlayer.Items, currentPlayer.AnimationIndex).Count > 0)
                {
                    hasPrevious = true;
                }
            }
            return hasPrevious;
        }

        /// <summary>
        /// 上一个
        /// </summary>
        public void Previous()
        {
            // Steps back without animating: playback is stopped and each collected animation is
            // reset on its designer item.
            StopCurrentPlayingAnimation();
            List<ItemAnimation> animations = this.FindPrevious(currentPlayer.Items, currentPlayer.AnimationIndex);
            if (animations.Count > 0)
            {
                foreach (ItemAnimation animation in animations)
                {
                    ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID).OnAnimationReset(animation);
                }
                // The last collected entry is the step's Start, so AnimationIndex goes to just
                // before it. In the example above it becomes -1, and the next Next replays from
                // item 0.
                int animationIndex = currentPlayer.Items.IndexOf(animations.Last());
                this.currentPlayer.AnimationIndex = animationIndex - 1;
            }
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        private void PlayAnimation(List<ItemAnimation> itemAnimations)
        {
            // Starts every animation in the group together. The effect chooses the Begin overload,
            // and the second set of effects also receives the designer canvas.
            this.StopAudio();
            bool hasAudio = false;
            foreach (ItemAnimation animation in itemAnimations)
            {
                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID);
                if (animation.Type == AnimationType.Entrance)
                {
                    // Entrance animations make the item visible before they start; PlayCompleted
                    // hides items again after Exit animations.
                    designerItem.IsAnimationHidden = false;
                }

                designerItem.OnAnimationStarted(animation);
                switch (animation.Effect)
                {
                    case AnimationEffect.Fade:
                    case AnimationEffect.Zoom:
                    case AnimationEffect.ZoomAndRotate:
                    case AnimationEffect.FadeAndZoom:
                    case AnimationEffect.Appear:
                    case AnimationEffect.Flash:
                    case AnimationEffect.Blink:
                    case AnimationEffect.Spin:
                    case AnimationEffect.Hue:
                    case AnimationEffect.Grow:
                    case AnimationEffect.Thin:
                    case AnimationEffect.Wave:
                    case AnimationEffect.FadeOne:
                    case AnimationEffect.FadeTwo:
                    case AnimationEffect.FadeThree:
                    case AnimationEffect.FlyInExitOne:
                    case AnimationEffect.FigFourForm:
                    case AnimationEffect.FigFourFormChange:
                        animation.Begin(designerItem);
                        break;

                    case AnimationEffect.Expand:
                    case AnimationEffect.Wipe:
                    case AnimationEffect.Cycle:
                    case AnimationEffect.Cross:
                    case AnimationEffect.Split:
                    case AnimationEffect.RotationIn:
                    case AnimationEffect.RotationOut:
                    case AnimationEffect.Flash1:
                        animation.Begin(designerItem, ServiceRegistry.DesignerCanvas);
                        break;
                    case AnimationEffect.None:
                    default:
                        // An entry with no playable effect is skipped entirely: it gets no audio
                        // and no completion subscription.
                        continue;
                }
                // Only the first animation with audio in the group plays its sound, delayed by
                // that animation's Delay.
                if (animation.Audio != null && !hasAudio)
                {
                    this.PlayAudio(animation.Audio, animation.Delay);
                    hasAudio = true;
                }
                // The handler sets the chaining rule. TurnPage items continue with the next
                // AfterLast group on the page, and click items with the next AfterLast step on the
                // same target. Each handler detaches itself when it fires, so every play adds one
                // subscription.
                if (animation.Trigger == AnimationTrigger.TurnPage)
                {
                    animation.Completed += this.TrunPageItem_Completed;
                }
                else
                {
                    animation.Completed += this.ClickItem_Completed;
                }
            }
        }

        #region 动画预览
        /// <summary>
        /// 预览动画
        /// </summary>
        public void PreviewAnimation(List<ItemAnimation> itemAnimations)
        {
            // Stops anything in flight, then plays the given group once without chaining.
            this.StopCurrentPlayingAnimation();
            this.PlayPreviewAnimation(itemAnimations);
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        private void PlayPreviewAnimation(List<ItemAnimation> itemAnimations, bool isAuto = false)
        {
            // A null or empty group is ignored. Otherwise AnimationIndex and the tracked group are
            // set as in Next, so a preview also moves the playback position.
            if (itemAnimations == null || itemAnimations.Count <= 0) return;
            int aniIndex = currentPlayer.Items.IndexOf(itemAnimations.Last());
            this.currentPlayer.AnimationIndex = aniIndex;
            //初始化当前批量翻页播放的动画组
            this.currentTurnPagePlayingAnimation = itemAnimations;
            foreach (ItemAnimation animation in itemAnimations)
            {
                // In auto mode a stop request ends the loop, and the remaining entries never
                // start.
                if (isAuto && StopTurnPageAnimationPreview) return;

                DesignerItem designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(animation.OwnerID);
                // Entries whose designer item is not found are skipped.
                if (designerItem != null)
                {
                    // IsSelected is set while previewing; only the auto-mode completion handler
                    // clears it again.
                    animation.IsSelected = true;
                    designerItem.OnAnimationStarted(animation);
                    switch (animation.Effect)
                    {
                        case AnimationEffect.Fade:
                        case AnimationEffect.Zoom:
                        case AnimationEffect.ZoomAndRotate:
                        case AnimationEffect.FadeAndZoom:
                        case AnimationEffect.Appear:
                        case AnimationEffect.Flash:
                        case AnimationEffect.Blink:
                        case AnimationEffect.Spin:
                        case AnimationEffect.Hue:
                        case AnimationEffect.Grow:
                        case AnimationEffect.Thin:
                        case AnimationEffect.Wave:
                        case AnimationEffect.FadeOne:
                        case AnimationEffect.FadeTwo:
                        case AnimationEffect.FadeThree:
                        case AnimationEffect.FlyInExitOne:
                        case AnimationEffect.FigFourForm:
                        case AnimationEffect.FigFourFormChange:
                            animation.Begin(designerItem);
                            break;

                        case AnimationEffect.Expand:
                        case AnimationEffect.Wipe:
                        case AnimationEffect.Cycle:
                        case AnimationEffect.Cross:
                        case AnimationEffect.Split:
                        case AnimationEffect.RotationIn:
                        case AnimationEffect.RotationOut:
                        case AnimationEffect.Flash1:
                            animation.Begin(designerItem, ServiceRegistry.DesignerCanvas);
                            break;
                        case AnimationEffect.None:
                        default:
                            continue;
                    }
                    // A single preview ends in Preview_Completed, which starts no follow-up group.
                    // Auto mode uses PreviewAllTrunPageItem_Completed, which keeps walking through
                    // the page.
                    if (!isAuto)
                    {
                        animation.Completed += this.Preview_Completed;
                    }
                    else
                    {
                        animation.Completed += this.PreviewAllTrunPageItem_Completed;
                    }
                }
            }
        }

        /// <summary>
        /// Set to true to halt an all-page preview. It is checked before each entry starts and
        /// again as each entry completes, and PreviewAllTurnPageAnimation resets it.
        /// </summary>
        public bool StopTurnPageAnimationPreview;

        /// <summary>
        /// Previews every TurnPage step of the current page in turn. It starts with the first
        /// TurnPage entry and its WithLast followers, and the completion handler then chains
        /// AfterLast and Start groups until none remain.
        /// </summary>
        public void PreviewAllTurnPageAnimation()
        {
            StopTurnPageAnimationPreview = false;
            this.StopCurrentPlayingAnimation();
            //筛选出翻页动画
            List<ItemAnimation> animationLst = currentPlayer.Items.Where(p => { return p.Trigger == AnimationTrigger.TurnPage; }).ToList();

            if (animationLst.Count > 0)
            {
                List<ItemAnimation> lstAnimationTemp = new List<ItemAnimation>();
                // The first TurnPage entry leads the group, whatever its TriggerTime.
                lstAnimationTemp.Add(animationLst[0]);

                for (int i = 1; i < animationLst.Count; i++)
                {
                    ItemAnimation animation = animationLst[i];
                    if (animation.TriggerTime != AnimationTriggerTime.WithLast)
                        break;
                    lstAnimationTemp.Add(animation);
                }

                PlayPreviewAnimation(lstAnimationTemp, true);
            }
        }

        /// <summary>
        /// TurnPage completion: when the last entry of the group finishes, the next AfterLast
        /// group, if any, starts, while a new Start group waits for Next. Errors are shown in a
        /// message box instead of propagating.
        /// </summary>
        private void TrunPageItem_Completed(object sender, EventArgs e)
        {
            try
            {
                ItemAnimation item = this.PlayCompleted(sender, this.TrunPageItem_Completed);
                if (currentTurnPagePlayingAnimation.Contains(item))
                {
                    currentTurnPagePlayingAnimation.Remove(item);
                }
                if (currentTurnPagePlayingAnimation.Count == 0)
                {
                    var aniList = this.FindNextAnimation(currentPlayer.Items, currentPlayer.AnimationIndex, item.Trigger, AnimationTriggerTime.AfterLast);
                    if (aniList.Count > 0)
                    {
                        int aniIndex = currentPlayer.Items.IndexOf(aniList.Last());
                        this.currentPlayer.AnimationIndex = aniIndex;
                        this.currentTurnPagePlayingAnimation = aniList;
                        this.PlayAnimation(aniList);
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// 动画播放完成，接下来动画布局显示锁定状态
        /// </summary>
        private ItemAnimation PlayCompleted(object sender, EventHandler playCompletedHandle)
        {
            // Shared completion step for TurnPage and click playback. The handler passed in is
            // detached, so the next play adds one fresh subscription. Designer updates run through
            // the application dispatcher because they touch WPF objects.
            ItemAnimation item = sender as ItemAnimation;
            item.Completed -= playCompletedHandle;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.OwnerID);
                // Exit animations report completion and then hide the item, so it stays gone after
                // playback.
                if (item.Type == AnimationType.Exit)
                {
                    designerItem.OnAnimationCompleted(item);
                    designerItem.IsAnimationHidden = true;
                }
                else   //非移出动画才返回锁定状态
                {
                    if (item is TalmeRen.Animation.Interface.IPathAnimation)
                    {
                        // A path animation leaves the item at its end point: the offset is added
                        // to the element's stored position before completion is reported. For
                        // example, an offset of (40, -10) moves X from 100 to 140 and Y from 50 to
                        // 40.
                        Point point = (item as TalmeRen.Animation.Interface.IPathAnimation).GetOffsetPoint();
                        designerItem.SwElement.DblX += point.X;
                        designerItem.SwElement.DblY += point.Y;
                    }
                    designerItem.OnAnimationCompleted(item);
                }
            });

            return item;
        }

        /// <summary>
        /// Click completion: when the group empties, the AfterLast step that follows this animation
        /// on the same target plays next.
        /// </summary>
        private void ClickItem_Completed(object sender, EventArgs e)
        {
            ItemAnimation item = this.PlayCompleted(sender, this.ClickItem_Completed);
            if (currentTurnPagePlayingAnimation.Contains(item))
            {
                currentTurnPagePlayingAnimation.Remove(item);
            }
            if (currentTurnPagePlayingAnimation.Count <= 0)
            {
                var afterAnimationLst = this.FindAfterAnimationLst(item);
                if (afterAnimationLst.Count > 0)
                {
                    this.currentTurnPagePlayingAnimation = afterAnimationLst;
                    this.PlayAnimation(afterAnimationLst);
                }
            }
        }

        /// <summary>
        /// Single-preview completion only reports the end to the designer item and drops the entry
        /// from the group; nothing more is started.
        /// </summary>
        private void Preview_Completed(object sender, EventArgs e)
        {
            ItemAnimation item = sender as ItemAnimation;
            item.Completed -= this.Preview_Completed;
            Application.Current.Dispatcher.Invoke(() =>
            {
                ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.OwnerID).OnAnimationCompleted(item);
            });
            if (currentTurnPagePlayingAnimation.Contains(item))
            {
                currentTurnPagePlayingAnimation.Remove(item);
            }
        }

        /// <summary>
        /// All-page preview completion clears the selection, reports the end and removes the entry.
        /// Unless stopped, it then starts the next AfterLast group, otherwise the next Start group,
        /// and raises AllTurnPageAnimationPreviewCompleted when neither exists.
        /// </summary>
        private void PreviewAllTrunPageItem_Completed(object sender, EventArgs e)
        {
            try
            {
                ItemAnimation item = sender as ItemAnimation;
                item.IsSelected = false;
                item.Completed -= this.PreviewAllTrunPageItem_Completed;                
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The designer item lookup allows null here, matching PlayPreviewAnimation,
                    // which skips entries without a designer item.
                    ServiceRegistry.DesignerCanvas.GetDesignerItemByID(item.OwnerID)?.OnAnimationCompleted(item);
                });
                if (currentTurnPagePlayingAnimation.Contains(item))
                {
                    currentTurnPagePlayingAnimation.Remove(item);
                }

                // A stop request still lets the entry be cleaned up above, but no new group starts
                // and the completed callback is not raised.
                if (StopTurnPageAnimationPreview) return;

                if (currentTurnPagePlayingAnimation.Count == 0)
                {
                    var aniList = this.FindNextAnimation(currentPlayer.Items, currentPlayer.AnimationIndex, item.Trigger, AnimationTriggerTime.AfterLast);
                    if (aniList.Count > 0)
                    {
                        int aniIndex = currentPlayer.Items.IndexOf(aniList.Last());
                        this.currentPlayer.AnimationIndex = aniIndex;
                        this.currentTurnPagePlayingAnimation = aniList;
                        this.PlayPreviewAnimation(aniList, true);
                    }
                    else
                    {
                        // Unlike normal playback, the preview does not wait for Next: it moves on
                        // to the following Start group by itself.
                        var aniListTemp = this.FindNextAnimation(currentPlayer.Items, currentPlayer.AnimationIndex, item.Trigger, AnimationTriggerTime.Start);
                        if (aniListTemp.Count > 0)
                        {
                            int aniIndexTemp = currentPlayer.Items.IndexOf(aniListTemp.Last());
                            this.currentPlayer.AnimationIndex = aniIndexTemp;
                            this.currentTurnPagePlayingAnimation = aniListTemp;
                            this.PlayPreviewAnimation(aniListTemp,true);
                        }
                        else
                        {
                            AllTurnPageAnimationPreviewCompleted?.Invoke();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 点击播放
        /// </summary>
        public void ClickItemPlay(Guid targetId, int index)
        {
            // Plays the click step at position index for the target. index counts only OneClick
            // Start animations with that TargetID, in Items order, so 0 is the first. An
            // out-of-range index returns without stopping what is playing.
            var entityAnimations = currentPlayer.Items.Where(item => { return item.Trigger == AnimationTrigger.OneClick && item.TargetID == targetId && item.TriggerTime == AnimationTriggerTime.Start; });
            if (entityAnimations.Count() <= 0) return;
            if (index >= entityAnimations.Count())
            {
                return;
            }
            this.StopCurrentPlayingAnimation();
            var firstanimation = entityAnimations.ToList()[index];

            // The returned list becomes the tracked group. Adding the first animation to
            // timeAnimation afterwards also adds it to the tracked group, since both names refer
            // to one list.
            List<ItemAnimation> timeAnimation = this.FindSameTimeAnimationLst(firstanimation);
            this.currentTurnPagePlayingAnimation = timeAnimation;
            timeAnimation.Add(firstanimation);
            PlayAnimation(currentTurnPagePlayingAnimation);
        }

        #region GetAnimation

        /// <summary>
        /// 根据Owner获取动画
        /// </summary>
        public ItemAnimation GetAnimationByOwner(Guid id, AnimationType type)
        {
            // Returns null without a current player; otherwise the first animation of this owner
            // with the given type, or null if there is none.
            if (currentPlayer == null || currentPlayer.Items == null)
            {
                return null;
            }
            return currentPlayer.Items.FirstOrDefault(item => item.OwnerID == id && item.Type == type);
        }

        /// <summary>
        /// 根据Owner获取动画
        /// </summary>
        public List<ItemAnimation> GetAnimationByOwner(Guid id)
        {
            // Returns null without a player; otherwise a new list, which callers can keep or loop
            // over while Items changes.
            List<ItemAnimation> items = null;
            if (currentPlayer != null && currentPlayer.Items != null)
            {
                items = new List<ItemAnimation>(currentPlayer.Items.Where(item => item.OwnerID == id));
            }
            return items;
        }

        /// <summary>
        /// 根据Target获取动画
        /// </summary>
        public List<ItemAnimation> GetAnimationByTarget(Guid id)
        {
            // Returns null without a player; otherwise a separate list of the current page's
            // animations whose TargetID matches.
            List<ItemAnimation> items = null;
            if (currentPlayer != null && currentPlayer.Items != null)
            {
                items = new List<ItemAnimation>(currentPlayer.Items.Where(item => item.TargetID == id));
            }
            return items;
        }

        /// <summary>
        /// 根据ID获取动画
        /// </summary>
        /// <param name="id">动画唯一标识</param>
        public ItemAnimation GetItemAnimationById(Guid id)
        {
            // Requires a current player with an item list; returns null when no animation has this
            // ID.
            return currentPlayer.Items.FirstOrDefault(p => { return p.ID == id; });
        }

        #endregion

        #region Sound

        /// <summary>
        /// 播放音频
        /// </summary>
        private void PlayAudio(AnimationAudio audio, double delay = 0)
        {
            // Plays an animation sound on a background thread that first waits out the delay,
            // given in seconds: 0.5 becomes 500 ms, and negative values become 0. The MediaPlayer
            // is created and used only through the application dispatcher, because WPF objects
            // belong to the thread that created them.
            try
            {
                soundThread = new Thread(() =>
                {
                    Thread.Sleep(Math.Max(0, (int)(delay * 1000)));
                    if (soundPlayer == null)
                    {
                        // The first sound creates the shared player on the UI thread; later sounds
                        // stop the previous one before opening the next.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            soundPlayer = new MediaPlayer();
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            soundPlayer.Stop();
                        });
                    }
                 
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Custom sounds are resolved inside AnimationAudioManager's custom audio
                        // folder; built-in sounds use a relative URI.
                        if (audio.IsCustom)
                        {
                            soundPlayer.Open(new Uri(IOHelper.Instance.CombinePath(AnimationAudioManager.Instance.CustomAudioPath, audio.Path)));
                        }
                        else
                        {
                            soundPlayer.Open(new Uri(audio.Path, UriKind.Relative));
                        }
                        soundPlayer.Play();
                    });
                });
                // A background thread does not keep the process alive if the application exits
                // while the thread is waiting.
                soundThread.IsBackground = true;
                soundThread.Start();
            }
            catch (Exception ex)
            {
                // This handler receives only errors raised while creating or starting the thread.
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError("播放音频错误", ex);
            }
        }

        /// <summary>
        /// 停止动画音效播放
        /// </summary>
        private void StopAudio()
        {
            try
            {
                // Stops the shared player once it exists; before the first sound there is nothing
                // to stop.
                if (soundPlayer != null)
                {
                    soundPlayer.Stop();
                }
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError("停止播放音频错误", ex);
            }
        }


        #endregion
        /// <summary>
        /// Callback raised once an all-page TurnPage preview has no further groups to play.
        /// </summary>
        public Action AllTurnPageAnimationPreviewCompleted;
        /// <summary>
        /// Holds the most recent sound thread; each PlayAudio call replaces it.
        /// </summary>
        private Thread soundThread;

    }
}
