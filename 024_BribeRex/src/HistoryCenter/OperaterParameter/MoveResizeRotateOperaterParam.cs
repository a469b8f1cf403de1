/*
 * Holds the before and after geometry of an element that is moved, resized or rotated: width,
 * height, X, Y, angle and a moved flag for each side. ConvertToHistoryInfo writes each side as six
 * SP-separated fields, and Parse reads them back by position, so the two methods must keep the
 * same field order. The constructor fixes the action to MOVE_RESIZE_ROTATE. IsMoved is computed
 * from the coordinates and is separate from the stored IsMovedOld and IsMovedNew flags.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    ///缩放拉伸、移动历史操作类
    /// </summary>
    public class MoveResizeRotateOperaterParam : OperaterParamBase
    {
        //指定类型 默认为元素变换
        public MoveResizeRotateOperaterParam()
        {
            // Set at construction so every instance carries this action without the caller
            // assigning it.
            this.Action = SWOperationAction.MOVE_RESIZE_ROTATE;
        }

        /// <summary>
        /// 旋转角度老参数 旧参数
        /// </summary>
        public double RotateAngelOld
        {
            get;
            set;
        }
        /// <summary>
        /// 旋转角度新参数
        /// </summary>
        public double RotateAngelNew
        {
            get;
            set;
        }
        /// <summary>
        /// 宽度新参数
        /// </summary>
        public double DblWidthNew
        {
            get;
            set;
        }
        /// <summary>
        /// 宽度老参数
        /// </summary>
        public double DblWidthOld
        {
            get;
            set;
        }
        /// <summary>
        /// 高度新参数
        /// </summary>
        public double DblHeightNew
        {
            get;
            set;
        }
        /// <summary>
        /// 高度老参数
        /// </summary>
        public double DblHeightOld
        {
            get;
            set;
        }
        /// <summary>
        /// 传入元素横坐标X新参数
        /// </summary>
        public double DblLocationXNew
        {
            get;
            set;
        }
        /// <summary>
        /// 传入元素横坐标X老参数
        /// </summary>
        public double DblLocationXOld
        {
            get;
            set;
        }
        /// <summary>
        /// 传入元素纵坐标Y新参数
        /// </summary>
        public double DblLocationYNew
        {
            get;
            set;
        }

        /// <summary>
        /// 传入元素纵坐标Y老参数
        /// </summary>
        public double DblLocationYOld
        {
            get;
            set;
        }


        /// <summary>
        /// 是否有移动
        /// </summary>
        public bool IsMovedOld
        {
            get;
            set;
        }
        /// <summary>
        /// 是否有移动
        /// </summary>
        public bool IsMovedNew
        {
            get;
            set;
        }

        public bool IsMoved
        {
            get
            {
                // True when either coordinate differs between old and new, as judged by the Equal
                // extension; size and angle play no part here.
                return !this.DblLocationXOld.Equal(this.DblLocationXNew) ||
             !this.DblLocationYOld.Equal(this.DblLocationYNew);
            }
        }
        public override bool CheckHasChanged()
        {
            // flagz needs IsMoved together with equal height, width, angle and both coordinates;
            // the method reports a change whenever flagz is false.
            bool flagz = (IsMoved
               && this.DblHeightNew.Equal(this.DblHeightOld) &&
               this.DblWidthNew.Equal(this.DblWidthOld) &&
               this.RotateAngelNew.Equal(this.RotateAngelOld)
               && this.DblLocationXNew.Equal(this.DblLocationXOld)
               && this.DblLocationYNew.Equal(this.DblLocationYOld));

            return !flagz;
        }
        //moveresizerotateparam
        public override void ConvertToHistoryInfo()
        {
            //参数类型  {旧宽度+!0%o#!旧高度+!0%o#!旧坐标x+!0%o#!旧坐标y+!0%o#!旧转动角度+!0%o#!是否有移动}
            //{新宽度+!0%o#!新高度+!0%o#!新坐标x+!0%o#!新坐标y+!0%o#!新转动角度+!0%o#!是否有移动}
            this.OldAttribute = DblWidthOld + SP + DblHeightOld + SP + DblLocationXOld + SP + DblLocationYOld + SP + RotateAngelOld + SP + (IsMovedOld);
            // For example, a 100 by 50 element at (10, 20), turned 0 degrees and not moved, gives
            // 100, 50, 10, 20, 0 and False joined by SP.
            this.NewAttribute = DblWidthNew + SP + DblHeightNew + SP + DblLocationXNew + SP + DblLocationYNew + SP + RotateAngelNew + SP + (IsMovedNew);
        }

        public override void Parse()
        {
            try
            {
                // Both arrays are split before any field is set. An array with fewer than six
                // parts throws on indexing, and the catch below takes over.
                string[] oldAttr = OldAttribute.SplitArray();
                string[] newAttr = NewAttribute.SplitArray();
                this.DblWidthNew = newAttr[0].ToDouble();
                this.DblHeightNew = newAttr[1].ToDouble();
                this.DblLocationXNew = newAttr[2].ToDouble();
                this.DblLocationYNew = newAttr[3].ToDouble();
                this.RotateAngelNew = newAttr[4].ToDouble();
                this.IsMovedNew = newAttr[5].ToBool();
                
                // The new side is assigned before the old, so a failure in the old string leaves
                // the new values already set.
                this.DblWidthOld = oldAttr[0].ToDouble();
                this.DblHeightOld = oldAttr[1].ToDouble();
                this.DblLocationXOld = oldAttr[2].ToDouble();
                this.DblLocationYOld = oldAttr[3].ToDouble();
                this.RotateAngelOld = oldAttr[4].ToDouble();
                this.IsMovedOld = oldAttr[5].ToBool();
            }
            catch (Exception ex)
            {
                // The error is shown to the user and swallowed, and any field not yet reached
                // keeps its previous value.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
