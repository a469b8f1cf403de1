/*
 * Undoes and redoes a page zoom. The record's old or new scale is assigned to the designer page's
 * PageScale, and then the designer mode's UpdateGestureZoom is called. Exceptions are shown with
 * their full text in an error box.
 */
using System;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.Operaters
{
    public class GestureZoomOperater : OperaterBase
    {
        /// <summary>
        /// 页面缩放重做操作
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as GestureZoomOperaterParam;
                operateParam.Parse();

                // Only a non-empty serialized side is replayed.
                if (!string.IsNullOrEmpty(operateParam.NewAttribute))
                {
                    // PageScale is assigned before UpdateGestureZoom is called, and that order is
                    // kept in both directions.
                    ServiceRegistry.DesignerPage.PageScale = operateParam.NewScale;
                    ServiceRegistry.DesignerMode.UpdateGestureZoom();
                }
            }
            catch(Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }


        /// <summary>
        /// 页面缩放撤销操作
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            try
            {
                var operateParam = record as GestureZoomOperaterParam;
                operateParam.Parse();

                // Same guard and order as Redo, using the old scale.
                if (!string.IsNullOrEmpty(operateParam.OldAttribute))
                {
                    ServiceRegistry.DesignerPage.PageScale = operateParam.OldScale;
                    ServiceRegistry.DesignerMode.UpdateGestureZoom();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
    }
}
