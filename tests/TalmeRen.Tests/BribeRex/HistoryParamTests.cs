/*
 * Round-trips the designer's undo records: each test fills one OperaterParamBase subclass, lets
 * Replay store it as text and parse it back into a fresh record, and compares the fields one by
 * one. Several tests also probe CheckHasChanged, whose thresholds make small resizes, nudges and
 * border drags count as no change. The values are chosen to be fractional, negative, non-ASCII or
 * Guids, so that a lossy stored form would show.
 */
using System;
using System.Collections.Generic;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Animations;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.HistoryCenter.OperaterParameter.Text;
using BribeRex.HistoryCenter.OperaterParameter.Tree;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using Xunit;

namespace TalmeRen.Tests.BribeRex
{
    /// <summary>
    /// Undo records of the designer: what an edit writes with ConvertToHistoryInfo must come back
    /// from Parse on a fresh record holding only the stored text, as undo and redo rebuild it.
    /// </summary>
    public class HistoryParamTests
    {
        /// <summary>
        /// Only ID, OldAttribute and NewAttribute cross to the new record. Every field asserted
        /// afterwards must therefore have been written into those two strings by
        /// ConvertToHistoryInfo and read back by Parse.
        /// </summary>
        private static T Replay<T>(T param) where T : OperaterParamBase, new()
        {
            param.ConvertToHistoryInfo();
            var back = new T { ID = param.ID, OldAttribute = param.OldAttribute, NewAttribute = param.NewAttribute };
            back.Parse();
            return back;
        }

        [Fact]
        public void VerticalTextRecordRoundTripsAndIgnoresSubPixelResize()
        {
            // The old and new sides differ in every field, so a mix-up between the two stored
            // strings would show as a wrong value.
            var param = new VerticalTextItemOprParam
            {
                OldDocument = "<p>春眠不觉晓</p>", NewDocument = "<p>处处闻啼鸟</p>",
                OldItemWidth = 120.5, NewItemWidth = 130.25, OldItemHeight = 300, NewItemHeight = 310,
                OldCharSpace = 2, NewCharSpace = 4, OldLineSpace = 8.5, NewLineSpace = 10,
                OldIsRightToLeft = false, NewIsRightToLeft = true
            };

            // The widths 120.5 and 130.25 must come back exactly, and the Chinese HTML documents
            // must come back unchanged.
            var back = Replay(param);

            Assert.Equal("<p>春眠不觉晓</p>", back.OldDocument);
            Assert.Equal("<p>处处闻啼鸟</p>", back.NewDocument);
            Assert.Equal(120.5, back.OldItemWidth);
            Assert.Equal(130.25, back.NewItemWidth);
            Assert.Equal(310, back.NewItemHeight);
            Assert.Equal(8.5, back.OldLineSpace);
            Assert.Equal(4, back.NewCharSpace);
            Assert.False(back.OldIsRightToLeft);
            Assert.True(back.NewIsRightToLeft);

            // With the same document and a width change of 0.5, the record counts as no change;
            // flipping NewIsRightToLeft alone is enough to make it a change.
            var resizeOnly = new VerticalTextItemOprParam { OldDocument = "a", NewDocument = "a", OldItemWidth = 100, NewItemWidth = 100.5 };
            Assert.False(resizeOnly.CheckHasChanged());
            resizeOnly.NewIsRightToLeft = true;
            Assert.True(resizeOnly.CheckHasChanged());
        }

        [Fact]
        public void ShapeRecordRoundTripsColoursThicknessAndDash()
        {
            var param = new ShapeOperaterParam
            {
                DblOffsetPointOld = 0.25, DblOffsetPointNew = 0.5,
                CurrentShapeBorderColorOld = "#FF000000", CurrentShapeBorderColorNew = "#FFFF0000",
                CurrentShapeFillColorOld = "#00FFFFFF", CurrentShapeFillColorNew = "#FF00FF00",
                IntStrokeThicknessOld = 1, IntStrokeThicknessNew = 2.5,
                SwDottedStyleOld = SWDottedStyle.NULL, SwDottedStyleNew = SWDottedStyle.STYLE2
            };

            // IntStrokeThicknessNew is set to 2.5 and must return as 2.5, so no rounding may
            // happen on the way; SWDottedStyle.NULL must also come back as NULL.
            var back = Replay(param);

            Assert.Equal(0.25, back.DblOffsetPointOld);
            Assert.Equal(0.5, back.DblOffsetPointNew);
            Assert.Equal("#FF000000", back.CurrentShapeBorderColorOld);
            Assert.Equal("#FFFF0000", back.CurrentShapeBorderColorNew);
            Assert.Equal("#FF00FF00", back.CurrentShapeFillColorNew);
            Assert.Equal(2.5, back.IntStrokeThicknessNew);
            Assert.Equal(SWDottedStyle.STYLE2, back.SwDottedStyleNew);
            Assert.Equal(SWDottedStyle.NULL, back.SwDottedStyleOld);
        }

        [Fact]
        public void LineMoveRecordKeepsItsMovedFlagAndIgnoresSmallShifts()
        {
            var param = new LineSegmentMoveResizeOperaterParam
            {
                DblWidthOld = 200, DblWidthNew = 220.5, DblHeightOld = 3, DblHeightNew = 3,
                DblLocationXOld = 10, DblLocationXNew = 40.25, DblLocationYOld = 20, DblLocationYNew = 25,
                IsMovedOld = false, IsMovedNew = true
            };

            var back = Replay(param);

            Assert.True(back.IsMovedNew);
            Assert.Equal(220.5, back.DblWidthNew);
            Assert.Equal(40.25, back.DblLocationXNew);
            Assert.Equal(25, back.DblLocationYNew);
            Assert.Equal(200, back.DblWidthOld);
            Assert.Equal(10, back.DblLocationXOld);
            // IsMoved also reads true after Parse, in addition to the IsMovedNew flag that was
            // stored.
            Assert.True(back.IsMoved);

            // Moving X from 10 to 13 (a shift of 3) with the width going from 50 to 50.5 counts as
            // no change; moving X to 16, a shift of 6, is a change.
            var nudge = new LineSegmentMoveResizeOperaterParam { DblLocationXOld = 10, DblLocationXNew = 13, DblWidthOld = 50, DblWidthNew = 50.5 };
            Assert.False(nudge.CheckHasChanged());
            nudge.DblLocationXNew = 16;
            Assert.True(nudge.CheckHasChanged());
        }

        [Fact]
        public void TableRecordsRoundTripSizesAndIgnoreSmallBorderDrags()
        {
            // The width records map a column index to its width; column 1 goes from 200 to 250.5
            // in the new record.
            var width = new TableAdjustWidthOperaterParam
            {
                OldTableWidth = 400, NewTableWidth = 450.5,
                OldWidthRecord = new Dictionary<int, double> { { 0, 200 }, { 1, 200 } },
                NewWidthRecord = new Dictionary<int, double> { { 0, 200 }, { 1, 250.5 } }
            };

            var widthBack = Replay(width);

            Assert.Equal(400, widthBack.OldTableWidth);
            Assert.Equal(450.5, widthBack.NewTableWidth);
            Assert.Equal(200, widthBack.OldWidthRecord[1]);
            Assert.Equal(250.5, widthBack.NewWidthRecord[1]);
            Assert.True(width.CheckHasChanged());
            // The new record gets a fresh dictionary with equal entries, so CheckHasChanged
            // compares the column widths by value, not by reference.
            width.NewTableWidth = width.OldTableWidth;
            width.NewWidthRecord = new Dictionary<int, double> { { 0, 200 }, { 1, 200 } };
            Assert.False(width.CheckHasChanged());

            // Covers every collection the size record holds: row heights and column widths keyed
            // by index, and RowSizeRecord entries that keep the manual height (60, then 80) next
            // to a content height of 22.5 and its column.
            var size = new TableSizeOperaterParameter
            {
                OldWidth = 300, NewWidth = 360.5, OldHeight = 90, NewHeight = 120,
                OldRowHeightRecords = new Dictionary<int, double> { { 0, 30 }, { 1, 60 } },
                NewRowHeightRecords = new Dictionary<int, double> { { 0, 40 }, { 1, 80 } },
                OldColumnWidthRecords = new Dictionary<int, double> { { 0, 300 } },
                NewColumnWidthRecords = new Dictionary<int, double> { { 0, 360.5 } },
                OldRowSizeRecords = new List<RowSizeRecord> { new RowSizeRecord { RowIndex = 1, ManualSettingHeight = 60, MaxDocumentHeight = 22.5, MaxDocumentHeightColumn = 0 } },
                NewRowSizeRecords = new List<RowSizeRecord> { new RowSizeRecord { RowIndex = 1, ManualSettingHeight = 80, MaxDocumentHeight = 22.5, MaxDocumentHeightColumn = 0 } }
            };

            var sizeBack = Replay(size);

            Assert.Equal(360.5, sizeBack.NewWidth);
            Assert.Equal(90, sizeBack.OldHeight);
            Assert.Equal(60, sizeBack.OldRowHeightRecords[1]);
            Assert.Equal(80, sizeBack.NewRowHeightRecords[1]);
            Assert.Equal(360.5, sizeBack.NewColumnWidthRecords[0]);
            Assert.Equal(80, sizeBack.NewRowSizeRecords[0].ManualSettingHeight);
            Assert.Equal(22.5, sizeBack.OldRowSizeRecords[0].MaxDocumentHeight);

            // A border drag of 2.5 counts as no change and one of 12.5 is a change; the record is
            // replayed only once its value is 12.5.
            var drag = new TableCellDragBorderResizeOperaterParam { IsDragRow = true, LeftColumnOrTopRowIndex = 4, ChangeValue = 2.5 };
            Assert.False(drag.CheckHasChanged());
            drag.ChangeValue = 12.5;
            Assert.True(drag.CheckHasChanged());

            var dragBack = Replay(drag);

            Assert.True(dragBack.IsDragRow);
            Assert.Equal(4, dragBack.LeftColumnOrTopRowIndex);
            Assert.Equal(12.5, dragBack.ChangeValue);
        }

        [Fact]
        public void CustomShapeRecordKeepsFractionalThicknessAndLaterFields()
        {
            var param = new CustomShapeOperaterParam
            {
                CurrentCustomShapeBorderColorOld = "#FF000000", CurrentCustomShapeBorderColorNew = "#FFFF0000",
                CurrentCustomShapeFillColorOld = "#00FFFFFF", CurrentCustomShapeFillColorNew = "#FF00FF00",
                IntStrokeThicknessOld = 1.5, IntStrokeThicknessNew = 2.5,
                DblPointCountOld = 5, DblPointCountNew = 6, DblInnerRadiusOld = 0.4, DblInnerRadiusNew = 0.6
            };

            // Checks the point count and inner radius together with a fractional thickness of 1.5,
            // so the fields stored alongside the thickness must be read back as well.
            var back = Replay(param);

            Assert.Equal(1.5, back.IntStrokeThicknessOld);
            Assert.Equal(5, back.DblPointCountOld);
            Assert.Equal(0.4, back.DblInnerRadiusOld);
            Assert.Equal(2.5, back.IntStrokeThicknessNew);
            Assert.Equal(6, back.DblPointCountNew);
            Assert.Equal(0.6, back.DblInnerRadiusNew);
        }

        [Fact]
        public void TableBorderDragShrinkCountsAsChange()
        {
            // A shrink of 12.5 is a change and one of 2.5 is not, so the threshold applies to the
            // size of ChangeValue whichever way the border moves.
            var drag = new TableCellDragBorderResizeOperaterParam { IsDragRow = false, LeftColumnOrTopRowIndex = 1, ChangeValue = -12.5 };
            Assert.True(drag.CheckHasChanged());
            drag.ChangeValue = -2.5;
            Assert.False(drag.CheckHasChanged());
        }

        [Fact]
        public void MindMapNodeStyleRecordRoundTrips()
        {
            var node = Guid.NewGuid();
            var param = new NodeContentStyleOperaterParam
            {
                NodeID = node, Direction = SWDirection.RightUp,
                OldFillColor = "#FFFFFFFF", OldStrokeColor = "#FF333333",
                NewFillColor = "#FFFFE4B5", NewStrokeColor = "#FFFF8C00"
            };

            // The node Guid and the RightUp direction must survive the stored text along with the
            // four colour strings.
            var back = Replay(param);

            Assert.Equal(node, back.NodeID);
            Assert.Equal(SWDirection.RightUp, back.Direction);
            Assert.Equal("#FFFFFFFF", back.OldFillColor);
            Assert.Equal("#FF333333", back.OldStrokeColor);
            Assert.Equal("#FFFFE4B5", back.NewFillColor);
            Assert.Equal("#FFFF8C00", back.NewStrokeColor);
        }

        [Fact]
        public void AnimationRecordsRoundTripTriggerTargetOrderAndPathPoint()
        {
            var oldTarget = Guid.NewGuid();
            var newTarget = Guid.NewGuid();
            // The old and new sides use different triggers, timings, targets and indexes (2 and
            // 5), so a swap between the two stored strings would fail.
            var info = new UpdateAnimationInfoOperaterParam
            {
                OldTrigger = AnimationTrigger.ClickItem, OldTargetID = oldTarget, OldTargetName = "图片 1", OldTriggerTime = AnimationTriggerTime.SameTime, OldIndex = 2,
                NewTrigger = AnimationTrigger.TurnPage, NewTargetID = newTarget, NewTargetName = "文本 3", NewTriggerTime = AnimationTriggerTime.After, NewIndex = 5
            };

            // Enum values, Guids, the order index and the Chinese target names must all survive
            // the stored text.
            var infoBack = Replay(info);

            Assert.Equal(AnimationTrigger.ClickItem, infoBack.OldTrigger);
            Assert.Equal(oldTarget, infoBack.OldTargetID);
            Assert.Equal("图片 1", infoBack.OldTargetName);
            Assert.Equal(AnimationTriggerTime.SameTime, infoBack.OldTriggerTime);
            Assert.Equal(2, infoBack.OldIndex);
            Assert.Equal(AnimationTrigger.TurnPage, infoBack.NewTrigger);
            Assert.Equal(newTarget, infoBack.NewTargetID);
            Assert.Equal(AnimationTriggerTime.After, infoBack.NewTriggerTime);
            Assert.Equal(5, infoBack.NewIndex);

            var point = Guid.NewGuid();
            var path = new PathAnimationMirrorPointOperaterParam { PointID = point, DblXOld = 1.5, DblYOld = 2, DblAngleOld = 0, DblXNew = 30.25, DblYNew = 40, DblAngleNew = 90 };

            // The mirror point record must keep its point Guid, the fractional coordinates 1.5 and
            // 30.25, and the angle 90.
            var pathBack = Replay(path);

            Assert.Equal(point, pathBack.PointID);
            Assert.Equal(1.5, pathBack.DblXOld);
            Assert.Equal(30.25, pathBack.DblXNew);
            Assert.Equal(40, pathBack.DblYNew);
            Assert.Equal(90, pathBack.DblAngleNew);
        }

        [Fact]
        public void OpacityLayerLockRecordRoundTripsAllFiveFields()
        {
            var param = new OpacityLayerLockOperaterParam
            {
                DblOpacityOld = 1, DblOpacityNew = 0.35, IntZIndexOld = 3, IntZIndexNew = 7,
                IsLockOld = false, IsLockNew = true, CanOperateUnderLockSateOld = true, CanOperateUnderLockSateNew = false,
                IsHiddenInTeachingOld = false, IsHiddenInTeachingNew = true
            };

            // All five old and new pairs must come back: opacity 1 to 0.35, z-index 3 to 7, and
            // the lock, operate-under-lock and hidden-in-teaching flags.
            var back = Replay(param);

            Assert.Equal(1, back.DblOpacityOld);
            Assert.Equal(0.35, back.DblOpacityNew);
            Assert.Equal(3, back.IntZIndexOld);
            Assert.Equal(7, back.IntZIndexNew);
            Assert.True(back.IsLockNew);
            Assert.False(back.CanOperateUnderLockSateNew);
            Assert.True(back.CanOperateUnderLockSateOld);
            Assert.True(back.IsHiddenInTeachingNew);
        }
    }
}
