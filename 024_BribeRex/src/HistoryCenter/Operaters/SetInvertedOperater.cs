/*
 * Undoes and redoes an image flip. The record's old or new InvertedType is stored on the image
 * element, and the image item is told to refresh through ReferInverted. Errors are shown in an
 * error box with their full text.
 */
using System;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    public class SetInvertedOperater : OperaterBase
    {
        /// <summary>
        /// 图片翻转属性变更重做操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as SetInvertedOperaterParam;
                operateParam.Parse();
                // A null or empty serialized side skips the change.
                if (!String.IsNullOrEmpty(operateParam.NewAttribute))
                {
                    UpdateInverted(operateParam.ID, operateParam.NewType);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(),ex);
            }
        }

        /// <summary>
        /// 图片翻转属性变更撤销操作
        /// </summary>
        /// <param name="record">界面行操作参数</param>
        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as SetInvertedOperaterParam;
                operateParam.Parse();
                if (!String.IsNullOrEmpty(operateParam.OldAttribute))
                {
                    // Same path as Redo, using the old type.
                    UpdateInverted(operateParam.ID, operateParam.OldType);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(),ex);
            }
        }

        /// <summary>
        /// The two steps are checked separately. The type is set only when the element is an
        /// SWImage, and ReferInverted runs only when the item is an ImageItem, so an item that
        /// passes just one test gets just that step.
        /// </summary>
        private void UpdateInverted(Guid id, InvertedType type)
        {
            // Any exception raised in this method reaches the catch in Redo or Undo and is shown
            // there.
            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            SWImage image = item.SwElement as SWImage;
            if (image != null)
            {
                image.EnumInvertedType = type;
            }
            ImageItem imageItem = item as ImageItem;
            if (imageItem != null)
            {
                imageItem.ReferInverted();
            }
        }
    }
}
