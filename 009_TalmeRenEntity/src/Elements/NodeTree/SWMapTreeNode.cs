/*
 * Holds one node of a tree-shaped map: its text, attached media, a remark, and four separate
 * expand flags, one for each direction. Each flag raises a change notification when set. Clone
 * returns a copy whose text, remark and media items are cloned rather than shared, and then calls
 * SetANewID on the copy. The static GroupAndSort takes a flat list of nodes, buckets them by
 * ParentID and keeps each bucket ordered by IntZIndex, so a caller can rebuild parent-to-children
 * links. ToRootNode and GetAllID are virtual and do very little here (one returns the node itself,
 * the other returns null), so a derived type can replace them.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Text;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace TalmeRen.Entity.Elements.NodeTree
{
    public class SWMapTreeNode : SWNodeBase
    {
        private Guid itemID;
        private SWText swText;
        /// <summary>
        /// Backing list for LstSwMedia. It stays null until the getter first creates it, which is
        /// why Clone tests this field rather than the property.
        /// </summary>
        private ObservableCollection<SWMedia> lstSwMedia;
        private bool isExpandLeft;
        private bool isExpandRight;
        private bool isExpandUp;
        private bool isExpandDown;
        private bool hasRemark;
        private bool showRemark;
        private SWNodeRemark swRemark;

        /// <summary>
        /// The text starts vertically centered; the remark stays null until assigned, and the media
        /// list until first read or assigned.
        /// </summary>
        public SWMapTreeNode()
            : base()
        {
            this.swText = new SWText();
            this.swText.ContentVerticalAlignment = VerticalAlignment.Center;
        }

        public Guid ItemID
        {
            get { return this.itemID; }
            set { this.itemID = value; }
        }

        public SWText SwText
        {
            get { return this.swText; }
            set
            {
                this.swText = value;
                this.RaisePropertyChanged("SwText");
            }
        }

        public ObservableCollection<SWMedia> LstSwMedia
        {
            get
            {
                // The first read creates an empty collection, so the getter never returns null.
                // Setting null restores this lazy creation.
                if (this.lstSwMedia == null)
                {
                    this.lstSwMedia = new ObservableCollection<SWMedia>();
                }
                return this.lstSwMedia;
            }
            set
            {
                this.lstSwMedia = value;
                this.RaisePropertyChanged("LstSwMedia");
            }
        }

        public bool IsExpandLeft
        {
            get
            {
                return this.isExpandLeft;
            }
            set
            {
                this.isExpandLeft = value;
                this.RaisePropertyChanged("IsExpandLeft");
            }
        }

        public bool IsExpandRight
        {
            get
            {
                return this.isExpandRight;
            }
            set
            {
                this.isExpandRight = value;
                this.RaisePropertyChanged("IsExpandRight");
            }
        }

        public bool IsExpandUp
        {
            get
            {
                return this.isExpandUp;
            }
            set
            {
                this.isExpandUp = value;
                this.RaisePropertyChanged("IsExpandUp");
            }
        }

        public bool IsExpandDown
        {
            get
            {
                return this.isExpandDown;
            }
            set
            {
                this.isExpandDown = value;
                this.RaisePropertyChanged("IsExpandDown");
            }
        }

        public bool HasRemark
        {
            get { return hasRemark; }
            set
            {
                hasRemark = value;
                this.RaisePropertyChanged("HasRemark");
            }
        }

        public bool ShowRemark
        {
            get { return showRemark; }
            set
            {
                showRemark = value;
                this.RaisePropertyChanged("ShowRemark");
            }
        }

        public SWNodeRemark SwRemark
        {
            get
            {
                return swRemark;
            }
            set
            {
                // Unlike HasRemark and ShowRemark, this setter raises no change notification, so a
                // bound view is not told when the remark object is swapped.
                swRemark = value;
            }
        }

        /// <summary>
        /// 所有支持在Prism结构中残留Delegate的对象全部实现该方法，用于Prism结构的归零。
        /// 这些对象有：SWMapTreeNode、SWNodeRemark、SWTimer部分、SWSpeech部分
        /// </summary>
        /// <returns></returns>
        public virtual SWMapTreeNode ToRootNode()
        {
            return this;
        }

        public virtual List<SWNodeRemark> GetRemarkInNode()
        {
            // Returns an empty list or a list holding only this node's remark. A remark object
            // that exists while HasRemark is false is left out.
            var result = new List<SWNodeRemark>();
            if (this.HasRemark && this.SwRemark != null)
            {
                result.Add(this.SwRemark);
            }

            return result;
        }

        public override SWElement Clone(bool newID = true)
        {
            // MemberwiseClone copies every field, including ItemID and the expand and remark
            // flags, so only the reference-type members below need fresh copies.
            var result = base.MemberwiseClone() as SWMapTreeNode;
            if (result != null)
            {
                // Text and remark are cloned with the node's own newID flag, so a copy made with
                // fresh IDs gives fresh IDs to these parts as well.
                result.swText = this.swText != null ? this.swText.Clone(newID) as SWText : null;
                result.swRemark = this.swRemark != null ? this.swRemark.Clone(newID) as SWNodeRemark : null;
                // A null media list stays null in the copy. Otherwise each item is cloned into a
                // new collection, so editing the copy's media does not reach the original.
                if (this.lstSwMedia != null)
                {
                    result.lstSwMedia = new ObservableCollection<SWMedia>();
                    foreach (SWMedia s in this.lstSwMedia)
                    {
                        result.lstSwMedia.Add(s.Clone(newID) as SWMedia);
                    }
                }
                // SetANewID runs on the copy only, so the original node's ID is left unchanged.
                result.SetANewID(newID);
            }
            return result;
        }

        public virtual void HiddenRemark(bool newRemarkID = false)
        {
            // Does nothing when HasRemark is false. With newRemarkID true, the remark gets a fresh
            // Guid and IsMoved is cleared before hiding. In that case SwRemark must be non-null,
            // because it is dereferenced without a check.
            if (this.HasRemark)
            {
                if (newRemarkID)
                {
                    this.SwRemark.ID = Guid.NewGuid();
                    this.SwRemark.IsMoved = false;
                }
                this.ShowRemark = false;
            }
        }

        public virtual List<Guid> GetAllID()
        {
            // The base returns null rather than an empty list, so callers that do not know the
            // concrete type need to handle null.
            return null;
        }

        public void SetExpandState(SWDirection direction, bool isShow)
        {
            // Each case assigns only when the flag actually changes, so PropertyChanged fires only
            // on a real change. A direction outside these four cases changes nothing. Example:
            // IsExpandUp is true and SetExpandState(Up, true) is called, so there is no assignment
            // and no notification.
            switch (direction)
            {
                case SWDirection.Left:
                    if (this.IsExpandLeft != isShow)
                    {
                        this.IsExpandLeft = isShow;
                    }
                    break;
                case SWDirection.Right:
                    if (this.IsExpandRight != isShow)
                    {
                        this.IsExpandRight = isShow;
                    }
                    break;
                case SWDirection.Up:
                    if (this.IsExpandUp != isShow)
                    {
                        this.IsExpandUp = isShow;
                    }
                    break;
                case SWDirection.Down:
                    if (this.IsExpandDown != isShow)
                    {
                        this.IsExpandDown = isShow;
                    }
                    break;
            }
        }

        public static Dictionary<Guid, List<SWMapTreeNode>> GroupAndSort(List<SWMapTreeNode> lstSubNode)
        {
            // Nodes are keyed by ParentID, so each dictionary entry holds the siblings of one
            // parent.
            Dictionary<Guid, List<SWMapTreeNode>> dictSubNode = new Dictionary<Guid, List<SWMapTreeNode>>();
            foreach (SWMapTreeNode swNode in lstSubNode)
            {
                // When a bucket already exists, the node is appended and the whole bucket is
                // re-sorted by IntZIndex in ascending order. A new bucket holds one node and needs
                // no sort. Example: siblings arriving with IntZIndex 3, 1, 2 end up as 1, 2, 3.
                if (dictSubNode.ContainsKey(swNode.ParentID))
                {
                    List<SWMapTreeNode> lstNodes = dictSubNode[swNode.ParentID];
                    lstNodes.Add(swNode);
                    lstNodes.Sort(new Comparison<SWMapTreeNode>((x, y) =>
                     {
                         return x.IntZIndex >= y.IntZIndex ? 1 : -1;
                     }));
                }
                else
                {
                    List<SWMapTreeNode> lstNodes = new List<SWMapTreeNode>();
                    lstNodes.Add(swNode);
                    dictSubNode.Add(swNode.ParentID, lstNodes);
                }
            }
            // Empty input gives an empty dictionary. The input list itself is not reordered,
            // because every bucket is a new list.
            return dictSubNode;
        }
    }
}
