/*
 * Records a shadow effect change: the enabled flag, opacity, depth, blur radius, direction and
 * color for the old and new side. ConvertToHistoryInfo writes each side as six SP-separated fields
 * in that order, and Parse reads them back by position. The constructor fixes the action to
 * CHANGE_SHADOW. Depth, blur radius and direction are declared as double but are read back through
 * ToInt32.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 阴影变更参数
    /// </summary>
    public class ShadowOperaterParam : OperaterParamBase
    {
        public ShadowOperaterParam()
        {
            this.Action = SWOperationAction.CHANGE_SHADOW;
        }

        /// <summary>
        /// 是否有阴影旧参数
        /// </summary>
        public bool BlHasEffectOld = false;
        /// <summary>
        /// 是否有阴影新参数
        /// </summary>
        public bool BlHasEffectNew = false;

        /// <summary>
        /// 阴影不透明度旧参数
        /// </summary>
        public double DblShadowOpacityOld = 0;
        /// <summary>
        /// 阴影不透明度新参数
        /// </summary>
        public double DblShadowOpacityNew = 0;

        /// <summary>
        /// 阴影深度旧参数
        /// </summary>
        public double IntShadowDepthOld = 0;
        /// <summary>
        /// 阴影深度新参数
        /// </summary>
        public double IntShadowDepthNew = 0;

        /// <summary>
        /// 阴影模糊半径旧参数
        /// </summary>
        public double IntShadowBlurRadiusOld = 0;
        /// <summary>
        /// 阴影模糊半径新参数
        /// </summary>
        public double IntShadowBlurRadiusNew = 0;

        /// <summary>
        /// 阴影方位 旧参数（角度）
        /// </summary>
        public double IntShadowDirectionOld = 0;
        /// <summary>
        /// 阴影方位 新参数（角度）
        /// </summary>
        public double IntShadowDirectionNew = 0;

        /// <summary>
        /// 阴影颜色 旧参数
        /// </summary>
        public string StrShadowColorOld;
        /// <summary>
        /// 阴影颜色 新参数
        /// </summary>
        public string StrShadowColorNew;

        /// <summary>
        /// Always reports a change; no field is compared.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // For example, True, 0.6, 5, 10, 315 and a color text give six fields. A null color
            // adds nothing after the last separator, because concatenating null adds no text.
            this.OldAttribute = BlHasEffectOld + SP + DblShadowOpacityOld + SP + IntShadowDepthOld + SP + IntShadowBlurRadiusOld + SP + IntShadowDirectionOld + SP + StrShadowColorOld;

            this.NewAttribute = BlHasEffectNew + SP + DblShadowOpacityNew + SP + IntShadowDepthNew + SP + IntShadowBlurRadiusNew + SP + IntShadowDirectionNew + SP + StrShadowColorNew;
        }

        public override void Parse()
        {
            try
            {
                // Each side needs six parts; a shorter array throws on indexing, and the catch
                // reports it.
                string[] arrold = OldAttribute.SplitArray();
                this.BlHasEffectOld = arrold[0].ToBool();
                this.DblShadowOpacityOld = arrold[1].ToDouble();
                this.IntShadowDepthOld = arrold[2].ToInt32();
                this.IntShadowBlurRadiusOld = arrold[3].ToInt32();
                this.IntShadowDirectionOld = arrold[4].ToInt32();
                // The color stays as text; no conversion to a brush happens here.
                this.StrShadowColorOld = arrold[5];
                string[] arr = NewAttribute.SplitArray();
                this.BlHasEffectNew = arr[0].ToBool();
                this.DblShadowOpacityNew = arr[1].ToDouble();
                this.IntShadowDepthNew = arr[2].ToInt32();
                this.IntShadowBlurRadiusNew = arr[3].ToInt32();
                this.IntShadowDirectionNew = arr[4].ToInt32();
                this.StrShadowColorNew = arr[5];
            }
            catch (Exception ex)
            {
                // Shows the failure and continues. Fields after the failing one keep their earlier
                // values, and the new side is not read at all if the old side fails.
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
