/*
 * Replays or reverts an eraser edit on a stroke held on the curtain paper overlay. Each direction
 * parses the record and, when the matching New or Old attribute text is set, writes that side's
 * stylus points and bounding rectangle back onto the stroke with the record's ID. The stroke is
 * looked up in the canvas of the first CurtainPaper under the page extend panel. Unlike the create
 * or delete operation, a record with an empty attribute does nothing here. Exceptions are reported
 * in an error message box.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.ExMessageBox;
using TalmeRen.WritingPaper.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BribeRex.HistoryCenter.Operaters.Stroke
{
    /// <summary>
    /// 橡皮擦操作
    /// </summary>
    public class EraseStrokeCurtainOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            try
            {
                EraseStrokeCurtainOperaterParam param = (record as EraseStrokeCurtainOperaterParam);
                param.Parse();
                // An empty NewAttribute leaves the stroke as it is.
                if (!string.IsNullOrEmpty(param.NewAttribute))
                {
                    Guid guid = param.ID;
                    StylusPointCollection stylusPoints = param.NewPoints;
                    Rect bounds = param.NewRect;
                    this.UpdatePenStroke(guid, stylusPoints, bounds);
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
                EraseStrokeCurtainOperaterParam param = (record as EraseStrokeCurtainOperaterParam);
                param.Parse();
                // Undo restores the points and bounds captured before the erase.
                if (!string.IsNullOrEmpty(param.OldAttribute))
                {
                    Guid guid = param.ID;
                    StylusPointCollection stylusPoints = param.OldPoints;
                    Rect bounds = param.OldRect;
                    this.UpdatePenStroke(guid, stylusPoints, bounds);
                }
            }
            catch (System.Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// 更新笔画
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="points"></param>
        /// <param name="rect"></param>
        private void UpdatePenStroke(Guid guid, StylusPointCollection points, Rect rect)
        {
            // There is no try block here. Failures, such as a missing panel making the List
            // constructor throw on null, reach the catch in Redo or Undo and are shown to the
            // user.
            var curtainpanel = ServiceRegistry.Get<ElementManager>()?.Get<BribeRex.Designer.PageExtendPanel>();
            var curtains = curtainpanel?.Children.OfType<CurtainPaper>();
            var stretains = new List<CurtainPaper>(curtains);

            if (stretains.Any())
            {
                // Checking with Any first means a stroke that is no longer on the curtain is
                // skipped rather than used as null.
                if(stretains.First().CurtainCanvasPaper.Children.OfType<StrokeItem>().Any(s => s.Element.ID == guid))
                {
                    var stroke = stretains.First().CurtainCanvasPaper.Children.OfType<StrokeItem>().FirstOrDefault(s => s.Element.ID == guid);
                    // Position and size come from the rectangle; for example, Rect(10,20,100,50)
                    // sets X 10, Y 20, Width 100 and Height 50. The points then replace those of
                    // the inner stroke, and the visual is rebuilt from both.
                    stroke.Element.X = rect.X;
                    stroke.Element.Y = rect.Y;
                    stroke.Element.Width = rect.Width;
                    stroke.Element.Height = rect.Height;
                    stroke.InnerStroke.StylusPoints = points;
                    stroke.UpdateStrokeVisual();
                }
            }
        }
    }
}
