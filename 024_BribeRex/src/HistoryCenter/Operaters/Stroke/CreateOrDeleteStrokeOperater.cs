/*
 * Adds or removes a pen stroke on the designer page during undo and redo. The direction comes from
 * the parsed record. A non-empty New attribute (redo) or Old attribute (undo) means the stroke
 * should exist and is rebuilt from the stored SWStroke; an empty one means the stroke with the
 * record's ID is taken off the page. Creation goes through DesignerItemFactory and the designer
 * page, and removal looks the item up on the canvas by ID. Errors from casting or parsing are
 * shown in a message box, but errors inside the two helpers are discarded.
 */
using System;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using TalmeRen.Entity.Elements.Pen;

namespace BribeRex.HistoryCenter.Operaters.Stroke
{
    /// <summary>
    /// 添加或移除Stroke操作
    /// </summary>
    public class CreateOrDeleteStrokeOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                CreateOrDeleteStrokeOperaterParam param = (record as CreateOrDeleteStrokeOperaterParam);
                param.Parse();
                // Redo of a deletion finds NewAttribute empty and removes the item.
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    this.AddItem(param.NewSWStroke);
                }
                else
                {
                    this.RemoveItem(param.ID);
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                CreateOrDeleteStrokeOperaterParam param = (record as CreateOrDeleteStrokeOperaterParam);
                param.Parse();
                // Undo of a creation finds OldAttribute empty and takes the stroke off the page.
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    this.AddItem(param.OldSWStroke);
                }
                else
                {
                    this.RemoveItem(param.ID);
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }                                            
        /// <summary>
        /// 增加笔画
        /// </summary>
        /// <param name="swStroke"></param>
        private void AddItem(SWStroke swStroke)
        {
            try
            {
                // The factory result is cast to PenStrokeItem; for any other type the cast throws,
                // and the empty catch leaves the page unchanged.
                PenStrokeItem item = (PenStrokeItem)DesignerItemFactory.Create(swStroke);
                ServiceRegistry.DesignerPage.AddDesignerItem(item);
                // The visual is rebuilt only after the item has joined the page, and then the
                // selection decorator is hidden.
                item.UpdateStrokeVisual();
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 移除笔画
        /// </summary>
        /// <param name="guid"></param>
        private void RemoveItem(Guid guid)
        {
            try
            {
                DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(guid);
                // The item found by ID is removed with the second argument set to true, and the
                // decorator is hidden afterwards.
                ServiceRegistry.DesignerPage.RemoveDesignerItem(item, true);
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
            }
            catch (System.Exception)
            {
            }
        }
    } 
}
