/*
 * Runs one erase gesture on a DesignerPage and turns its effects into history records. The
 * expected order is SetEraserPage, OnEraseStarted, any number of OnEraseing calls, OnEraserChanged
 * whenever the eraser size changes, and then OnEraseEnd. Ink items (IEraser) are erased through a
 * WPF IncrementalStrokeHitTester built over one shared StrokeCollection. Erasable shapes and
 * maskable items instead receive each eraser event directly. At the start each target's state is
 * snapshotted. At the end the snapshots are compared with the new state, and the differences are
 * passed together in one AddHistory call.
 */
using BribeRex.Designer.Eraser;
using BribeRex.Controls.ExShapes;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.ExMessageBox;
using TalmeRen.Interface.Paint;
using TalmeRen.Utilities.ExEventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using Newtonsoft.Json;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Utilities;
using BribeRex.Common;
using BribeRex.Controls;


namespace BribeRex.Designer.Eraser
{
    /// <summary>
    /// Feeds whole batches of eraser points into the hit tester, and lets a pen stroke join an
    /// erase that has already started.
    /// </summary>
    public class PenAndEraserCore : EraserCore
    {
        public override void OnEraseing(EraserHandleEventArgs e)
        {
            // Ink hit testing runs only when there are strokes; shapes are erased either way.
            if (strokes.Any())
            {
                hitTester.AddPoints(e.EraseingPoints);
            }

            EraseShape(e);
        }

        public void AddStroke(PenStrokeItem strokeItem)
        {
            // Registering the item in eraserItems lets HitTester_StrokeHit find the owner of a hit
            // and lets OnEraseEnd record its history; its strokes join the collection that the hit
            // tester was created from.
            strokeItem.OnEraseStarted();
            eraserItems.Add(strokeItem);
            strokes.Add(strokeItem.EraseingStrokes);
        }
    }

    public class EraserCore
    {
        #region 私有字段

        /// <summary>
        /// Set by SetEraserPage and reset to null by OnEraseEnd, so it must be set again before
        /// each gesture.
        /// </summary>
        protected DesignerPage currentPage;
        protected List<IEraser> eraserItems;
        /// <summary>
        /// Holds the combined EraseingStrokes of every entry in eraserItems; HitTester_StrokeHit
        /// keeps it matching the per-item collections.
        /// </summary>
        protected StrokeCollection strokes;
        protected List<IErasableShape> erasableShapes;
        protected List<MaskableDesignerItem> maskableItems;
        protected IncrementalStrokeHitTester hitTester;
        /// <summary>
        /// For each shape, this holds its history parameter with the pre-erase clip and IsErased
        /// values, plus a deep clone of its element, which is used if the shape ends up fully
        /// erased and deleted.
        /// </summary>
        protected Dictionary<IErasableShape, Tuple<EraseShpeItemOperatorParam, SWElement>> dicErasableItemEraseOperatorParamList;
        /// <summary>
        /// Holds each maskable item's pre-erase clip, IsErased and IsMasked state, filled in at the
        /// end of the gesture.
        /// </summary>
        protected Dictionary<MaskableDesignerItem, MaskableItemOprParam> _dicMaskableItemEraseOprParams;
        #endregion

        #region 构造函数

        /// <summary>
        /// eraserItems, strokes and hitTester are created per gesture in OnEraseStarted, not here.
        /// </summary>
        public EraserCore()
        {
            erasableShapes = new List<IErasableShape>();
            dicErasableItemEraseOperatorParamList = new Dictionary<IErasableShape, Tuple<EraseShpeItemOperatorParam, SWElement>>();

            maskableItems = new List<MaskableDesignerItem>();
            _dicMaskableItemEraseOprParams = new Dictionary<MaskableDesignerItem, MaskableItemOprParam>();
        }
        #endregion

        #region 公共方法

        public void SetEraserPage(DesignerPage page)
        {
            currentPage = page;
        }

        public void OnEraseStarted(EraserHandleEventArgs e)
        {
            strokes = new StrokeCollection();

            // Every IEraser child of the canvas takes part, and each one contributes its current
            // strokes to the shared collection.
            eraserItems = currentPage.DesignerCanvas.Children.OfType<IEraser>().ToList();
            foreach (var item in eraserItems)
            {
                item.OnEraseStarted();
                strokes.Add(item.EraseingStrokes);
            }

            // The stylus shape is a rectangle of the eraser's size; e.g. a 20x20 eraser tests a
            // 20x20 area around each point added.
            hitTester =
                strokes.GetIncrementalStrokeHitTester(new RectangleStylusShape(e.EraseingSize.Width, e.EraseingSize.Height));
            hitTester.StrokeHit += HitTester_StrokeHit;
            CheckToStartEraseErasableItems(e);
            CheckToStartEraseMaskableItems(e);
        }

        protected void CheckToStartEraseErasableItems(EraserHandleEventArgs e)
        {
            // Maskable items are filtered out here so they go only through the maskable path and
            // are not processed twice.
            erasableShapes = currentPage.DesignerCanvas.Children.OfType<IErasableShape>().Where(a => !(a is MaskableDesignerItem)).ToList();
            // The dictionary outlives a gesture, so it is cleared first; Add would throw on a
            // shape kept from the previous gesture.
            dicErasableItemEraseOperatorParamList.Clear();

            foreach (var erasableShape in erasableShapes)
            {
                if (erasableShape == null || !(erasableShape is DesignerItem))
                {
                    return;
                }

                var designerItem = erasableShape as DesignerItem;
                // The clip geometry is stored as a string (null when there is no clip) so it can
                // later be compared with the final clip.
                var eraseShpeItemOperatorParam = new EraseShpeItemOperatorParam { ID = designerItem.ID, Type = designerItem.SwElement.SwElementType, OldEraseGeometryData = erasableShape.ClipGeometry?.ToString(), OldIsErased = erasableShape.IsErased };
                dicErasableItemEraseOperatorParamList.Add(erasableShape, new Tuple<EraseShpeItemOperatorParam, SWElement>(eraseShpeItemOperatorParam, designerItem.SwElement.Clone(true)));

                // The shape is started only after its snapshot, so the snapshot holds the
                // pre-erase state.
                erasableShape.OnEraseStarted(e);
            }
        }

        protected void CheckToStartEraseMaskableItems(EraserHandleEventArgs e)
        {
            maskableItems = currentPage.DesignerCanvas.Children.OfType<MaskableDesignerItem>().ToList();
            _dicMaskableItemEraseOprParams.Clear();

            foreach (var maskableItem in maskableItems)
            {
                if (maskableItem == null || !(maskableItem is DesignerItem))
                {
                    return;
                }

                var designerItem = maskableItem as DesignerItem;
                // Besides the erase state, maskable items also record IsMasked, because erasing
                // can change it.
                var maskableActionParam = new MaskableItemOprParam { ID = designerItem.ID, Type = designerItem.SwElement.SwElementType, OldEraseGeometryData = maskableItem.ClipGeometry?.ToString(), OldIsErased = maskableItem.IsErased, OldIsMasked = maskableItem.IsMasked };
                _dicMaskableItemEraseOprParams.Add(maskableItem, maskableActionParam);

                maskableItem.OnEraseStarted(e);
            }
        }

        /// <summary>
        /// Each shape completes its current erase and restarts with the new arguments; the start
        /// snapshots are not retaken, so history still compares against the state at the start of
        /// the gesture.
        /// </summary>
        protected void CheckToChangedEraseErasableItems(EraserHandleEventArgs e)
        {
            erasableShapes = currentPage.DesignerCanvas.Children.OfType<IErasableShape>().Where(a => !(a is MaskableDesignerItem)).ToList();

            foreach (var erasableShape in erasableShapes)
            {
                if (erasableShape == null || !(erasableShape is DesignerItem))
                {
                    return;
                }
                erasableShape.OnEraseCompleted(e);
                erasableShape.OnEraseStarted(e);
            }
        }

        protected void CheckToChangedEraseMaskableItems(EraserHandleEventArgs e)
        {
            maskableItems = currentPage.DesignerCanvas.Children.OfType<MaskableDesignerItem>().ToList();
            foreach (var maskableItem in maskableItems)
            {
                if (maskableItem == null || maskableItem == null)
                {
                    return;
                }

                maskableItem.OnEraseCompleted(e);
                maskableItem.OnEraseStarted(e);
            }
        }

        /// <summary>
        /// 笔画被击中后旧笔画被删除同时创建新笔画
        /// </summary>
        protected void HitTester_StrokeHit(object sender, StrokeHitEventArgs e)
        {
            // A hit is matched to its owner first through OutsideStroke and then through
            // EraseingStrokes; a hit that matches no item is ignored.
            var eraseItem = eraserItems.FirstOrDefault(i => i.OutsideStroke == e.HitStroke);
            if (eraseItem == null)
            {
                eraseItem =
                    eraserItems.FirstOrDefault(
                        i => i.EraseingStrokes.Any(o => o == e.HitStroke));
                if (eraseItem == null)
                {
                    return;
                }
            }

            // This returns the parts of the hit stroke left outside the eraser: none if fully
            // covered, or two if cut through the middle.
            var strokeIntersection = e.GetPointEraseResults();
            // The shared collection and the item's collection are updated the same way, so later
            // hits on the remaining pieces still resolve to this item.
            strokes.Add(strokeIntersection);
            strokes.Remove(e.HitStroke);

            eraseItem.EraseingStrokes.Add(strokeIntersection);
            eraseItem.EraseingStrokes.Remove(e.HitStroke);
            // IsModified makes OnEraseEnd snapshot this item's element for history.
            eraseItem.IsModified = true;

            (eraseItem as DesignerItem).UpdateVisual();
        }

        public virtual void OnEraseing(EraserHandleEventArgs e)
        {
            if (strokes.Any())
            {
                // AddPoints takes a collection, so the single eraser point is wrapped in one.
                var stylusPoiurUpdate = new StylusPointCollection();
                stylusPoiurUpdate.Add(new StylusPoint(e.EraseingPoint.X, e.EraseingPoint.Y));
                hitTester.AddPoints(stylusPoiurUpdate);
            }

            EraseShape(e);
        }

        protected void EraseShape(EraserHandleEventArgs e)
        {
            foreach (var erasableShape in erasableShapes)
            {
                erasableShape.OnErasing(e);
            }

            foreach (var maskableItem in maskableItems)
            {
                maskableItem.OnErasing(e);
            }
        }

        /// <summary>
        /// A hit tester is fixed to one stylus shape, so a size change needs a new one; the old one
        /// is unsubscribed and ended first so it raises no further hits.
        /// </summary>
        public void OnEraserChanged(EraserHandleEventArgs e)
        {
            if (strokes.Any())
            {
                hitTester.StrokeHit -= HitTester_StrokeHit;
                hitTester.EndHitTesting();

                hitTester =
                    strokes.GetIncrementalStrokeHitTester(new RectangleStylusShape(e.EraseingSize.Width, e.EraseingSize.Height));
                hitTester.StrokeHit += HitTester_StrokeHit;
            }

            CheckToChangedEraseErasableItems(e);
            CheckToChangedEraseMaskableItems(e);
        }

        public void OnEraseEnd(EraserHandleEventArgs e)
        {
            try
            {
                var lstOperater = new List<OperaterParamBase>();
                foreach (var item in eraserItems)
                {
                    SWStroke swOldStroke = null;
                    // Only modified items are snapshotted, and before OnEraseCompleted, so
                    // CreateHistory gets the stroke as it was. The ID is set explicitly to match
                    // the live element.
                    if (item.IsModified)
                    {
                        var swStroke = (item as PenStrokeItem).SwElement;
                        swOldStroke = swStroke.Clone(true) as SWStroke;
                        swOldStroke.ID = swStroke.ID;
                    }

                    // The number of items returned tells CreateHistory how the stroke was changed.
                    var lstEraser = item.OnEraseCompleted();
                    CreateHistory(lstOperater, swOldStroke, lstEraser);
                }

                if (strokes.Any())
                {
                    hitTester.StrokeHit -= HitTester_StrokeHit;
                    hitTester.EndHitTesting();
                }

                // Shape and maskable records are added after the ink records, so every record
                // joins the same history entry.
                var erasablePrms = EndEraseEraseableItems(e);
                if (erasablePrms.Any())
                {
                    lstOperater.AddRange(erasablePrms);
                }

                var maskablePrms = EndEraseMaskableItems(e);
                if (maskablePrms.Any())
                {
                    lstOperater.AddRange(maskablePrms);
                }

                if (lstOperater.Count > 0)
                {
                    ServiceRegistry.HistoryHelper.AddHistory(lstOperater);
                }
            }
            catch (Exception exception)
            {
                // Errors are shown instead of rethrown, so the reset below always runs.
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }

            // Per-gesture state is dropped; the next gesture needs SetEraserPage and
            // OnEraseStarted again.
            currentPage = null;
            eraserItems.Clear();
            eraserItems = null;
            strokes.Clear();
            strokes = null;
            erasableShapes.Clear();
        }

        protected List<OperaterParamBase> EndEraseEraseableItems(EraserHandleEventArgs e)
        {
            var erasablePrms = new List<OperaterParamBase>();

            foreach(var erasableShape in erasableShapes)
            {
                if (erasableShape == null || !(erasableShape is DesignerItem))
                {
                    continue;
                }

                var designerItem = erasableShape as DesignerItem;

                // Only shapes whose OnEraseCompleted returns true produce history.
                if (erasableShape.OnEraseCompleted(e))
                {
                    //被彻底擦除
                    if (erasableShape.ClipGeometry == null || erasableShape.ClipGeometry.Bounds == Rect.Empty)
                    {
                        // A fully erased shape becomes a delete record holding its
                        // start-of-gesture clone, with no new element, and is then removed from
                        // the page.
                        var deleteItemHistoryParam =
                            new CreateDeleteItemOperaterParam
                            {
                                ID = designerItem.ID,
                                PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                                Type = designerItem.SwElement.SwElementType,
                                SWElementNew = null,
                                SWElementOld = dicErasableItemEraseOperatorParamList[erasableShape].Item2
                            };

                        erasablePrms.Add(deleteItemHistoryParam);
                        ServiceRegistry.DesignerCanvas.currentPage.RemoveDesignerItem(designerItem,true);
                    }
                    else
                    {
                        //未被彻底擦除
                        var eraseShpeItemOperatorParam = dicErasableItemEraseOperatorParamList[erasableShape].Item1;
                        // The start snapshot is completed with the final state, so one parameter
                        // holds both the before and after values.
                        eraseShpeItemOperatorParam.NewIsErased = erasableShape.IsErased; 
                        eraseShpeItemOperatorParam.NewEraseGeometryData = erasableShape.ClipGeometry?.ToString();

                        // An erase that changed nothing adds no history record.
                        if (CheckErasableItemsOprValid(eraseShpeItemOperatorParam))
                        {
                            erasablePrms.Add(eraseShpeItemOperatorParam);
                        }
                    }
                }
            }
            return erasablePrms;
        }

        protected bool CheckErasableItemsOprValid(EraseShpeItemOperatorParam oprParam)
        {
            // E.g. IsErased false before and after, with the same geometry string, returns false,
            // so the record is dropped.
            return oprParam.OldIsErased != oprParam.NewIsErased || oprParam.OldEraseGeometryData != oprParam.NewEraseGeometryData;
        }

        protected List<OperaterParamBase> EndEraseMaskableItems(EraserHandleEventArgs e)
        {
            var maskableItemOprPrms = new List<OperaterParamBase>();

            foreach (var maskableItem in maskableItems)
            {
                if (maskableItem == null || !(maskableItem is DesignerItem))
                {
                    continue;
                }

                if (maskableItem.OnEraseCompleted(e))
                {
                    // Only items that were snapshotted at the start of the gesture can produce a
                    // record.
                    if (_dicMaskableItemEraseOprParams.ContainsKey(maskableItem))
                    {
                        var maskableItemOpr = _dicMaskableItemEraseOprParams[maskableItem];
                        maskableItemOpr.NewIsErased = maskableItem.IsErased;
                        maskableItemOpr.NewIsMasked = maskableItem.IsMasked;
                        maskableItemOpr.NewEraseGeometryData = maskableItem.ClipGeometry?.ToString();

                        if (CheckMaskableItemOprValid(maskableItemOpr))
                        {
                            maskableItemOprPrms.Add(maskableItemOpr);
                        }
                    }
                }
            }
            return maskableItemOprPrms;
        }

        protected bool CheckMaskableItemOprValid(MaskableItemOprParam oprParam)
        {
            return oprParam.OldIsMasked != oprParam.NewIsMasked ||
                   oprParam.OldIsErased != oprParam.NewIsErased ||
                   oprParam.OldEraseGeometryData != oprParam.NewEraseGeometryData;
        }

        /// <summary>
        /// Handles one ink item. If one item is returned, the stroke was trimmed and gets an
        /// old/new points record. If several are returned, each piece gets a creation record and
        /// the old stroke a deletion record. If none are returned, only the deletion record is
        /// added. A null list adds nothing.
        /// </summary>
        protected void CreateHistory(List<OperaterParamBase> lstOperaterParam, SWStroke swOldStroke, List<IEraser> lstEraser)
        {
            try
            {
                //把eraser给SWStroke
                if (lstEraser != null)
                {
                    bool isCreateDeleteHistory = false; //是否生成创建删除历史记录，如果擦除的是墨迹、多边形、直线，才生成，其他情况则只生成墨迹擦除历史
                    if (lstEraser.Count == 1) //擦出一条笔画
                    {
                        SWStroke swStroke = (lstEraser[0] as PenStrokeItem).SwElement as SWStroke;
                        EraseStrokeOperaterParam opParam = new EraseStrokeOperaterParam();
                        opParam.ID = swStroke.ID;
                        opParam.Type = swStroke.SwElementType;
                        // The point collections are cloned so that later edits to either stroke do
                        // not change the recorded state.
                        opParam.OldPoints = swOldStroke.StylusPoints.Clone();
                        opParam.OldRect = new Rect(swOldStroke.DblX, swOldStroke.DblY, swOldStroke.DblWidth,
                            swOldStroke.DblHeight);
                        
                        opParam.NewPoints = swStroke.StylusPoints.Clone();
                        opParam.NewRect = new Rect(swStroke.DblX, swStroke.DblY, swStroke.DblWidth,
                            swStroke.DblHeight);
                        lstOperaterParam.Add(opParam);
                    }
                    else if (lstEraser.Count > 1) //擦测量画笔，划分成了几条笔迹
                    {
                        // E.g. a stroke cut in two returns two items, giving two creation records
                        // here plus one deletion record below: three parameters.
                        isCreateDeleteHistory = true;

                        foreach (var eraser in lstEraser)
                        {
                            var strokeItem = eraser as PenStrokeItem;
                            CreateOrDeleteStrokeOperaterParam opParam = new CreateOrDeleteStrokeOperaterParam();
                            opParam.ID = strokeItem.SwElement.ID;
                            opParam.Type = strokeItem.SwElement.SwElementType;
                            opParam.NewSWStroke = strokeItem.SwElement.Clone(true) as SWStroke;
                            opParam.NewSWStroke.ID = strokeItem.SwElement.ID;
                            lstOperaterParam.Add(opParam);
                        }
                    }
                    else // 擦除多边形或者直线
                    {
                        // No items are returned when the stroke is fully erased, so only its
                        // deletion is recorded.
                        isCreateDeleteHistory = true;
                    }

                    //如果擦除的是线形，则生成添加历史记录
                    if (isCreateDeleteHistory)
                    {
                        // Only OldSWStroke is filled in, unlike the per-piece records above, which
                        // fill NewSWStroke.
                        CreateOrDeleteStrokeOperaterParam opParam = new CreateOrDeleteStrokeOperaterParam();
                        opParam.ID = swOldStroke.ID;
                        opParam.Type = swOldStroke.SwElementType;
                        opParam.OldSWStroke = swOldStroke;
                        lstOperaterParam.Add(opParam);
                    }
                }
            }
            catch (Exception exception)
            {
                ShowMessageBox.ShowError(exception.ToString(), exception);
            }
        }

        #endregion
    }
}
