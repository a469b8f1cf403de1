/*
 * Defines the shared base for history parameters and one subclass for opacity, z-order, lock and
 * hidden state. The base carries the element type, action, page number and target ID, plus two
 * strings, OldAttribute and NewAttribute, that hold the before and after state. Subclasses
 * override ConvertToHistoryInfo to fill those strings from typed fields and override Parse to
 * refill the fields from them. Parse must read each field from the same position that the
 * conversion wrote it to.
 */
using System;
using TalmeRen.Enumerates;
using System.Windows;
using TalmeRen.Utilities;
using TalmeRen.Entity.Table;
using TalmeRen.ExMessageBox;
using System.Runtime.Serialization.Json;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 元素层 锁 和 不透明度 历史参数
    /// </summary>
    public class OpacityLayerLockOperaterParam:OperaterParamBase
    {
        public OpacityLayerLockOperaterParam()
        {
            // Fixes the action at construction and leaves the other identity properties to the
            // caller.
            this.Action = SWOperationAction.OPACITY_LAYER_LOCK;
        }

        /// <summary>
        /// 不透明度 旧参数
        /// </summary>
        public double DblOpacityOld = 0;
        /// <summary>
        /// 不透明度 新参数
        /// </summary>
        public double DblOpacityNew = 0;

        /// <summary>
        /// 层 旧参数
        /// </summary>
        public int IntZIndexOld = 0;
        /// <summary>
        /// 层 新参数
        /// </summary>
        public int IntZIndexNew = 0;

        /// <summary>
        /// 锁定老参数
        /// </summary>
        public bool IsLockOld = false;
        /// <summary>
        /// 锁定新参数
        /// </summary>
        public bool IsLockNew = false;

        /// <summary>
        /// 锁定情况下是否允许操作
        /// </summary>
        public bool CanOperateUnderLockSateOld = true;
        /// <summary>
        /// 锁定情况下是否允许操作
        /// </summary>
        public bool CanOperateUnderLockSateNew = true;

        /// <summary>
        /// 是否隐藏 老参数
        /// </summary>
        public bool IsHiddenInTeachingOld = false;
        /// <summary>
        /// 是否隐藏 新参数
        /// </summary>
        public bool IsHiddenInTeachingNew = false;

        /// <summary>
        /// Always reports a change, even when every old field equals its new one.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }
        //OpacityLayerLockParam
        public override void ConvertToHistoryInfo()
        {
            //参数类型  {老不透明度+!0%o#!老zindex+!0%o#!老锁定+!0%o#!锁定时是否能操作+!0%o#!是否隐藏}
            this.OldAttribute = DblOpacityOld + SP + IntZIndexOld + SP + IsLockOld + SP + CanOperateUnderLockSateOld + SP + IsHiddenInTeachingOld;
            // Five fields per side, in this order: opacity, z-index, lock, operate-under-lock and
            // hidden. For example: 0.5, 3, True, True, False.
            this.NewAttribute = DblOpacityNew + SP + IntZIndexNew + SP + IsLockNew + SP + CanOperateUnderLockSateNew + SP + IsHiddenInTeachingNew;
        }

        public override void Parse()
        {
            try
            {
                // The old fields are read first. A bad value shows an error and leaves the
                // remaining fields unchanged.
                string[] arrold = OldAttribute.SplitArray();
                DblOpacityOld = arrold[0].ToDouble();
                IntZIndexOld = arrold[1].ToInt32();
                IsLockOld = arrold[2].ToBool();
                CanOperateUnderLockSateOld = arrold[3].ToBool();
                IsHiddenInTeachingOld = arrold[4].ToBool();
                string[] arrnew = NewAttribute.SplitArray();
                DblOpacityNew = arrnew[0].ToDouble();
                IntZIndexNew = arrnew[1].ToInt32();
                IsLockNew = arrnew[2].ToBool();
                CanOperateUnderLockSateNew = arrnew[3].ToBool();
                IsHiddenInTeachingNew = arrnew[4].ToBool();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

    }
    
    /// <summary>
    /// 历史参数基类
    /// </summary>
    public abstract class OperaterParamBase :IConvterHistoryable
    {
        /// <summary>
        /// 分割符号
        /// </summary>
        public const string SP = "!0%o#!";
        /// <summary>
        /// 操作元素类型
        /// </summary>
        public SWElementType Type
        {
            get;
            set;
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public SWOperationAction Action
        {
            get;
            set;
        }
     
        /// <summary>
        /// 页面索引
        /// </summary>
        public int pageNum
        {
            get;
            set;
        }
        /// <summary>
        /// 操作对象ID
        /// </summary>
        public Guid ID
        {
            get;
            set;
        }

        /// <summary>
        /// 操作前参数集合
        /// </summary>
        public string OldAttribute
        {
            get;
            set;
        }
        /// <summary>
        /// 操作后参数集合
        /// </summary>
        public string NewAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Each subclass decides whether its old and new state differ; some compare fields and
        /// others return true unconditionally.
        /// </summary>
        public abstract bool CheckHasChanged();

        /// <summary>
        /// Empty by default, so a subclass that does not override it keeps OldAttribute and
        /// NewAttribute exactly as they were assigned directly.
        /// </summary>
        public virtual void ConvertToHistoryInfo()
        {
        }

        /// <summary>
        /// Reverses ConvertToHistoryInfo. It is empty by default, so a subclass that does not
        /// override it gets no typed fields filled from the strings.
        /// </summary>
        public virtual void Parse()
        {
        }
    }
}
