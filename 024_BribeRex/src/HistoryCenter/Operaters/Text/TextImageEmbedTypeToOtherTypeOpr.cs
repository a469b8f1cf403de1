/*
 * Undoes and redoes switching how an image in a text item is wrapped, between inline and other
 * layouts. Each direction parses the record, finds the TextItem by ID, and branches on the image
 * type being restored. For Inline it removes the separate image, then restores the document text
 * and item size. Otherwise it restores text and size first, then adds the image back as an
 * unembedded image with its stored size, path, margin and type. In training startup mode the view
 * model's text option values are refreshed afterwards.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    /// <summary>
    /// 文本图片环绕方式切换操作
    /// </summary>
    public class TextImageEmbedTypeToOtherTypeOpr : OperaterBase
    {
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            var param = (record as TextImageEmbedTypeToOtherTypeOprParam);
            if (param == null)
            {
                return;
            }

            param.Parse();
            var textItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TextItem;
            if (textItem == null)
            {
                return;
            }

            // For Inline the image belongs to the document text, so the separate image with
            // ImageId is removed before OldDocument is set.
            if (param.OldImageType == TextItemImageType.Inline)
            {
                textItem.RemoveImage(param.ImageId);
                textItem.SetText(param.OldDocument);
                textItem.SwElement.DblWidth = param.OldItemWidth;
                textItem.SwElement.DblHeight = param.OldItemHeight;
            }
            else
            {
                textItem.SetText(param.OldDocument);
                textItem.SwElement.DblWidth = param.OldItemWidth;
                textItem.SwElement.DblHeight = param.OldItemHeight;
                // The unembedded image is added only after the text and size are in place, using
                // the image type being restored.
                textItem.AddUnEmbedImage(param.ImageId, param.ImageWidth, param.ImageHeight, param.ImagePath, param.ImageMargin, param.OldImageType);
            }

            // The text option values are refreshed only in training mode.
            if (StartupManager.Instance.Mode == AppStartupMode.Training)
            {
                this.SetFontFormatSetting();
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            var param = (record as TextImageEmbedTypeToOtherTypeOprParam);
            if (param == null)
            {
                return;
            }

            param.Parse();
            var textItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TextItem;
            if (textItem == null)
            {
                return;
            }

            // Redo follows the same branches as Undo, keyed on the new image type.
            if (param.NewImageType == TextItemImageType.Inline)
            {
                textItem.RemoveImage(param.ImageId);
                textItem.SetText(param.NewDocument);
                // Redo sets the size from the new item width and height.
                textItem.SwElement.DblWidth = param.NewItemWidth;
                textItem.SwElement.DblHeight = param.NewItemHeight;
            }
            else
            {
                textItem.SetText(param.NewDocument);
                textItem.SwElement.DblWidth = param.NewItemWidth;
                textItem.SwElement.DblHeight = param.NewItemHeight;
                textItem.AddUnEmbedImage(param.ImageId, param.ImageWidth, param.ImageHeight, param.ImagePath, param.ImageMargin, param.NewImageType);
            }

            if (StartupManager.Instance.Mode == AppStartupMode.Training)
            {
                this.SetFontFormatSetting();
            }
        }

        /// <summary>
        /// Asks the designer view model to update its text option values after the text has been
        /// restored.
        /// </summary>
        private void SetFontFormatSetting()
        {
            
            ServiceRegistry.DesignerVM.UpdateTextOptionValue();
        }
    }
}
