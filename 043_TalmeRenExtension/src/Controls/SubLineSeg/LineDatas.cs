/*
 * Holds the geometry of one line-segment control: a main line, optional sub-lines, the angles
 * formed at their intersections and the closed regions they enclose, plus the subsets the user has
 * marked or filled. Stored points are relative to CtrlPos, the top-left of the lines' bounding
 * box. Edits that change geometry first shift everything to absolute coordinates on the sub-line
 * canvas, apply the change, then shift back, which recomputes CtrlPos and the canvas size. After a
 * geometry change, BuildAllAngles and then BuildAllClosedRegion rebuild intersections, angles and
 * regions, and RefreshMarkedAngle and RefreshFilledRegion carry the user's marks onto the new
 * objects. Selection, angle marking, region filling and rotation are reported through delegates
 * that pass a before and an after value.
 */
using HelixToolkit.Wpf;
using Newtonsoft.Json;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalmeRen.Extension.Controls.SubLineSeg
{
    /// <summary>
    /// Json.NET serializes the public fields and the properties without JsonIgnore (lines, marked
    /// angles, filled regions, brush, CtrlPos, SublineCanvasSize). The delegates, rotation, play
    /// mode and the private lookup tables are not saved, so after loading they are rebuilt by
    /// InitControlLines and the Build methods.
    /// </summary>
    public class LineDatas
    {
        /// <summary>
        /// Always the first entry of AllLines. Its LineCanvas and LineBrush are used to draw angles
        /// and closed regions, and the zoom methods read its canvas, so it must have a canvas
        /// before those calls.
        /// </summary>
        public BaseLine mainLine = null;  //主线段 最后需要去除选中态
        /// <summary>
        /// A null or empty list means no intersections exist, and BuildAllAngles then removes every
        /// angle and region.
        /// </summary>
        public List<BaseLine> subLines = null;

        /// <summary>
        /// The user-marked subset of allAngles. It stays null until the first mark and is set back
        /// to null by CleanAllMarkedAngleAndRegion, which makes RefreshMarkedAngle return at once.
        /// </summary>
        public List<Angle> markedAngles = null;       //角度显示
        /// <summary>
        /// The user-filled subset of allClosedRegion, each entry keeping its own filledBrush. A
        /// null list makes RefreshFilledRegion return at once and makes the fill-brush methods skip
        /// every region.
        /// </summary>
        public List<FilledRegion> filledRegionsList = null;  //区域填充

        /// <summary>
        /// Marker for the snapped start point of a closed-region drawing; SearchForClosedPoint
        /// removes the previous marker before it places a new one.
        /// </summary>
        public IntersectionPoints startIntersectionPoint = null;
        /// <summary>
        /// Degrees. Several methods compare it with 0.0 exactly and skip all rotation work when it
        /// matches.
        /// </summary>
        [JsonIgnore]
        public double CtrlRotateDegree { get; set; } = 0.0;     //线段旋转量

        /// <summary>
        /// NaN on both axes means "not yet computed": GetLinesRect then sets it from the lines'
        /// top-left, and SublineCanvasLineRotateBackToControlLine resets it to NaN to force that.
        /// </summary>
        public Point CtrlPos { get; set; } = new Point(double.NaN, double.NaN); //控件位置 初始化后最好在这里设置值 

        /// <summary>
        /// Applied as the control canvas size whenever data is shifted to absolute sub-line
        /// coordinates.
        /// </summary>
        public Size SublineCanvasSize { get; set; } = new Size(0.0, 0.0); //该线段画在子偏移容器中实际大小位置 用于canvas中线段绘制偏移

        /// <summary>
        /// Cloned on set. OnClosedRegionEventProcess paints a clicked region with it, and a
        /// Transparent value un-fills that region.
        /// </summary>
        public Brush filledRegionBrush = Brushes.Transparent; //用于闭合区域，手动设置填充色功能，启动填充色功能和关闭填充色功能时候需要重置

        /// <summary>
        /// Read only when lines are drawn through DrawLineAdjust.
        /// </summary>
        [JsonIgnore]
        public bool IsPlayMode { get; set; } = false;

        /// <summary>
        /// Builds a new list on every read, main line first and then the sub-lines in order. Index
        /// i of subLines is therefore index i + 1 here, which ParseRegionLines relies on to pair
        /// lines with their clones.
        /// </summary>
        [JsonIgnore]
        public List<BaseLine> AllLines
        {
            get
            {
                List<BaseLine> lines = new List<BaseLine>();
                lines.Add(mainLine);
                if (subLines != null && subLines.Count > 0)
                    lines.AddRange(subLines);
                return lines;
            }
        }


        /// <summary>
        /// Raised after the single-selection state in curSelectedLine has been updated.
        /// </summary>
        public delegate void CtrlLineSelectedChanged(BaseLine bl, bool bSelected);
        [JsonIgnore]
        public CtrlLineSelectedChanged OnCtrlLineSelectedChanged;

        /// <summary>
        /// The first argument is a clone with IsMarked inverted, so the pair describes the state
        /// before and after the click.
        /// </summary>
        public delegate void CtrlAngleMarked(Angle angleOld, Angle angleNew);
        [JsonIgnore]
        public CtrlAngleMarked OnCtrlAngleMarked;

        /// <summary>
        /// The first argument is a clone taken before the brush was applied; the second is the live
        /// region.
        /// </summary>
        public delegate void CtrlFilledRegionMarked(FilledRegion frOld, FilledRegion frNew);
        [JsonIgnore]
        public CtrlFilledRegionMarked OnCtrlFilledRegionMarked;


        /// <summary>
        /// The first argument is a full Clone taken before the rotation; the second is this
        /// instance after it.
        /// </summary>
        public delegate void CtrlLineRotated(LineDatas ldOld, LineDatas ldNew);
        [JsonIgnore]
        public CtrlLineRotated OnCtrlLineRotated;

        /// <summary>
        /// Lookups use exact Point equality, so a key only matches a point with identical
        /// coordinates.
        /// </summary>
        private Dictionary<Point, List<Angle>> allAngles = new Dictionary<Point, List<Angle>>();  //所有交点的所有不同角度 
        /// <summary>
        /// Every face found by BuildAllClosedRegion, all drawn on the main canvas. The list is
        /// replaced wholesale on each rebuild after the old visuals are removed.
        /// </summary>
        private List<FilledRegion> allClosedRegion = new List<FilledRegion>();
        /// <summary>
        /// Built by RebuildAllIntersectionPointsOfAllLines; each list holds the lines through that
        /// point, ordered by their slope key.
        /// </summary>
        private Dictionary<Point, List<BaseLine>> allInterPoints = new Dictionary<Point, List<BaseLine>>();//当前线段组中的所有有效线段他们相连的交点

        /// <summary>
        /// Angles built from the trimmed line clones of ParseRegionLines, with no canvas. The
        /// region walk sets their UsedCount to 1 as it consumes them.
        /// </summary>
        private Dictionary<Point, List<Angle>> angleForRegions = new Dictionary<Point, List<Angle>>();

        /// <summary>
        /// Snap radius in pixels used by SearchForClosedPoint, both for "close enough to a line"
        /// and for snapping to a nearby shared point.
        /// </summary>
        private double drawLineMaxProperPixel = 3.0;

        /// <summary>
        /// Expects lines in control-relative coordinates. It sizes the canvas to the bounding box
        /// (no CtrlPos offset), attaches the canvas and the selection handler to each line, draws
        /// them, then rebuilds and refreshes angles and regions.
        /// </summary>
        public void InitControlLines(Canvas canvas)
        {
            Size minSize = GetLinesSize();//计算出初始化宽高
            canvas.Width = minSize.Width;
            canvas.Height = minSize.Height;
            foreach (BaseLine bl in AllLines)
            {
                bl.LineCanvas = canvas;
                bl.OnLineSelected = OnLineSelectedProcess;
                bl.DrawLine(true);
            }
            BuildAllAngles();
            BuildAllClosedRegion();
            RefreshMarkedAngle();
            RefreshFilledRegion();
        }

        /// <summary>
        /// 将控件数据转化为子视图容器可接受的数据 
        /// </summary>
        /// <param name="ctrlcanvas"></param>
        /// <param name="bAdjust"></param>
        public void ConvertControlDataToSublineCanvasData(Canvas ctrlcanvas, bool bAdjust, bool bShow)
        {
            // Adds CtrlPos to every line, marked angle and closed-region point, turning relative
            // data into absolute sub-line coordinates. For example, with CtrlPos (100,50) a
            // relative line (0,0)-(40,0) becomes (100,50)-(140,50). It must be paired with
            // ConvertSublineCavnasDataToControlData, or the points stay offset.
            ctrlcanvas.Width = SublineCanvasSize.Width;
            ctrlcanvas.Height = SublineCanvasSize.Height;
            Point pStart = CtrlPos;
            foreach (BaseLine bl in AllLines) //需转成绝对坐标
            {
                bl.StartPoint = new Point(bl.StartPoint.X + pStart.X, bl.StartPoint.Y + pStart.Y);
                bl.EndPoint = new Point(bl.EndPoint.X + pStart.X, bl.EndPoint.Y + pStart.Y);
                bl.LineCanvas = ctrlcanvas;
                bl.OnLineSelected = OnLineSelectedProcess;
                // The adjust path passes bShow and IsPlayMode to DrawLineAdjust; otherwise only
                // bShow reaches DrawLine.
                if (bAdjust)
                    bl.DrawLineAdjust(bShow, IsPlayMode);
                else
                    bl.DrawLine(bShow);
            }
            if (markedAngles != null)
            {
                foreach (Angle angle in markedAngles)
                {
                    angle.pLeft = new Point(angle.pLeft.X + pStart.X, angle.pLeft.Y + pStart.Y);
                    angle.pTop = new Point(angle.pTop.X + pStart.X, angle.pTop.Y + pStart.Y);
                    angle.pRight = new Point(angle.pRight.X + pStart.X, angle.pRight.Y + pStart.Y);
                }
            }
            // Shifts allClosedRegion here, but the reverse conversion shifts these same objects
            // only when bShow is true and shifts filledRegionsList instead when it is false.
            foreach (var closeregion in allClosedRegion)
            {
                for (int i = 0; i < closeregion.filledPoints.Count; i++)
                {
                    closeregion.filledPoints[i] = new Point(closeregion.filledPoints[i].X + pStart.X, closeregion.filledPoints[i].Y + pStart.Y);
                }
            }
            // When bShow is false, the shifted data is left undrawn and the angle and region
            // tables are not rebuilt.
            if (bShow)
            {
                BuildAllAngles();
                BuildAllClosedRegion();
                RefreshMarkedAngle();
                RefreshFilledRegion();
            }
        }

        public void ShowAllLines(bool bShow)
        {
            foreach (BaseLine bl in AllLines)
            {
                bl.ShowAdjustedLine(bShow);
            }
        }

        /// <summary>
        /// Returns the line tracked by OnLineSelectedProcess, or null when nothing is selected or
        /// after UpdateLine or UnselectLine.
        /// </summary>
        public BaseLine GetCurSelectedLine()
        {
            return curSelectedLine;
        }

        /// <summary>
        /// Deep-copies the main line, the sub-lines, the marked angles, the filled regions, the
        /// brush, CtrlPos, the canvas size and the rotation. The delegates, IsPlayMode, the marker
        /// and the private angle and region tables are not copied. Returns null when there is no
        /// main line.
        /// </summary>
        public LineDatas Clone()
        {
            LineDatas ld = new LineDatas();
            if (mainLine == null)
                return null;
            ld.mainLine = mainLine.Clone();
            ld.CtrlPos = CtrlPos;
            ld.SublineCanvasSize = SublineCanvasSize;
            ld.CtrlRotateDegree = CtrlRotateDegree;
            ld.filledRegionBrush = filledRegionBrush.Clone();
            // An empty source list leaves the clone's list null rather than empty; the same holds
            // for angles and regions below.
            if (subLines != null && subLines.Count > 0)
            {
                ld.subLines = new List<BaseLine>();
                foreach (BaseLine bl in subLines)
                {
                    BaseLine tbl = bl.Clone();
                    ld.subLines.Add(tbl);
                }
            }
            if (markedAngles != null && markedAngles.Count > 0)
            {
                ld.markedAngles = new List<Angle>();
                foreach (Angle angle in markedAngles)
                {
                    Angle tangle = angle.Clone();
                    ld.markedAngles.Add(tangle);
                }
            }
            if (filledRegionsList != null && filledRegionsList.Count > 0)
            {
                ld.filledRegionsList = new List<FilledRegion>();
                foreach (var fr in filledRegionsList)
                {
                    FilledRegion frregion = fr.Clone();
                    ld.filledRegionsList.Add(frregion);
                }
            }
            return ld;
        }


        public Rect GetLinesRect()
        {
            Size size = GetLinesSize();
            // CtrlPos is recomputed only when both coordinates are NaN; otherwise the stored
            // position is kept even if the lines have moved.
            if (double.IsNaN(CtrlPos.X) && double.IsNaN(CtrlPos.Y))
                CtrlPos = GetLinesTopLeft();
            Rect rect = new Rect(CtrlPos, size);
            return rect;
        }

        /// <summary>
        /// 改变线段长度
        /// </summary>
        public void ChangeLineLength(BaseLine bl, double dLen)
        {
            // Clears the canvas (keeping a leading Thumb), shifts to absolute coordinates so the
            // line can be resized in place, then shifts back. Shifting back recomputes CtrlPos and
            // the canvas size, because the bounding box can grow or shrink.
            Canvas ctrlcanvas = bl.LineCanvas;
            CanvasClear(ctrlcanvas);
            //将该线段原控件数据转换成子视图数据 便于操作
            ConvertControlDataToSublineCanvasData(ctrlcanvas, false, true);
            bl.SetExpandLine(dLen);
            //转变为原始数据 便于再次操作
            ConvertSublineCavnasDataToControlData(ctrlcanvas);
        }

        /// <summary>
        /// 数据按线段旋转 不是按照控件外框 不是子视图
        /// </summary>
        /// <param name="bl"></param>
        public void DataRotateLine(BaseLine bl, double dDegree)
        {
            Canvas ctrlcanvas = bl.LineCanvas;
            CanvasClear(ctrlcanvas);
            // The clone is taken before any change so the OnCtrlLineRotated listener receives the
            // pre-rotation state.
            LineDatas clone = Clone();
            ConvertControlDataToSublineCanvasData(ctrlcanvas, false, true);
            bl.RotateLine(dDegree);
            //转变为原始数据 便于再次操作
            ConvertSublineCavnasDataToControlData(ctrlcanvas);

            //将原数据记录到UNDO Redo队列中
            if (OnCtrlLineRotated != null)
                OnCtrlLineRotated(clone, this);
        }

        /// <summary>
        /// Rebuilds intersections and the angles at every intersection, drawing them on the main
        /// canvas with the main line's brush. Call it before BuildAllClosedRegion, which reads
        /// allInterPoints.
        /// </summary>
        public void BuildAllAngles()
        {
            // With no sub-lines there can be no intersections, so every marked angle, filled
            // region, angle visual and lookup table is cleared, and the method returns.
            if (subLines == null || subLines.Count <= 0)  // 无交点
            {
                if (markedAngles != null)
                    markedAngles.Clear();
                foreach (var s in allAngles)
                {
                    foreach (var q in s.Value)
                    {
                        q.Remove();
                    }
                }
                allAngles.Clear();

                if (filledRegionsList != null)
                    filledRegionsList.Clear();
                foreach (var q in allClosedRegion)
                {
                    q.Remove();
                }
                allClosedRegion.Clear();

                allInterPoints.Clear();
                angleForRegions.Clear();
                return;
            }
            // Reassigning allAngles does not remove the previous angle objects here;
            // RefreshMarkedAngle later removes the old marked ones.
            allInterPoints = RebuildAllIntersectionPointsOfAllLines(AllLines);
            allAngles = BuildAngleFromIntersectionPointsOfAllLines(allInterPoints, mainLine.LineCanvas, mainLine.LineBrush);
        }

        /// <summary>
        /// 处理待形成闭合区域的线段
        /// </summary>
        private Dictionary<Point, List<BaseLine>> ParseRegionLines()
        {
            // Returns a map from shared intersection point to trimmed clones of the lines that can
            // bound a region. Clones keep the real canvas but are otherwise detached, so trimming
            // never touches the live lines.
            Dictionary<Point, List<BaseLine>> interlines = new Dictionary<Point, List<BaseLine>>();

            List<BaseLine> tmpLines = new List<BaseLine>();
            foreach (var line in AllLines)
            {
                BaseLine bl = line.Clone();
                bl.LineCanvas = line.LineCanvas;
                tmpLines.Add(bl);
            }
            foreach (var p in allInterPoints)
            {
                // Only points where two or more lines meet are considered.
                if (p.Value.Count > 1)
                {
                    foreach (BaseLine item in p.Value)
                    {
                        // A line meeting others at just one point is a dangling branch and cannot
                        // be an edge of a closed region.
                        if (item.DicIntersectionPoint.Count > 1) //确保是相连的线段所在的交点才行,其他的下次用
                        {
                            // AllLines is rebuilt in the same order as tmpLines, so the index of
                            // the original line selects its clone.
                            BaseLine bl = tmpLines[AllLines.IndexOf(item)];
                            if (interlines.ContainsKey(p.Key))
                            {
                                interlines[p.Key].Add(bl);
                            }
                            else
                            {
                                List<BaseLine> li = new List<BaseLine>() { bl };
                                interlines.Add(p.Key, li);
                            }
                        }
                    }
                    // A point left with a single qualifying line is not a junction between region
                    // edges, so it is dropped.
                    if (interlines.ContainsKey(p.Key) && interlines[p.Key].Count <= 1)
                        interlines.Remove(p.Key);
                }
            }

            // A clone can appear under several keys and is then processed once per key; the later
            // passes find it already trimmed.
            foreach (var il in interlines)
            {
                foreach (var l in il.Value)
                {
                    List<Point> intersectionPoints = l.DicIntersectionPoint.Keys.ToList();
                    intersectionPoints = intersectionPoints.OrderBy(p => p.X).ToList();
                    // An endpoint that is not itself a junction is pulled to the outermost
                    // intersection by X, cutting off the dangling tail. The list is never empty
                    // here because every kept line has at least two intersections. For example,
                    // intersections at x=10 and x=60 on a line from x=0 to x=80 give the edge
                    // 10..60.
                    if (!intersectionPoints.Contains(l.StartPoint) && !interlines.ContainsKey(l.StartPoint))
                    {
                        l.StartPoint = intersectionPoints[0];
                    }
                    if (!intersectionPoints.Contains(l.EndPoint) && !interlines.ContainsKey(l.EndPoint))
                    {
                        l.EndPoint = intersectionPoints.Last();
                    }
                    // Intersections that did not survive as junctions are removed, so the rebuilt
                    // linked list has only region vertices and endpoints.
                    foreach (Point ipoint in intersectionPoints)
                    {
                        if (!interlines.ContainsKey(ipoint))
                        {
                            l.DicIntersectionPoint.Remove(ipoint);
                        }
                    }
                    BuildLineLinkedPoints(l);
                }
            }
            return interlines;
        }


        /// <summary>
        /// When set, CalcAllAnglesForRegion redraws the trimmed region lines on this canvas, so the
        /// input of the region search can be inspected.
        /// </summary>
        Canvas testCanvas = null;
        public void SetTestCanvas(Canvas canvas)
        {
            testCanvas = canvas;
        }


        /// <summary>
        /// Collects the distinct trimmed lines and builds angleForRegions from them without a
        /// canvas or brush. angleForRegions is reassigned only when at least one region line
        /// exists.
        /// </summary>
        private void CalcAllAnglesForRegion(Dictionary<Point, List<BaseLine>> interlines)
        {
            List<BaseLine> regionlines = new List<BaseLine>();
            foreach (var p in interlines)
            {
                foreach (BaseLine item in p.Value)
                {
                    if (!regionlines.Contains(item))
                        regionlines.Add(item);
                }
            }
            if (testCanvas != null)
            {
                foreach (BaseLine bl in regionlines)
                {
                    bl.LineCanvas = testCanvas;
                    bl.DrawLine(true);
                }
            }
            Dictionary<Point, List<BaseLine>> allInterPoints = interlines;
            if (regionlines.Count > 0)
                angleForRegions = BuildAngleFromIntersectionPointsOfAllLines(allInterPoints);
        }

        /// <summary>
        /// Finds faces by walking angle chains, drops the largest one, then reconciles the user's
        /// filled regions with the new faces and replaces allClosedRegion. It depends on
        /// allInterPoints from a BuildAllAngles call made just before it.
        /// </summary>
        public void BuildAllClosedRegion()
        {
            List<FilledRegion> regions = new List<FilledRegion>();
            Dictionary<Point, List<BaseLine>> interlines = ParseRegionLines();
            CalcAllAnglesForRegion(interlines);  //最终角度组 稍微有效地方是记录与该交点相连的最后一条线段,以便后续构建线段组

            // Every angle at every point is tried as a start. Angles consumed by an earlier walk
            // keep UsedCount 1, so NestParseRegions skips them and the same face is not traced
            // from each of its corners.
            foreach (var pointAngles in angleForRegions)  //一个交点任意取
            {
                foreach (var startAngle in pointAngles.Value)  //A点起始角度
                {
                    // The start angle's pTop is the first vertex. The walk leaves along pLeft and
                    // must come back to the same pTop.
                    List<Point> frpoints = new List<Point>() { startAngle.pTop };
                    startAngle.UsedCount = 1;
                    List<Point> temppointsleft = ParseNextRegionPoint(startAngle.pTop, startAngle.pLeft, startAngle.pTop, angleForRegions);
                    if (temppointsleft.Count > 0)
                    {
                        foreach (Point temp in temppointsleft)
                        {
                            if (!frpoints.Contains(temp))
                                frpoints.Add(temp);
                        }
                        // Fewer than three distinct points cannot enclose an area. The start point
                        // is appended again to close the polygon; for a square ABCD traced from A
                        // the result is A,B,C,D,A.
                        if (frpoints.Count >= 3)
                        {
                            frpoints.Add(startAngle.pTop);
                            FilledRegion fregion = new FilledRegion(frpoints, mainLine.LineCanvas, false);  //新的填充区域 已经绘制
                            regions.Add(fregion);
                        }
                    }
                }
            }
            // Walking every angle also traces the outer boundary around the whole figure, whose
            // area equals the sum of the inner faces and is the largest. For two unit squares side
            // by side, the faces have areas 1 and 1 and the outline has area 2, so the area-2
            // region is removed.
            if (regions.Count > 1)  //过滤最大面积 也是不可能单选的一块闭合区域面积
            {
                Dictionary<double, FilledRegion> regionsByArea = new Dictionary<double, FilledRegion>();
                foreach (var region in regions)
                {
                    double area = region.FilledPath.Data.GetArea();
                    // Regions with equal area share one dictionary key. Only the first is kept for
                    // the comparison, but all remain in regions.
                    if (!regionsByArea.ContainsKey(area))
                    {
                        regionsByArea.Add(area, region);
                    }
                }
                List<double> sortkey = regionsByArea.Keys.ToList();
                sortkey.Sort();
                if (sortkey.Count > 0)
                {
                    FilledRegion needremove = regionsByArea[sortkey.Last()];
                    needremove.Remove();
                    regions.Remove(needremove);
                }
            }

            // The user's filled regions must be matched to the new faces. Those still Equal to a
            // new face are kept, and the rest are looked up by AlmostEquals so a fill can follow a
            // face that changed shape.
            if (filledRegionsList != null && filledRegionsList.Count > 0)   //还有旧的闭合区域需要处理
            {
                //先处理消失的,再处理新增的 再都改变
                List<FilledRegion> removedFRegion = new List<FilledRegion>();
                foreach (var refr in filledRegionsList)
                {
                    bool bfound = false;
                    foreach (var newfr in regions)
                    {
                        if (newfr.Equals(refr))
                        {
                            bfound = true;
                            break;
                        }
                    }
                    if (!bfound)
                        removedFRegion.Add(refr);
                }

                //下面处理需要重新调整的闭合区域
                Dictionary<FilledRegion, Dictionary<FilledRegion, double>> frtmpdic = new Dictionary<FilledRegion, Dictionary<FilledRegion, double>>();
                // Each lost region is compared with every new face, and every face that almost
                // matches takes the lost region's brush. Only the highest-scoring face per lost
                // region is added below.
                foreach (var refr in removedFRegion)
                {
                    //优先查看他是否已经添加
                    foreach (FilledRegion fr in regions)
                    {
                        Tuple<bool, double> match = fr.AlmostEquals(refr);
                        if (match.Item1)
                        {
                            fr.filledBrush = refr.filledBrush;
                            if (frtmpdic.ContainsKey(refr))
                                frtmpdic[refr].Add(fr, match.Item2);
                            else
                            {
                                Dictionary<FilledRegion, double> candidateScores = new Dictionary<FilledRegion, double>();
                                candidateScores.Add(fr, match.Item2);
                                frtmpdic.Add(refr, candidateScores);
                            }
                        }
                    }
                }

                // For each lost region, the candidate whose score equals the sorted maximum is
                // chosen; ties go to the first in dictionary order.
                List<FilledRegion> finallyNewRegions = new List<FilledRegion>();
                foreach (var lostRegion in frtmpdic)
                {
                    List<double> scores = lostRegion.Value.Values.ToList();
                    scores.Sort();
                    double maxvalue = scores.Last();
                    foreach (var candidate in lostRegion.Value)
                    {
                        if (maxvalue == candidate.Value)
                        {
                            finallyNewRegions.Add(candidate.Key);
                            break;
                        }
                    }
                }

                //以下表示新增和删除 
                foreach (var frremoved in removedFRegion)
                {
                    // Lost regions are removed from the canvas and the list before their best
                    // matches are redrawn and appended.
                    if (filledRegionsList.Contains(frremoved))
                    {
                        frremoved.Remove();
                        filledRegionsList.Remove(frremoved);
                    }
                }
                foreach (var frremoved in finallyNewRegions)
                {
                    frremoved.UpdateFilledRegion();  //更新绘制状态
                }
                filledRegionsList.AddRange(finallyNewRegions);
            }

            // Old face visuals are removed before the new list takes their place; the new faces
            // were drawn when they were created.
            foreach (var region in allClosedRegion)
            {
                region.Remove();
            }
            allClosedRegion = regions;
        }

        /// <summary>
        /// Creates interactive copies of the current faces on the sub-line canvas, each routing
        /// clicks to OnClosedRegionEventProcess so the user can fill or clear it.
        /// </summary>
        public void BuildAllClosedRegion(Canvas sublineCanvas)
        {
            foreach (var frr in allClosedRegion)
            {
                FilledRegion filledRegion = new FilledRegion(frr.filledPoints, sublineCanvas, true);
                filledRegion.OnClosedRegionEvent = OnClosedRegionEventProcess;
            }
        }

        /// <summary>
        /// 这里Brush需要clone的
        /// </summary>
        public void SetFillFocusedRegionBrush(Brush brush)
        {
            // A null brush is ignored entirely. Otherwise the brush is cloned, and faces not yet
            // filled are set Transparent; filled faces keep their brush.
            if (brush != null)
            {
                filledRegionBrush = brush.Clone();  //最好设置为clone
                foreach (FilledRegion fr in allClosedRegion)
                {
                    if (filledRegionsList != null && (!filledRegionsList.Contains(fr)))//对于已经添加的想不支持响应
                        fr.SetFillBrush(Brushes.Transparent);
                }
            }
        }
        /// <summary>
        /// Ends the fill tool by setting the brush of unfilled faces to null, leaving the user's
        /// filled regions untouched.
        /// </summary>
        public void EndFilledRegionProcess()
        {
            foreach (FilledRegion fr in allClosedRegion)
            {
                if (filledRegionsList != null && (!filledRegionsList.Contains(fr)))//1)对于已经添加的想不支持响应:2)remove后不应该恢复状态 不过一般都为transparent
                    fr.SetFillBrush(null);
            }
        }

        public Brush GetFillFocusedRegionBrush()
        {
            return filledRegionBrush;
        }

        /// <summary>
        /// 新增线段的时候  已经重新绘制了
        /// </summary>
        /// <param name="bl"></param>
        public void CalculateNewAddedLineIntersectionPoints(BaseLine bl)
        {
            // Recalculates only the given line's intersections against all lines; the angle and
            // region tables are not rebuilt here.
            bl.ReCalculateAllIntersectionPoints(AllLines);
        }

        public void MainLineBrushChanged(Brush brush)
        {
            // Recolours every angle, marked or not; regions keep their own brushes.
            foreach (var s in allAngles)
            {
                foreach (var q in s.Value)
                {
                    q.AngleBrushChange(brush);
                }
            }
        }

        /// <summary>
        /// 数据按线段移除线段,线段已经高亮显示了
        /// </summary>
        /// <param name="bl"></param>
        public void DataRemoveSubline(BaseLine bl)
        {
            // Removes the sub-line while in absolute coordinates, then shifts back. Shifting back
            // recomputes CtrlPos and the canvas size, since removing a line can shrink the
            // bounding box.
            Canvas ctrlcanvas = bl.LineCanvas;
            CanvasClear(ctrlcanvas);
            ConvertControlDataToSublineCanvasData(ctrlcanvas, false, true);
            subLines.Remove(bl);
            ConvertSublineCavnasDataToControlData(ctrlcanvas);
        }

        /// <summary>
        /// 移动和左上角刷新的时候调用 刷新角度和填充的显示区域位置
        /// </summary>
        /// <param name="canvas"></param>
        public void CoordateChangeRefreshAngleRegionShow(Point pLeftTop, Canvas canvas, DRAWTYPE dw)
        {
            // ADD_POS_DRAW shifts marked angles and filled regions by pLeftTop, and MINUS_POS_DRAW
            // shifts them back; any other value leaves the points as they are and only refreshes.
            // Lines are not moved here.
            if (markedAngles != null && markedAngles.Count > 0)
            {
                foreach (Angle angle in markedAngles)
                {
                    if (dw == DRAWTYPE.ADD_POS_DRAW)
                    {
                        angle.pLeft = new Point(angle.pLeft.X + pLeftTop.X, angle.pLeft.Y + pLeftTop.Y);
                        angle.pTop = new Point(angle.pTop.X + pLeftTop.X, angle.pTop.Y + pLeftTop.Y);
                        angle.pRight = new Point(angle.pRight.X + pLeftTop.X, angle.pRight.Y + pLeftTop.Y);
                    }
                    else if (dw == DRAWTYPE.MINUS_POS_DRAW)
                    {
                        angle.pLeft = new Point(angle.pLeft.X - pLeftTop.X, angle.pLeft.Y - pLeftTop.Y);
                        angle.pTop = new Point(angle.pTop.X - pLeftTop.X, angle.pTop.Y - pLeftTop.Y);
                        angle.pRight = new Point(angle.pRight.X - pLeftTop.X, angle.pRight.Y - pLeftTop.Y);
                    }
                }
            }

            if (filledRegionsList != null && filledRegionsList.Count > 0)
            {
                foreach (var closeregion in filledRegionsList)
                {
                    for (int i = 0; i < closeregion.filledPoints.Count; i++)
                    {
                        if (dw == DRAWTYPE.ADD_POS_DRAW)
                        {
                            closeregion.filledPoints[i] = new Point(closeregion.filledPoints[i].X + pLeftTop.X, closeregion.filledPoints[i].Y + pLeftTop.Y);
                        }
                        else if (dw == DRAWTYPE.MINUS_POS_DRAW)
                        {
                            closeregion.filledPoints[i] = new Point(closeregion.filledPoints[i].X - pLeftTop.X, closeregion.filledPoints[i].Y - pLeftTop.Y);
                        }
                    }
                }
            }
            RefreshMarkedAngle();
            RefreshFilledRegion();
        }

        /// <summary>
        /// Places a start marker for drawing a closed region, snapped onto the line nearest the
        /// cursor, or places none when no line is within drawLineMaxProperPixel.
        /// </summary>
        public void SearchForClosedPoint(Point pCursor, Canvas canvas)
        {
            if (startIntersectionPoint != null)
            {
                startIntersectionPoint.RemovePoint();
                startIntersectionPoint = null;
            }
            // Keyed by perpendicular distance, so a second line at exactly the same distance is
            // ignored and the first one keeps the key.
            Dictionary<double, BaseLine> closedDic = new Dictionary<double, BaseLine>();
            //利用首个线段是否在延长线上绘制闭合区域的起始点
            foreach (BaseLine tmpbl in AllLines)
            {

                double value = LineHelp.GetVerticalLengthToLine(pCursor, tmpbl.StartPoint, tmpbl.EndPoint);
                if (!closedDic.ContainsKey(value))
                {
                    closedDic.Add(value, tmpbl);
                }
            }
            closedDic = LineHelp.SortDic(closedDic);
            // The last entry after LineHelp.SortDic is taken as both the smallest distance and the
            // nearest line.
            double dMin = closedDic.Last().Key;
            Point target = pCursor;
            BaseLine nearest = closedDic.Last().Value;  //最近线段
            if (dMin <= drawLineMaxProperPixel)
            {
                //这里需要对交点进行合并
                List<Point> listInters = nearest.DicIntersectionPoint.Keys.ToList();
                // Snap candidates are the line's intersections, its two ends and, for the main
                // line only, its midpoint.
                if (!listInters.Contains(nearest.StartPoint))
                    listInters.Add(nearest.StartPoint);
                if (!listInters.Contains(nearest.EndPoint))
                    listInters.Add(nearest.EndPoint);
                if (!nearest.IsSubLine)  //增加主线段中心点
                    listInters.Add(LineHelp.GetMiddlePoint(nearest.StartPoint, nearest.EndPoint));

                // The cursor's X is projected onto the line. If the projection gives NaN, the raw
                // cursor point is kept as the target.
                Point newInTarget = LineHelp.GetInLinePointFromXCoord(pCursor.X, nearest.StartPoint, nearest.EndPoint);
                if (!double.IsNaN(newInTarget.X) && !double.IsNaN(newInTarget.Y))
                {
                    // The first candidate within the snap radius replaces the projected point, so
                    // the marker sits exactly on a shared point.
                    foreach (Point dd in listInters)    //需要连接最近的公共点
                    {
                        if (LineHelp.PointCompareWithTollerance(newInTarget, dd, drawLineMaxProperPixel))
                        {
                            newInTarget = dd;
                            break;
                        }
                    }
                    target = newInTarget;
                }

                // The marker is only created if the target lies on the segment. It is typed
                // INTER_TYPE when the target is one of the snap candidates and SEARCH_TYPE
                // otherwise.
                if (LineHelp.CheckPointInLine(target, nearest.StartPoint, nearest.EndPoint) == true)
                {
                    PointType pointType = PointType.SEARCH_TYPE;
                    if (listInters.Contains(target))
                        pointType = PointType.INTER_TYPE;
                    startIntersectionPoint = new IntersectionPoints(target, canvas, pointType);
                }
            }
        }

        /// <summary>
        /// Returns the marker's point and removes the marker visual, or returns the given point
        /// unchanged when no marker exists. The field itself is not set to null.
        /// </summary>
        public Point GetForClosedStartPoint(Point point)
        {
            Point po = point;
            if (startIntersectionPoint != null)
            {
                po = startIntersectionPoint.GetPointVal();
                startIntersectionPoint.RemovePoint();
            }
            return po;
        }

        /// <summary>
        /// H和拆分的时候,切换线段时候需要清除 
        /// </summary>
        public void CleanAllMarkedAngleAndRegion()
        {
            // Removes the visuals and sets both lists to null, so later refresh calls return early
            // until a new angle is marked or a new region is filled.
            if (markedAngles != null && markedAngles.Count > 0)
            {
                foreach (var tmpangle in markedAngles)
                {
                    tmpangle.Remove();
                }
                markedAngles.Clear();
                markedAngles = null;
            }
            if (filledRegionsList != null && filledRegionsList.Count > 0)
            {
                foreach (FilledRegion fr in filledRegionsList)
                {
                    fr.Remove();
                }
                filledRegionsList.Clear();
                filledRegionsList = null;
            }
        }

        /// <summary>
        /// //原始位置 原始长度的线段
        /// </summary>
        /// <param name="bl"></param>
        /// <param name="ctrlCanvas"></param>
        public BaseLine AddSublineCanvasDataToControlData(BaseLine bl, Canvas ctrlCanvas)//将子视图容器中的数据放到控件数据中
        {
            // The added clone keeps its given coordinates; only CtrlPos is recomputed from the new
            // bounding box. It is drawn only when a canvas is supplied.
            BaseLine md = bl.Clone();
            if (ctrlCanvas != null)
            {
                md.LineCanvas = ctrlCanvas;
                md.OnLineSelected = OnLineSelectedProcess;
                md.DrawLine(true);
            }

            if (subLines == null)
                subLines = new List<BaseLine>();
            subLines.Add(md);
            CtrlPos = GetLinesTopLeft();
            return md;
        }

        public BaseLine SublineCanvasLineRotateBackToControlLine(BaseLine bl, Canvas sublineCanvas)
        {
            // Undoes the control rotation: CtrlPos is reset to NaN so GetLinesRect recomputes the
            // top-left, and the clone is rotated by minus CtrlRotateDegree about the box centre.
            // For a 100x40 box at (0,0) and 30 degrees, it rotates by -30 about (50,20). The given
            // line is not modified, but CtrlPos is left recomputed.
            if (CtrlRotateDegree != 0.0)   //这些改变到了时候 需要重新计算得到控件坐标
            {
                Matrix matrix = new Matrix();
                CtrlPos = new Point(double.NaN, double.NaN);
                Rect rect = GetLinesRect();
                matrix.RotateAt(CtrlRotateDegree * -1.0, CtrlPos.X + rect.Width / 2.0, CtrlPos.Y + rect.Height / 2.0);
                BaseLine rotateLocalBack = bl.Clone();
                rotateLocalBack.StartPoint = matrix.Transform(rotateLocalBack.StartPoint);
                rotateLocalBack.EndPoint = matrix.Transform(rotateLocalBack.EndPoint);
                bl = rotateLocalBack;
            }
            return bl;
        }

        public BaseLine AddSublineCanvasDataToControlData(BaseLine bl, Canvas ctrlCanvas, double dRotate, Point pPos)//将子视图容器中的数据放到控件数据中
        {
            // Returns a drawn clone shifted by -pPos, but does not append it to subLines or change
            // CtrlPos.
            BaseLine md = bl.Clone();
            md.LineCanvas = ctrlCanvas;
            md.OnLineSelected = OnLineSelectedProcess;
            md.StartPoint = new Point(md.StartPoint.X - pPos.X, md.StartPoint.Y - pPos.Y);
            md.EndPoint = new Point(md.EndPoint.X - pPos.X, md.EndPoint.Y - pPos.Y);
            md.DrawLine(true);
            return md;
        }


        public void ConvertSublineCavnasDataToControlData(Canvas ctrlCanvas, bool bShow = true)
        {
            // With bShow, CtrlPos and the canvas size are taken from the current absolute bounding
            // box before shifting, so the smallest X and Y become 0. Without bShow, the existing
            // CtrlPos is subtracted as is.
            if (bShow)
            {
                Size size = GetLinesSize();
                CtrlPos = GetLinesTopLeft();
                ctrlCanvas.Width = size.Width;
                ctrlCanvas.Height = size.Height;
                CanvasClear(ctrlCanvas);
            }
            Point pStart = CtrlPos;
            foreach (BaseLine bl in AllLines)
            {
                bl.LineCanvas = ctrlCanvas;
                bl.StartPoint = new Point(bl.StartPoint.X - pStart.X, bl.StartPoint.Y - pStart.Y);
                bl.EndPoint = new Point(bl.EndPoint.X - pStart.X, bl.EndPoint.Y - pStart.Y);
                if (bShow)
                    bl.DrawLine(true);
            }
            if (markedAngles != null)
            {
                foreach (Angle angle in markedAngles)
                {
                    angle.pLeft = new Point(angle.pLeft.X - pStart.X, angle.pLeft.Y - pStart.Y);
                    angle.pTop = new Point(angle.pTop.X - pStart.X, angle.pTop.Y - pStart.Y);
                    angle.pRight = new Point(angle.pRight.X - pStart.X, angle.pRight.Y - pStart.Y);
                }
            }
            // Only one region list is shifted back: allClosedRegion when bShow is true, and
            // filledRegionsList otherwise.
            if (bShow)  //ctrl需要新布局角度和区域等
            {
                foreach (var closeregion in allClosedRegion)
                {
                    for (int i = 0; i < closeregion.filledPoints.Count; i++)
                    {
                        closeregion.filledPoints[i] = new Point(closeregion.filledPoints[i].X - pStart.X, closeregion.filledPoints[i].Y - pStart.Y);
                    }
                }
            }
            else
            {
                if (filledRegionsList != null)
                {
                    foreach (var fr in filledRegionsList)
                    {
                        for (int i = 0; i < fr.filledPoints.Count; i++)
                        {
                            fr.filledPoints[i] = new Point(fr.filledPoints[i].X - pStart.X, fr.filledPoints[i].Y - pStart.Y);
                        }
                    }
                }
            }

            // The tables are rebuilt from the relative data so their angles and faces match the
            // lines now drawn on the control canvas.
            if (bShow)
            {
                BuildAllAngles();
                BuildAllClosedRegion();
                RefreshMarkedAngle();
                RefreshFilledRegion();
            }
        }

        /// <summary>
        /// Clears the control canvas except for a leading Thumb, redraws every line at its current
        /// points, then rebuilds and refreshes angles and regions.
        /// </summary>
        public void RotateAllData(double dRotate, Rect orgRect, Canvas ctrlCanvas)
        {
            CanvasClear(ctrlCanvas);
            Point pCenter = new Point(orgRect.X / 2.0, orgRect.Y / 2.0);
            foreach (BaseLine bl in AllLines)
            {
                bl.StartPoint = new Point(bl.StartPoint.X, bl.StartPoint.Y);
                bl.EndPoint = new Point(bl.EndPoint.X, bl.EndPoint.Y);
                bl.DrawLine(true);
            }

            BuildAllAngles();
            BuildAllClosedRegion();
            RefreshMarkedAngle();
            RefreshFilledRegion();
        }

        /// <summary>
        /// Removes only the visuals of marked angles and filled regions; the lists keep their data,
        /// to be scaled by DataZooming and redrawn by DataEndZoom.
        /// </summary>
        public void DataPrepareZoom()
        {
            if (markedAngles != null && markedAngles.Count > 0)
            {
                foreach (Angle angle in markedAngles)
                {
                    angle.Remove();
                }
            }
            if (filledRegionsList != null && filledRegionsList.Count > 0)
            {
                foreach (FilledRegion fr in filledRegionsList)
                {
                    fr.Remove();
                }
            }
        }

        public void DataZooming(Rect newRect)
        {
            Size size = GetLinesSize();
            // A single factor from the width ratio scales X and Y together, so the aspect ratio is
            // kept. Going from width 200 to 300 gives 1.5, and (40,20) becomes (60,30). If every
            // point has the same X, the width is 0 and the factor becomes infinite or NaN.
            double calcwidth = newRect.Width / size.Width;
            Canvas ctrlCanvas = mainLine.LineCanvas;
            CanvasClear(ctrlCanvas);
            foreach (BaseLine bl in AllLines)
            {
                bl.StartPoint = new Point(bl.StartPoint.X * calcwidth, bl.StartPoint.Y * calcwidth);
                bl.EndPoint = new Point(bl.EndPoint.X * calcwidth, bl.EndPoint.Y * calcwidth);
                bl.DrawLine(true);
            }
            if (markedAngles != null && markedAngles.Count > 0)
            {
                foreach (Angle angle in markedAngles)
                {
                    angle.pLeft = new Point(angle.pLeft.X * calcwidth, angle.pLeft.Y * calcwidth);
                    angle.pTop = new Point(angle.pTop.X * calcwidth, angle.pTop.Y * calcwidth);
                    angle.pRight = new Point(angle.pRight.X * calcwidth, angle.pRight.Y * calcwidth);
                }
            }
            if (filledRegionsList != null && filledRegionsList.Count > 0)
            {
                foreach (FilledRegion fr in filledRegionsList)
                {
                    for (int i = 0; i < fr.filledPoints.Count; i++)
                    {
                        fr.filledPoints[i] = new Point(fr.filledPoints[i].X * calcwidth, fr.filledPoints[i].Y * calcwidth);
                    }
                }
            }
            // CtrlPos follows the new rectangle's position, since the scaled points are relative
            // to it.
            CtrlPos = new Point(newRect.X, newRect.Y);
        }

        public void DataEndZoom()
        {
            // Ends a zoom by redrawing the lines and rebuilding and refreshing angles and regions
            // at the new scale.
            Canvas ctrlcanvas = mainLine.LineCanvas;
            CanvasClear(ctrlcanvas);
            foreach (BaseLine bl in AllLines)
            {
                bl.DrawLine(true);
            }
            BuildAllAngles();
            BuildAllClosedRegion();
            RefreshMarkedAngle();
            RefreshFilledRegion();
        }

        /// <summary>
        /// Swaps in a new line object for the existing line that IsSameLine matches, keeping its
        /// canvas and its position in subLines, or making it the main line. Nothing changes when no
        /// line matches.
        /// </summary>
        public void UpdateLine(BaseLine bl)
        {
            BaseLine temp = null;
            bl.OnLineSelected = OnLineSelectedProcess;
            foreach (BaseLine l in AllLines)
            {
                if (IsSameLine(bl, l))
                {
                    bl.LineCanvas = l.LineCanvas; //同一个Canvas需要保留
                    temp = l;
                    l.RemoveLine();
                    bl.DrawLine(true);
                    break;
                }
            }
            if (temp != null)
            {
                if (temp.IsSubLine)
                {
                    int index = subLines.IndexOf(temp);
                    subLines.Insert(index, bl);
                    subLines.Remove(temp);
                }
                else
                {
                    mainLine = bl;
                }
                // The replaced object may have been the selected line, so the selection is
                // cleared.
                curSelectedLine = null;

                CalculateNewAddedLineIntersectionPoints(bl);
            }
        }

        public void UpdateAngle(Angle angle)
        {
            // The break exits only the current point's list, so matching angles at other points
            // are also updated.
            foreach (KeyValuePair<Point, List<Angle>> s in allAngles)
            {
                foreach (Angle n in s.Value)
                {
                    if (n.Equals(angle))
                    {
                        n.MarkAngle(angle.IsMarked);
                        break;
                    }
                }
            }
        }

        public void UpdateFilledRegion(FilledRegion fr)
        {
            // Only the first face that Equals the argument takes its brush.
            foreach (FilledRegion s in allClosedRegion)
            {
                if (s.Equals(fr))
                {
                    s.SetFillBrush(fr.filledBrush);
                    break;
                }
            }
        }


        /// <summary>
        /// Compares position and rotation exactly, then checks that every line here has a match in
        /// ld within 0.01. Matches are not one-to-one, and angles and regions are not compared.
        /// </summary>
        public bool IsSameDatas(LineDatas ld)
        {
            bool bRet = false;
            if (!CtrlPos.Equals(ld.CtrlPos))
                return bRet;
            if (CtrlRotateDegree != ld.CtrlRotateDegree)
                return bRet;
            if (AllLines.Count != ld.AllLines.Count)
                return bRet;
            // AllLines always has the main line, so this loop runs at least once and sets bRet for
            // matching data.
            foreach (BaseLine bl in AllLines)
            {
                bool bEquals = false;
                foreach (BaseLine targetbl in ld.AllLines)
                {
                    if (IsSameLine(bl, targetbl))
                    {
                        bEquals = true;
                        break;
                    }
                }
                if (!bEquals)
                {
                    bRet = false;
                    break;
                }
                bRet = true;
            }
            return bRet;
        }

        private bool IsSameLine(BaseLine bl1, BaseLine bl2)
        {
            // Direction matters: start is compared with start and end with end, so a reversed copy
            // of a line does not match.
            if (LineHelp.PointCompareWithTollerance(bl1.StartPoint, bl2.StartPoint, 0.01)
                     && LineHelp.PointCompareWithTollerance(bl1.EndPoint, bl2.EndPoint, 0.01)
                     && bl1.IsSubLine == bl2.IsSubLine)
                return true;
            return false;
        }


        /// <summary>
        /// Builds the line's ordered vertex chain (intersections plus endpoints, sorted by X) used
        /// to find neighbours along the line. OrderBy is stable, so points with equal X keep their
        /// insertion order.
        /// </summary>
        private void BuildLineLinkedPoints(BaseLine bl)
        {
            List<Point> points = bl.DicIntersectionPoint.Keys.ToList();
            if (!points.Contains(bl.StartPoint))
                points.Add(bl.StartPoint);
            if (!points.Contains(bl.EndPoint))
                points.Add(bl.EndPoint);
            points = points.OrderBy(p => p.X).ToList();
            bl.thisLineAllPoints = new LinkedList<Point>(points);
        }

        private void ControlLinesRotateShift() //暂时不要使用改变了 似乎没用了
        {
            if (CtrlRotateDegree == 0.0)
                return;
        }

        public void PreProcessControlRotateData(Canvas ctrlCanvas)
        {
            // Bakes the control rotation into relative data: rotates every line about the centre
            // of its bounding box, then shifts so the new top-left is the origin. CtrlPos moves by
            // the same offset.
            if (CtrlRotateDegree == 0.0)
                return;
            Size size = GetLinesSize();
            Point pCenter = new Point(size.Width / 2.0, size.Height / 2.0);
            Matrix matrix = new Matrix();
            matrix.RotateAt(CtrlRotateDegree, pCenter.X, pCenter.Y);
            foreach (BaseLine bl in AllLines)
            {
                bl.StartPoint = matrix.Transform(bl.StartPoint);
                bl.EndPoint = matrix.Transform(bl.EndPoint);
            }
            //需要的偏移量  角度值不变
            Point tmppos = GetLinesTopLeft();
            // Example: for a line (0,0)-(100,0) rotated 90 degrees about (50,0), the ends become
            // (50,-50) and (50,50). The top-left (50,-50) is subtracted to give (0,0)-(0,100), and
            // CtrlPos moves by (50,-50).
            foreach (BaseLine bl in AllLines)
            {
                bl.StartPoint = new Point(bl.StartPoint.X - tmppos.X, bl.StartPoint.Y - tmppos.Y);
                bl.EndPoint = new Point(bl.EndPoint.X - tmppos.X, bl.EndPoint.Y - tmppos.Y);
            }
            size = GetLinesSize();   //实际的大小
            CtrlPos = new Point(CtrlPos.X + tmppos.X, CtrlPos.Y + tmppos.Y);

            ctrlCanvas.Width = size.Width; //旋转后就变化了呢
            ctrlCanvas.Height = size.Height;
            //重新绘制
            foreach (BaseLine bl in AllLines)
            {
                bl.DrawLine(true);
            }
            //区域
            if (filledRegionsList != null && filledRegionsList.Count > 0)
            {
                foreach (var fr in filledRegionsList)
                {
                    for (int i = 0; i < fr.filledPoints.Count; i++)
                    {
                        // Regions and marked angles get the same rotation and offset as the lines,
                        // so they stay aligned without a rebuild.
                        fr.filledPoints[i] = matrix.Transform(fr.filledPoints[i]);
                        fr.filledPoints[i] = new Point(fr.filledPoints[i].X - tmppos.X, fr.filledPoints[i].Y - tmppos.Y);
                    }
                }
            }
            //角度信息转移
            if (markedAngles != null && markedAngles.Count > 0)
            {
                foreach (Angle angle in markedAngles)
                {
                    angle.pLeft = matrix.Transform(angle.pLeft);
                    angle.pTop = matrix.Transform(angle.pTop);
                    angle.pRight = matrix.Transform(angle.pRight);
                    angle.pLeft = new Point(angle.pLeft.X - tmppos.X, angle.pLeft.Y - tmppos.Y);
                    angle.pTop = new Point(angle.pTop.X - tmppos.X, angle.pTop.Y - tmppos.Y);
                    angle.pRight = new Point(angle.pRight.X - tmppos.X, angle.pRight.Y - tmppos.Y);
                }
            }

        }

        /// <summary>
        /// Passes the rotation to every angle at every intersection, marked or not.
        /// </summary>
        public void RotateAngleMark(double dAngle)
        {
            if (allAngles != null && allAngles.Count > 0)
            {
                foreach (var s in allAngles)
                {
                    if (s.Value != null && s.Value.Count > 0)
                    {
                        foreach (var q in s.Value)
                        {
                            q.AngleMarkRotate(dAngle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotates absolute coordinates in place about the box centre offset by CtrlPos; only lines
        /// are changed, and nothing is redrawn.
        /// </summary>
        public void PreProcessRotate(Canvas canvas)
        {
            if (CtrlRotateDegree == 0.0)
                return;
            Size minSize = GetLinesSize();
            Point pCenter = new Point(minSize.Width / 2.0 + CtrlPos.X, minSize.Height / 2.0 + CtrlPos.Y);
            Matrix matrix = new Matrix();
            matrix.RotateAt(CtrlRotateDegree, pCenter.X, pCenter.Y);
            foreach (BaseLine bl in AllLines)
            {
                bl.StartPoint = matrix.Transform(bl.StartPoint);
                bl.EndPoint = matrix.Transform(bl.EndPoint);
            }
        }

        public void UnselectLine()
        {
            // Tells the line to drop its selected state and clears the tracked selection.
            if (curSelectedLine != null)
            {
                curSelectedLine.UnselectLine();
                curSelectedLine = null;
            }
        }
        private BaseLine curSelectedLine = null;

        /// <summary>
        /// 清除画布内容，保留首个Thumb
        /// </summary>
        /// <param name="canvas"></param>
        private void CanvasClear(Canvas canvas)
        {
            // Only the first child is checked: a Thumb there survives the clear, and any Thumb
            // further down is removed.
            if (canvas.Children != null && canvas.Children.Count > 0)
            {
                UIElement needThumb = canvas.Children[0];
                canvas.Children.Clear();
                if (needThumb is Thumb)
                    canvas.Children.Add(needThumb);
            }
        }

        #region 线段的拆分之角度区域闭合区域等

        /// <summary>
        /// Angles and faces are rebuilt before the refreshes, because the refreshes match marks
        /// against the new allAngles and allClosedRegion.
        /// </summary>
        public void RefreshAllAngleAndFilledRegion()
        {
            BuildAllAngles();
            BuildAllClosedRegion();
            RefreshMarkedAngle();
            RefreshFilledRegion();
        }


        public Point ConvertDragDeltaRoateChange(Point pOrgDelta) //转化为内部Delta的坐标
        {
            Point pRet = pOrgDelta;
            // Uses the same rotation about the bounding-box centre as the control box, so a drag
            // measured on the rotated control is turned into the lines' own frame.
            if (CtrlRotateDegree != 0.0)
            {
                Size minSize = GetLinesSize();
                Point pCenter = new Point(minSize.Width / 2.0, minSize.Height / 2.0);
                Matrix matrix = new Matrix();
                matrix.RotateAt(CtrlRotateDegree, pCenter.X, pCenter.Y);
                pRet = matrix.Transform(pOrgDelta);
            }
            return pRet;
        }

        /// <summary>
        /// Walks from pStart toward pNext, turning at each vertex by an unused angle, until the
        /// angle's pLeft reaches pEnd. It returns the vertices visited, or a partial list if no
        /// angle continues the walk.
        /// </summary>
        private List<Point> ParseNextRegionPoint(Point pStart, Point pNext, Point pEnd, Dictionary<Point, List<Angle>> angleForRegions)
        {
            List<Point> points = new List<Point>();
            while (true)
            {
                // Each step sets a found angle's UsedCount to 1, and only angles with UsedCount ≤
                // 0 are returned, so the loop ends after a finite number of steps.
                Angle ta = NestParseRegions(pStart, pNext, angleForRegions);
                if (ta != null)
                {
                    ta.UsedCount = 1;
                    points.Add(ta.pTop);
                    // Arriving back at pEnd closes the loop. For square A,B,C,D started at A
                    // toward B, the steps add B, C and D, then C (already present) is skipped and
                    // A is added.
                    if (LineHelp.PointCompareWithTollerance(ta.pLeft, pEnd, 0.01))
                    {
                        if (!points.Contains(ta.pRight))
                            points.Add(ta.pRight);
                        if (!points.Contains(pEnd))
                            points.Add(pEnd);
                        break;
                    }
                    // The next edge leaves the current vertex along the angle's pLeft, and the
                    // current vertex becomes the point the walk came from.
                    pStart = ta.pTop;
                    pNext = ta.pLeft;
                }
                else
                {
                    Console.WriteLine("Cannot find region.");
                    break;
                }
            }
            return points;
        }


        private Angle NestParseRegions(Point pStart, Point pNext, Dictionary<Point, List<Angle>> angleForRegions)
        {
            // Returns the first unused angle at pNext whose apex is pNext and whose right arm
            // points back to pStart, within 0.01.
            if (!angleForRegions.ContainsKey(pNext))
                return null;
            List<Angle> onePointAngles = angleForRegions[pNext];
            foreach (var ta in onePointAngles)
            {
                if (LineHelp.PointCompareWithTollerance(ta.pTop, pNext, 0.01) &&
               LineHelp.PointCompareWithTollerance(ta.pRight, pStart, 0.01) &&
                    ta.UsedCount <= 0)
                {
                    return ta;
                }
                Console.WriteLine("Why here....");
            }
            return null;
        }

        private Brush OnClosedRegionEventProcess(bool bSet, FilledRegion fr)
        {
            // Only a set request changes data. Either way the current brush is returned, so the
            // caller can paint the region with it.
            if (bSet)
            {
                if (filledRegionsList == null)
                    filledRegionsList = new List<FilledRegion>();

                // A clone taken before the brush change, so the listener gets the old state.
                FilledRegion cloneOld = null;   //值类型  区域哪里改变了这里应该拷贝下进行老数值存盘
                FilledRegion newRegion = null;
                foreach (var s in allClosedRegion)
                {
                    if (s.Equals(fr))
                    {
                        cloneOld = s.Clone();
                        s.SetFillBrush(this.filledRegionBrush);
                        newRegion = s;
                        if (!filledRegionsList.Contains(s))
                        {
                            filledRegionsList.Add(s);
                        }
                        // A Transparent brush acts as an eraser: the region is painted but taken
                        // back out of filledRegionsList.
                        if (filledRegionBrush.Equals(Brushes.Transparent))
                        {
                            if (filledRegionsList.Contains(s))
                            {
                                filledRegionsList.Remove(s);
                            }
                        }
                        break;
                    }
                }

                // The event fires only if a face matched the clicked region.
                if (OnCtrlFilledRegionMarked != null && cloneOld != null && newRegion != null)
                {
                    OnCtrlFilledRegionMarked(cloneOld, newRegion);
                }
            }
            return this.filledRegionBrush;
        }

        private void testfunc()
        {
            Dictionary<Point, List<Angle>> tmpAngles = new Dictionary<Point, List<Angle>>();
            //实际就是从a点按照顺序计算角度  
            foreach (var ipAngle in allAngles)
            {
                //先找到其中一个角度的Left点就可以了
                Angle fristAngle = ipAngle.Value.First(); //先随便找一个角度
                foreach (Angle angle in ipAngle.Value)
                {
                    if (allAngles.ContainsKey(angle.pLeft)) //找到一个闭合区域
                    {
                        fristAngle = angle;
                        break;
                    }
                }
                List<Angle> tmplist = new List<Angle>();
                int index = ipAngle.Value.IndexOf(fristAngle);

                List<Angle> anglesFromFirst = ipAngle.Value.GetRange(index, ipAngle.Value.Count - index);
                if (anglesFromFirst != null && anglesFromFirst.Count > 0)
                {
                    tmplist.AddRange(anglesFromFirst);
                }
                List<Angle> anglesBeforeFirst = ipAngle.Value.GetRange(0, index);
                if (anglesBeforeFirst != null && anglesBeforeFirst.Count > 0)
                {
                    tmplist.AddRange(anglesBeforeFirst);
                }
                if (tmplist.Count > 0)
                {
                    tmpAngles.Add(ipAngle.Key, tmplist);
                }
            }
            //开始结束点 顺时针方向
            angleForRegions.Clear();
            Dictionary<Point, List<Angle>> regionAngles = new Dictionary<Point, List<Angle>>();
            foreach (var ipAngle in tmpAngles)
            {
                if (ipAngle.Value.Count < 2 && ipAngle.Value.Count > 0)
                {
                    regionAngles.Add(ipAngle.Key, ipAngle.Value);
                }
                else
                {
                    List<Angle> tempAngles = new List<Angle>();
                    Point pLeftStart = ipAngle.Value[0].pLeft;
                    foreach (Angle orangle in ipAngle.Value)
                    {
                        if (tmpAngles.ContainsKey(orangle.pRight))
                        {
                            Angle tmpAngle = new Angle();
                            tmpAngle.pLeft = pLeftStart;
                            tmpAngle.pRight = orangle.pRight;
                            tmpAngle.pTop = orangle.pTop;
                            bool bfound = false;
                            foreach (var existingAngle in tempAngles)
                            {
                                if (existingAngle.Equals(tmpAngle))
                                {
                                    bfound = true;
                                    break;
                                }
                            }
                            if (!bfound)
                            {
                                tempAngles.Add(tmpAngle);
                            }

                            pLeftStart = orangle.pRight;
                        }
                    }
                    regionAngles.Add(ipAngle.Key, tempAngles);
                }
            }
            angleForRegions = regionAngles;
        }

        /// <summary>
        /// Angle 数据结构pTop=交点  pLeft,pRight任意两线段去另外两端
        /// 线段数据A-B-C 1,3点不影响->B,C垂线和 A-B垂线 形成一个π-B,A∈(0,π/2),C∈(-π/2,0)
        /// 角度值为 π-A-B-C
        /// Angle用于区域查找时候,值使用优先级是D,B,A,C,默认是上面名称的反序,A左B顶C右D下
        /// 其中AB和CA  BC分布于同一离散线段, DC和AD分布于同一离散线段
        /// 那么AB线段延长线组形成 A->B,BA,BD,BC四个Angle值 即DictionarayInter[点B]中封装Dic[点A]的线段组BA,BD,BC三种外加 AB
        /// 组成,因此数据结构切换为 任意一点,计算同名X点按照线DB,BA,BC顺时针方向 BA-BC的角度,以此类推 D BC-BD,CB-CD  
        /// </summary>
        /// <param name="linesInterPointsInfo"></param>
        /// <returns></returns>
        private Dictionary<Point, List<Angle>> BuildAngleFromIntersectionPointsOfAllLines(Dictionary<Point, List<BaseLine>> linesInterPointsInfo, Canvas canvas = null, Brush brush = null)
        {
            // For every intersection, lists the neighbouring vertices along each line through it
            // and makes one Angle per consecutive pair, wrapping from the last to the first. The
            // Angle count at a point therefore equals its neighbour count.
            Dictionary<Point, List<Angle>> allInterAngles = new Dictionary<Point, List<Angle>>();
            foreach (var p in linesInterPointsInfo)
            {
                Point pInter = p.Key;
                allInterAngles.Add(pInter, new List<Angle>());
                // Neighbours come in a fixed order: the next vertex of each line in list order
                // (lines sorted by slope), then the previous vertex of each. For two crossing
                // lines, the result is N1, N2, P1, P2 and the angles N1-N2, N2-P1, P1-P2, P2-N1.
                LinkedList<Point> neighbourPoints = new LinkedList<Point>();
                //依然是确认线段
                foreach (var q in p.Value)
                {
                    // The vertex chain is searched with exact equality, so a line whose chain
                    // lacks this exact point adds no neighbour.
                    LinkedListNode<Point> point = q.thisLineAllPoints.Find(pInter);
                    if (point != null && point.Next != null)
                    {
                        neighbourPoints.AddLast(point.Next.Value);
                    }
                }
                foreach (var q in p.Value)
                {
                    LinkedListNode<Point> point = q.thisLineAllPoints.Find(pInter);
                    if (point != null && point.Previous != null)
                    {
                        neighbourPoints.AddLast(point.Previous.Value);
                    }
                }

                Console.WriteLine("Point: [{0}] with {1} points.", pInter.ToString(), neighbourPoints.Count);
                LinkedListNode<Point> tmpPoint = neighbourPoints.First;
                while (tmpPoint != null)
                {
                    Point pLeft = tmpPoint.Value;
                    // pRight defaults to the first neighbour so the final angle closes the circle.
                    // With a single neighbour, the angle has the same point as both arms.
                    Point pRight = neighbourPoints.First.Value;
                    if (tmpPoint.Next != null)
                        pRight = tmpPoint.Next.Value;
                    Angle angle = new Angle(pLeft, pInter, pRight, brush, canvas);
                    angle.OnAngleMarked = OnAngleMarkedProcess;
                    allInterAngles[pInter].Add(angle);  //得是同一个点
                    // angleidx records the angle's position in its point's list.
                    angle.angleidx = allInterAngles[pInter].IndexOf(angle);
                    tmpPoint = tmpPoint.Next;
                }
            }
            return allInterAngles;
        }

        /// <summary>
        /// 重新查找线段组及其重叠的部分
        /// </summary>
        private Dictionary<Point, List<BaseLine>> RebuildAllIntersectionPointsOfAllLines(List<BaseLine> alllines)
        {
            // Returns each intersection point with the lines through it, ordered by slope. As a
            // side effect, it refreshes every line's intersections and vertex chain.
            Dictionary<Point, List<BaseLine>> returnValue = new Dictionary<Point, List<BaseLine>>();

            // Every line must be recalculated against the full set before collecting, or points
            // found from one side only would be missed.
            foreach (BaseLine bl in alllines)
            {
                bl.ReCalculateAllIntersectionPoints(alllines);    //重新计算线段相交情况  
            }

            //所有交点收集
            Dictionary<Point, List<BaseLine>> someInterPoints = new Dictionary<Point, List<BaseLine>>();
            foreach (BaseLine bl in alllines)
            {
                foreach (var s in bl.DicIntersectionPoint)
                {
                    if (someInterPoints.ContainsKey(s.Key))
                    {
                        foreach (var q in s.Value)
                        {
                            if (!someInterPoints[s.Key].Contains(q))
                                someInterPoints[s.Key].Add(q);
                        }
                    }
                    else
                    {
                        // The first line to report a point supplies the list for it; lines
                        // reporting the same point later add any lines it does not yet contain.
                        someInterPoints.Add(s.Key, s.Value);
                    }
                }
            }
            //sort按照坐标 无所谓
            someInterPoints = LineHelp.SortDic(someInterPoints);

            foreach (var cp in someInterPoints)
            {
                Dictionary<double, BaseLine> linesangles = new Dictionary<double, BaseLine>();

                foreach (var l in cp.Value)
                {
                    // Slope is the dictionary key, so two lines with the same slope key through
                    // one point would make Add throw ArgumentException.
                    double value = LineHelp.CalculateLineSlopeFromPoints(l.StartPoint, l.EndPoint); //线段角度值
                    linesangles.Add(value, l);
                    //IntersectionPoint 正式计算出来了
                    //根据斜率值sort.一边计算角度一边按照某种规则连接线段上的点
                    //每个点都构建了其相连的点的信息,以便构建角度时候按照原有线段顺序构建,防止强制按照某种顺序
                    BuildLineLinkedPoints(l);
                }
                linesangles = LineHelp.SortDic(linesangles);  //此处排序没啥意义 除了一会一个点链接线段的顺序是按照角度来的
                // The sorted slope order of this list sets the neighbour order, and so the angle
                // order, in BuildAngleFromIntersectionPointsOfAllLines.
                returnValue.Add(cp.Key, linesangles.Values.ToList());
            }
            return returnValue;
        }

        /// <summary>
        /// 范围线段端点lines 的最小包围矩形
        /// </summary>
        /// <returns></returns>
        private Size GetLinesSize()
        {
            // Width and height of the box around all line endpoints. For (10,20)-(50,20) and
            // (30,5)-(30,60), X spans 10..50 and Y spans 5..60, giving 40x55. Angles and regions
            // are not included.
            List<Point> ctlList = new List<Point>();
            foreach (BaseLine bl in AllLines)
            {
                ctlList.Add(bl.StartPoint);
                ctlList.Add(bl.EndPoint);
            }

            ctlList = ctlList.OrderBy(p => p.X).ToList(); ;
            double minX = ctlList[0].X;
            double maxX = ctlList.Last().X;
            ctlList = ctlList.OrderBy(p => p.Y).ToList(); ;
            double minY = ctlList[0].Y;
            double maxY = ctlList.Last().Y;
            Size minSize = new Size(maxX - minX, maxY - minY);
            return minSize;
        }

        private Point GetLinesTopLeft()
        {
            // The minimum X and minimum Y are taken separately, so the corner need not be an
            // actual endpoint; for the example above it is (10,5).
            List<Point> ctlList = new List<Point>();
            foreach (BaseLine bl in AllLines)
            {
                ctlList.Add(bl.StartPoint);
                ctlList.Add(bl.EndPoint);
            }
            ctlList = ctlList.OrderBy(p => p.X).ToList();
            double minX = ctlList[0].X;
            ctlList = ctlList.OrderBy(p => p.Y).ToList();
            double minY = ctlList[0].Y;
            return new Point(minX, minY);
        }


        /// <summary>
        /// Keeps at most one selected line: a different previously selected line is unselected
        /// first. The event is then forwarded unchanged.
        /// </summary>
        private void OnLineSelectedProcess(BaseLine bl, bool bSelected)
        {
            if (curSelectedLine != null)
            {
                if (curSelectedLine != bl)
                {
                    curSelectedLine.UnselectLine();
                }
            }
            if (bSelected)
            {
                curSelectedLine = bl;
            }
            else
            {
                curSelectedLine = null;
            }

            if (OnCtrlLineSelectedChanged != null)
            {
                OnCtrlLineSelectedChanged(bl, bSelected);
            }
        }


        /// <summary>
        /// 处理所有的角度事件
        /// </summary>
        /// <param name="bMarked"></param>
        /// <param name="angle"></param>
        private void OnAngleMarkedProcess(bool bMarked, Angle angle)
        {
            // Creates the list on the first mark, so a list cleared to null by
            // CleanAllMarkedAngleAndRegion starts again here.
            if (markedAngles == null)
                markedAngles = new List<Angle>();
            // The clone with IsMarked inverted reconstructs the state before the click for undo.
            Angle oldAngleForRedo = angle.Clone();
            oldAngleForRedo.IsMarked = !bMarked;
            if (bMarked)
            {
                if (!markedAngles.Contains(angle))
                {
                    markedAngles.Add(angle);
                }
            }
            else
            {
                if (markedAngles.Contains(angle))
                {
                    markedAngles.Remove(angle);
                }
            }

            if (OnCtrlAngleMarked != null)
                OnCtrlAngleMarked(oldAngleForRedo, angle);
        }

        /// <summary>
        /// Moves each marked angle onto the rebuilt angle at the same apex (within 0.01) that
        /// Equals it, and marks the new one. Marked angles with no match are dropped, and the old
        /// objects' visuals are removed.
        /// </summary>
        private void RefreshMarkedAngle()
        {
            if (markedAngles == null) //不需要刷新
                return;

            List<Angle> newangles = new List<Angle>();
            foreach (Angle usedAngle in markedAngles)
            {
                foreach (var vallist in allAngles)
                {
                    if (LineHelp.PointCompareWithTollerance(vallist.Key, usedAngle.pTop, 0.01))
                    {
                        foreach (Angle tmpAngle in vallist.Value)
                        {
                            if (tmpAngle.Equals(usedAngle))
                            {
                                newangles.Add(tmpAngle);
                                tmpAngle.MarkAngle(true);
                            }
                        }
                    }
                }
            }
            // Old entries are removed only after all matches are found, because the matching reads
            // their points.
            foreach (var ma in markedAngles)
            {
                ma.Remove();
            }
            markedAngles = newangles;
        }

        /// <summary>
        /// Keeps only the filled regions that Equal a current face, copying each old brush onto the
        /// new face; the rest drop out of the list.
        /// </summary>
        private void RefreshFilledRegion()
        {
            if (filledRegionsList == null) //不需要刷新
                return;

            List<FilledRegion> newfillRegions = new List<FilledRegion>();
            foreach (FilledRegion usedFilledRegion in filledRegionsList)
            {
                foreach (var currentclosedfregions in allClosedRegion)
                {
                    if (usedFilledRegion.Equals(currentclosedfregions))
                    {
                        newfillRegions.Add(currentclosedfregions);
                        currentclosedfregions.SetFillBrush(usedFilledRegion.filledBrush);
                    }
                }
            }
            filledRegionsList = newfillRegions;
        }

        #endregion
    }
}
