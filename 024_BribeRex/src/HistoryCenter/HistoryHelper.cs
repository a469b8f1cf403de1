/*
 * Records edits as undo/redo history and replays them. AddHistory drops parameter objects that
 * report no change, stamps the rest with the current page, converts each one, maps it to an
 * ElementRecord and stores the batch as one OperationRecord in a HistoryManager. When the manager
 * raises its undo or redo event, ExcuteHistoryRecordCommand walks that record's ElementRecords.
 * For each one it picks an operator and a parameter type by the record's Action, maps the record
 * back into that type, switches page if needed and runs the operator's Undo or Redo. The
 * AutoMapper maps built in InitHistoryHelper must exist before any of this runs, and the
 * constructor builds them, while the two public callbacks pass on the manager's enable-state
 * events.
 */
using AutoMapper;
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.Operaters;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter.Stroke;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using BribeRex.HistoryCenter.OperaterParameter.Geometry3D;
using BribeRex.HistoryCenter.OperaterParameter.MusicSelPart;
using BribeRex.HistoryCenter.OperaterParameter.Chart;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using BribeRex.HistoryCenter.Operaters.Animations;
using BribeRex.HistoryCenter.Operaters.Shape;
using BribeRex.HistoryCenter.Operaters.Stroke;
using BribeRex.HistoryCenter.Operaters.Text;
using BribeRex.HistoryCenter.Operaters.Table;
using BribeRex.HistoryCenter.Operaters.Tree;
using BribeRex.HistoryCenter.Operaters.LineSegment;
using BribeRex.HistoryCenter.Operaters.Geometry3D;
using BribeRex.HistoryCenter.Operaters.MusicSelPart;
using BribeRex.HistoryCenter.Operaters.Chart;
using BribeRex.HistoryCenter.Operaters.Game;
using TalmeRen.Enumerates;
using TalmeRen.History;
using TalmeRen.History.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BribeRex.HistoryCenter
{
    /// <summary>
    /// Sits between editing code and a HistoryManager: callers hand in OperaterParamBase objects,
    /// and replay turns the stored ElementRecords back into parameter objects paired with
    /// OperaterBase instances. The maps live in AutoMapper's static Mapper, so the whole process
    /// shares them. Creating another HistoryHelper resets that shared configuration and rebuilds it
    /// with the same entries.
    /// </summary>
    public class HistoryHelper
    {
        /// <summary>
        /// The history store for this helper. Each InitHistoryHelper call assigns a fresh
        /// HistoryManager, so records added before a second call can no longer be reached through
        /// Undo, Redo or Clear here.
        /// </summary>
        private HistoryManager currentHistoryManager;

        /// <summary>
        /// Receives the flag from the manager's RedoEventEnable event. It may stay null, because
        /// the forwarding handler uses a null-conditional call and then does nothing.
        /// </summary>
        public Action<bool> RedoEnabledStateChangedCallback { get; set; }

        /// <summary>
        /// Receives the flag from UndoEventEnable. Set it before the first edit if the UI must see
        /// the first state change, because this class keeps no earlier flag to replay later.
        /// </summary>
        public Action<bool> UndoEnabledStateChangedCallback { get; set; }

        /// <summary>
        /// Builds the maps and the manager at once, so AddHistory and replay can be called right
        /// after construction.
        /// </summary>
        public HistoryHelper()
		{
			InitHistoryHelper();
		}

		/// <summary>
		/// Public, so the history can be rebuilt. It resets the process-wide Mapper, registers
		/// every map, and only then creates a new manager and subscribes to its four events.
		/// Records added before a second call are not carried over to the new manager.
		/// </summary>
		public void InitHistoryHelper()
        {
            // The static Mapper takes its maps in one Initialize call: inside it, Mapper names the
            // configuration the CreateMap calls below go to. Reset lets a second call replace them.
            Mapper.Reset();
            Mapper.Initialize(Mapper => {
            // This is the only map registered with ElementRecord as its destination. AddHistory's
            // Mapper.Map<ElementRecord> calls depend on it, and replay can see only what
            // ElementRecord can hold.
            Mapper.CreateMap<OperaterParamBase, ElementRecord>();
            // Read map for the base type. MapOperaterParam's default case uses it, so a record
            // whose Action has no case there comes back as a plain OperaterParamBase.
            Mapper.CreateMap<ElementRecord, OperaterParamBase>();
            // From here on there is one read map per concrete parameter type, and every type that
            // MapOperaterParam's cases ask for has an entry in this list. A missing entry would
            // show up only when a record of that action is replayed, as an exception from
            // Mapper.Map.
            Mapper.CreateMap<ElementRecord, MediaPositionOperaterParam>();
            // Read target for MoveResize records. The replay default also builds a
            // MoveResizeRotateOperater, but it pairs that operator with the base-type map, not
            // with this type.
            Mapper.CreateMap<ElementRecord, MoveResizeRotateOperaterParam>();
            Mapper.CreateMap<ElementRecord, PageBackgroundOperaterParam>();
            Mapper.CreateMap<ElementRecord, MediaSourceOperaterParam>();
            Mapper.CreateMap<ElementRecord, MediaPlayModeOperaterParam>();
            Mapper.CreateMap<ElementRecord, MusicSourceOperaterParam>();
            Mapper.CreateMap<ElementRecord, GroupOperaterParam>();
            Mapper.CreateMap<ElementRecord, UnGroupOperaterParam>();
            Mapper.CreateMap<ElementRecord, PageUpdateOperaterParam>();
            Mapper.CreateMap<ElementRecord, PageSortOperaterParam>();
            Mapper.CreateMap<ElementRecord, LayoutUpdateOperaterParam>();
            Mapper.CreateMap<ElementRecord, ShadowOperaterParam>();
            Mapper.CreateMap<ElementRecord, LineOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChsEnTableSetingOperaterParam>();
            Mapper.CreateMap<ElementRecord, SWLinePointChangeOperaterParam>();
            Mapper.CreateMap<ElementRecord, CreateOrDeleteStrokeOperaterParam>();
            Mapper.CreateMap<ElementRecord, EraseStrokeOperaterParam>();
            Mapper.CreateMap<ElementRecord, ShapeOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChsEnTableContentOperaterParam>();
            Mapper.CreateMap<ElementRecord, StrokeColorOperaterParam>();
            Mapper.CreateMap<ElementRecord, StrokeThicknessOperaterParam>();
            Mapper.CreateMap<ElementRecord, FillColorOperaterParam>();
            Mapper.CreateMap<ElementRecord, TextItemDocumentOperaterParam>();
            // Read target for LineItemCreate records, which CreateOperate pairs with
            // CreateDeleteItemOperater.
            Mapper.CreateMap<ElementRecord, CreateDeleteItemOperaterParam>();
            Mapper.CreateMap<ElementRecord, LinkOperaterParam>();
            Mapper.CreateMap<ElementRecord, OpacityLayerLockOperaterParam>();
            Mapper.CreateMap<ElementRecord, CustomShapeOperaterParam>();
            Mapper.CreateMap<ElementRecord, SWStrokeBoundsOperaterParam>();
            Mapper.CreateMap<ElementRecord, TeachingShapeRotateOperaterParam>();
            Mapper.CreateMap<ElementRecord, EraseShpeItemOperatorParam>();
            Mapper.CreateMap<ElementRecord, TeachingLinePointOperatorParam>();
            Mapper.CreateMap<ElementRecord, ErasableShapeRotateOperaterParam>();
            Mapper.CreateMap<ElementRecord, AlignOperaterParam>();
            Mapper.CreateMap<ElementRecord, MediaWinOperaterParam>();
            Mapper.CreateMap<ElementRecord, GestureZoomOperaterParam>();
            Mapper.CreateMap<ElementRecord, PolygonOperaterParam>();
            Mapper.CreateMap<ElementRecord, PolygonPointChangeOperaterParam>();
            Mapper.CreateMap<ElementRecord, ShowAngleOperaterParam>();
            Mapper.CreateMap<ElementRecord, GeometryCircleOperaterParam>();
            Mapper.CreateMap<ElementRecord, GeometryCircleChangeOperatorParam>();
            Mapper.CreateMap<ElementRecord, MapTreeStyleOperaterParam>();
            Mapper.CreateMap<ElementRecord, BranchStyleOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeContentStyleOperaterParam>();
            Mapper.CreateMap<ElementRecord, ExpandNodeStateOperaterParam>();
            Mapper.CreateMap<ElementRecord, AddMapParentNodeOperaterParam>();
            Mapper.CreateMap<ElementRecord, MoveMapNodeOperaterParam>();
            Mapper.CreateMap<ElementRecord, MapTreeDocumentOperaterParam>();
            // Table read targets. Several of them are read for Action values whose names differ
            // from the type names, so the two switches below, not the names, decide which action
            // uses which type.
            Mapper.CreateMap<ElementRecord, TableBorderOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableThemeOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableMergeCellOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableUnmergeCellOperaterParam>();
            Mapper.CreateMap<ElementRecord, ExternalFormulaOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableAddRowColumnOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableDeleteRowOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableCellDragBorderResizeOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeMediaRenameOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableCellBackgroundOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableDeleteColumnOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeMediaRemoveOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeMediaCreateOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeMediaChangePositionOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeIndexChangedOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableCellDocumentOperaterParam>();
            Mapper.CreateMap<ElementRecord, NodeRemarkTextChangedOperaterParam>();
            Mapper.CreateMap<ElementRecord, MathFunctionOperaterParam>();
            Mapper.CreateMap<ElementRecord, MathFunctionInternalOperaterParam>();
            Mapper.CreateMap<ElementRecord, LineSegmentInternalOperaterParam>();
            Mapper.CreateMap<ElementRecord, Geometry3DInternalOperaterParam>();
            Mapper.CreateMap<ElementRecord, Geometry3DBorderThicknessOperatorParam>();
            Mapper.CreateMap<ElementRecord, Geometry3DFrustumRadiusOperateParam>();
            Mapper.CreateMap<ElementRecord, Geometry3DExpandPackOperaterParam>();
            Mapper.CreateMap<ElementRecord, CreateNodeRemarkOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableSizeOperaterParameter>();
            Mapper.CreateMap<ElementRecord, AddSummaryNodeOperaterParam>();
            Mapper.CreateMap<ElementRecord, AddRemoveMapNodeOperaterParam>();
            Mapper.CreateMap<ElementRecord, UpdateSummaryNodeOperaterParam>();
            Mapper.CreateMap<ElementRecord, UpdateSummaryContentOperaterParam>();
            Mapper.CreateMap<ElementRecord, AddRelationNodeOperaterParam>();
            Mapper.CreateMap<ElementRecord, UpdateRelationPointOperaterParam>();
            Mapper.CreateMap<ElementRecord, UpdateRelationContentOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableAdjustHeightOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableAdjustWidthOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableDropRowOperaterParam>();
            Mapper.CreateMap<ElementRecord, TableDropColumnOperaterParam>();
            Mapper.CreateMap<ElementRecord, ExpandOnyByOneOperaterParam>();
            Mapper.CreateMap<ElementRecord, LineSegmentPointChangeOperatorParam>();
            Mapper.CreateMap<ElementRecord, LineSegmentStyleOperatorParam>();
            Mapper.CreateMap<ElementRecord, LineSegmentMoveResizeOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChangeCloneOperaterParam>();
			// Animation read targets. Each is paired with one animation action in
			// MapOperaterParam; for example, PathAnimationAdjusterMove reads into
			// PathAnimationMirrorPointOperaterParam.
			Mapper.CreateMap<ElementRecord, RemoveItemAnimationOperaterParam>();
			Mapper.CreateMap<ElementRecord, AnimationPlayerOperaterParam>();
			Mapper.CreateMap<ElementRecord, AnimationDirectionOperaterParam>();
			Mapper.CreateMap<ElementRecord, AnimationOrientationOperaterParam>();
			Mapper.CreateMap<ElementRecord, AnimationPropertyOperaterParam>();
			Mapper.CreateMap<ElementRecord, AnimationItemPropertyOperaterParam>();
			Mapper.CreateMap<ElementRecord, ChangedAnimationOperaterParam>();
            Mapper.CreateMap<ElementRecord, UpdateAnimationInfoOperaterParam>();
			Mapper.CreateMap<ElementRecord, UpdateTriggerTimeOperaterParam>();
			Mapper.CreateMap<ElementRecord, UpdatePageAnimationOperaterParam>();
			Mapper.CreateMap<ElementRecord, MaskableItemSetMaskedLayerOprParam>();
			Mapper.CreateMap<ElementRecord, PathAnimationMirrorPointOperaterParam>();
			Mapper.CreateMap<ElementRecord, MapTreeLinkOperaterParam>();
            Mapper.CreateMap<ElementRecord, SetInvertedOperaterParam>();
            Mapper.CreateMap<ElementRecord, CurvePointChangeOperaterParam>();
            Mapper.CreateMap<ElementRecord, OpenEditCanvasOperaterParam>();
            Mapper.CreateMap<ElementRecord, ContentVerticalAlignOperaterParam>();
            Mapper.CreateMap<ElementRecord, DocIndentOprParam>();
			Mapper.CreateMap<ElementRecord, TableCellContentVerticalAlignOprParam>();
			Mapper.CreateMap<ElementRecord, StarModelInternalOperaterParam>();
			Mapper.CreateMap<ElementRecord, ImageBoundsOperaterParam>();
			Mapper.CreateMap<ElementRecord, ClippingImageInfoOperaterParam>();
            Mapper.CreateMap<ElementRecord, OpenClippingEditorOperaterParam>();
            Mapper.CreateMap<ElementRecord, ImageFrameOperaterParam>();
			Mapper.CreateMap<ElementRecord, TableCellShadeVisibilityOprParam>();
			Mapper.CreateMap<ElementRecord, NodeMaskShadeVisibilityOprParam>();
			Mapper.CreateMap<ElementRecord, CreateDeleteMusicSelPartItemOperaterParam>();
			Mapper.CreateMap<ElementRecord, UpdateMusicSelPartItemOperaterParam>();
			Mapper.CreateMap<ElementRecord, UpdateChartPropertyOperaterParam>();
			Mapper.CreateMap<ElementRecord, ChangeChartDataOperaterParam>();
			Mapper.CreateMap<ElementRecord, TextImageEmbedTypeToOtherTypeOprParam>();
			Mapper.CreateMap<ElementRecord, TextImageUnEmbedTypeConvertOprParam>();
			Mapper.CreateMap<ElementRecord, TextUnEmbedImageDeleteOprParam>();
			Mapper.CreateMap<ElementRecord, TextUnEmbedImageMoveResizeOprParam>();
			// Curtain read targets. CreateCurtain, CurtainMoveResize, CreateOrDeleteStrokeCurtain
			// and EraseStrokeCurtain each have their own type, separate from the plain stroke
			// types above.
			Mapper.CreateMap<ElementRecord, CreateDeleteCurtainOperaterParam>();
			Mapper.CreateMap<ElementRecord, MoveResizeCurtainOperaterParam>();
			Mapper.CreateMap<ElementRecord, CreateOrDeleteStrokeCurtainOperaterParam>();
			Mapper.CreateMap<ElementRecord, EraseStrokeCurtainOperaterParam>();
			Mapper.CreateMap<ElementRecord, VerticalTextItemOprParam>();
			Mapper.CreateMap<ElementRecord, PageRatioOperaterParam>();
            Mapper.CreateMap<ElementRecord, MaskableItemOprParam>();
            // Game read targets. Their order here differs from the case order in MapOperaterParam,
            // and that does not matter because maps are looked up by source and destination type,
            // not by position.
            Mapper.CreateMap<ElementRecord, ChangeGameDIBgOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChangeGameImgOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChangeGameStyleOperaterParam>();
            Mapper.CreateMap<ElementRecord, EditGameOperaterParam>();
            Mapper.CreateMap<ElementRecord, EditGameDataOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChangeGameDIContentOperaterParam>();
            Mapper.CreateMap<ElementRecord, FloodFillerOperaterParam>();
            Mapper.CreateMap<ElementRecord, ChangeGameTitleOperaterParam>();
            // Last entry. Following the note above, a new parameter type goes inside this one
            // Initialize call, together with a new case in CreateOperate and in MapOperaterParam.
            Mapper.CreateMap<ElementRecord, QuestionOperaterParam>();
            });

            // Created only after Initialize has run, so no record can reach replay before the
            // Mapper configuration exists.
            currentHistoryManager = new HistoryManager(50);
            // Undo and redo replays arrive through these two events, each carrying one
            // OperationRecord. Both handlers lead to ExcuteHistoryRecordCommand and differ only in
            // the isUndo flag.
            currentHistoryManager.RedoOperationHandler += new HistoryManager.RedoEventHandler(RedoOperationHandler);
            currentHistoryManager.UndoOperationHandler += new HistoryManager.UndoEventHandler(UndoOperationHandler);
            // Enable-state events: RedoEventEnable reaches the redo callback and UndoEventEnable
            // reaches the undo callback, through the two forwarding handlers at the end of the
            // class.
            currentHistoryManager.RedoEventEnable += new HistoryManager.RedoEnableHandler(CurrentHistoryManager_RedoEventEnable);
            currentHistoryManager.UndoEventEnable += new HistoryManager.UndoEnableHandler(CurrentHistoryManager_UndoEventEnable);
        }

        /// <summary>
        /// Goes to the current manager only. The Mapper configuration and the event subscriptions
        /// stay as they are, so AddHistory works right after.
        /// </summary>
        public void Clear()
        {
            currentHistoryManager.Clear();
        }

        /// <summary>
        /// Wraps one parameter in a new list, so the single edit becomes its own undo step. The
        /// in-place filtering of the list overload then touches only that private list.
        /// </summary>
        public void AddHistory(OperaterParamBase item)
        {
            List<OperaterParamBase> itemHistoryInfo = new List<OperaterParamBase>();
            itemHistoryInfo.Add(item);
            // Delegates, so single and batch edits share the same filtering, page stamping and
            // save-flag handling.
            AddHistory(itemHistoryInfo);
        }

        /// <summary>
        /// Turns a batch of parameter objects into one OperationRecord, which the manager keeps as
        /// one step, so the items in the list are undone and redone together. The argument list is
        /// filtered in place: entries whose CheckHasChanged returns false are removed from the
        /// caller's own list before anything is recorded.
        /// </summary>
        public void AddHistory(List<OperaterParamBase> itemHistoryInfo)
        {
            //无变化不记录历史
            itemHistoryInfo.RemoveAll((a) => { return !a.CheckHasChanged(); });
            // Example: a list of two entries that both report no change has Count 0 after
            // filtering. The method then returns without adding a record and without touching
            // IsSaved.
            if (itemHistoryInfo.Count == 0)
            {
                return;
            }

			//画布操作不能跨界面进行，需要记录所在页面
			int pageNum = 0;
			try
			{
				pageNum = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
			}
			catch (Exception)
			{
				// Any exception from the direct read sends the same read through
				// Application.Current.Dispatcher.Invoke. That call runs the read on the
				// dispatcher's thread and waits, so pageNum is set before the code below uses it.
				// If this second read also throws, the exception leaves AddHistory and no record
				// is added.
				Application.Current.Dispatcher.Invoke(new Action(() => 
				{
					pageNum = ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex;
				}));
			}
			// Collects one ElementRecord per remaining parameter, in list order. Replay later
			// walks the records in that same order for both undo and redo.
			List<ElementRecord> perationRecords = new List<ElementRecord>();
            // Every entry in the batch gets the one page read above. Replay compares the pageNum
            // of the parameter rebuilt from the record with the current page, so the value has to
            // be on the parameter before it is mapped.
            itemHistoryInfo.ForEach((p) => 
			{
				p.pageNum = pageNum;
			});
            // Each parameter must implement IConvterHistoryable, or the cast throws
            // InvalidCastException and nothing is stored for the batch. All items are converted
            // before the first one is mapped, so the mapping below sees converted state on every
            // item.
            itemHistoryInfo.ForEach((p) => ((IConvterHistoryable)p).ConvertToHistoryInfo());
            // Mapper.Map<ElementRecord> builds a new ElementRecord from the parameter. The history
            // holds that record, apart from the parameter object the caller keeps.
            itemHistoryInfo.ForEach((p) => perationRecords.Add(Mapper.Map<ElementRecord>(p)));
            // Putting the whole list in one OperationRecord is what makes the batch a single
            // history step. Calling AddHistory once per item would make separate steps instead.
            currentHistoryManager.Add(new OperationRecord() { OperationRecords = perationRecords });
            // The document is marked as modified only when a record was actually added, because
            // the empty case has already returned.
            ServiceRegistry.SwDocument.IsSaved = false;
        }

        /// <summary>
        /// Picks the OperaterBase that replays a record, keyed only on record.Action. Each call
        /// returns a new instance, so no operator state carries over between records or between
        /// undo and redo. Keep its cases in step with MapOperaterParam, because the operator
        /// receives whatever parameter type that method produces for the same action.
        /// </summary>
        private OperaterBase CreateOperate(ElementRecord record)
        {
            switch (record.Action)
            {
                case SWOperationAction.LineItemCreate:
                    return new CreateDeleteItemOperater();
                case SWOperationAction.MoveResize:
                    return new MoveResizeRotateOperater();
                case SWOperationAction.Shadow:
                    return new ShadowOperater();
                // MediaAddSource replays with MediaLocationOperater, while MapOperaterParam gives
                // it a MediaPositionOperaterParam. Pairings are set per action, not by matching
                // names.
                case SWOperationAction.MediaAddSource:
                    return new MediaLocationOperater();
                case SWOperationAction.PageImgBack:
                    return new PageBackgroundOperater();
                case SWOperationAction.MediaPlayMode:
                    return new MediaPlayModeOperater();
                case SWOperationAction.Group:
                    return new GroupOperater();
                case SWOperationAction.Ungroup:
                    return new UnGroupOperater();
                case SWOperationAction.PageAdd:
                    // PageAdd replays through PageUpdateOperater with a PageUpdateOperaterParam.
                    // That is the one parameter type that ExcuteHistoryRecordCommand exempts from
                    // its automatic page switch.
                    return new PageUpdateOperater();
                case SWOperationAction.PageSort:
                    return new PageSortOperater();
                case SWOperationAction.PageLayout:
                    return new LayoutUpdateOperater();
                case SWOperationAction.LineColor:
                    return new LineOperater();
                case SWOperationAction.MediaAddSourceUndo:
                    return new MediaSourceOperater();
                case SWOperationAction.MusicAddSource:
                    return new MusicSourceOperater();
                case SWOperationAction.ChsTableSeting:
                    return new ChsTableSetingOperater();
                case SWOperationAction.LinePointChange:
                    return new SWLinePointChangeOperater();
                case SWOperationAction.EraseStroke:
                    return new EraseStrokeOperater();
                case SWOperationAction.CreateOrDeleteStroke:
                    return new CreateOrDeleteStrokeOperater();

                case SWOperationAction.ShapeEdit:
                    return new ShapeOperater();

                case SWOperationAction.ChsEnTableContent:
                    return new ChsEnTableContentOperater();
                case SWOperationAction.LineColorChange:
                    return new StrokeColorOperater();
                case SWOperationAction.LineThicknessChange:
                    return new StrokeThicknessOperater();
                case SWOperationAction.FillColorChange:
                    return new FillColorOperater();
                case SWOperationAction.TextItemEditing:
                    return new TextItemDocumentOperater();
                case SWOperationAction.LinkSet:
                    return new LinkOperater();
                case SWOperationAction.OpacityChange:
                    return new OpacityLayerLockOperater();
                case SWOperationAction.CustomShapePointChanged:
                    return new CustomShapeOperater();
                case SWOperationAction.StrokeBoundsMoveResize:
                    return new SWStrokeBoundsOperater();
                case SWOperationAction.TeachingShapeRotated:
                    return new TeachingShapeRotateOperater();
                case SWOperationAction.ErasableShapeRotated:
                    return new ErasableShapeRotateOperater();
                case SWOperationAction.EraseShpeItem:
                    return new EraseShapeItemOperater();
                case SWOperationAction.TeachingLinePointChange:
                    return new TeachingLinePointOperator();
                case SWOperationAction.AlignSet:
                    return new AlignOperater();
                case SWOperationAction.MediaContainerEnlageHight:
                    return new MediaWinOperater();
                case SWOperationAction.GestureZoom:
                    return new GestureZoomOperater();
                case SWOperationAction.RegularPolygonCreated:
                    return new PolygonOperater();
                case SWOperationAction.RegularPolygonRotated:
                    return new PolygonPointChangeOperater();
                case SWOperationAction.GeometryAngleChange:
                    return new ShowAngleOperater();
                case SWOperationAction.GeometryCircleRadiusChanged:
                    return new GeometryCircleOperater();
                case SWOperationAction.GeometryCircleSizeChanged:
                    return new GeometryCircleChangeOperater();
                case SWOperationAction.MapTreeChangeStyle:
                    return new MapTreeStyleOperater();
                case SWOperationAction.BranchChangeStyle:
                    return new BranchStyleOperater();
                case SWOperationAction.NodeContentChangeStyle:
                    return new NodeContentStyleOperater();
                case SWOperationAction.NodeExpandChanged:
                    return new ExpandNodeStateOperater();
                case SWOperationAction.AddMapParentNode:
                    return new AddMapParentNodeOperater();
                case SWOperationAction.MoveMapNode:
                    return new MoveMapNodeOperater();
                case SWOperationAction.MapTree:
                    return new MapTreeDocumentOperater();
                case SWOperationAction.TableMergeCell:
                    return new TableMergeCellOperater();
                case SWOperationAction.TableSplitCell:
                    return new TableUnmergeCellOperater();
                case SWOperationAction.MathFunctionPointChanged:
                    return new ExternalFormulaOperater();
                case SWOperationAction.TableCellTextColor:
                    return new TableAddRowColumnOperater();
                case SWOperationAction.TableRowDelete:
                    return new TableDeleteRowOperater();
                case SWOperationAction.AdFormulaResize:
                    return new TableCellDragBorderResizeOperater();
                case SWOperationAction.NodeMediaRename:
                    return new NodeMediaRenameOperater();
                case SWOperationAction.TableBorderStyle:
                    return new TableBorderOperater();
                case SWOperationAction.TableTheme:
                    return new TableThemeOperater();
                case SWOperationAction.TableCellBackground:
                    return new TableCellBackgroundOperater();
                case SWOperationAction.TableColumnDelete:
                    return new TableDeleteColumnOperater();
                case SWOperationAction.NodeMediaDelete:
                    return new NodeMediaRemoveOperater();
                case SWOperationAction.NodeMediaAddSource:
                    return new NodeMediaCreateOperater();
                case SWOperationAction.NodeMediaLocationChanged:
                    return new NodeMediaChangePositionOperater();
                case SWOperationAction.NodeIndexChanged:
                    return new NodeIndexChangedOperater();
                case SWOperationAction.TableCellContent:
                    return new TableCellDocumentOperater();
                case SWOperationAction.NodeRemarkTextChange:
                    return new NodeRemarkTextChangedOperater();
                case SWOperationAction.MathFunctionTypeChanged:
                    return new MathFunctionOperater();
                case SWOperationAction.MathFunctionInternalChanged:
                    return new MathFunctionInternalOperater();
                case SWOperationAction.LineSegmentInternalChanged:
                    return new LineSegmentInternalOperater();
                case SWOperationAction.Geometry3DInternalChanged:
                    return new Geometry3DInternalOperater();
                case SWOperationAction.Geometry3DBorderThicknessChanged:
                    return new Geometry3DBorderThicknessOperater();
                case SWOperationAction.Geometry3DFrustumRadiusChanged:
                    return new Geometry3DFrustumRadiusOperater();
                case SWOperationAction.Geometry3DExpandPackChanged:
                    return new Geometry3DExpandPackOperater();
                case SWOperationAction.NodeRemarkCreate:
                    return new CreateNodeRemarkOperater();
                case SWOperationAction.TableSizeChanged:
                    return new TableSizeOperater();
                case SWOperationAction.AddSummaryNode:
                    return new AddSummaryNodeOperater();
                case SWOperationAction.AddMapNode:
                    return new AddRemoveMapNodeOperater();
                case SWOperationAction.UpdateSummaryNode:
                    return new UpdateSummaryNodeOperater();
                case SWOperationAction.UpdateSummaryContent:
                    return new UpdateSummaryContentOperater();
                case SWOperationAction.AddRelationNode:
                    return new AddRelationNodeOperater();
                case SWOperationAction.UpdateRelationPoint:
                    return new UpdateRelationPointOperater();
                case SWOperationAction.UpdateRelationContent:
                    return new UpdateRelationContentOperater();
                case SWOperationAction.TableCellHeightChanged:
                    return new TableAdjustHeightOperater();
                case SWOperationAction.TableCellWidthChanged:
                    return new TableAdjustWdithOperater();
                case SWOperationAction.TableRowDrop:
                    return new TableDropRowOperater();
                case SWOperationAction.TableColumnDrop:
                    return new TableDropColumnOperater();
                case SWOperationAction.OneByOneExpandNode:
                    return new ExpandOnyByOneOperater();
                case SWOperationAction.LineSegmentStyle:
                    return new LineSegmentStyleOperater();
                case SWOperationAction.LineSegmentPointChanged:
                    return new LineSegmentPointChangeOperator();
                case SWOperationAction.LineSegmentMoveResize:
                    return new LineSegmentMoveResizeOperater();
                case SWOperationAction.ChangeClone:
                    return new ChangeCloneOperater();
				case SWOperationAction.RemoveAnimation:
					return new RemoveItemAnimationOperater();
				case SWOperationAction.AnimationPlayer:
					return new AnimationPlayerOperater();
				case SWOperationAction.AnimationDirection:
					return new AnimationDirectionOperater();
				case SWOperationAction.AnimationOrientation:
					return new AnimationOrientationOperater();
				case SWOperationAction.AnimationProperty:
					return new AnimationPropertyOperater();
				case SWOperationAction.AnimationItemProperty:
					return new AnimationItemOperater();
				case SWOperationAction.ChangedAnimation:
					return new ChangedAnimationOperater();
                case SWOperationAction.UpdateAnimationInfo:
					return new UpdateAnimationInfoOperater();
				case SWOperationAction.UpdateTriggerTime:
					return new UpdateTriggerTimeOperater();
				case SWOperationAction.PathAnimationAdjusterMove:
					return new PathAnimationMirrorPointOperater();
                case SWOperationAction.UpdatePageAnimation:
					return new UpdatePageAnimationOperater();
				case SWOperationAction.MaskableItemSetMaskedLayer:
					return new MaskableItemSetMaskedLayerOperater();
                case SWOperationAction.LinkTable:
					return new MapTreeLinkOperater();
				case SWOperationAction.UpdateMapTreeValue:
					return new SetInvertedOperater();
				case SWOperationAction.CurvePointChanged:
                    return new CurvePointChangeOperater();
                case SWOperationAction.OpenEditCanvas:
					return new OpenEditCanvasOperater();
				case SWOperationAction.ContentVerticalAlign:
					return new ContentVerticalAlignOperater();
				case SWOperationAction.IndentsBulletsNumbering:
					return new DocIndentOperater();
				case SWOperationAction.TableCellContentVerticalAlign:
					return new TableCellContentVerticalAlignOperater();
                case SWOperationAction.StarModelInternalChanged:
					return new StarModelInternalOperater();
				case SWOperationAction.ImageBoundsChanged:
					return new ImageBoundsOperater();
				case SWOperationAction.ClippingImageInfoChanged:
					return new ClippingImageInfoOperater();
				case SWOperationAction.OpenClippingEditor:
					return new OpenClippingEditorOperater();
				case SWOperationAction.ImageFrameChanged:
					return new ImageFrameOperater();
				case SWOperationAction.TableCellShadeVisibilityChanged:
					return new TableCellShadeVisibilityOperater();
				case SWOperationAction.MapTreeShadeVisibilityChanged:
					return new NodeMaskShadeVisibilityOperater();
				case SWOperationAction.NodeMusicSelPartItemCreate:
					return new CreateDeleteMusicSelPartItemOperater();
				case SWOperationAction.NodeMusicSelPartItemUpdate:
					return new UpdateMusicSelPartItemOperate();
				case SWOperationAction.ChartPropertiesChanged:
					return new UpdateChartPropertyOperater();
				case SWOperationAction.ChartDataChanged:
					return new ChangeChartDataOperater();
				case SWOperationAction.TextImageEmbed:
					return new TextImageEmbedTypeToOtherTypeOpr();
				case SWOperationAction.TextImageType:
					return new TextImageUnEmbedTypeConvertOperater();
				case SWOperationAction.TextImageDrawed:
					return new TextUnEmbedImageDeleteOperater();
				case SWOperationAction.TextImageMoveResize:
					return new TextUnEmbedImageMoveResizeOperater();
				case SWOperationAction.CreateCurtain:
					return new CreateDeleteCurtainOperater();
				case SWOperationAction.CurtainMoveResize:
					return new MoveResizeCurtainOperater();
				case SWOperationAction.CreateOrDeleteStrokeCurtain:
					return new CreateOrDeleteStrokeCurtainOperater();
				case SWOperationAction.EraseStrokeCurtain:
					return new EraseStrokeCurtainOperater();
				case SWOperationAction.VerticalTextMove:
					return new VerticalTextItemOperater();
				case SWOperationAction.PageRatioChanged:
					return new PageRatioOperater();
                case SWOperationAction.MaskableItemMarkChanged:
                    return new MaskableItemOperater();
				case SWOperationAction.GameDIBgChanged:
                    return new ChangeGameDIBgOperater();
				case SWOperationAction.GameImgChanged:
					return new ChangeGameImgOperater();
				case SWOperationAction.GameStyleChanged:
					return new ChangeGameStyleOperater();
				case SWOperationAction.EditGame:
					return new EditGameOperater();
				case SWOperationAction.EditGameData:
					return new EditGameDataOperater();
				case SWOperationAction.ChangeGameDIContent:
					return new ChangeGameDIContentOperater();
				case SWOperationAction.FloodFiller:
					return new FloodFillerOperater();
				case SWOperationAction.ChangeGameTitle:
					return new ChangeGameTitleOperater();
				case SWOperationAction.QuestionItemCreate:
					return new QuestionOperater();
                // Any action without a case, including an enum value that was recorded but not
                // added here, replays through MoveResizeRotateOperater. MapOperaterParam's default
                // then hands that operator a plain OperaterParamBase.
                default:
                    return new MoveResizeRotateOperater();
            }
        }

        /// <summary>
        /// Rebuilds the parameter object for a stored record by mapping the ElementRecord into the
        /// concrete type its Action calls for, using the read maps registered in InitHistoryHelper.
        /// Each call yields a new object, so replay never reuses the parameter object that was
        /// passed to AddHistory.
        /// </summary>
        private OperaterParamBase MapOperaterParam(ElementRecord record)
        {
            // Case order is free here. What matters is that the actions covered match
            // CreateOperate's cases and that each target type has a read map.
            switch (record.Action)
            {
                case SWOperationAction.LineItemCreate:
                    return Mapper.Map<CreateDeleteItemOperaterParam>(record);
                case SWOperationAction.MoveResize:
                    return Mapper.Map<MoveResizeRotateOperaterParam>(record);
                case SWOperationAction.MediaAddSource:
                    return Mapper.Map<MediaPositionOperaterParam>(record);
                case SWOperationAction.PageImgBack:
                    return Mapper.Map<PageBackgroundOperaterParam>(record);
                case SWOperationAction.Group:
                    return Mapper.Map<GroupOperaterParam>(record);
                case SWOperationAction.Ungroup:
                    return Mapper.Map<UnGroupOperaterParam>(record);
                case SWOperationAction.LinePointChange:
                    return Mapper.Map<SWLinePointChangeOperaterParam>(record);
                case SWOperationAction.MediaAddSourceUndo:
                    return Mapper.Map<MediaSourceOperaterParam>(record);
                case SWOperationAction.MediaPlayMode:
                    return Mapper.Map<MediaPlayModeOperaterParam>(record);
                case SWOperationAction.MusicAddSource:
                    return Mapper.Map<MusicSourceOperaterParam>(record);
                // Produces the PageUpdateOperaterParam that replay tests for with an is check
                // before deciding whether to change page.
                case SWOperationAction.PageAdd:
                    return Mapper.Map<PageUpdateOperaterParam>(record);
                case SWOperationAction.PageSort:
                    return Mapper.Map<PageSortOperaterParam>(record);
                case SWOperationAction.PageLayout:
                    return Mapper.Map<LayoutUpdateOperaterParam>(record);
                case SWOperationAction.Shadow:
                    return Mapper.Map<ShadowOperaterParam>(record);
                case SWOperationAction.LineColor:
                    return Mapper.Map<LineOperaterParam>(record);
                case SWOperationAction.ChsTableSeting:
                    return Mapper.Map<ChsEnTableSetingOperaterParam>(record);
                case SWOperationAction.EraseStroke:
                    return Mapper.Map<EraseStrokeOperaterParam>(record);
                case SWOperationAction.CreateOrDeleteStroke:
                    return Mapper.Map<CreateOrDeleteStrokeOperaterParam>(record);

                case SWOperationAction.ShapeEdit:
                    return Mapper.Map<ShapeOperaterParam>(record);
                case SWOperationAction.ChsEnTableContent:
                    return Mapper.Map<ChsEnTableContentOperaterParam>(record);
                case SWOperationAction.LineColorChange:
                    return Mapper.Map<StrokeColorOperaterParam>(record);
                case SWOperationAction.LineThicknessChange:
                    return Mapper.Map<StrokeThicknessOperaterParam>(record);
                case SWOperationAction.FillColorChange:
                    return Mapper.Map<FillColorOperaterParam>(record);
                case SWOperationAction.TextItemEditing:
                    return Mapper.Map<TextItemDocumentOperaterParam>(record);
                case SWOperationAction.LinkSet:
                    return Mapper.Map<LinkOperaterParam>(record);
                case SWOperationAction.OpacityChange:
                    return Mapper.Map<OpacityLayerLockOperaterParam>(record);
                case SWOperationAction.CustomShapePointChanged:
                    return Mapper.Map<CustomShapeOperaterParam>(record);
                case SWOperationAction.StrokeBoundsMoveResize:
                    return Mapper.Map<SWStrokeBoundsOperaterParam>(record);
                case SWOperationAction.TeachingShapeRotated:
                    return Mapper.Map<TeachingShapeRotateOperaterParam>(record);
                case SWOperationAction.EraseShpeItem:
                    return Mapper.Map<EraseShpeItemOperatorParam>(record);
                case SWOperationAction.TeachingLinePointChange:
                    return Mapper.Map<TeachingLinePointOperatorParam>(record);
                case SWOperationAction.ErasableShapeRotated:
                    return Mapper.Map<ErasableShapeRotateOperaterParam>(record);
                case SWOperationAction.AlignSet:
                    return Mapper.Map<AlignOperaterParam>(record);
                case SWOperationAction.MediaContainerEnlageHight:
                    return Mapper.Map<MediaWinOperaterParam>(record);
                case SWOperationAction.GestureZoom:
                    return Mapper.Map<GestureZoomOperaterParam>(record);
                case SWOperationAction.RegularPolygonCreated:
                    return Mapper.Map<PolygonOperaterParam>(record);
                case SWOperationAction.RegularPolygonRotated:
                    return Mapper.Map<PolygonPointChangeOperaterParam>(record);
                case SWOperationAction.GeometryAngleChange:
                    return Mapper.Map<ShowAngleOperaterParam>(record);
                case SWOperationAction.GeometryCircleRadiusChanged:
                    return Mapper.Map<GeometryCircleOperaterParam>(record);
                case SWOperationAction.GeometryCircleSizeChanged:
                    return Mapper.Map<GeometryCircleChangeOperatorParam>(record);
                case SWOperationAction.MapTreeChangeStyle:
                    return Mapper.Map<MapTreeStyleOperaterParam>(record);
                case SWOperationAction.BranchChangeStyle:
                    return Mapper.Map<BranchStyleOperaterParam>(record);
                case SWOperationAction.NodeContentChangeStyle:
                    return Mapper.Map<NodeContentStyleOperaterParam>(record);
                case SWOperationAction.NodeExpandChanged:
                    return Mapper.Map<ExpandNodeStateOperaterParam>(record);
                case SWOperationAction.AddMapParentNode:
                    return Mapper.Map<AddMapParentNodeOperaterParam>(record);
                case SWOperationAction.MoveMapNode:
                    return Mapper.Map<MoveMapNodeOperaterParam>(record);
                case SWOperationAction.MapTree:
                    return Mapper.Map<MapTreeDocumentOperaterParam>(record);
                case SWOperationAction.TableBorderStyle:
                    return Mapper.Map<TableBorderOperaterParam>(record);
                case SWOperationAction.TableTheme:
                    return Mapper.Map<TableThemeOperaterParam>(record);
                case SWOperationAction.TableMergeCell:
                    return Mapper.Map<TableMergeCellOperaterParam>(record);
                case SWOperationAction.TableSplitCell:
                    return Mapper.Map<TableUnmergeCellOperaterParam>(record);
                case SWOperationAction.MathFunctionPointChanged:
                    return Mapper.Map<ExternalFormulaOperaterParam>(record);
                // A pairing decided here: a TableCellTextColor record is read into
                // TableAddRowColumnOperaterParam and replayed by TableAddRowColumnOperater. Both
                // switches agree on the action even though the names differ.
                case SWOperationAction.TableCellTextColor:
                    return Mapper.Map<TableAddRowColumnOperaterParam>(record);
                case SWOperationAction.TableRowDelete:
                    return Mapper.Map<TableDeleteRowOperaterParam>(record);
                case SWOperationAction.AdFormulaResize:
                    return Mapper.Map<TableCellDragBorderResizeOperaterParam>(record);
                case SWOperationAction.NodeMediaRename:
                    return Mapper.Map<NodeMediaRenameOperaterParam>(record);
                case SWOperationAction.TableCellBackground:
                    return Mapper.Map<TableCellBackgroundOperaterParam>(record);
                case SWOperationAction.TableColumnDelete:
                    return Mapper.Map<TableDeleteColumnOperaterParam>(record);
                case SWOperationAction.NodeMediaDelete:
                    return Mapper.Map<NodeMediaRemoveOperaterParam>(record);
                case SWOperationAction.NodeMediaAddSource:
                    return Mapper.Map<NodeMediaCreateOperaterParam>(record);
                case SWOperationAction.NodeMediaLocationChanged:
                    return Mapper.Map<NodeMediaChangePositionOperaterParam>(record);
                case SWOperationAction.NodeIndexChanged:
                    return Mapper.Map<NodeIndexChangedOperaterParam>(record);
                case SWOperationAction.TableCellContent:
                    return Mapper.Map<TableCellDocumentOperaterParam>(record);
                case SWOperationAction.NodeRemarkTextChange:
                    return Mapper.Map<NodeRemarkTextChangedOperaterParam>(record);
                case SWOperationAction.MathFunctionTypeChanged:
                    return Mapper.Map<MathFunctionOperaterParam>(record);
                case SWOperationAction.MathFunctionInternalChanged:
                    return Mapper.Map<MathFunctionInternalOperaterParam>(record);
                case SWOperationAction.LineSegmentInternalChanged:
                    return Mapper.Map<LineSegmentInternalOperaterParam>(record);
                case SWOperationAction.Geometry3DInternalChanged:
                    return Mapper.Map<Geometry3DInternalOperaterParam>(record);
                case SWOperationAction.Geometry3DBorderThicknessChanged:
                    return Mapper.Map<Geometry3DBorderThicknessOperatorParam>(record);
                case SWOperationAction.Geometry3DFrustumRadiusChanged:
                    return Mapper.Map<Geometry3DFrustumRadiusOperateParam>(record);
                case SWOperationAction.Geometry3DExpandPackChanged:
                    return Mapper.Map<Geometry3DExpandPackOperaterParam>(record);
                case SWOperationAction.NodeRemarkCreate:
                    return Mapper.Map<CreateNodeRemarkOperaterParam>(record);
                case SWOperationAction.TableSizeChanged:
                    return Mapper.Map<TableSizeOperaterParameter>(record);
                case SWOperationAction.AddSummaryNode:
                    return Mapper.Map<AddSummaryNodeOperaterParam>(record);
                case SWOperationAction.AddMapNode:
                    return Mapper.Map<AddRemoveMapNodeOperaterParam>(record);
                case SWOperationAction.UpdateSummaryNode:
                    return Mapper.Map<UpdateSummaryNodeOperaterParam>(record);
                case SWOperationAction.UpdateSummaryContent:
                    return Mapper.Map<UpdateSummaryContentOperaterParam>(record);
                case SWOperationAction.AddRelationNode:
                    return Mapper.Map<AddRelationNodeOperaterParam>(record);
                case SWOperationAction.UpdateRelationPoint:
                    return Mapper.Map<UpdateRelationPointOperaterParam>(record);
                case SWOperationAction.UpdateRelationContent:
                    return Mapper.Map<UpdateRelationContentOperaterParam>(record);
                case SWOperationAction.TableCellHeightChanged:
                    return Mapper.Map<TableAdjustHeightOperaterParam>(record);
                case SWOperationAction.TableCellWidthChanged:
                    return Mapper.Map<TableAdjustWidthOperaterParam>(record);
                case SWOperationAction.TableRowDrop:
                    return Mapper.Map<TableDropRowOperaterParam>(record);
                case SWOperationAction.TableColumnDrop:
                    return Mapper.Map<TableDropColumnOperaterParam>(record);
                case SWOperationAction.OneByOneExpandNode:
                    return Mapper.Map<ExpandOnyByOneOperaterParam>(record);
                case SWOperationAction.LineSegmentPointChanged:
                    return Mapper.Map<LineSegmentPointChangeOperatorParam>(record);
                case SWOperationAction.LineSegmentStyle:
                    return Mapper.Map<LineSegmentStyleOperatorParam>(record);
                case SWOperationAction.LineSegmentMoveResize:
                    return Mapper.Map<LineSegmentMoveResizeOperaterParam>(record);
                case SWOperationAction.ChangeClone:
                    return Mapper.Map<ChangeCloneOperaterParam>(record);
				case SWOperationAction.RemoveAnimation:
					return Mapper.Map<RemoveItemAnimationOperaterParam>(record);
				case SWOperationAction.AnimationPlayer:
					return Mapper.Map<AnimationPlayerOperaterParam>(record);
				case SWOperationAction.AnimationDirection:
					return Mapper.Map<AnimationDirectionOperaterParam>(record);
				case SWOperationAction.AnimationOrientation:
					return Mapper.Map<AnimationOrientationOperaterParam>(record);
				case SWOperationAction.AnimationProperty:
					return Mapper.Map<AnimationPropertyOperaterParam>(record);
				case SWOperationAction.AnimationItemProperty:
					return Mapper.Map<AnimationItemPropertyOperaterParam>(record);
				case SWOperationAction.ChangedAnimation:
					return Mapper.Map<ChangedAnimationOperaterParam>(record);
				case SWOperationAction.UpdateAnimationInfo:
					return Mapper.Map<UpdateAnimationInfoOperaterParam>(record);
				case SWOperationAction.UpdateTriggerTime:
					return Mapper.Map<UpdateTriggerTimeOperaterParam>(record);
				case SWOperationAction.PathAnimationAdjusterMove:
					return Mapper.Map<PathAnimationMirrorPointOperaterParam>(record);
				case SWOperationAction.UpdatePageAnimation:
					return Mapper.Map<UpdatePageAnimationOperaterParam>(record);
				case SWOperationAction.MaskableItemSetMaskedLayer:
					return Mapper.Map<MaskableItemSetMaskedLayerOprParam>(record);
                case SWOperationAction.LinkTable:
					return Mapper.Map<MapTreeLinkOperaterParam>(record);
				case SWOperationAction.UpdateMapTreeValue:
					return Mapper.Map<SetInvertedOperaterParam>(record);
				case SWOperationAction.CurvePointChanged:
                    return Mapper.Map<CurvePointChangeOperaterParam>(record);
                case SWOperationAction.OpenEditCanvas:
					return Mapper.Map<OpenEditCanvasOperaterParam>(record);
				case SWOperationAction.ContentVerticalAlign:
					return Mapper.Map<ContentVerticalAlignOperaterParam>(record);
				case SWOperationAction.IndentsBulletsNumbering:
					return Mapper.Map<DocIndentOprParam>(record);
				case SWOperationAction.TableCellContentVerticalAlign:
					return Mapper.Map<TableCellContentVerticalAlignOprParam>(record);
				case SWOperationAction.StarModelInternalChanged:
					return Mapper.Map<StarModelInternalOperaterParam>(record);
				case SWOperationAction.ImageBoundsChanged:
					return Mapper.Map<ImageBoundsOperaterParam>(record);
				case SWOperationAction.ClippingImageInfoChanged:
					return Mapper.Map<ClippingImageInfoOperaterParam>(record);
				case SWOperationAction.OpenClippingEditor:
					return Mapper.Map<OpenClippingEditorOperaterParam>(record);
				case SWOperationAction.ImageFrameChanged:
					return Mapper.Map<ImageFrameOperaterParam>(record);
				case SWOperationAction.TableCellShadeVisibilityChanged:
					return Mapper.Map<TableCellShadeVisibilityOprParam>(record);
				case SWOperationAction.MapTreeShadeVisibilityChanged:
					return Mapper.Map<NodeMaskShadeVisibilityOprParam>(record);
				case SWOperationAction.NodeMusicSelPartItemCreate:
					return Mapper.Map<CreateDeleteMusicSelPartItemOperaterParam>(record);
				case SWOperationAction.NodeMusicSelPartItemUpdate:
					return Mapper.Map<UpdateMusicSelPartItemOperaterParam>(record);
				case SWOperationAction.ChartPropertiesChanged:
					return Mapper.Map<UpdateChartPropertyOperaterParam>(record);
				case SWOperationAction.ChartDataChanged:
					return Mapper.Map<ChangeChartDataOperaterParam>(record);
				case SWOperationAction.TextImageEmbed:
					return Mapper.Map<TextImageEmbedTypeToOtherTypeOprParam>(record);
				case SWOperationAction.TextImageType:
					return Mapper.Map<TextImageUnEmbedTypeConvertOprParam>(record);
				case SWOperationAction.TextImageDrawed:
					return Mapper.Map<TextUnEmbedImageDeleteOprParam>(record);
				case SWOperationAction.TextImageMoveResize:
					return Mapper.Map<TextUnEmbedImageMoveResizeOprParam>(record);
				case SWOperationAction.CreateCurtain:
					return Mapper.Map<CreateDeleteCurtainOperaterParam>(record);
				case SWOperationAction.CurtainMoveResize:
					return Mapper.Map<MoveResizeCurtainOperaterParam>(record);
				case SWOperationAction.CreateOrDeleteStrokeCurtain:
					return Mapper.Map<CreateOrDeleteStrokeCurtainOperaterParam>(record);
				case SWOperationAction.EraseStrokeCurtain:
					return Mapper.Map<EraseStrokeCurtainOperaterParam>(record);
				case SWOperationAction.VerticalTextMove:
					return Mapper.Map<VerticalTextItemOprParam>(record);
				case SWOperationAction.PageRatioChanged:
					return Mapper.Map<PageRatioOperaterParam>(record);
                case SWOperationAction.MaskableItemMarkChanged:
                    return Mapper.Map<MaskableItemOprParam>(record);
                case SWOperationAction.GameDIBgChanged:
                    return Mapper.Map<ChangeGameDIBgOperaterParam>(record);
				case SWOperationAction.GameImgChanged:
					return Mapper.Map<ChangeGameImgOperaterParam>(record);
				case SWOperationAction.GameStyleChanged:
					return Mapper.Map<ChangeGameStyleOperaterParam>(record);
				case SWOperationAction.EditGame:
					return Mapper.Map<EditGameOperaterParam>(record);
				case SWOperationAction.EditGameData:
					return Mapper.Map<EditGameDataOperaterParam>(record);
				case SWOperationAction.ChangeGameDIContent:
					return Mapper.Map<ChangeGameDIContentOperaterParam>(record);
				case SWOperationAction.ChangeGameTitle:
					return Mapper.Map<ChangeGameTitleOperaterParam>(record);
				case SWOperationAction.FloodFiller:
					return Mapper.Map<FloodFillerOperaterParam>(record);
				case SWOperationAction.QuestionItemCreate:
					return Mapper.Map<QuestionOperaterParam>(record);
				// Fallback that uses the base-type read map. The object returned is an
				// OperaterParamBase instance, so the default operator gets only members declared
				// on that base type.
				default:
                    return Mapper.Map<OperaterParamBase>(record);
            }
        }

        /// <summary>
        /// Asks the manager to undo. The replay itself runs in UndoOperationHandler whenever the
        /// manager raises its undo event with a record.
        /// </summary>
        public void Undo()
        {
            currentHistoryManager.Undo();
        }

        /// <summary>
        /// Asks the manager to redo. The replay runs in RedoOperationHandler whenever the manager
        /// raises its redo event with a record.
        /// </summary>
        public void Redo()
        {
            currentHistoryManager.Redo();
        }

        /// <summary>
        /// Undo entry point from the manager's event. It passes isUndo true, so each record's
        /// operator runs Undo.
        /// </summary>
        private void UndoOperationHandler(OperationRecord record)
        {
            ExcuteHistoryRecordCommand(true, record);
        }

        /// <summary>
        /// Redo entry point from the manager's event. It passes isUndo false, so each record's
        /// operator runs Redo.
        /// </summary>
        private void RedoOperationHandler(OperationRecord record)
        {
            ExcuteHistoryRecordCommand(false, record);
        }

        /// <summary>
        /// Replays one stored history step. For each ElementRecord it builds a fresh operator and
        /// parameter, moves to the recorded page unless the parameter is a PageUpdateOperaterParam,
        /// and calls Undo or Redo. It is public, so a caller can also replay a record directly
        /// without the manager.
        /// </summary>
        public void ExcuteHistoryRecordCommand(bool isUndo, OperationRecord record)
        {
            // A null record, a null list or zero records is a no-op, so an empty step changes
            // neither the page nor the content.
            if (record is null || record.OperationRecords is null || record.OperationRecords.Count < 1)
            {
                return;
            }
            // Records run in stored order in both directions. Undo does not reverse the list, so
            // the operators in a multi-item step see the same sequence on undo as on redo.
            foreach (ElementRecord historyItemInfo in record.OperationRecords)
            {
                // The operator and the parameter both come from the same record.Action, one switch
                // each. The operator's Undo or Redo receives the parameter as OperaterParamBase,
                // so the pairing between the two switches gives it the concrete type it works
                // with.
                OperaterBase historyItemOperator = CreateOperate(historyItemInfo);
                OperaterParamBase historyItemOperatorParam = MapOperaterParam(historyItemInfo);

				// The recorded page is compared with IntPageIndex on the same scale, but
				// SelectPageByIdx is given pageNum - 1. For example, a record made while
				// IntPageIndex was 3 and replayed while it is 1 selects index 2. Page-update
				// parameters skip this switch and replay on whatever page is current.
				if(historyItemOperatorParam.pageNum!= ServiceRegistry.DocumentVM.PageControllerVM.IntPageIndex &&!(historyItemOperatorParam is PageUpdateOperaterParam))
				{
					ServiceRegistry.DocumentVM.PageControllerVM.SelectPageByIdx(historyItemOperatorParam.pageNum - 1);
				}
                // isUndo alone picks the direction, and the same operator instance serves either
                // call.
                if (isUndo)
                {
                    historyItemOperator.Undo(historyItemOperatorParam);
                }
                else
                {
                    historyItemOperator.Redo(historyItemOperatorParam);
                }
            }
        }

        /// <summary>
        /// Passes UndoEventEnable's flag to UndoEnabledStateChangedCallback as it is. Nothing
        /// happens when no callback is set.
        /// </summary>
        private void CurrentHistoryManager_UndoEventEnable(bool redoEnable)
        {
            UndoEnabledStateChangedCallback?.Invoke(redoEnable);
        }

        /// <summary>
        /// Passes RedoEventEnable's flag to RedoEnabledStateChangedCallback as it is. Nothing
        /// happens when no callback is set.
        /// </summary>
        private void CurrentHistoryManager_RedoEventEnable(bool undoEnable)
        {
            RedoEnabledStateChangedCallback?.Invoke(undoEnable);
        }
    }
}
