/*
 * Plots one parsed math function on a WPF canvas and finds where it meets the X axis, the Y axis
 * and other functions. CreateFunc turns the math or XML text into a delegate.
 * VirtualDrawFunctionPath then samples the curve adaptively in canvas space, cuts the samples into
 * visible runs, and builds a drawn path plus a wide transparent hit path for each run.
 * Intersections come from Newton starts stepped across the visible x range and are cached per
 * partner function in crossPoints, together with the x range already searched, so a pan or zoom
 * only searches the new edges or repositions markers. Mouse and touch handlers report hover and
 * selection through the public delegate fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;

using Newtonsoft.Json;

namespace TalmeRen.Extension.Controls.MathFunction
{
    /// <summary>
    /// Instances serve as crossPoints keys and compare by reference, since the class declares no
    /// Equals. The X and Y axis partners are private clones (funx, funy) that exist to serve as
    /// such keys and to carry a constant or point-only delegate.
    /// </summary>
    public class Function
    {

        /// <summary>
        /// Raised from path_selectToggle with this instance, always before OnFuncSelectedEvent.
        /// </summary>
        public delegate void FuncCalcIntersectionPoints(Function func);
        /// <summary>
        /// Receives FuncName with true on mouse enter and false on leave; Function_FocusGraph
        /// raises it the same way without a real mouse event.
        /// </summary>
        public delegate void FuncPathMouseEnterLeave(string szFuncName, bool bEnter);
        public delegate void FuncSelectedEvent(Function function);
        [JsonIgnore]
        public FuncPathMouseEnterLeave OnFuncPathMouseEnterLeave;
        /// <summary>
        /// Assigned only by VirtualDrawFunctionPath. Every coordinate conversion and range query
        /// reads it, so no intersection or sampling method may run before the first draw.
        /// </summary>
        Axis funcAxis;
        /// <summary>
        /// Receives the path, hit path, marker and label elements; the owner must assign it before
        /// FunctionDrawFunc, the marker toggles or any label display run.
        /// </summary>
        Canvas thisfuncCanvas;
        [JsonIgnore]
        public Canvas ThisFuncCanvas
        {
            get { return thisfuncCanvas; }
            set{ thisfuncCanvas = value; }
        }
        [JsonIgnore]
        public FuncSelectedEvent OnFuncSelectedEvent;
        [JsonIgnore]
        public FuncCalcIntersectionPoints OnFuncCalcIntersectionPoints;
        /// <summary>
        /// Stroke of the drawn paths. Clone calls FuncBrush.Clone, so it must be set before Clone
        /// or before any intersection pass that creates the axis partner clones.
        /// </summary>
        public Brush FuncBrush
        {
            get;
            set;
        }
        /// <summary>
        /// Normal stroke width; hit paths use five times this value, so the default 3.0 gives a
        /// 15-pixel transparent band for mouse and touch.
        /// </summary>
        public double LineThick
        {
            get;set;
        } = 3.0;

        /// <summary>
        /// Stroke width while the curve is hovered or focused; path_mouseLeave sets every run back
        /// to LineThick.
        /// </summary>
        public double FocusLineThick
        {
            get; set;
        } = 6.0;

        /// <summary>
        /// Read by the zoom refresh methods to decide whether rebuilt elements start collapsed;
        /// FunctionShowToggle flips it and FuncClear resets it to true.
        /// </summary>
        private bool FuncShowed = true; //when path clear this should also be cleared;
        /// <summary>
        /// Flipped by FunctionSelectUnSelect; true means the markers have been put on the canvas by
        /// the selection path of FuncIntersectionPointsToggle.
        /// </summary>
        [JsonIgnore]
        private bool FuncSelected { get; set; } = false;

        //For serialization
        public string FuncXMLString
        {
            // Source text that CreateFunc parses only when FuncMathString is empty; Clone copies
            // it with String.Copy, which throws on null.
            get;
            set;
        }

        /// <summary>
        /// Parsed math text. CreateFunc replaces it with the parser's normalized form on success
        /// and sets it to null on failure, and CalculateFuncCrossPoints skips any partner whose
        /// value is empty.
        /// </summary>
        public string FuncMathString
        {
            get;
            set;
        }

        public string FuncName
        {
            get;
            set;
        }

        /// <summary>
        /// 1e-9 plays three roles: the forward-difference step of the numeric derivative, the
        /// Newton convergence bound, and the minimum canvas-x gap between two repositioned markers.
        /// </summary>
        private double dTolerance = 0.000000001;
        /// <summary>
        /// Newton gives up on one start and returns NaN after this many steps.
        /// </summary>
        private int maxIterations = 100;
        /// <summary>
        /// CalculateFuncPeriod returns NaN for fewer points than this.
        /// </summary>
        private int minPeriodDetectCount = 5;
        /// <summary>
        /// Marker cap per partner, 100 until VirtualDrawFunctionPath recomputes it from the axis
        /// width. Reaching it turns GetCalculateIntersectionType from searching to EN_UPDATEVAL and
        /// makes OnPointLabelShowProcess refine a marker's value before showing its label.
        /// </summary>
        int iMaxAllowedIntersectionPointCount = 100;
        public int MaxAllowIntersectionPoints
        {
            get
            {
                return iMaxAllowedIntersectionPointCount;
            }
            set { iMaxAllowedIntersectionPointCount = value; }
        }
        //Used to store current functions values which match the X Axis
        private List<Point> functionPointsList = new List<Point>();
        private int PointStep
        {
            get;set;
        } = 5;

        double yvalExpand = 1.0;
        double yAxisExpand = 5.0;
        //==================================================================
        int xDefaultSegment = 10;
        /// <summary>
        /// Value-space refinement settings for CalculateFuncValues: start with 10 parts, stop
        /// refining below a 0.01 step, force refining above a 1.0 step, and refine where a sample
        /// departs the chord by more than 0.05.
        /// </summary>
        double xMinValStep = 0.01;
        double xMaxValStep = 1.0;
        double yDefaultMaxDiff = 0.05;
        /// <summary>
        /// CalculateFuncValues thins its samples to about this many.
        /// </summary>
        int maxValueCount = 40000;

        //For intersection points:: to dig more details.
        double dNewtonStep = 1.0;

        //======================================================================
        //do not change part
        double defaultYExtend = 10;
        /// <summary>
        /// Canvas-space counterparts used by calfuncPoints and CalPointsBetweenXPoints, in pixels:
        /// refining stops at 0.01 px, is forced above 1 px and is triggered by a 0.05 px departure
        /// from the chord. defaultYExtend, the 10 px above, is how far off the canvas
        /// CheckPointCoord puts infinite or NaN samples.
        /// </summary>
        double minXAxisPosStep = 0.01;
        double maxXAxisPosStep = 1.0;
        double maxYAxisDiff = 0.05;
        int defaultSegment = 10;
        /// <summary>
        /// calfuncPoints thins its samples to about this many.
        /// </summary>
        int iMaxFuncPointCount = 10000;

        /// <summary>
        /// One drawn path per visible run from splitPoints. funcHitPaths holds the matching hit
        /// path at the same index, and the draw, remove, show and hide methods rely on that
        /// pairing.
        /// </summary>
        [JsonIgnore]
        List<Path> funcPaths = new List<Path>();
        List<Path> funcHitPaths = new List<Path>();
        /// <summary>
        /// Per-partner cache: allPoints holds every intersection value found, sorted by X;
        /// valuePoints holds marker objects for the values currently shown; dXMin and dXMax hold
        /// the x range already searched; bNeedRepos asks the next pass to rebuild markers even
        /// without a zoom.
        /// </summary>
        [JsonIgnore]
        Dictionary<Function, FuncInterInfo> crossPoints = new Dictionary<Function, FuncInterInfo>();


        /// <summary>
        /// Gives y for x. Set by CreateFunc and replaced by constant or point-only delegates on the
        /// axis clones; a failed parse leaves its previous value in place.
        /// </summary>
        [JsonIgnore]
        public Func<double, double> mathFunction { get; set; }
        [JsonIgnore]
        private FuncParser realFuncObj;

        /// <summary>
        /// Lazily created clones standing for the X and Y axes. They serve as crossPoints keys and
        /// as the partner stored in their markers; FuncClear drops them, so the next pass creates
        /// new keys.
        /// </summary>
        Function funx = null, funy = null;
        /// <summary>
        /// Parses the math text if present, otherwise the XML text, and on success publishes the
        /// delegate and the normalized text. The intersection cache is emptied in every case,
        /// because cached points belong to the old formula. Returns the parser's result.
        /// </summary>
        public bool CreateFunc()
        {
            bool bRet = false;
            //first time we use it to render user created graph. who parsed mathFunction in the MathEvaluatorEditor control.(text mode changed)
            //after this we use it in two cases.
            //1. we load an existing formula document which include formulas.(text mode changed)
            //2. we use preset formulas(default preset,then load from file or add new preset) (text mode changed)
            //XMLSTring is used in inputline control. parse string convert to mathstring and math function object,our render routine use math function object

            //these are three kinds of source of functions:
            //Event from agent default mode, event from SDK, this is the same as default mode.
            //Event from agent preset mode,already had mathstring and xmlstring instance
            //Event from agent user defined mode.
            if (string.IsNullOrEmpty(FuncMathString))
            {
                realFuncObj = new FuncParser(FuncName, FuncXMLString, false);
            }
            else
            {
                realFuncObj = new FuncParser(FuncName, FuncMathString, true);
            }
            
            bRet = realFuncObj.ParseFunction();
            if (bRet)
            {
                mathFunction = realFuncObj.MathFunc;
                FuncMathString = realFuncObj.MathFuncStr;
            }
            else
            {
                // A null text makes other functions skip this one in CalculateFuncCrossPoints, and
                // makes the next CreateFunc fall back to the XML source.
                FuncMathString = null;
            }
            //when we reparse the function. we should clear the cross point calculation cache.
            //why? because cross points cache will exist in the intersection calculation process.
            //and did not update immediatelly. clear the cache and drag rewrite pos but no calc at once.
            crossPoints.Clear();
            return bRet;
        }

        /// <summary>
        /// Resets selection, show state, every cache and the axis partner clones, but removes
        /// nothing from the canvas; FunctionRemoveFunc must run first if the old elements are on
        /// it.
        /// </summary>
        public void FuncClear()
        {
            FuncSelected = false;
            FuncShowed = true;//indicate that new rewrite will be show by default.
            crossPoints.Clear();
            funcPaths.Clear();
            funcHitPaths.Clear();
            functionPointsList.Clear();
            funx = null;
            funy = null;
        }

        //para : List<Object>
        //[0] Axis instance, [1] Function this instance
        public void VirtualDrawFunctionPath(object para)
        {
            // Entry point for thread or pool callbacks: para must be a List<Object> holding the
            // Axis and then the focus Function, or the indexing below throws. The work is posted
            // asynchronously to the application dispatcher because WPF shapes must be created on
            // the UI thread.
            List<Object> objlist = para as List<Object>;
            
            Axis axis = objlist[0] as Axis;
            Function func = objlist[1] as Function;
            Application.Current.Dispatcher.BeginInvoke(new Action(() => VirtualDrawFunctionPath(axis, func)));
        }
        /// <summary>
        /// Rebuilds this function's paths for the given axis, then brings the focus function's
        /// intersections with this function up to date. The paths are only created here;
        /// FunctionDrawFunc puts them on the canvas.
        /// </summary>
        public void VirtualDrawFunctionPath(Axis axis, Function curFunc)
        {
            
            funcAxis = axis;
            // One marker per half marker width: with an 800-pixel axis and a PointThick of 10 the
            // cap becomes 800 / 5 = 160.
            iMaxAllowedIntersectionPointCount = (int)(funcAxis.AxisSize.Width / (IntersectionPoint.PointThick / 2));
            funcPaths.Clear();
            funcHitPaths.Clear();

            ArrayList ptAry = new ArrayList();
            Double dstart = funcAxis.GetXNegMinValue();
            // Returns canvas coordinates, not values. As a side effect it stores
            // functionPointsList and refreshes the X-axis intersection cache.
            List<Point> pointList = calfuncPoints();
           
            // Each entry is a List<Point> of consecutive samples that lie within the axis height.
            ptAry = splitPoints(pointList);

            if (ptAry != null)
            {
                if (ptAry.Count != funcPaths.Count && funcPaths.Count > 0)
                {
                    funcPaths.Clear();
                    funcHitPaths.Clear();
                }
                for (int i = 0; i < ptAry.Count; i++)
                {
                    List<Point> val = ptAry[i] as List<Point>;
                    // Both paths share one geometry, so the hit band follows the drawn curve
                    // exactly.
                    StreamGeometry funcGeometry = VirtualDoDraw(val);
                    Path fpath = new Path();

                    fpath.Data = funcGeometry;
                    fpath.StrokeThickness = LineThick;
                    fpath.Stroke = FuncBrush;
                    fpath.Tag = this;
                    funcPaths.Add(fpath);

                    Path hitpath = new Path();
                    hitpath.Data = funcGeometry;
                    // The stroke is transparent but not null, so WPF hit testing still reports the
                    // wide band; all input handlers are attached to this path only.
                    hitpath.StrokeThickness = LineThick * 5;
                    hitpath.Stroke = Brushes.Transparent;
                    hitpath.MouseEnter += path_mouseEnter;
                    hitpath.MouseLeave += path_mouseLeave;
                    hitpath.MouseDown += path_selectToggle;
                    hitpath.TouchDown += Path_TouchDown;
                    hitpath.Cursor = Cursors.Hand;
                    funcHitPaths.Add(hitpath);
                }
            }


            // refresh all functions current crosspoint show as red
            if (this != curFunc)
            {
                // Markers in this cache were placed for the old axis. Setting bNeedRepos makes
                // GetCalculateIntersectionType answer EN_REPOS instead of EN_DONOTHING on the next
                // pass.
                if (crossPoints.Count > 0)
                {
                    foreach (KeyValuePair<Function, FuncInterInfo> kv in crossPoints)
                    {
                        if (kv.Value.allPoints.Count > 0)
                        {
                            kv.Value.bNeedRepos = true;
                        }
                    }
                }
            }

            // refresh current focus function 's all points.
            if (curFunc != null)
            {
                // Computes this function's intersections with the focus function only.
                // CalculateFuncCrossPoints skips the entry when this is the focus function itself,
                // so in that case nothing is computed.
                List<Function> funList = new List<Function>();
                funList.Add(curFunc);
                CalculateFuncCrossPoints(funList, curFunc, false);
                // The result is copied into the focus function's own cache under this function as
                // key, so the markers appear on the focus function's canvas.
                // ShowNewAddedIntersectionPoints does nothing if the focus function already has an
                // entry for this one.
                if (crossPoints.ContainsKey(curFunc) && crossPoints[curFunc].valuePoints.Count > 0)
                {
                    curFunc.ShowNewAddedIntersectionPoints(crossPoints[curFunc], this);
                }
            }
               
        }

        /// <summary>
        /// Toggles selection unless bUpdate is true, in which case it re-applies the current state.
        /// Selecting puts every cached marker on the canvas with the normal brush; deselecting
        /// takes markers and labels off. Returns the resulting state.
        /// </summary>
        public bool FunctionSelectUnSelect(bool bUpdate = false)
        {
            if (!bUpdate)
            {
                FuncSelected = !FuncSelected;
            }
            FuncIntersectionPointsToggle(FuncSelected, true);
            return FuncSelected;
        }

        /// <summary>
        /// Each hit path is added right after its drawn path, so it lies above it and receives the
        /// mouse first. WPF throws when an element already has a parent, so the paths must not
        /// already be on a canvas.
        /// </summary>
        public void FunctionDrawFunc()
        {
            foreach (Path fpath in funcPaths)
            {
                thisfuncCanvas.Children.Add(fpath);
                thisfuncCanvas.Children.Add(funcHitPaths[funcPaths.IndexOf(fpath)]);
            }
        }

        /// <summary>
        /// Takes paths, hit paths, markers and labels off the canvas but keeps every cache, so
        /// FunctionDrawFunc and FunctionZoomProcessIntersectionPoints can add them back later.
        /// </summary>
        public void FunctionRemoveFunc()
        {
            foreach (Path fpath in funcPaths)
            {
                thisfuncCanvas.Children.Remove(funcHitPaths[funcPaths.IndexOf(fpath)]);
                thisfuncCanvas.Children.Remove(fpath);
            }
            foreach (KeyValuePair<Function, FuncInterInfo> kv in crossPoints)
            {
                foreach (KeyValuePair<Point, IntersectionPoint> kv1 in kv.Value.valuePoints)
                {
                    if (thisfuncCanvas.Children.Contains(kv1.Value.EllipsePoint))
                    {
                        thisfuncCanvas.Children.Remove(kv1.Value.EllipsePoint);
                    }
                    if (kv1.Value.ValueTextBox != null &&  thisfuncCanvas.Children.Contains(kv1.Value.ValueTextBox))
                    {
                        thisfuncCanvas.Children.Remove(kv1.Value.ValueTextBox);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the markers and the cache entry for one partner; the next pass for that partner
        /// finds no entry and does a full EN_RECALC.
        /// </summary>
        public void FuncionRemoveIntersectionPointsByFunc(Function function)
        {
            if (crossPoints.ContainsKey(function))
            {
                Dictionary<Point, IntersectionPoint> pointDic = crossPoints[function].valuePoints;
                foreach (KeyValuePair<Point, IntersectionPoint> kv in pointDic)
                {
                    if (thisfuncCanvas.Children.Contains(kv.Value.EllipsePoint))
                    {
                        thisfuncCanvas.Children.Remove(kv.Value.EllipsePoint);
                    }
                    if (kv.Value.ValueTextBox != null && thisfuncCanvas.Children.Contains(kv.Value.ValueTextBox))
                    {
                        thisfuncCanvas.Children.Remove(kv.Value.ValueTextBox);
                    }
                }
                crossPoints.Remove(function);
            }
        }
        /// <summary>
        /// Each of the three steps reads the same axis and decides on its own whether to search,
        /// reposition or do nothing. bZoom forces repositioning even when the searched range
        /// already covers the view.
        /// </summary>
        public void CalculateIntersectionPoints(List<Function> funList, Function curFunc, bool bZoom)
        {
            //recalculate x and y intersection points

            CalculateFunctionXAxisIntersectionPoints(bZoom);
            CalculateFunctionYAxisIntersectionPoints(bZoom);

            CalculateFuncCrossPoints(funList, curFunc, bZoom);
        }

        /// <summary>
        /// Only hides: after a zoom rebuild, a hidden function's paths are collapsed, and its
        /// markers too when it is the focus function. Visible functions are left as they are.
        /// </summary>
        public void FunctionZoomRefreshShow(Function curFunc)
        {
            //if not show. hide all shapes
            if (!FuncShowed)
            {
                foreach (Path fpath in funcPaths)
                {
                    funcHitPaths[funcPaths.IndexOf(fpath)].Visibility = Visibility.Collapsed;
                    fpath.Visibility = Visibility.Collapsed;
                }
                //only operate current process
                if (this == curFunc)
                {
                    FuncIntersectionPointsToggle(false, false);
                }
            }
        }

        //show path
        //return current FuncShowed   true:show  false:hide
        public bool FunctionShowToggle(Function curFunc)
        {
            //hide all
            if (FuncShowed)
            {
                // Hiding collapses instead of removing, so the elements keep their place in the
                // canvas and showing only flips Visibility back.
                foreach (Path fpath in funcPaths)
                {
                    funcHitPaths[funcPaths.IndexOf(fpath)].Visibility = Visibility.Collapsed;
                    fpath.Visibility = Visibility.Collapsed;
                }

                if (this == curFunc)
                {
                    FuncIntersectionPointsToggle(false, false);
                }
            }
            else//show all
            {
                // Marker visibility follows the curve only for the focus function; other
                // functions' markers are not touched.
                if (this == curFunc)
                {
                    FuncIntersectionPointsToggle(true, false);
                }
                foreach (Path fpath in funcPaths)
                {
                    funcHitPaths[funcPaths.IndexOf(fpath)].Visibility = Visibility.Visible;
                    fpath.Visibility = Visibility.Visible;
                }
            }

            FuncShowed = !FuncShowed;
            return FuncShowed;
        }

        /// <summary>
        /// Triggers the same thickening and listener notice as a real hover by passing null event
        /// arguments, which both handlers accept.
        /// </summary>
        public void Function_FocusGraph(bool bFocus)
        {
            if (bFocus)
            {
                path_mouseEnter(this, null);
            }
            else
            {
                path_mouseLeave(this, null);
            }
            
        }

        /// <summary>
        /// Re-adds every cached marker to the canvas, visible or collapsed according to FuncShowed;
        /// a label goes back only when its marker has the focus brush. WPF throws when an element
        /// already has a parent, so none of them may still be on a canvas.
        /// </summary>
        public void FunctionZoomProcessIntersectionPoints()
        {
            foreach (KeyValuePair<Function, FuncInterInfo> kv in crossPoints)
            {
                foreach (KeyValuePair<Point, IntersectionPoint> kv1 in kv.Value.valuePoints)
                {
                    if (FuncShowed)
                    {
                        kv1.Value.EllipsePoint.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        kv1.Value.EllipsePoint.Visibility = Visibility.Collapsed;
                    }
                    thisfuncCanvas.Children.Add(kv1.Value.EllipsePoint);
                    if (kv1.Value.ValueTextBox != null && kv1.Value.EllipsePoint.Fill == kv1.Value.FocusFuncBrush)
                    {
                        if (FuncShowed)
                        {
                            kv1.Value.ValueTextBox.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            kv1.Value.ValueTextBox.Visibility = Visibility.Collapsed;
                        }
                        thisfuncCanvas.Children.Add(kv1.Value.ValueTextBox);
                    }
                }
            }
            
        }
        //============================================================================    
        //private
        StreamGeometry VirtualDoDraw(List<Point> valList)
        {
            // Builds one open, unfilled polyline through the points in order. An empty list gives
            // an empty geometry, and a single point gives a figure with no segments.
            StreamGeometry func = new StreamGeometry();

            using (StreamGeometryContext cxt = func.Open())
            {
                bool bStart = false;
                foreach (Point pt in valList)
                {
                    Point dPoint = pt;
                    if (!bStart)
                    {
                        bStart = true;
                        cxt.BeginFigure(dPoint, false, false);
                    }
                    else
                    {
                        // Each segment is stroked and joined smoothly to the one before.
                        cxt.LineTo(dPoint, true, true);
                    }
                }
            }

            return func;
        }

        /// <summary>
        /// Mouse events promoted from touch carry a StylusDevice and are dropped here, so a tap is
        /// handled once, through Path_TouchDown, which calls this method with null arguments.
        /// Listeners get the intersection request before the selection notice.
        /// </summary>
        private void path_selectToggle(object sender, MouseEventArgs e)
        {
            if (e != null && e.StylusDevice != null)
                return;
            Function currentFunc = this;

            if (OnFuncCalcIntersectionPoints != null)
            {
                OnFuncCalcIntersectionPoints(currentFunc);
            }
            if (OnFuncSelectedEvent != null)
            {
                OnFuncSelectedEvent(currentFunc);
            }
            if (e != null)
            {
                e.Handled = true;
            }
            Console.WriteLine("func path click event.");
        }

        /// <summary>
        /// Passing null skips both the stylus check and the Handled assignment in
        /// path_selectToggle; the touch event itself is marked handled here instead.
        /// </summary>
        private void Path_TouchDown(object sender, TouchEventArgs e)
        {
            path_selectToggle(null, null);
            Console.WriteLine("func path touch event.");
            e.Handled = true;
        }

        /// <summary>
        /// Thickens every run of this function, not only the hovered one, so the whole curve is
        /// highlighted; listeners get the name and true.
        /// </summary>
        private void path_mouseEnter(object sender, MouseEventArgs e)
        {
            foreach (Path fpath in funcPaths)
            {
                fpath.StrokeThickness = FocusLineThick;
            }

            if (OnFuncPathMouseEnterLeave != null)
            {
                OnFuncPathMouseEnterLeave(FuncName, true);
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Restores LineThick on every run and reports the name with false.
        /// </summary>
        private void path_mouseLeave(object sender, MouseEventArgs e)
        {
            foreach (Path fpath in funcPaths)
            {
                fpath.StrokeThickness = LineThick;
            }
            if (OnFuncPathMouseEnterLeave != null)
            {
                OnFuncPathMouseEnterLeave(FuncName, false);
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Adds or removes a marker's value label. While the partner's marker count is at or above
        /// the cap, the marker's value is first recomputed from its current canvas x: Newton on the
        /// difference of the two functions starting there, rounded to two places, or the plain
        /// rounded position when Newton yields NaN. Unchanged values skip the update.
        /// </summary>
        private void OnPointLabelShowProcess(TextBlock textBlock, bool bShow)
        {
            if (bShow)
            {
                IntersectionPoint IPoint = textBlock.Tag as IntersectionPoint;
                Function IPFunc = IPoint.IPFunction;
                if (crossPoints[IPFunc].valuePoints.Count >= iMaxAllowedIntersectionPointCount)
                {
                    Point oldVal = IPoint.PointValue;
                    // Only the x of the canvas position is converted; y is this function's value
                    // at that x.
                    Point curpos = XYCoordToXYValue(IPoint.PointPos);
                    Point curIPPoint = new Point(Math.Round(curpos.X, 2), Math.Round(curpos.Y, 2));
                    //if point did not changed permanently. need not to calculate
                    if (!(oldVal.X == curIPPoint.X && oldVal.Y == curIPPoint.Y))
                    {
                        // Example: this is x² − 4, the partner is the X-axis clone (constant 0),
                        // and the marker sits at x 1.98. Newton from 1.98 converges to 2, so the
                        // label shows (2, 0).
                        double dZeroPoint = NewtonSingleValueFunc((double x) => mathFunction(x) - IPFunc.mathFunction(x), curpos.X);
                        if (double.IsNaN(dZeroPoint))
                        {
                            curpos = curIPPoint;
                        }
                        else
                        {
                            // The stored y is this function's value at the refined root, rounded
                            // to two places.
                            curpos = new Point(Math.Round(dZeroPoint, 2), Math.Round(mathFunction(dZeroPoint), 2));
                        }
                        IPoint.IntersecitonPoint_UpdateVal(curpos);
                    }

                }
                thisfuncCanvas.Children.Add(textBlock);
            }
            else
            {
                thisfuncCanvas.Children.Remove(textBlock);
            }
        }

        /// <summary>
        /// Value to canvas: offset from the axis centre, scaled by XYAxisUnitWidth pixels per
        /// XYUnitVal, with Y negated because canvas Y grows downward. Example: centre (400, 300),
        /// unit value 1, unit width 50: value (2, 1) maps to (500, 250).
        /// </summary>
        public Point XYValueToXYCoord(Point Value)
        {
            double dCoordX = funcAxis.AxisCenterPoint.X + Value.X / funcAxis.XYUnitVal * funcAxis.XYAxisUnitWidth;
            double dCoordY = funcAxis.AxisCenterPoint.Y - Value.Y / funcAxis.XYUnitVal * funcAxis.XYAxisUnitWidth;
            return new Point(dCoordX, dCoordY);
        }

        public double XValueToXCoord(double xVal)
        {
            return funcAxis.AxisCenterPoint.X + xVal / funcAxis.XYUnitVal * funcAxis.XYAxisUnitWidth;
        }
        public double YValueToYCoord(double yVal)
        {
            return funcAxis.AxisCenterPoint.Y - yVal / funcAxis.XYUnitVal * funcAxis.XYAxisUnitWidth;
        }
        /// <summary>
        /// Only coord.X is converted and Y comes from mathFunction, so the result always lies on
        /// this curve. With the axis above, (500, any) gives (2, f(2)).
        /// </summary>
        public Point XYCoordToXYValue(Point coord)
        {
            double dpx = (coord.X - funcAxis.AxisCenterPoint.X) / funcAxis.XYAxisUnitWidth * funcAxis.XYUnitVal;

            double dpy = mathFunction(dpx);

            return new Point(dpx, dpy);
        }

        double XCoordToXValue(double xcoord)
        {
            double dpx = (xcoord - funcAxis.AxisCenterPoint.X) / funcAxis.XYAxisUnitWidth * funcAxis.XYUnitVal;
            return dpx;
        }

        /// <summary>
        /// Copies appearance, source texts, name, show flag and cap, and shares the same delegate;
        /// axis, canvas, callbacks and caches are not copied. FuncBrush, FuncXMLString, FuncName
        /// and FuncMathString must be non-null, since Clone and String.Copy are called on them.
        /// </summary>
        public Function Clone()
        {
            Function func = new Function();
            func.FuncBrush = FuncBrush.Clone();
            func.LineThick = LineThick;
            func.FuncXMLString = String.Copy(FuncXMLString);

            func.FuncName = String.Copy(FuncName);
            func.FuncShowed = FuncShowed;

            //this value is final used to calculate in calculation routine
            func.FuncMathString = String.Copy(FuncMathString);

            func.MaxAllowIntersectionPoints = MaxAllowIntersectionPoints;
            func.mathFunction = mathFunction;
            
            return func;
        }

        /// <summary>
        /// Runs on the focus function: copies another function's computed intersections into this
        /// cache under that function's key, creates markers at positions on this axis and adds
        /// their ellipses to this canvas. bNeedRepos is set so the next pass rebuilds them; an
        /// existing entry is left untouched.
        /// </summary>
        private void ShowNewAddedIntersectionPoints(FuncInterInfo fi, Function func)
        {
            if (!crossPoints.ContainsKey(func) && fi.valuePoints.Count > 0)
            {
                FuncInterInfo fip = new FuncInterInfo();
                fip.dXMax = fi.dXMax;
                fip.dXMin = fi.dXMin;
                fip.bNeedRepos = true;

                fip.allPoints = new List<Point>();
                fip.allPoints.AddRange(fi.allPoints);
                Dictionary<Point, IntersectionPoint> vp = new Dictionary<Point, IntersectionPoint>();
                foreach (KeyValuePair<Point, IntersectionPoint> kv in fi.valuePoints)
                {
                    // The key stays the value point; only the marker position is converted with
                    // this function's axis.
                    Point p1 = XYValueToXYCoord(kv.Key);
                    IntersectionPoint ip = new IntersectionPoint(p1, kv.Key, func);
                    ip.OnPointLabelShowEvent += OnPointLabelShowProcess;
                    vp.Add(kv.Key, ip);
                    thisfuncCanvas.Children.Add(ip.EllipsePoint);
                }
                fip.valuePoints = vp;
                crossPoints.Add(func, fip);
            }
        }

        //g1 caller g2 para
        private List<Point> CombineIntersectionPointsByPath(Geometry g1, Geometry g2)
        {
            // Widens both geometries to 1-pixel outlines, intersects the two areas and takes the
            // centre of each resulting figure's bounds as one crossing, in the geometries' own
            // coordinates.
            Geometry wThickGeomtry = g1.GetWidenedPathGeometry(new Pen(Brushes.Black, 1.0));
            Geometry wThickRefGemetry = g2.GetWidenedPathGeometry(new Pen(Brushes.Black, 1.0));
            CombinedGeometry cg = new CombinedGeometry(GeometryCombineMode.Intersect, wThickGeomtry, wThickRefGemetry);
            PathGeometry pg = cg.GetFlattenedPathGeometry();
            List<Point> retPoints = new List<Point>();

            for (int i = 0; i < pg.Figures.Count; i++)
            {
                Rect PathRect = new PathGeometry(new PathFigure[] { pg.Figures[i] }).Bounds;
                Point centerPoint = new Point(PathRect.Left + PathRect.Width / 2, PathRect.Top + PathRect.Height / 2);
                retPoints.Add(centerPoint);
            }
            return retPoints;
        }

        /// <summary>
        /// Chooses the work for one partner from its cache and the current x view. No entry, or an
        /// entry with no markers: EN_RECALC. Searched range misses part of the view: EN_RECALC, or
        /// EN_UPDATEVAL once the marker cap is met. Range wider than the view: EN_UPDATEVAL if the
        /// points in view meet the cap, else EN_REPOS when zooming or flagged, else EN_DONOTHING.
        /// Range equal to the view: EN_REPOS or EN_DONOTHING the same way.
        /// </summary>
        private ENCalcIPType GetCalculateIntersectionType(Function fun, bool bZoom)
        {
            ENCalcIPType eType = ENCalcIPType.EN_DONOTHING;
            if (crossPoints.ContainsKey(fun) && (crossPoints[fun].valuePoints.Count > 0))
            {
                double dXValMin = funcAxis.GetXNegMinValue();
                double dXValMax = funcAxis.GetXPosMaxValue();
                //we have calculated some intersection points before.
                if ((crossPoints[fun].dXMin > dXValMin) || (crossPoints[fun].dXMax < dXValMax))
                {

                    //out of range
                    if (crossPoints[fun].valuePoints.Count >= MaxAllowIntersectionPoints)
                    {
                        // Example: searched [-10, 10], view now [-12, 8]: -10 > -12 leaves the
                        // left edge uncovered, so a search follows unless the cap is already met.
                        eType = ENCalcIPType.EN_UPDATEVAL;
                    }
                    else
                    {
                        //maybe the range is big enough to calculate more new intersect points.
                        eType = ENCalcIPType.EN_RECALC;
                    }
                }
                else if ((crossPoints[fun].dXMin < dXValMin) || (crossPoints[fun].dXMax > dXValMax))
                {
                    // Example: searched [-10, 10], view now [-5, 5]: only stored points with -5 ≤
                    // x ≤ 5 count toward the cap.
                    List<Point> curPoints2 = crossPoints[fun].allPoints.Where(p => p.X >= dXValMin && p.X <= dXValMax).ToList();
                    if (curPoints2.Count >= MaxAllowIntersectionPoints)
                    {
                        eType = ENCalcIPType.EN_UPDATEVAL;
                    }
                    else
                    {
                        if (bZoom || crossPoints[fun].bNeedRepos/*addnew pointsf failed last time. reposition them*/)
                        {
                            eType = ENCalcIPType.EN_REPOS;
                        }
                        else
                        {
                            eType = ENCalcIPType.EN_DONOTHING;
                        }
                    }
                }
                else
                {
                    //just in the range. check bZoom value
                    if (bZoom || crossPoints[fun].bNeedRepos/*addnew pointsf failed last time. reposition them*/)
                    {
                        eType = ENCalcIPType.EN_REPOS;
                    }
                    else
                    {
                        //no zoom. update position is not needed. do nothing.
                        eType = ENCalcIPType.EN_DONOTHING;
                    }
                }
            }
            else
            {
                eType = ENCalcIPType.EN_RECALC;
            }
            return eType;
        }

        private void CalculateFunctionXAxisIntersectionPoints(bool bZoom)
        {
            Dictionary<Function, FuncInterInfo> pointRet = new Dictionary<Function, FuncInterInfo>();
            // The X axis is modelled as a clone whose delegate is always 0, so the partner's roots
            // are simply where this function is zero.
            if (funx == null)
            {
                funx = Clone();
                funx.FuncName = "X Axis";
                funx.mathFunction = (double x) => 0;
            }

            ENCalcIPType eType = GetCalculateIntersectionType(funx, bZoom);
            if (eType == ENCalcIPType.EN_REPOS)
            {
                BuildIntersectionShowPoints(funx);
            }
            else if (eType == ENCalcIPType.EN_DONOTHING || eType == ENCalcIPType.EN_UPDATEVAL)
            {
                //nothing to do rebuild.
                return;
            }
            else
            {
                double dMinPos = funcAxis.GetXNegMinValue();
                double dPosMax = funcAxis.GetXPosMaxValue();
                double dshift = dNewtonStep;
                List<Point> points = new List<Point>();
                //need expand the range. if NewtownStep too small, will cost long time;
                if (crossPoints.ContainsKey(funx))  //if there are some cross points,expand the internal here.
                {
                    // With an existing entry only the strips between the view edges and the
                    // searched edges are scanned; a strip whose start exceeds its end yields
                    // nothing. Example: searched [-10, 10], view [-15, 10]: starts -15 to -11 are
                    // tried and the strip [10, 10] runs no start.
                    List<Point> PreWindowPoints = NewtonFuncXAxisIntersectionPoints(mathFunction, dMinPos, crossPoints[funx].dXMin, dshift);
                    List<Point> PostWindowPoints = NewtonFuncXAxisIntersectionPoints(mathFunction, crossPoints[funx].dXMax, dPosMax, dshift);
                    if (PreWindowPoints.Count > 0 || PostWindowPoints.Count > 0)
                    {
                        PreWindowPoints.AddRange(PostWindowPoints);
                        PreWindowPoints = PreWindowPoints.OrderBy(p => p.X).ToList();
                        points = PreWindowPoints.Distinct().ToList();
                    }
                }
                else //calc in default range.
                {
                    // First search for this partner: a fresh entry flagged for rebuild, then the
                    // whole view is scanned.
                    FuncInterInfo function = new FuncInterInfo();
                    function.valuePoints = new Dictionary<Point, IntersectionPoint>();
                    function.allPoints = new List<Point>();
                    crossPoints.Add(funx, function);
                    function.bNeedRepos = true;
                    points = NewtonFuncXAxisIntersectionPoints(mathFunction, dMinPos, dPosMax, dshift);
                }
                if (points.Count > 0)
                {
                    // allPoints must stay sorted by X, because BuildIntersectionShowPoints spaces
                    // markers by comparing each new one with the last one placed.
                    crossPoints[funx].allPoints.AddRange(points);
                    //to expand points range,distinct again.
                    crossPoints[funx].allPoints = crossPoints[funx].allPoints.OrderBy(p => p.X).ToList();
                }
                //update
                crossPoints[funx].dXMin = dMinPos;
                // The searched range becomes exactly the current view, even when the old range
                // reached further on one side.
                crossPoints[funx].dXMax = dPosMax;

                //now build iPoints
                BuildIntersectionShowPoints(funx);
            }
        }

        private void CalculateFunctionYAxisIntersectionPoints(bool bZoom)
        {

            // The Y-axis clone answers 0 only at x = 0 and NaN elsewhere; the crossing itself is
            // taken directly as (0, f(0)) rather than by Newton.
            if (funy == null)
            {
                funy = Clone();
                funy.FuncName = "Y Axis";
                funy.mathFunction = (double x) => {
                    if (x == 0)
                    {
                        return x;
                    }
                    return double.NaN;
                };
            }
            ENCalcIPType eType = GetCalculateIntersectionType(funy, bZoom);
            if (eType == ENCalcIPType.EN_REPOS)
            {
                BuildIntersectionShowPoints(funy);
            }
            else if (eType == ENCalcIPType.EN_DONOTHING || eType == ENCalcIPType.EN_UPDATEVAL)
            {
                //nothing to do rebuild.
                return;
            }
            else
            {
                double dMinPos = funcAxis.GetXNegMinValue();
                double dPosMax = funcAxis.GetXPosMaxValue();
                if (!crossPoints.ContainsKey(funy))
                {
                    FuncInterInfo function = new FuncInterInfo();
                    function.valuePoints = new Dictionary<Point, IntersectionPoint>();
                    function.allPoints = new List<Point>();
                    crossPoints.Add(funy, function);
                    function.bNeedRepos = true;
                    double dYPoint = mathFunction(0);
                    // An f(0) that is NaN, infinite or exactly 0 stores no point; otherwise the
                    // point is stored once when the entry is created, and later passes only widen
                    // the range and rebuild markers from it.
                    if (double.IsNaN(dYPoint) || double.IsInfinity(dYPoint) || dYPoint == 0)
                    {
                        //Default way within newton iteration to calculate... continue
                    }
                    else
                    {
                        // Example: f(x) = 2x + 3 gives the stored point (0, 3).
                        Point ptStand = new Point(0, Math.Round(dYPoint, 2));
                        Point ipCoord = XYValueToXYCoord(ptStand);
                        IntersectionPoint iPoint = new IntersectionPoint(ipCoord, ptStand, funy);
                        iPoint.OnPointLabelShowEvent += OnPointLabelShowProcess;
                        function.allPoints.Add(ptStand);
                        function.valuePoints.Add(ptStand, iPoint);
                    }
                }

                crossPoints[funy].dXMax = dPosMax;
                crossPoints[funy].dXMin = dMinPos;
                //now build iPoints
                BuildIntersectionShowPoints(funy);
            }

        }

        /// <summary>
        /// For every partner other than this one that has parsed math text, does the same
        /// cache-driven work as the X-axis method, but Newton runs on this(x) − partner(x), and
        /// each root keeps this function's rounded y there.
        /// </summary>
        private void CalculateFuncCrossPoints(List<Function> FuncList, Function curFunc, bool bZoom)
        {
            Dictionary<Function, FuncInterInfo> pointRet = new Dictionary<Function, FuncInterInfo>();

            foreach (Function funToCalc in FuncList)
            {
                //focus function
                if (this == funToCalc || string.IsNullOrEmpty(funToCalc.FuncMathString))
                {
                    continue;
                }

                ENCalcIPType eType = GetCalculateIntersectionType(funToCalc, bZoom);
                if (eType == ENCalcIPType.EN_REPOS)
                {
                    BuildIntersectionShowPoints(funToCalc);
                }
                else if (eType == ENCalcIPType.EN_DONOTHING || eType == ENCalcIPType.EN_UPDATEVAL)
                {
                    //nothing to do rebuild.
                    continue;
                }
                else
                {
                    double dMinPos = funcAxis.GetXNegMinValue();
                    double dPosMax = funcAxis.GetXPosMaxValue();
                    //just get dstart and dend value
                    double dshift = dNewtonStep;

                    List<Point> points = new List<Point>();
                    //need expand the range. if NewtownStep too small, will cost long time;
                    if (crossPoints.ContainsKey(funToCalc))  //if there are some cross points,expand the internal here.
                    {
                        // Same edge-strip scan as for the X axis; after sorting, Distinct drops
                        // points that are equal in both rounded coordinates.
                        List<Point> PreWindowPoints = NewtonFuncsIntersectionPoints(mathFunction, funToCalc.mathFunction,
                                                                 dMinPos, crossPoints[funToCalc].dXMin, dshift);
                        List<Point> PostWindowPoints = NewtonFuncsIntersectionPoints(mathFunction, funToCalc.mathFunction,
                                                                 crossPoints[funToCalc].dXMax, dPosMax, dshift);
                        if (PreWindowPoints.Count > 0 || PostWindowPoints.Count > 0)
                        {
                            PreWindowPoints.AddRange(PostWindowPoints);
                            //sort by x coord.
                            PreWindowPoints = PreWindowPoints.OrderBy(p => p.X).ToList();
                            points = PreWindowPoints.Distinct().ToList();
                        }
                    }
                    else //calc in default range.
                    {
                        FuncInterInfo function = new FuncInterInfo();
                        function.valuePoints = new Dictionary<Point, IntersectionPoint>();
                        function.allPoints = new List<Point>();
                        crossPoints.Add(funToCalc, function);
                        function.bNeedRepos = true;
                        points = NewtonFuncsIntersectionPoints(
                                                                 mathFunction, funToCalc.mathFunction,
                                                                 dMinPos, dPosMax, dshift); //value step
                    }

                    if (points.Count > 0)
                    {
                        crossPoints[funToCalc].allPoints.AddRange(points);
                        //to expand points range,distinct again.
                        crossPoints[funToCalc].allPoints = crossPoints[funToCalc].allPoints.OrderBy(p => p.X).ToList();
                    }
                    else
                    {
                        //dramtic range changed,not found any intersect points; or default range not found
                        //any intersection points. but contains.; just ignore it... 

                    }

                    //update current range.
                    crossPoints[funToCalc].dXMax = dPosMax;
                    // As for the X axis, the searched range is replaced by the current view and
                    // the markers are rebuilt from the sorted values.
                    crossPoints[funToCalc].dXMin = dMinPos;

                    //now build iPoints
                    BuildIntersectionShowPoints(funToCalc);
                }
            }
        }

        //show current function 's intersection point when user select current fuction. 
        //no change in the pool data 
        private void FuncIntersectionPointsToggle(bool bShow, bool bIsFromSelecteToggle)
        {
            // bIsFromSelecteToggle picks between two ways of showing. The selection path adds or
            // removes marker elements on the canvas, and showing also resets each fill to the
            // normal brush. The other path only flips Visibility of elements already there, and
            // shows a label only when its marker carries the focus brush.
            if (bShow)
            {
                foreach (KeyValuePair<Function, FuncInterInfo> kv in crossPoints)
                {
                    Dictionary<Point, IntersectionPoint> valuePoints = kv.Value.valuePoints;
                    foreach (KeyValuePair<Point, IntersectionPoint> kv1 in valuePoints)
                    {
                        if (!bIsFromSelecteToggle)
                        {
                            kv1.Value.EllipsePoint.Visibility = Visibility.Visible;
                            if (kv1.Value.ValueTextBox != null && kv1.Value.EllipsePoint.Fill == kv1.Value.FocusFuncBrush)
                            {
                                kv1.Value.ValueTextBox.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            kv1.Value.EllipsePoint.Fill = kv1.Value.NormalFuncBrush;
                            if (!thisfuncCanvas.Children.Contains(kv1.Value.EllipsePoint))
                            {
                                thisfuncCanvas.Children.Add(kv1.Value.EllipsePoint);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<Function, FuncInterInfo> kv in crossPoints)
                {
                    Dictionary<Point, IntersectionPoint> valuePoints = kv.Value.valuePoints;
                    foreach (KeyValuePair<Point, IntersectionPoint> kv1 in valuePoints)
                    {
                        if (!bIsFromSelecteToggle)
                        {
                            kv1.Value.EllipsePoint.Visibility = Visibility.Collapsed;
                            if (kv1.Value.ValueTextBox != null)
                            {
                                kv1.Value.ValueTextBox.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            thisfuncCanvas.Children.Remove(kv1.Value.EllipsePoint);
                            if (kv1.Value.ValueTextBox != null && thisfuncCanvas.Children.Contains(kv1.Value.ValueTextBox))
                            {
                                thisfuncCanvas.Children.Remove(kv1.Value.ValueTextBox);
                            }
                        }
                    }
                }
            }
        }
        
        //filter the points which in the current display range; from point dic.
        //update the filtered points pos.
        private void UpdateIntersectionPointsPos(Function func = null)
        {

            // Starting 10 px past the right edge means the first in-range marker is always moved;
            // after that a marker is skipped when its canvas x is within dTolerance of the last
            // one moved. With no function given, every entry's searched range is first reset to
            // the view widened by one XYUnitVal on each side.
            Point pLastIPointCoord = new Point(funcAxis.AxisSize.Width + 10, 0);
            if (func == null)
            {
                foreach (KeyValuePair<Function, FuncInterInfo> kv in crossPoints)
                {
                    kv.Value.dXMax = funcAxis.GetXPosMaxValue() + funcAxis.XYUnitVal;
                    kv.Value.dXMin = funcAxis.GetXNegMinValue() - funcAxis.XYUnitVal;
                    double dMinPos = kv.Value.dXMin;
                    double dPosMax = kv.Value.dXMax;
                    foreach (KeyValuePair<Point, IntersectionPoint> kv1 in kv.Value.valuePoints)
                    {
                        if (kv1.Key.X >= dMinPos && kv1.Key.X <= dPosMax)
                        {
                            Point ptCoord = XYValueToXYCoord(kv1.Key);
                            if (Math.Abs(pLastIPointCoord.X - ptCoord.X) > dTolerance)
                            {
                                pLastIPointCoord = ptCoord;
                                kv1.Value.IntersectionPoint_UpdatePos(ptCoord);
                            }
                        }
                    }
                }
            }
            else
            {
                if (crossPoints.ContainsKey(func))
                {
                    Dictionary<Point, IntersectionPoint> valuePoints = crossPoints[func].valuePoints;

                    double dMinPos = funcAxis.GetXNegMinValue() - funcAxis.XYUnitVal;
                    double dPosMax = funcAxis.GetXPosMaxValue() + funcAxis.XYUnitVal;
                    foreach (KeyValuePair<Point, IntersectionPoint> kv1 in valuePoints)
                    {
                        if (kv1.Key.X >= dMinPos && kv1.Key.X <= dPosMax)
                        {
                            Point ptCoord = XYValueToXYCoord(kv1.Key);
                            if (Math.Abs(pLastIPointCoord.X - ptCoord.X) > dTolerance)
                            {
                                pLastIPointCoord = ptCoord;
                                kv1.Value.IntersectionPoint_UpdatePos(ptCoord);
                            }
                        }
                    }
                }
            }
        }

        //2017.11.17 使用牛顿法 结合步进法求取 方程在指定区间内的 零点坐标
        private List<Point> NewtonFuncXAxisIntersectionPoints(Func<double, double> func, double dMin, double dMax, double dStep)
        {
            // Scans [dMin, dMax] by starting Newton at dMin, dMin + dStep and so on while below
            // dMax; each root inside the interval is rounded to two places and kept once. Example:
            // x² − 4 on [-5, 5] with step 1 tries ten starts and yields (-2, 0) and (2, 0).
            List<Point> points = new List<Point>();
            if (dMin > dMax)
            {
                return points;
            }
            double dStart = dMin;
            int iTotalCount = 0;
            int iCount = 0;
            while (dStart < dMax)
            {
                // A start whose iterate leaves the interval returns that outside x, and the range
                // check below discards it.
                double dpX = NewtonFunc(func, dStart, dMin, dMax, ref iCount);
                if (double.IsNaN(dpX) || double.IsInfinity(dpX))
                {
                    //ignore it
                }
                else
                {
                    if (dpX >= dMin && dpX <= dMax)
                    {
                        double dpRoundX = Math.Round(dpX, 2);

                        if (!points.Contains(new Point(dpRoundX, 0)))
                        {
                            points.Add(new Point(dpRoundX, 0));
                        }
                    }

                }
                dStart += dStep;
                iTotalCount += iCount;
            }

            return points.Distinct().ToList();
        }

        /// <summary>
        /// Same scan on the difference of the two functions. Each kept point pairs the rounded root
        /// with func1's rounded value there, so it lies on func1's curve rather than on the X axis.
        /// </summary>
        private List<Point> NewtonFuncsIntersectionPoints(Func<double, double> func1, Func<double, double> func2, double dMin, double dMax, double dStep)
        {
            List<Point> points = new List<Point>();
            Func<double, double> f12diff = (double x) => {
                return func1(x) - func2(x);
            };
            if (dMin > dMax)
            {
                return points;
            }
            double dStart = dMin;
            int iTotalCount = 0;
            int iCount = 0;
            while (dStart < dMax)
            {
                double dpX = NewtonFunc(f12diff, dStart, dMin, dMax, ref iCount);
                if (double.IsNaN(dpX))
                {
                    //ignore it
                }
                else
                {
                    if (dpX >= dMin && dpX <= dMax)
                    {
                        double dpRoundX = Math.Round(dpX, 2);
                        double dpY = func1(dpX);
                        if (!points.Contains(new Point(dpRoundX, 0)))
                        {
                            points.Add(new Point(dpRoundX, Math.Round(dpY, 2)));
                        }
                    }
                }

                dStart += dStep;
                iTotalCount += iCount;
            }

            return points.Distinct().ToList();
        }

        /// <summary>
        /// Unbounded Newton from dStart with a forward-difference slope. Returns the first iterate
        /// that moved less than dTolerance or an x where f is exactly 0; returns NaN when f or the
        /// slope is NaN or infinite, when the slope is 0, or after maxIterations steps.
        /// </summary>
        private double NewtonSingleValueFunc(Func<double, double> func, double dStart)
        {
            Func<double, double> fd = (double x) => { return (func.Invoke(x + dTolerance) - func.Invoke(x)) / dTolerance; };

            //去导数为0 的点 需要重新启用另外一个起始点算法求取。 有时候，运行阶段，不知为什么，导数计算有误差
            //明明不为0，却计算成0 所以 结合dStart 进行尝试
            double dfp, dpX0 = dStart, dpX1 = dpX0 + dTolerance * 2, dpX = 0;
            // dpX1 starts 2·dTolerance past dStart, and the i > 0 guard skips the first
            // comparison, so the first evaluation happens at dStart + 2e-9.
            for (int i = 0; i < maxIterations; i++)
            {
                //use last calculate value to target current target value
                if (Math.Abs(dpX1 - dpX0) <= dTolerance && i > 0)
                {
                    return dpX1;
                }

                dpX0 = dpX1;
                dpX = dpX0;
                //check dfp value
                dfp = func(dpX);

                //maybe infinity. or NAN,just return NAN
                double dfd = fd(dpX);
                if (double.IsNaN(dfp) || double.IsNaN(dfd) || double.IsInfinity(dfp) || double.IsInfinity(dfd))
                {
                    break;
                }

                if (dfd == 0)
                {
                    //导数为0 无法计算切线 使用默认牛顿步进算法计算零点
                    break;
                }

                if (dfp == 0)
                {
                    //current dpX is the position of X we want to get
                    return dpX;
                }
                // Example with f = x² − 4 from 1: f ≈ −3 and slope ≈ 2 give 2.5, then 2.05, then
                // about 2.0006, until a step is within 1e-9 of the last.
                dpX1 = dpX0 - (dfp / dfd);
            }

            return double.NaN;
        }
        /// <summary>
        /// Same iteration as NewtonSingleValueFunc, bounded by [dMin, dMax]: an iterate that leaves
        /// the interval is returned as is for the caller to discard. iCount receives the number of
        /// steps taken.
        /// </summary>
        private double NewtonFunc(Func<double, double> func, double dStart, double dMin, double dMax, ref int iCount)
        {
            Func<double, double> fd = (double x) => { return (func.Invoke(x + dTolerance) - func.Invoke(x)) / dTolerance; };

            //去导数为0 的点 需要重新启用另外一个起始点算法求取。 有时候，运行阶段，不知为什么，导数计算有误差
            //明明不为0，却计算成0 所以 结合dStart 进行尝试
            double dfp, dpX0 = dStart, dpX1 = dpX0 + dTolerance * 2, dpX = 0;
            int i = 0;
            for (; i < maxIterations; i++)
            {
                //use last calculate value to target current target value
                if (Math.Abs(dpX1 - dpX0) <= dTolerance && i > 0)
                {
                    iCount = i;
                    return dpX1;
                }

                dpX0 = dpX1;
                dpX = dpX0;
                //check dfp value
                dfp = func(dpX);

                //maybe infinity. or NAN,just return NAN
                double dfd = fd(dpX);

                if (double.IsNaN(dfp) || double.IsNaN(dfd) || double.IsInfinity(dfp) || double.IsInfinity(dfd))
                {
                    break;
                }



                if (dfd == 0)
                {
                    //导数为0 无法计算切线 使用默认牛顿步进算法计算零点
                    break;
                }

                if (dfp == 0)
                {
                    //current dpX is the position of X we want to get
                    iCount = i;
                    return dpX;
                }
                dpX1 = dpX0 - (dfp / dfd);
                if (dpX1 < dMin || dpX1 > dMax)
                {
                    //x is not in window.
                    iCount = i;
                    return dpX1;
                }
            }
            iCount = i;
            return double.NaN;
        }
        //polling cross points in postion set and Sort point as the step from small to big;  calc old and enw value; update ValueText and ValuePos
        //all points in crossPoints.allPoints should be sorted
        private void BuildIntersectionShowPoints(Function func)
        {
            // Rebuilds the marker set for one partner from its sorted allPoints. Markers with an
            // open label (focus fill and a label box) whose x is in view are kept and moved. Every
            // other in-view value gets a new marker unless it lands less than half a marker width
            // right of the last new one. New markers are not added to the canvas here.
            if (!crossPoints.ContainsKey(func) || crossPoints[func].allPoints.Count == 0)
            {
                return;
            }
            double dXMin = funcAxis.GetXNegMinValue();
            double dXMax = funcAxis.GetXPosMaxValue();
            Dictionary<Point, IntersectionPoint> pointDic = new Dictionary<Point, IntersectionPoint>();
            foreach (KeyValuePair<Point, IntersectionPoint> kv in crossPoints[func].valuePoints)
            {
                if (kv.Value.EllipsePoint.Fill == kv.Value.FocusFuncBrush && kv.Value.ValueTextBox != null)
                {
                    if (kv.Key.X >= dXMin && kv.Key.X <= dXMax)
                    {
                        //calc all pos of point in the view
                        Point ptCoord = XYValueToXYCoord(kv.Key);
                        kv.Value.IntersectionPoint_UpdatePos(ptCoord);
                        pointDic.Add(kv.Key, kv.Value);
                    }
                }
            }

            LinkedList<IntersectionPoint> listIPoint = new LinkedList<IntersectionPoint>();
            //include those points which removed from focus func.
            double dThickMargin = IntersectionPoint.PointThick / 2;
            List<Point> crossPointValues = crossPoints[func].allPoints.Where(p => p.X >= dXMin && p.X <= dXMax).ToList();
            foreach (Point ptVal in crossPointValues)
            {
                if (pointDic.ContainsKey(ptVal))
                {
                    continue;
                }
                Point ptCoord = XYValueToXYCoord(ptVal);
                if (listIPoint.Count > 0)
                {
                    // Example with a PointThick of 10, so a margin of 5: values at canvas x 100,
                    // 103 and 106 give markers at 100 and 106, and 103 gets none though it stays
                    // in allPoints. Kept label markers do not take part in this spacing.
                    double dX_Last = listIPoint.Last.Value.PointPos.X;
                    if ((ptCoord.X - dX_Last) >= dThickMargin)
                    {
                        IntersectionPoint iPoint = new IntersectionPoint(ptCoord, ptVal, func);
                        iPoint.OnPointLabelShowEvent += OnPointLabelShowProcess;
                        listIPoint.AddLast(iPoint);
                        pointDic.Add(ptVal, iPoint);
                    }
                }
                else
                {
                    IntersectionPoint iPoint = new IntersectionPoint(ptCoord, ptVal, func);
                    iPoint.OnPointLabelShowEvent += OnPointLabelShowProcess;
                    listIPoint.AddLast(iPoint);
                    pointDic.Add(ptVal, iPoint);
                }

            }
            // Clearing the flag ends the forced rebuild that bNeedRepos requested.
            crossPoints[func].valuePoints = pointDic;
            crossPoints[func].bNeedRepos = false;
        }

        /// <summary>
        /// Returns the common X gap when at least five points are spaced with exactly equal gaps,
        /// otherwise NaN. Example: x 0, 2, 4, 6, 8 gives 2; moving the last to 8.5 gives NaN.
        /// Sorting builds a new list, so the caller's list keeps its order.
        /// </summary>
        private double CalculateFuncPeriod(List<Point> points)
        {
            if (points == null || points.Count < minPeriodDetectCount)
            {
                return double.NaN;
            }
            points = points.OrderBy(p => p.X).ToList();
            double dPeriod = points[1].X - points[0].X;
            for (int i = 0; i < points.Count - 1; i++)
            {
                double dStep = points[i + 1].X - points[i].X;
                if (dStep != dPeriod)
                {
                    dPeriod = double.NaN;
                    break;
                }
            }
            return dPeriod;
        }

        /// <summary>
        /// Cuts canvas-space samples into runs that lie within the axis height. A sample above or
        /// below is clamped just outside, written back into the given list, and closes the current
        /// run if that run holds at least two points; a run of one point stays open and continues
        /// into the next in-range samples. The last run is always appended, even when empty.
        /// </summary>
        private ArrayList splitPoints(List<Point> points)
        {
            List<Point> l = new List<Point>();
            ArrayList retArray = new ArrayList();
            double MaxHeight = funcAxis.AxisSize.Height;
            for (int i = 0; i < points.Count - 1; i++)
            {
                //ensure endpoint;
                if (points[i].Y < 0)
                {
                    points[i] = new Point(points[i].X, -defaultYExtend);
                }
                if (points[i].Y > MaxHeight)
                {
                    points[i] = new Point(points[i].X, MaxHeight + defaultYExtend);
                }

                double p1 = points[i].Y;
                double p2 = points[i + 1].Y;
                if (p1 < 0 || p1 > MaxHeight)
                {
                    //split
                    if (l.Count > 1)
                    {
                        retArray.Add(l);
                        l = new List<Point>();
                    }
                }
                else //no negative-positive or positive-negative location
                {
                    //within range
                    l.Add(points[i]);
                }
            }
            if (!retArray.Contains(l))
            {
                retArray.Add(l);
            }

            return retArray;
        }

        /// <summary>
        /// Adaptive sampling in value space on a linked list: splits the interval into segment
        /// parts, evaluates the interior points and compares each with the straight chord between
        /// the ends. If a point is off by more than yMaxDiff, or a part is wider than maxXInterval,
        /// and it is still wider than minXInterval, the points are inserted and each sub-interval
        /// is refined again.
        /// </summary>
        private void NestInterpolationCalculateValues(LinkedListNode<Point> leftpoint, LinkedListNode<Point> rightpoint, int segment,
                                      double minXInterval, double maxXInterval, double yMaxDiff)
        {
            double leftx = leftpoint.Value.X;
            double rightx = rightpoint.Value.X;
            double lefty = leftpoint.Value.Y;
            double righty = rightpoint.Value.Y;
            List<Point> pointsInterval = new List<Point>();

            // yd is the chord's rise per part; lefty then walks along the chord as each interior
            // point is checked against it.
            double xd = (rightx - leftx) / segment;
            double yd = (righty - lefty) / segment;

            for (int i = 1; i < segment; i++)
            {
                double px = leftx + i * xd;
                Point po = new Point(px, mathFunction(px));
                po = CheckPointCoord(po);
                pointsInterval.Add(po);
            }
            bool yExceed = false;
            foreach (Point p in pointsInterval)
            {
                //max up down
                lefty += yd;
                if (Math.Abs(p.Y - lefty) > yMaxDiff)
                {
                    yExceed = true;
                    break;
                }
            }

            //end
            if (xd > minXInterval && (yExceed || xd > maxXInterval))
            {
                // Widths above 10 get 10 parts, above 4 get 5, else 2. Example: [0, 100] with 10
                // parts gives width 10, so each gap is split into 5 parts of 2, then into 2 parts
                // of 1, where forced splitting stops.
                int nSegment = xd > 10 ? 10 : (xd > 4 ? 5 : 2);
                foreach (Point p in pointsInterval)
                {
                    LinkedListNode<Point> node = new LinkedListNode<Point>(p);
                    leftpoint.List.AddAfter(leftpoint, node);
                    NestInterpolationCalculateValues(leftpoint, node, nSegment, minXInterval, maxXInterval, yMaxDiff);
                    leftpoint = node;
                }
                NestInterpolationCalculateValues(leftpoint, rightpoint, nSegment, minXInterval, maxXInterval, yMaxDiff);
            }
        }

        /// <summary>
        /// Value-space counterpart of calfuncPoints: samples the visible x range adaptively, drops
        /// samples that lie outside the Y view along with both neighbours, thins to about
        /// maxValueCount and converts the rest to canvas points.
        /// </summary>
        private List<Point> CalculateFuncValues()
        {
            List<Point> pointValues = new List<Point>();

            LinkedList<Point> listVal = new LinkedList<Point>();
            //get all points cal list of set 
            double dXMin = funcAxis.GetXNegMinValue();
            double dXMax = funcAxis.GetXPosMaxValue();
            //just for point-Y to ensure the accuracy at the end of set
            double dYMin = funcAxis.GetYNegMinValue();
            double dYMax = funcAxis.GetYPosMaxValue();
            double yValMin = dYMin - yvalExpand;
            double yValMax = dYMax + yvalExpand;

            //unit Y val in every unit width pixel
            //use pixel as unit of h in RK44 algorithm
            double dval = funcAxis.XYUnitVal / funcAxis.XYAxisUnitWidth;

            double yCoordMax = funcAxis.AxisSize.Width;
            double xCoordMax = funcAxis.AxisSize.Height + yAxisExpand ;
            double yCoordMin = -yAxisExpand;

            Point pMinPoint = new Point(dXMin, mathFunction(dXMin));
            Point pMaxPoint = new Point(dXMax, mathFunction(dXMax));
            pMinPoint = CheckPointCoord(pMinPoint);
            pMaxPoint = CheckPointCoord(pMaxPoint);
            listVal.AddLast(pMinPoint);
            listVal.AddLast(pMaxPoint);
            NestInterpolationCalculateValues(listVal.First, listVal.Last, xDefaultSegment, xMinValStep, xMaxValStep, yDefaultMaxDiff);
            //if pre point and next point in hidden area. delete current point
            int lCount = listVal.Count;
            LinkedListNode<Point> preNode = listVal.First;
            // The walk stops at the second-to-last node. A node is removed only when it and both
            // neighbours lie outside the Y view, so a run that leaves the view keeps one outside
            // point at each end and the segment leading off the view remains.
            while (preNode.Next != null)
            {
                Point p1 = preNode.Value;
                if (p1.Y > dYMax || p1.Y < dYMin)
                {
                    if ((preNode.Previous != null && (preNode.Previous.Value.Y > dYMax || preNode.Previous.Value.Y < dYMin))
                        && (preNode.Next != null && (preNode.Next.Value.Y > dYMax || preNode.Next.Value.Y < dYMin)))
                    {
                        preNode = preNode.Next;
                        listVal.Remove(preNode.Previous);
                    }
                    else
                    {
                        preNode = preNode.Next;
                    }

                }
                else
                {
                    preNode = preNode.Next;
                }

            }
            int allCount = listVal.Count;
            if (listVal.Count > maxValueCount)
            {
                double ratio = (double)listVal.Count / maxValueCount;
                // Where reads pointValues.Count while AddRange is filling the list, so each kept
                // index must exceed the count so far times ratio. Example: 80000 samples give
                // ratio 2, and indices 1, 3, 5 and so on are kept, about every second sample.
                pointValues.AddRange(listVal.Where((point, i) => i > pointValues.Count * ratio));
            }
            else
            {
                pointValues.AddRange(listVal);
            }
            listVal.Clear();
            for (int i = 0; i < pointValues.Count; i++)
            {
                pointValues[i] = XYValueToXYCoord(pointValues[i]);
            }
            return pointValues;
        }

        /// <summary>
        /// Replaces a non-finite y with a finite value outside the canvas: −∞ becomes −10, and +∞
        /// and NaN become height + 10, so later steps treat the sample as off view. Finite values
        /// pass through unchanged.
        /// </summary>
        Point CheckPointCoord(Point p)
        {
            double yCoordMax = funcAxis.AxisSize.Height;

            if (double.IsNegativeInfinity(p.Y))
            {
                return new Point(p.X, -defaultYExtend);
            }
            else if (double.IsPositiveInfinity(p.Y))
            {
                return new Point(p.X, yCoordMax + defaultYExtend);
            }
            else if (double.IsNaN(p.Y))
            {
                return new Point(p.X, yCoordMax + defaultYExtend);
            }
            return p;
        }
        //level step
        void CalPointsBetweenXPoints(LinkedListNode<Point> pLeftNode, LinkedListNode<Point> pRightNode, int segment,
                                      double xMinPosStep, double xPosMaxStep, double yPosDiff)
        {
            // Same refinement as NestInterpolationCalculateValues, but X is a canvas pixel column
            // that is converted to a value, evaluated and converted back to a canvas Y. The chord
            // test reads the maxYAxisDiff field (0.05 px), and parts are 10, 5 or 2 for widths
            // above 20, above 4, or less.
            List<Point> normalPoints = new List<Point>();

            double xWidth = funcAxis.AxisSize.Width;
            double yHeight = funcAxis.AxisSize.Height;

            double l_x = pLeftNode.Value.X;
            double r_x = pRightNode.Value.X;
            //ensure postion set range
            double minPos = funcAxis.GetXNegMinValue();
            double maxPos = funcAxis.GetXPosMaxValue();
            double xd = (r_x - l_x) / segment;
            double yd = (pRightNode.Value.Y - pLeftNode.Value.Y) / segment;
            //first calc values:
            for (int i = 1; i < segment; i++)
            {
                double pX = l_x + xd * i;
                Point normalPoint = new Point(pX, YValueToYCoord(mathFunction(XCoordToXValue(pX))));
                normalPoint = CheckPointCoord(normalPoint);
                normalPoints.Add(normalPoint);
            }
            bool yExceed = false;
            double lastY = pLeftNode.Value.Y;
            foreach (Point p in normalPoints)
            {
                //max up down
                lastY = lastY + yd;
                if (Math.Abs(p.Y - lastY) > maxYAxisDiff)
                {
                    yExceed = true;
                    break;
                }
            }

            //end
            if (xd > xMinPosStep && (yExceed || xd > xPosMaxStep))
            {
                // Example: an 800-pixel axis with 10 parts gives 80 px steps, split by 10 into 8
                // px, by 5 into 1.6 px and by 2 into 0.8 px. Below 1 px, splitting continues only
                // where the curve bends more than 0.05 px from its chord.
                int nSegment = xd > 20 ? 10 : (xd > 4 ? 5 : 2);
                foreach (Point p in normalPoints)
                {
                    LinkedListNode<Point> node = new LinkedListNode<Point>(p);
                    pLeftNode.List.AddAfter(pLeftNode, node);
                    
                    CalPointsBetweenXPoints(pLeftNode, node, nSegment, xMinPosStep, xPosMaxStep, maxYAxisDiff);
                    pLeftNode = node;
                }
             
                CalPointsBetweenXPoints(pLeftNode, pRightNode, nSegment, xMinPosStep, xPosMaxStep, maxYAxisDiff);
            }
        }

        /// <summary>
        /// Samples the curve across the canvas width, or across [dStart, dEnd] when dStart &lt;
        /// dEnd, and returns canvas points. After refinement it drops runs of hidden samples, thins
        /// to about iMaxFuncPointCount, removes the two end samples, stores the result in
        /// functionPointsList and refreshes the X-axis intersections with zoom forced.
        /// </summary>
        private List<Point> calfuncPoints(double dStart = 0, double dEnd = 0)
        {
            List<Point> pointRet = new List<Point>();

            LinkedList<Point> listVal = new LinkedList<Point>();

            double dXMin = XCoordToXValue(0);
            double dXMax = XCoordToXValue(funcAxis.AxisSize.Width);
            if (dStart < dEnd)
            {
                dXMin = dStart;
                dXMax = dEnd;
            }

            Point pMinPoint = new Point(XValueToXCoord(dXMin), YValueToYCoord(mathFunction(dXMin)));
            Point pMaxPoint = new Point(XValueToXCoord(dXMax), YValueToYCoord(mathFunction(dXMax)));
            pMinPoint = CheckPointCoord(pMinPoint);
            pMaxPoint = CheckPointCoord(pMaxPoint);
            listVal.AddFirst(pMinPoint);
            listVal.AddLast(pMaxPoint);
            LinkedListNode<Point> leftNode = listVal.First;
            LinkedListNode<Point> rightNode = listVal.First.Next;
            CalPointsBetweenXPoints(leftNode, rightNode, defaultSegment, minXAxisPosStep, maxXAxisPosStep, maxYAxisDiff);
            //if pre point and next point in hidden area. delete current point
            LinkedListNode<Point> preNode = listVal.First;
            double yMax = funcAxis.AxisSize.Height;
            // Hidden here means above the axis height or below 0 in canvas Y; the removal rule is
            // the same as in CalculateFuncValues.
            while (preNode.Next != null)
            {
                Point p1 = preNode.Value;
                if (p1.Y > yMax || p1.Y < 0)
                {
                    if ((preNode.Previous != null && (preNode.Previous.Value.Y > yMax || preNode.Previous.Value.Y < 0))
                        && (preNode.Next != null && (preNode.Next.Value.Y > yMax || preNode.Next.Value.Y < 0)))
                    {
                        preNode = preNode.Next;
                        //if is max point or min point
                        if (preNode.Previous != null)
                            listVal.Remove(preNode.Previous);
                    }
                    else
                    {
                        preNode = preNode.Next;
                    }

                }
                else
                {
                    preNode = preNode.Next;
                }

            }
            if (listVal.Count > iMaxFuncPointCount)
            {
                double ratio = (double)listVal.Count / iMaxFuncPointCount;
                // Same thinning as in CalculateFuncValues: with 20000 samples and a cap of 10000,
                // indices 1, 3, 5 and so on remain.
                pointRet.AddRange(listVal.Where((point, i) => i > pointRet.Count * ratio));
            }
            else
            {
                pointRet.AddRange(listVal);
            }
            // Removal is by value and takes the first equal point, so an end sample is dropped
            // only if it survived thinning.
            pointRet.Remove(pMinPoint);
            pointRet.Remove(pMaxPoint);
            listVal.Clear();
            functionPointsList = pointRet;
            // Requires funcAxis, which VirtualDrawFunctionPath sets before it calls here.
            CalculateFunctionXAxisIntersectionPoints(true);
            return pointRet;
        }

        /// <summary>
        /// Pool worker: dPara holds the x minimum, the x maximum and an output list, and the
        /// computed canvas points are appended to that list.
        /// </summary>
        private void calcWrap(object dPara)
        {
            List<object> paraList = dPara as List<object>;
            double xmin = (double)paraList[0];
            double xmax = (double)paraList[1];
            List<Point> outP = paraList[2] as List<Point>;
            List<Point> outRet = calfuncPoints(xmin, xmax);
            outP.AddRange(outRet);
        }

        /// <summary>
        /// Splits the visible x range into eight equal slices, queues one calcWrap per slice on the
        /// thread pool, polls until the available worker count equals the maximum, then
        /// concatenates the slices in x order. SetMaxThreads changes the pool limit for the whole
        /// process.
        /// </summary>
        private List<Point> CalculateFunctionGraphValuesInThread()
        {
            List<Point> pRetPoints = new List<Point>();

            double dXMin = funcAxis.GetXNegMinValue();
            double dXMax = funcAxis.GetXPosMaxValue();
            int iMaxThreads = 8;
            ThreadPool.SetMaxThreads(iMaxThreads, iMaxThreads);
            // Example: a view of [-8, 8] gives slices of width 2: [-8, -6], [-6, -4] and so on up
            // to [6, 8].
            double dsegment = (dXMax - dXMin) / 8;
            ArrayList wObjList = new ArrayList();
            for (int i = 0; i < iMaxThreads; i++)
            {
                double xMinSeg = dXMin + i * dsegment;
                double xMaxSeg = dXMin + (i + 1) * dsegment;
                List<Object> paraList = new List<Object>();
                paraList.Add(xMinSeg);
                paraList.Add(xMaxSeg);
                List<Point> retPoints = new List<Point>();
                paraList.Add(retPoints);
                wObjList.Add(paraList);
                ThreadPool.QueueUserWorkItem(calcWrap, paraList);
            }

            //when calculated. thread will end
            while (true)
            {
                int maxCount, availableCount;
                ThreadPool.GetMaxThreads(out maxCount, out availableCount);
                int curCount;
                ThreadPool.GetAvailableThreads(out curCount, out availableCount);
                if (maxCount- curCount == 0)
                {
                    break;
                }
            }
            foreach (List<Object> l in wObjList)
            {
                List<Point> getPoints = l[2] as List<Point>;
                pRetPoints.AddRange(getPoints);
            }
            return pRetPoints;
        }
    }

}
