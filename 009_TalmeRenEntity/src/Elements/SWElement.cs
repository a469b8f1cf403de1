/*
 * Models one page element as a change-notifying object: identity, group membership through
 * ParentID, layer order, lock and visibility flags, position, size, rotation, colours and a drop
 * shadow. Most setters store the value and raise PropertyChanged under the property's name so
 * bound views refresh, and a few setters keep derived values in step. The constructor reads
 * default colours from application theme brushes, so an instance can only be built while a WPF
 * Application holding those resources is running. Clone makes a shallow MemberwiseClone copy and,
 * unless told otherwise, gives it a fresh ID; subclasses override it to copy their own members.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System.Windows;

namespace TalmeRen.Entity.Elements
{
    /// <summary>
    /// Base type of every object SWElementFactory.Create returns; SWElementList orders instances of
    /// it by IntZIndex.
    /// </summary>
    public class SWElement : NotificationObject
    {

        #region "属性"

        private string strItemName;
        /// <summary>
        /// 对象名称
        /// </summary>
        public string StrItemName
        {
            get { return strItemName; }
            set { strItemName = value; RaisePropertyChanged("StrItemName"); }
        }

        /// <summary>
        /// 元素类型名称
        /// </summary>
        public string StrTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 对象ID
        /// </summary>
        public Guid ID
        {
            // Plain auto-property with no change notification; SWElementFactory.Create and
            // SetANewID assign it.
            get;
            set;
        }

        /// <summary>
        /// Guid.Empty marks an element outside any group. A group's children store the group's ID
        /// here, which is how SWElementList.UpdateLevelIndex finds them and why BlSelectedValue and
        /// the level-stepping methods pass them over.
        /// </summary>
        private Guid parentID;
        /// <summary>
        /// 组合对象ID
        /// </summary>
        public Guid ParentID
        {
            get { return parentID; }
            set
            {
                parentID = value;
                RaisePropertyChanged("ParentID");
            }
        }

        /// <summary>
        /// 是否包含超链接
        /// </summary>
        private bool blHasHyperLink;
        public bool BlHasHyperlink
        {
            get { return blHasHyperLink; }
            set { blHasHyperLink = value; RaisePropertyChanged("BlHasHyperlink"); }
        }

        /// <summary>
        /// 超链接
        /// </summary>
        public ObjectLinks.SWBaseLink HyperLink
        {
            get;
            set;
        }

        private bool isAnimationHidden;
        /// <summary>
        /// 动画隐藏属性
        /// </summary>
        public bool IsAnimationHidden
        {
            get { return isAnimationHidden; }
            set
            {
                isAnimationHidden = value;
                RaisePropertyChanged("IsAnimationHidden");
            }
        }

        private bool isHiddenInTeaching;
        /// <summary>
        /// 教学隐藏属性
        /// </summary>
        public bool IsHiddenInTeaching
        {
            get { return isHiddenInTeaching; }
            set 
            {
                isHiddenInTeaching = value; 
                RaisePropertyChanged("IsHiddenInTeaching");
                // HiddenInTeachingToolTip has no backing field and is computed from this flag, so
                // it must be announced here or its binding keeps showing the old text.
                RaisePropertyChanged("HiddenInTeachingToolTip");
            }
        }

        public string HiddenInTeachingToolTip
        {
            get
            {
                // The tooltip text is shown only while the flag is on; otherwise an empty string
                // is returned.
                return this.isHiddenInTeaching ? "点击开始授课后，不显示隐藏内容" : string.Empty;
            }
        }

        /// <summary>
        /// 对象类型
        /// </summary>
        public SWElementType SwElementType
        {
            get;
            set;
        }

        /// <summary>
        /// 对象来源
        /// </summary>
        public SWItemOrigin SwItemOrigin
        {
            get;
            set;
        }

        /// <summary>
        /// Uniqueness and ascending order are not checked by this setter. SWElementList.AddInPage
        /// hands out max + 1, and UpdateLevelIndex swaps values between elements.
        /// </summary>
        private int intZIndex;
        /// <summary>
        /// 层级(在同一页面中，层级依次递加,不允许重复)
        /// </summary>
        public int IntZIndex
        {
            get { return intZIndex; }
            set { intZIndex = value; RaisePropertyChanged("IntZIndex"); }
        }

        private bool isGroup;
        /// <summary>
        /// 是否是组合
        /// </summary>
        public bool IsGroup
        {
            get { return isGroup; }
            set { isGroup = value; RaisePropertyChanged("IsGroup"); }
        }

        private bool isLock;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLock
        {
            get { return isLock; }
            set { isLock = value; RaisePropertyChanged("IsLock"); }
        }

        /// <summary>
        /// The constructor starts this at 1, which is fully opaque.
        /// </summary>
        private double dblOpacity;
        /// <summary>
        /// 不透明度（透明度 = 1 - 不透明度）
        /// </summary>
        public double DblOpacity
        {
            get { return dblOpacity; }
            set { dblOpacity = value; RaisePropertyChanged("DblOpacity"); }
        }

        private double dblX;
        /// <summary>
        /// 横坐标
        /// </summary>
        public double DblX
        {
            get { return dblX; }
            set { dblX = value; RaisePropertyChanged("DblX"); }
        }

        private double dblY;
        /// <summary>
        /// 纵坐标
        /// </summary>
        public double DblY
        {
            get { return dblY; }
            set { dblY = value; RaisePropertyChanged("DblY"); }
        }

        private double dblWidth;
        /// <summary>
        /// 宽度
        /// </summary>
        public double DblWidth
        {
            get { return dblWidth; }
            set { dblWidth = value; RaisePropertyChanged("DblWidth"); }
        }

        private double dblHeight;
        /// <summary>
        /// 高度
        /// </summary>
        public double DblHeight
        {
            get { return dblHeight; }
            set { dblHeight = value; RaisePropertyChanged("DblHeight"); }
        }

        private double dblRotate;
        /// <summary>
        /// 旋转角度
        /// </summary>
        public double DblRotate
        {
            get { return dblRotate; }
            set { dblRotate = value; RaisePropertyChanged("DblRotate"); }
        }

        private string strFillColor;
        /// <summary>
        /// 填充样式
        /// </summary>
        public string StrFillColor
        {
            get { return strFillColor; }
            set { strFillColor = value; RaisePropertyChanged("StrFillColor"); }
        }

        private string strStrokeColor;
        /// <summary>
        /// 描边样式
        /// </summary>
        public string StrStrokeColor
        {
            get { return strStrokeColor; }
            set { strStrokeColor = value; RaisePropertyChanged("StrStrokeColor"); }
        }

        private int intStrokeThickness;
        /// <summary>
        /// 描边粗细
        /// </summary>
        public int IntStrokeThickness
        {
            get { return intStrokeThickness; }
            set { intStrokeThickness = value; RaisePropertyChanged("IntStrokeThickness"); }
        }

        /// <summary>
        /// Derived from StrShadowColor: its setter turns this on for any other colour and off for a
        /// transparent one.
        /// </summary>
        private bool blHasEffect;
        /// <summary>
        /// 是否有效果(默认没有)
        /// </summary>
        public bool BlHasEffect
        {
            get { return blHasEffect; }
            set { blHasEffect = value; RaisePropertyChanged("BlHasEffect"); }
        }

        private double dblShadowOpacity;
        /// <summary>
        /// 阴影不透明度
        /// </summary>
        public double DblShadowOpacity
        {
            get { return dblShadowOpacity; }
            set { dblShadowOpacity = value; RaisePropertyChanged("DblShadowOpacity"); }
        }

        private int intShadowDepth;
        /// <summary>
        /// 投影距离
        /// </summary>
        public int IntShadowDepth
        {
            get { return intShadowDepth; }
            set { intShadowDepth = value; RaisePropertyChanged("IntShadowDepth"); }
        }

        private int intShadowBlurRadius;
        /// <summary>
        /// 投影带宽度
        /// </summary>
        public int IntShadowBlurRadius
        {
            get { return intShadowBlurRadius; }
            set { intShadowBlurRadius = value; RaisePropertyChanged("IntShadowBlurRadius"); }
        }

        private int intShadowDirection;
        /// <summary>
        /// 阴影方向
        /// </summary>
        public int IntShadowDirection
        {
            get { return intShadowDirection; }
            set { intShadowDirection = value; RaisePropertyChanged("IntShadowDirection"); }
        }

        private string strShadowColor;
        /// <summary>
        /// 阴影颜色
        /// </summary>
        public string StrShadowColor
        {
            get { return strShadowColor; }
            set 
            {
                // Case-insensitive test for the two transparent spellings; value must not be null
                // because ToLower is called on it. For example "TRANSPARENT" or "#00FFFFFF" turns
                // the effect off, while "#FF000000" turns it on.
                if (value.ToLower() == "#00ffffff"
                    || value.ToLower() == "transparent")
                {
                    this.BlHasEffect = false;
                }
                else
                {
                    this.BlHasEffect = true;
                }
                // BlHasEffect is updated before the colour is stored, so a listener on BlHasEffect
                // still reads the previous StrShadowColor.
                strShadowColor = value; 
                RaisePropertyChanged("StrShadowColor"); 
            }
        }

        /// <summary>
        /// True for an element outside any group. Spacing works on these; the children of a
        /// group move with it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool BlSelectedValue
        {
            get { return ParentID == Guid.Empty; }
        }

        /// <summary>
        /// Unlike most properties here, the setter raises no change notification.
        /// </summary>
        private bool isMoved;
        /// <summary>
        /// 是否移动过（用于出右键上下文菜单）
        /// </summary>
        public bool IsMoved
        {
            get { return isMoved; }
            set { isMoved = value; }
        }
        #endregion

        public SWElement()
        {
            // Fields are written directly rather than through the properties, so construction
            // raises no change notifications.
            dblOpacity = 1;
            // 采用系统颜色值，保证切换主题时生效。
            strFillColor = ColorHelper.ConvertToStrByBrush(Application.Current.Resources["C4_Brush"] as System.Windows.Media.Brush);
            strStrokeColor = ColorHelper.ConvertToStrByBrush(Application.Current.Resources["C2_Brush"] as System.Windows.Media.Brush);
            // 阴影默认值
            dblShadowOpacity = 0.6;
            intShadowDepth = 5;
            intShadowBlurRadius = 10;
            intShadowDirection = 315;
            // Assigned to the field, bypassing the setter, so BlHasEffect keeps its default false,
            // which agrees with a transparent shadow.
            strShadowColor = "Transparent";
        }

        #region "方法"
        /// <summary>
        /// With newID false the existing ID is kept, so a copy made by Clone shares its identity
        /// with the original.
        /// </summary>
        public void SetANewID(bool newID = true)
        {
            if (newID)
                ID = System.Guid.NewGuid();
        }

        public virtual SWElement Clone(bool newID = true)
        {
            // MemberwiseClone copies fields shallowly, so reference members such as HyperLink are
            // shared with the original. The copy has the runtime type of this, so the as cast also
            // succeeds for subclasses that do not override Clone.
            SWElement newEle = this.MemberwiseClone() as SWElement;
            newEle.SetANewID(newID);
            return newEle;
        }
        #endregion


        private bool isClone;
        /// <summary>
        /// 是否是克隆的，这个仅用于前台，目的是更改ZIndex
        /// </summary>
        public bool IsClone
        {
            get { return isClone; }
            set
            {
                isClone = value;
                RaisePropertyChanged("IsClone");
            }
        }
    }
}
