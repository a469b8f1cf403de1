/*
 * Creates every command that the designer view model exposes to its views and ties each one to the
 * handler method that runs when a bound control invokes it. After that it fills the theme data and
 * the list of installed font names. InitCommand only assigns command objects. No handler runs
 * while it executes, so all editing behaviour lives in the Executed, Started, End and
 * enabled-check methods named here. Many edits come as a change command plus a Started and End
 * pair, and several command properties share one handler method. The file mixes Prism
 * DelegateCommand and MvvmLight RelayCommand, which both implement ICommand, so views bind to
 * either kind the same way.
 */
using BribeRex.Common;
using TalmeRen.CameraLib;
using TalmeRen.ColorPicker;
using TalmeRen.Common;
using TalmeRen.Entity;
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Extension;
using TalmeRen.FileExplorer;
using TalmeRen.FormulaEditor;
using TalmeRen.History;
using TalmeRen.Ink;
using TalmeRen.Interface;
using TalmeRen.RulerGauge;
using TalmeRen.Tree;
using TalmeRen.Utilities;
using BrasatorLog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalmeRen.ImageEditor;
using GalaSoft.MvvmLight.Command;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace BribeRex.ViewModels.Core
{
    /// <summary>
    /// 设计器视图模型
    /// </summary>	 
    public partial class DesignerVM : NotificationObject
    {
        #region 方法

        /// <summary>
        /// 命令初始化
        /// </summary>
        void InitCommand()
        {
            // Each line replaces the command object held in its property, and the handler runs
            // only later, when a bound control invokes the command. A command built without a
            // second argument reports CanExecute as true, so its control is never disabled by the
            // command itself.
            CutCommand = new DelegateCommand(CutExecuted);
            CopyCommand = new DelegateCommand(CopyExecuted);
            PasteCommand = new DelegateCommand(PasteExecuted);
            PasteByKeyboardCommand = new DelegateCommand(PasteByKeyboardExecuted);
            DeleteCommand = new DelegateCommand(DeleteExecuted);
            SelectAllCommand = new DelegateCommand(SelectAllExecuted);
            AddToFavoritesCommand = new DelegateCommand(AddToFavoritesExecuted);
            // Generic commands pass the binding's CommandParameter to the handler after casting it
            // to the type argument, here SelectorViewToolsVM. A binding that supplies a parameter
            // of another type fails when the command is invoked, not during this initialization.
            CloneCommand = new DelegateCommand<SelectorViewToolsVM>(CloneExecuted);
            ExportToDesktopCommand = new DelegateCommand(ExportToDesktopExecuted);
            // Group, Ungroup, Lock and Unlock take a second method that answers CanExecute. Bound
            // buttons are therefore enabled or disabled by what Group_Enabled, Ungroup_Enabled,
            // Lock_Enabled and UnLock_Enabled return, and the handlers do not decide this.
            GroupCommand = new DelegateCommand(GroupExecuted, Group_Enabled);
            UngroupCommand = new DelegateCommand(UngroupExecuted, Ungroup_Enabled);
            LockCommand = new DelegateCommand(LockExecuted, Lock_Enabled);
            UnlockCommand = new DelegateCommand(UnlockExecuted, UnLock_Enabled);
            // Row and column sizes arrive as double? because Prism's generic DelegateCommand does
            // not accept a non-nullable value type as its type argument. A null parameter reaches
            // both the executed method and the enabled method, so both have to cope with it.
            UcChsTableRowCommand = new DelegateCommand<double?>(UcChsTableRowExecuted, UcChsTableRow_Enabled);
            UcChsTableColumnCommand = new DelegateCommand<double?>(UcChsTableRowColumnExecuted, UcChsTableColumn_Enabled);
            // NumUpDnKeyDownCommand is an MvvmLight RelayCommand<object>, not a Prism command. Its
            // parameter reaches MoveFocusExecuted untyped and uncast, and the handler has to
            // inspect it.
            NumUpDnKeyDownCommand = new RelayCommand<object>(MoveFocusExecuted);
            ClearAllCommand = new DelegateCommand(ClearAllExecuted);
            SetLinkCommand = new DelegateCommand(SetLinkExecuted, SetLink_Enabled);
            ClearLinkCommand = new DelegateCommand(ClearLinkExecuted);
            BringForwardCommand = new DelegateCommand(BringForwardExecuted);
            BringToFrontCommand = new DelegateCommand(BringToFrontExecuted);
            SendBackwardCommand = new DelegateCommand(SendBackwardExecuted);
            SendToBackCommand = new DelegateCommand(SendToBackExecuted);
            AlignTopCommand = new DelegateCommand(AlignTopExecuted);
            AlignVerticalCentersCommand = new DelegateCommand(AlignVerticalCentersExecuted);
            AlignBottomCommand = new DelegateCommand(AlignBottomExecuted);
            AlignLeftCommand = new DelegateCommand(AlignLeftExecuted);
            AlignHorizontalCentersCommand = new DelegateCommand(AlignHorizontalCentersExecuted);
            AlignRightCommand = new DelegateCommand(AlignRightExecuted);

            //阴影命令
            ShadowEffectShowStateCommand = new DelegateCommand<object>(ShadowEffectShowStateExecuted);
            // The shadow change command carries the new value, while the Started and End commands
            // call separate parameterless methods around it. Nothing here ties the three together
            // or enforces the order in which a view invokes them, so that order is decided by the
            // bindings and the handlers.
            ShadowEffectStartedCommand = new DelegateCommand(ShadowEffectStartedExecuted);
            ShadowEffectEndCommand = new DelegateCommand(ShadowEffectEndExecuted);

            //SW-直线、曲线、折线内部绘制
            SWLineStartedCommand = new DelegateCommand(SWLineStartedExecuted);
            // The straight, curved and polyline drawing commands have only a Started and End pair
            // and no parameter. Whatever they act on is read inside SWLineStartedExecuted and
            // SWLineEndExecuted.
            SWLineEndCommand = new DelegateCommand(SWLineEndExecuted);

            //视频
            ChangeVideoSourceCommand = new DelegateCommand(ChangeVideoSourceExecuted);

            //横排等间距及竖排等间距
            HorizontalEquidistantCommand = new DelegateCommand(HorizontalEquidistantExecuted);
            // Horizontal and vertical equal spacing are two separate parameterless handlers, so
            // the spacing rule for each axis lives entirely in its own method.
            VerticalEquidistantCommand = new DelegateCommand(VerticalEquidistantExecuted);

            //图像旋转90度
            LeftRotate90Command = new DelegateCommand(LeftRotate90Executed);
            // Left and right quarter turns are separate handlers rather than one command with an
            // angle parameter. Changing the rotation step means editing both methods.
            RightRotate90Command = new DelegateCommand(RightRotate90Executed);

            //镜像翻转命令
            MirrorHorizontalCommand = new DelegateCommand(MirrorHorizontalExecuted);
            // Each mirror direction has its own handler with no parameter, following the same
            // pattern as the rotation commands.
            MirrorVerticallyCommand = new DelegateCommand(MirrorVerticallyExecuted);

            //图片替换
            ChangeImageSourceCommand = new DelegateCommand(ChangeImageSourceExecuted);
            //图片符合文本框采用抠图
            ClippingImageCommand = new DelegateCommand(ClippingImageExecuted);
            //抠图
            MattingImageCommand = new DelegateCommand(MattingImageExecuted);

            //动态相框
            ChangeImageFrameCommand = new DelegateCommand<object>(ChangeImageFrameExecuted);
            // The picture-frame commands follow the shadow pattern: one change command that
            // receives an object parameter, and separate parameterless Started and End commands.
            ChangeImageFrameStartedCommand = new DelegateCommand(ChangeImageFrameStartedExecuted);
            ChangeImageFrameEndCommand = new DelegateCommand(ChangeImageFrameEndExecuted);

            //结构图的命令初始化
            AddSubNodeCommand = new DelegateCommand(AddSubNodeExecuted);
            AddParentNodeCommand = new DelegateCommand(AddParentNodeExecuted);
            AddPeerNodeCommand = new DelegateCommand(AddPeerNodeExecuted);
            // The structure-diagram style commands come in three triples: tree layout, node
            // content and branch. Each triple has an object-typed change command and its own
            // Started and End methods.
            MapTreeStyleChangeCommand = new DelegateCommand<object>(MapTreeStyleChangeExecuted);
            MapTreeStyleStartedCommand = new DelegateCommand(MapTreeStyleStartedExecuted);
            MapTreeStyleEndCommand = new DelegateCommand(MapTreeStyleEndExecuted);
            ContentStyleChangeCommand = new DelegateCommand<object>(ContentStyleChangeExecuted);
            NodeContentStyleStartedCommand = new DelegateCommand(NodeContentStyleStartedExecuted);
            NodeContentStyleEndCommand = new DelegateCommand(NodeContentStyleEndExecuted);
            BranchStyleChangeCommand = new DelegateCommand<object>(BranchStyleChangeExecuted);
            BranchStyleStartedCommand = new DelegateCommand(BranchStyleStartedExecuted);
            BranchStyleEndCommand = new DelegateCommand(BranchStyleEndExecuted);
            // Media, remark, relation and summary commands take no parameter, so the node they act
            // on is chosen inside each handler. Only SetNodeRemarkStateCommand in this group
            // receives a value from the view.
            AddNodeMediaCommand = new DelegateCommand(AddNodeMediaExecuted);
            AddNodeRemarkCommand = new DelegateCommand(AddNodeRemarkExecuted);
            SetNodeRemarkStateCommand = new DelegateCommand<object>(SetNodeRemarkStateExecuted);
            AddNodeRelationCommand = new DelegateCommand(AddNodeRelationExecuted);
            AddSummaryNodeCommand = new DelegateCommand(AddSummaryNodeExecuted);
            ShowNodeStepByStepCommand = new DelegateCommand(ShowNodeStepByStepExecuted);
            ShowNodeOneByOneCommand = new DelegateCommand(ShowNodeOneByOneExecuted);
            // Moving a node up or down is split into two handlers, so ordering among sibling nodes
            // is handled in NodeMoveUpExecuted and NodeMoveDownExecuted.
            NodeMoveUpCommand = new DelegateCommand(NodeMoveUpExecuted);
            NodeMoveDownCommand = new DelegateCommand(NodeMoveDownExecuted);
            ResetNodeRemarkCommand = new DelegateCommand(ResetNodeReamrkExecuted);
            HiddenNodeRemarkCommand = new DelegateCommand(HiddenNodeRemarkExecuted);

            //音视频命令
            ChangeMediaAutoPlayingCommand = new DelegateCommand<object>(ChangeMediaAutoPlayingExecuted);
            ChangeMediaKeepPlayingCommand = new DelegateCommand<object>(ChangeMediaKeepPlayingExecuted);
            ChangeMediaPlayLoopCommand = new DelegateCommand<object>(ChangeMediaPlayLoopExecuted);
            // Adding music takes no parameter, but deleting music takes an object. The view
            // therefore has to pass the item to delete, while the add handler sources its file
            // itself.
            AddMusicSourceCommand = new DelegateCommand(AddMusicSourceExecuted);
            DeleteMusicCommand = new DelegateCommand<object>(DeleteMusicExecuted);

            //页面背景――纯色
            ChangePageBackgroundByColorCommand = new DelegateCommand<object>(ChangePageBackgroundByColorExecuted);
            //页面背景——纯图案
            ChangePageBgByImgKeyCommand = new DelegateCommand<object>(ChangePageBgByImgKeyExecuted);

            //页面背景，更改渐变类型
            ChangeGradientTypeCommand = new DelegateCommand<object>(ChangeGradientTypeExecuted);
            //页面背景——资源管理器读取图片
            ChangePageBackgroundByLocalFileCommand = new DelegateCommand(ChangePageBackgroundByImageExecuted);
            //清除图片背景命令
            ClearPageBackgroundByImageCommand = new DelegateCommand(ClearPageBackgroundByImageExecuted);
            //背景图片listbox点击事件,即显示或隐藏图片列表
            BgImageListBoxItemClickCommand = new DelegateCommand<object>(BgImageListBoxItemClickExecuted);
            // ApplyToAllPageCommand takes no parameter. The background it copies to the other
            // pages is whatever ApplyToAllPageExecuted reads as the current setting.
            ApplyToAllPageCommand = new DelegateCommand(ApplyToAllPageExecuted);

            //显示页面图片列表
            ShowImageListCommand = new DelegateCommand(ShowImageListExecuted);

            //版式选好点击事件
            ChoseLayoutCommand = new DelegateCommand<object>(ChoseLayoutExecuted);

            //填充图片命令
            FillImageCommand = new DelegateCommand(FillImageExecuted);

            //修改shape颜色命令
            ChangeShapeFillColorCommand = new DelegateCommand<object>(ChangeShapeFillColorExecuted);
            // The fill and border colour commands for shapes share the same ShapeHistoryStarted
            // and ShapeHistoryEnd methods. Editing either method changes the Started and End
            // behaviour of both colour pickers; only the change handlers differ.
            ChangeShapeFillColorStartedCommand = new DelegateCommand(ShapeHistoryStarted);
            ChangeShapeFillColorEndCommand = new DelegateCommand(ShapeHistoryEnd);

            ChangeShapeBorderColorCommand = new DelegateCommand<object>(ChangeShapeBorderColorExecuted);
            ChangeShapeBorderColorStartedCommand = new DelegateCommand(ShapeHistoryStarted);
            ChangeShapeBorderColorEndCommand = new DelegateCommand(ShapeHistoryEnd);

            //修改polygon颜色命令
            ChangePolygonFillColorCommand = new DelegateCommand<object>(ChangePolygonFillColorExecuted);
            // Polygons repeat this sharing. PolygonHistoryStarted and PolygonHistoryEnd serve both
            // the fill command and the border command.
            ChangePolygonFillColorStartedCommand = new DelegateCommand(PolygonHistoryStarted);
            ChangePolygonFillColorEndCommand = new DelegateCommand(PolygonHistoryEnd);

            ChangePolygonBorderColorCommand = new DelegateCommand<object>(ChangePolygonBorderColorExecuted);
            ChangePolygonBorderColorStartedCommand = new DelegateCommand(PolygonHistoryStarted);
            ChangePolygonBorderColorEndCommand = new DelegateCommand(PolygonHistoryEnd);

            //修改geometryCircle颜色命令
            ChangeGeometryCircleBorderColorCommand = new DelegateCommand<object>(ChangeGeometryCircleBorderColorExecuted);
            // Geometry circles use one GeometryCircleHistoryStarted and one
            // GeometryCircleHistoryEnd for both border and fill. The border commands are listed
            // first here, the reverse of the shape and polygon groups.
            ChangeGeometryCircleBorderColorStartedCommand = new DelegateCommand(GeometryCircleHistoryStarted);
            ChangeGeometryCircleBorderColorEndCommand = new DelegateCommand(GeometryCircleHistoryEnd);
            ChangeGeometryCircleFillColorCommand = new DelegateCommand<object>(ChangeGeometryCircleFillColorExecuted);
            ChangeGeometryCircleFillColorStartedCommand = new DelegateCommand(GeometryCircleHistoryStarted);
            ChangeGeometryCircleFillColorEndCommand = new DelegateCommand(GeometryCircleHistoryEnd);

            //修改幾何形颜色命令
            ChangeCustomShapeBorderColorCommand = new DelegateCommand<object>(ChangeCustomShapeBorderColorExecuted);
            // Custom shapes follow the same rule: CustomShapeHistoryStarted and
            // CustomShapeHistoryEnd are each bound to two command properties.
            ChangeCustomShapeBorderColorStartedCommand = new DelegateCommand(CustomShapeHistoryStarted);
            ChangeCustomShapeBorderColorEndCommand = new DelegateCommand(CustomShapeHistoryEnd);
            ChangeCustomShapeFillColorCommand = new DelegateCommand<object>(ChangeCustomShapeFillColorExecuted);
            ChangeCustomShapeFillColorStartedCommand = new DelegateCommand(CustomShapeHistoryStarted);
            ChangeCustomShapeFillColorEndCommand = new DelegateCommand(CustomShapeHistoryEnd);

            //表格的命令初始化
            AppyThemeCommand = new DelegateCommand<TableTheme>(AppyThemeExecuted);
            InsertRowCommand = new DelegateCommand(InsertRowExecuted);
            InsertColumnCommand = new DelegateCommand(InsertColumnExecuted);
            AddRowCommand = new DelegateCommand(AddRowExecuted);
            AddColumnCommand = new DelegateCommand(AddColumnExecuted);
            DeleteRowCommand = new DelegateCommand(DeleteRowExecuted);
            DeleteColumnCommand = new DelegateCommand(DeleteColumnExecuted);
            MegerCellCommand = new DelegateCommand(MergeCellExecuted);
            UnMergeCommand = new DelegateCommand(UnMergeCellExecuted);
            AdjustRowHeightCommand = new DelegateCommand(AdjustRowHeightExecuted);
            AdjustColumnWidthCommand = new DelegateCommand(AdjustColumnWidthExecuted);
            // System.Windows.Media.Color is a struct, so border and cell colours use Color? and
            // thickness and style use int? to fit Prism's generic command. A null value can reach
            // each of these four handlers.
            SetTableBorderBrushCommand = new DelegateCommand<Color?>(SetBoderBrushExecuted);
            SetCellBackgroundCommand = new DelegateCommand<Color?>(SetCellBackgroundExecuted);
            SetBorderThinessCommand = new DelegateCommand<int?>(SetBorderThinessExecuted);
            SetBorderStyleCommand = new DelegateCommand<int?>(SetTableBorderStyleExecuted);

            //任意图形的命令初始化
            ResetCurvePointCommand = new DelegateCommand(ResetCurvePointExecuted);

            //线段的命令初始化
            LineSegmentResetPointCommand = new DelegateCommand(LineSegmentResetPointCommandExecute);
            // The line-segment commands pair Start and End methods for border colour, thickness
            // and length. These are plain parameterless commands, so values are read from view
            // model state inside the handlers.
            LineSegmentSelectedFillColorEndCommand = new DelegateCommand(LineSegmentSelectedFillColorEndCmdExecuted);
            LineSegmentChangeBorderColorStartCommand = new DelegateCommand(LineSegmentChangeBorderColorStartCmdExecuted);
            LineSegmentChangeBorderColorEndCommand = new DelegateCommand(LineSegmentChangeBorderColorEndCmdExecuted);
            LineSegmentChangeBorderThicknessStartCommand = new DelegateCommand(LineSegmentChangeBorderThicknessStartCmdExecuted);
            LineSegmentChangeBorderThicknessEndCommand = new DelegateCommand(LineSegmentChangeBorderThicknessEndCmdExecute);
            LineSegmentChangeLineLengthStartCommand = new DelegateCommand(LineSegmentChangeLineLengthStartCmdExecuted);
            LineSegmentChangeLineLengthEndCommand = new DelegateCommand(LineSegmentChangeLineLengthEndCmdExecute);
            //G3D（立方体相关）命令

            G3DChangeBorderThicknessStartCommand = new DelegateCommand(StartChange3DBorderThicknessCmdExecute);
            G3DChangeBorderThicknessEndCommand = new DelegateCommand(EndChange3DBorderThicknessCmdExecute);
            G3DChangeBorderColorStartCommand = new DelegateCommand(StartChange3DBorderColorCmdExecute);
            G3DChangeBorderColorEndCommand = new DelegateCommand(EndChange3DBorderColorCmdExecute);
            G3DExpandPackByTimespanCommand = new DelegateCommand(G3DExpandPackByTimespanExecuted);
            G3DSelectedFillColorEndCommand = new DelegateCommand(G3DSelectedFillColorEndCommandExecuted);

            //G3D（立方体相关）命令 展开折叠图片
            ExpandG3DCommand = new DelegateCommand(ExpandG3DCommandExecuted);
            PackG3DCommand = new DelegateCommand(PackG3DCommandExecuted);
            // Cube3DExpansionTypeItemClickCommand, G3DOptionPanelMouseDownCommand and
            // G3DNumUpDnKeyDownCommand are RelayCommand<object>. Whatever the view passes reaches
            // the handler as an object, without the cast that Prism's generic command applies.
            Cube3DExpansionTypeItemClickCommand = new RelayCommand<object>(Cube3DExpansionTypeItemClickExecuted);

            G3DOptionPanelMouseDownCommand = new RelayCommand<object>(G3DOptionPanelMouseDownExecuted);
            G3DSetFrustumRadiusStartCommand = new DelegateCommand(G3DSetFrustumRadiusStartCmdExecuted);
            G3DSetFrustumRadiusEndCommand = new DelegateCommand(G3DSetFrustumRadiusEndCmdExecuted);
            G3DNumUpDnKeyDownCommand = new RelayCommand<object>(G3DNumUpDnKeyDownCmdExecuted);

            //座标点命令
            ResetPointCommand = new DelegateCommand(ResetPointExecuted);
            //角度命令
            ResetAngleCommand = new DelegateCommand(ResetAngleExecuted);

            EditGeometryCircleCommand = new DelegateCommand(EditGeometryCircleExecuted);
            // Editing a geometry circle and setting its angle are separate parameterless commands.
            // Any angle value comes from state the handler reads, not from the command parameter.
            SetGeometryCircleAngleCommand = new DelegateCommand(SetGeometryCircleAngleExecuted);

            //文本的命令初始化
            ChangeTextForegroundCommand = new DelegateCommand<object>(ChangeTextForegroundExecuted);
            ChangeTextBackgroundCommand = new DelegateCommand<object>(ChangeTextBackgroundCmdExecuted);
            // Font family and font size arrive as the command parameter, string and double?. A
            // null string or a null size reaches FontFamilyExecuted or FontSizeExecuted unchanged.
            FontFamilyCommand = new DelegateCommand<string>(FontFamilyExecuted);
            FontSizeCommand = new DelegateCommand<double?>(FontSizeExecuted);
            // The enlarge and shrink commands are the only parameterless text commands with
            // enabled checks. ExpandFontSizeCanExecuted and ReduceFontSizeCanExecuted alone decide
            // whether their buttons are available.
            ExpandFontSizeCommand = new DelegateCommand(ExpandFontSizeExecuted, ExpandFontSizeCanExecuted);
            ReduceFontSizeCommand = new DelegateCommand(ReduceFontSizeExecuted, ReduceFontSizeCanExecuted);
            // Bold, italic and underline take bool?, so a nullable value such as a toggle button's
            // IsChecked can be passed directly. Null is a possible input to each handler.
            BoldCommand = new DelegateCommand<bool?>(BoldExecuted);
            ItalicCommand = new DelegateCommand<bool?>(ItalicExecuted);
            UnderLineCommand = new DelegateCommand<bool?>(UnderLineExecuted);
            TextAlignCommand = new DelegateCommand<string>(TextAlignExecuted);
            FormattingBrushCommand = new DelegateCommand(FormattingBrushExecuted);
            LongFormattingBrushCommand = new DelegateCommand(LongFormattingBrushExecuted);
            ClearAllFormatCommand = new DelegateCommand(ClearAllFormatExecuted);
            SuperOrSubScriptCommand = new DelegateCommand<string>(SuperOrSubScriptCmdExecuted);
            // TextVerticalAlignCommand is the only generic text command with a predicate.
            // VerticalContentAlignmentCanExecuted receives the same object parameter that the
            // handler later gets.
            TextVerticalAlignCommand = new DelegateCommand<object>(TextVerticalAlignCmdExecuted, VerticalContentAlignmentCanExecuted);
            SetIndentCommand = new DelegateCommand<string>(SetIndentCmdExecuted);
            ChangeLineSpaceCommand = new DelegateCommand<object>(ChangeLineSpaceCmdExecuted);
            TextMarkerStyleListClickCommand = new DelegateCommand<object>(TextMarkerStyleListClickCmdExecuted);
            TextArtClickCommand = new DelegateCommand<object>(TextArtClickExecuted);

            //元素绑定键盘移动事件命令
            PressUpCommand = new DelegateCommand(PressUpCommand_Excute);
            PressDownCommand = new DelegateCommand(PressDownCommand_Excute);
            PressLeftCommand = new DelegateCommand(PressLeftCommand_Excute);
            PressRightCommand = new DelegateCommand(PressRightCommand_Excute);

            //克隆对象命令
            CloneOnMoveCommand = new DelegateCommand(CloneOnMoveExecuted);
            // Setting and clearing the clone property are separate commands with no parameter, so
            // the element they apply to is chosen by the handlers.
            SetClonePropertyCommand = new DelegateCommand(SetClonePropertyExecuted);
            ClearClonePropertyCommand = new DelegateCommand(ClearClonePropertyExecuted);

            AddMaskedLayerCommand = new DelegateCommand(AddMaskedLayerCmdExecuted);
            // Masked layers and shade layers each have an add and a remove command, and every one
            // of these handlers is independent of the others.
            RemoveMaskedLayerCommand = new DelegateCommand(RemoveMaskedLayerCmdExecuted);

            AddShadeLayerCommand = new DelegateCommand(AddShadeLayerCmdExecuted);
            RemoveShadeLayerCommand = new DelegateCommand(RemoveShadeLayerCmdExecuted);

            //清除动画命令
            ClearAnimationCommand = new DelegateCommand(ClearAnimationExecuted);

            //显示超链接及设置超链接状态
            OpenHyperlinkCommand = new DelegateCommand<object>(OpenHypeelinkExecuted);

            //fx函数外部编辑器
            ClickExternalEditButtonCommand = new DelegateCommand(EditExternalFormulaExecuted);

            //打开编辑图表的弹窗
            OpenChartDataCommand = new DelegateCommand<object>(OpenChartDataExcuted);

            ChartTo3dCommand = new DelegateCommand(ChartTo3dExcuted);
            // Switching a chart to 3D and back to 2D uses two commands, and neither receives the
            // chart as a parameter.
            ChartTo2dCommand = new DelegateCommand(ChartTo2dExcuted);

            //教学的命令初始化
            HiddenInTeachingCommand = new RelayCommand(HiddenInTeachingExecuted, HiddenInTeachingCanExecuted);
            UnHiddenInTeachingCommand = new RelayCommand(UnHiddenInTeachingExecuted, UnHiddenInTeachingCanExecuted);

            //游戏的命令初始化
            ShowGameStyleListCommand = new DelegateCommand(ShowGameStyleListExcute);
            GameStyleClickCommand = new DelegateCommand<object>(GameStyleClickExcute);
            GameBrushChangedCommand = new DelegateCommand<object>(GameBrushChangedExcute);
            GameLocalImageClickCommand = new DelegateCommand(GameLocalImageClickExcute);
            GameTemplateClickCommand = new DelegateCommand<object>(GameTemplateClickExcute);
            // The game commands take an object where the view supplies a style, brush or template,
            // and no parameter for the list, local image and edit actions.
            EditGameCommand = new DelegateCommand(EditGameExcute);

            // Both calls run only after every command property has been assigned, so when
            // InitCommand returns, the commands, themes and font list are all set up.
            // GetSystemFontFamilys adds to SystemFontFamilys without clearing it, so calling
            // InitCommand twice on one instance lists each font name twice.
            InitThemeExecuted();
            GetSystemFontFamilys();
        }

        /// <summary>
        /// Reads the font families installed on the machine through System.Drawing's
        /// InstalledFontCollection and appends each non-empty name to SystemFontFamilys, in the
        /// order the collection returns them. SystemFontFamilys must already be created before this
        /// runs. The method neither clears nor de-duplicates, and with no families found the list
        /// is left as it was.
        /// </summary>
        public void GetSystemFontFamilys()
        {
            // Only the Name strings leave this method; the System.Drawing.FontFamily objects are
            // used just inside the loop.
            System.Drawing.Text.InstalledFontCollection installedFontCollection = new System.Drawing.Text.InstalledFontCollection();
            foreach (System.Drawing.FontFamily item in installedFontCollection.Families)
            {
                // Null or empty names are skipped, so this loop never adds a blank entry to
                // SystemFontFamilys.
                if (!string.IsNullOrEmpty(item.Name))
                {
                    SystemFontFamilys.Add(item.Name);
                }
            }
        }

        #endregion 方法

    }
}
