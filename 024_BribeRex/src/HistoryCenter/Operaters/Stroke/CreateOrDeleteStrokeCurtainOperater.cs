/*
 * Adds or removes a stroke drawn on the curtain paper overlay rather than on the page itself. Redo
 * and Undo parse the record and choose the direction from the New or Old attribute text. A
 * non-empty value means the stroke exists on that side and is rebuilt from the stored stroke; an
 * empty one means the stroke with the record's ID is removed. Both helpers work on the first
 * CurtainPaper among the children of the page extend panel registered in ElementManager, and do
 * nothing if there is none. Exceptions in Redo and Undo are shown in an error box, while the
 * helpers discard theirs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalmeRen.ExMessageBox;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements;
using TalmeRen.WritingPaper.UserControls;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Entity.Elements.Pen;

namespace BribeRex.HistoryCenter.Operaters.Stroke
{
    /// <summary>
    /// 添加或移除Stroke操作
    /// </summary>
    public class CreateOrDeleteStrokeCurtainOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                CreateOrDeleteStrokeCurtainOperaterParam param = (record as CreateOrDeleteStrokeCurtainOperaterParam);
                param.Parse();
                // A non-empty NewAttribute means the stroke exists after the operation, so redo
                // recreates it; an empty one means the operation deleted it.
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    this.AddItem(new StrokeItem(param.NewStroke));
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
                CreateOrDeleteStrokeCurtainOperaterParam param = (record as CreateOrDeleteStrokeCurtainOperaterParam);
                param.Parse();
                // Undo mirrors Redo on the old side: for a creation OldAttribute is empty, so the
                // stroke is removed again.
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    this.AddItem(new StrokeItem(param.OldStroke));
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
        private void AddItem(StrokeItem swStroke)
        {
            try
            {
                // If the manager or panel is missing, curtains is null and the List constructor
                // throws; the empty catch absorbs that, so no stroke is added.
                var curtainpanel = ServiceRegistry.Get<ElementManager>()?.Get<BribeRex.Designer.PageExtendPanel>();
                var curtains = curtainpanel?.Children.OfType<CurtainPaper>();
                // The children are copied into a list so that Any and First work on one snapshot.
                var stretains = new List<CurtainPaper>(curtains);

                if (stretains.Any())
                {
                    // Only the first curtain paper receives the stroke. Its visual is updated once
                    // it is in the canvas, and then the selection decorator is turned off.
                    stretains.First().CurtainCanvasPaper.Children.Add(swStroke);
                    swStroke.UpdateStrokeVisual();
                    ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
                }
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
                var curtainpanel = ServiceRegistry.Get<ElementManager>()?.Get<BribeRex.Designer.PageExtendPanel>();
                var curtains = curtainpanel?.Children.OfType<CurtainPaper>();
                var stretains = new List<CurtainPaper>(curtains);

                if (stretains.Any())
                {
                    // Strokes are matched by the ID of their element; if none matches, nothing is
                    // removed.
                    var strokedata = stretains.First().CurtainCanvasPaper.Children.OfType<StrokeItem>().FirstOrDefault(s => s.Element.ID == guid);
                    if (strokedata != null)
                    {
                        stretains.First().CurtainCanvasPaper.Children.Remove(strokedata);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
    } 
}
