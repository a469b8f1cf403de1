/*
 * Keeps the list of plotted functions together with one shared Axis and the Canvas that both draw
 * on, and coordinates their setup, drawing, zoom, removal and selection. FuncMgr_Init finds or
 * creates the named canvas, wires each function's callbacks back to this manager, computes the
 * paths and then attaches the axis. Drawing itself happens in FuncMgr_DrawFuncs and
 * FuncMgr_FuncZoom. The selected function is held in curMathFunc and passed to every path and
 * intersection computation. Removing a function also strips its intersection points from every
 * function in the list.
 */
using HelixToolkit.Wpf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TalmeRen.Extension.Controls.MathFunction
{
    public class FuncManager
    {
        public delegate void FuncMouseEnterLeave(string szFuncName, bool bEnter);

        private List<Function> funcCollection;
        private Axis funcAxis;
        private Canvas functionCanvas;

        public List<Function> FuncsList
        {
            get
            {
                return this.funcCollection;
            }
        }

        public Axis FunctionAxis
        {
            get
            {
                return this.funcAxis;
            }
            set
            {
                this.funcAxis = value;
            }
        }


        [JsonIgnore]
        public FuncManager.FuncMouseEnterLeave onFuncMouseEnterLeave;

        [JsonIgnore]
        public Canvas FuncCanvas
        {
            get
            {
                return this.functionCanvas;
            }
        }
        /// <summary>
        /// Function currently selected, or null; it is set only by the selection callback and
        /// cleared when that function is removed.
        /// </summary>
        private Function curMathFunc = null;
        // default math funcion canvas name whithin "ScreenView" control
        private string canvasName = "funcGraphic";
        /// <summary>
        /// A function whose FuncXMLString equals this empty-edit marker is skipped during
        /// FuncMgr_Init.
        /// </summary>
        [JsonIgnore]
        private string szEditNull = "<MainModel><InsertModel></InsertModel></MainModel>";
        public FuncManager()
        {
            this.funcCollection = new List<Function>();
        }
        /// Virtual calculate Func plotting points before draw
        /// <summary>
        /// Function init
        /// </summary>
        /// <param name="mv">math virtul canvas</param>
        public void FuncMgr_Init(Canvas mv, Enums.EditMode editMode)
        {
            // The actual size is read before the axis is made, so the control should already be
            // laid out; a zero size makes every axis dimension zero and the axis draws nothing.
            var canvasWidth = mv.ActualWidth;
            var canvasHeight = mv.ActualHeight;
            // Create Func Canvas
            var canvas = mv.FindName(canvasName);
            if (canvas == null)
            {
                this.functionCanvas = new Canvas();
                this.functionCanvas.Focusable = true;
                this.functionCanvas.Name = canvasName;
                mv.Children.Add(this.functionCanvas);
                // Registering the name is what lets the next FindName return this canvas.
                mv.RegisterName(canvasName, this.functionCanvas);
            }
            else
            {
                this.functionCanvas = canvas as Canvas;
                this.functionCanvas.Children.Clear();
            }

            // An existing axis, such as one set through FunctionAxis after Clone, keeps its
            // geometry and is not resized to this canvas.
            if (this.funcAxis == null)
            {
                this.funcAxis = new Axis(canvasWidth, canvasHeight);
            }

            if (this.funcCollection == null)
            {
                this.funcCollection = new List<Function>();
            }
            else
            {
                // Virtual Plotting
                // init function's canvas
                foreach (var function in funcCollection)
                {
                    if (function.FuncXMLString.Equals(this.szEditNull))
                    {
                        continue;
                    }
                    // Each function is cleared, pointed at the shared canvas and wired to this
                    // manager before its path is computed against the axis.
                    function.FuncClear();
                    function.ThisFuncCanvas = this.functionCanvas;
                    function.OnFuncCalcIntersectionPoints = new Function.FuncCalcIntersectionPoints(this.Func_OnFuncCalcIntersectionPoints);
                    function.OnFuncSelectedEvent = new Function.FuncSelectedEvent(this.Func_OnFuncSelectedChanged);
                    function.OnFuncPathMouseEnterLeave = new Function.FuncPathMouseEnterLeave(this.Func_OnFuncPathMouseEnterLeave);
                    if (function.mathFunction == null)
                    {
                        function.CreateFunc();
                    }
                    function.VirtualDrawFunctionPath(funcAxis, curMathFunc);
                }
            }

            // The axis is attached and its shapes built after the functions, but DrawAxis is not
            // called here; axis shapes appear after FuncMgr_FuncZoom or a caller's DrawAxis.
            this.funcAxis.AxisSetCanvas(functionCanvas);
            this.funcAxis.VirtualDrawAxis();
        }

        /// <summary>
        /// Func draw 
        /// </summary>
        /// <param name="func">not null draw func only </param>
        public void FuncMgr_DrawFuncs(Function func = null)
        {
            // A given function is drawn alone, without the zoom refresh; otherwise every function
            // with math text is drawn and then refreshed against the current selection.
            if (func != null)
            {
                func.FunctionDrawFunc();
            }
            else
            {
                foreach (var function in funcCollection)
                {
                    if (string.IsNullOrEmpty(function.FuncMathString))
                    {
                        continue;
                    }
                    function.FunctionDrawFunc();
                    function.FunctionZoomRefreshShow(this.curMathFunc);
                }
            }
        }

        /// <summary>
        /// add new function 
        /// </summary>
        /// <param name="func">new function</param>
        public void FuncMgr_AddFunction(Function func)
        {
            // A function without math text is still added to the list but gets no callbacks or
            // path.
            if (!string.IsNullOrEmpty(func.FuncMathString))
            {
                func.OnFuncSelectedEvent = new Function.FuncSelectedEvent(this.Func_OnFuncSelectedChanged);
                func.OnFuncCalcIntersectionPoints = new Function.FuncCalcIntersectionPoints(this.Func_OnFuncCalcIntersectionPoints);
                func.OnFuncPathMouseEnterLeave = new Function.FuncPathMouseEnterLeave(this.Func_OnFuncPathMouseEnterLeave);
                func.VirtualDrawFunctionPath(funcAxis, this.curMathFunc);
            }
            this.funcCollection.Add(func);
        }

        /// <summary>
        /// 通过名字移除函数
        /// </summary>
        /// <param name="szFuncName"></param>
        public void FuncMgr_RemoveFunctionByName(string szFuncName)
        {
            // The loop must stop after a removal, because removal changes the list being
            // enumerated.
            foreach (Function function in this.funcCollection)
            {
                if (function.FuncName == szFuncName)
                {
                    this.FuncMgr_RemoveFunctionByFunction(function);
                    break;
                }
            }
        }

        /// <summary>
        /// 通过Func移除函数
        /// </summary>
        /// <param name="func"></param>
        public void FuncMgr_RemoveFunctionByFunction(Function func)
        {
            // Order: remove its graphics, drop intersection points that refer to it from every
            // function, clear the selection if it was selected, then take it out of the list. A
            // function not in the list is ignored.
            if (this.funcCollection.Contains(func))
            {
                func.FunctionRemoveFunc();
                foreach (var f in this.funcCollection)
                {
                    f.FuncionRemoveIntersectionPointsByFunc(func);
                }
                if (func == this.curMathFunc)
                    this.curMathFunc = null;
                this.funcCollection.Remove(func);
            }
        }

        public void FuncMgr_ClearFunction()
        {
            // ToList iterates over a copy, so removing items inside the loop does not break
            // enumeration.
            foreach (var f in this.funcCollection.ToList())
            {
                this.FuncMgr_RemoveFunctionByFunction(f);
            }
        }

        public void FuncMgr_FuncZoom(bool bZoomin)
        {
            //action
            if (!this.funcAxis.ZoomGrid(bZoomin))
            {
                return;
            }
            else
            {
                functionCanvas.Children.Clear();
                foreach (var function in funcCollection)
                {
                    if (string.IsNullOrEmpty(function.FuncMathString))
                    {
                        continue;
                    }
                    function.VirtualDrawFunctionPath(funcAxis, curMathFunc);
                }


                this.FunctionAxis.DrawAxis();
                // 网格缩放时重新计算Func
                this.FuncMgr_DrawFuncs(null);

                // 曲线控制点缩放
                if (this.curMathFunc != null)
                {
                    // Intersection points of the selected function are recomputed for the new
                    // scale and then repositioned.
                    this.curMathFunc.CalculateIntersectionPoints(funcCollection, curMathFunc, true);
                    this.curMathFunc.FunctionZoomProcessIntersectionPoints();
                }
            }
        }

        /// <summary>
        /// Returns false when no function with that name has math text; otherwise returns
        /// FunctionShowToggle's result.
        /// </summary>
        public bool FuncMgr_ShowToggleByName(string szFuncName)
        {
            bool bRet = false;
            foreach (Function function in this.funcCollection)
            {
                if (szFuncName == function.FuncName && !string.IsNullOrEmpty(function.FuncMathString))
                {
                    bRet = function.FunctionShowToggle(this.curMathFunc);
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the first function with that name, or null; adding does not check for duplicate
        /// names, so later ones with the same name are not found here.
        /// </summary>
        public Function FuncMgr_CheckFuncExistByName(string szFuncName)
        {
            Function func = null;

            foreach (Function function in this.funcCollection)
            {
                if (function.FuncName == szFuncName)
                {
                    func = function;
                    break;
                }
            }

            return func;
        }

        /// <summary>
        /// Does nothing when the name is missing or the function has no math text.
        /// </summary>
        public void FuncMgr_FocusFunctionByName(string szFuncName, bool bFocus)
        {
            foreach (Function function in this.funcCollection)
            {
                if (function.FuncName == szFuncName && !string.IsNullOrEmpty(function.FuncMathString))
                {
                    function.Function_FocusGraph(bFocus);
                    break;
                }
            }
        }

        /// <summary>
        /// Names in list order, including functions without math text.
        /// </summary>
        public List<string> FuncMgr_GetFuncNameList()
        {
            List<string> lstName = new List<string>();
            foreach (var f in this.funcCollection)
            {
                lstName.Add(f.FuncName);
            }

            return lstName;
        }

        /// <summary>
        /// True only if the first function with that name has math text.
        /// </summary>
        public bool FuncMgr_CheckFuncIsValidFuncByName(string szFuncName)
        {
            bool bRet = false;
            foreach (Function function in this.funcCollection)
            {
                if (function.FuncName == szFuncName)
                {
                    if (string.IsNullOrEmpty(function.FuncMathString))
                    {
                        bRet = false;
                    }
                    else
                    {
                        bRet = true;
                    }
                    break;
                }
            }

            return bRet;
        }

        private void Func_OnFuncSelectedChanged(Function function)
        {
            // The return value is taken as the function's selection state after the call. When it
            // is selected, the previous selection gets the same call, so curMathFunc tracks a
            // single function.
            bool bSelected = function.FunctionSelectUnSelect(false);
            if (bSelected)
            {
                if (this.curMathFunc != null && this.curMathFunc != function)
                {
                    // 置为非选中,这里Func内部有数据设置
                    this.curMathFunc.FunctionSelectUnSelect(false);
                }
                this.curMathFunc = function;
            }
            else
            {
                if (this.curMathFunc == function)
                    this.curMathFunc = null;
            }
        }

        private void Func_OnFuncCalcIntersectionPoints(Function func)
        {
            // Intersections are computed against all functions, with the current selection passed
            // along.
            func.CalculateIntersectionPoints(funcCollection, this.curMathFunc, false);
        }

        private void Func_OnFuncPathMouseEnterLeave(string szFuncName, bool bEnter)
        {
            // Forwards hover events from a function's path to the outside listener, if one is set.
            if (null != onFuncMouseEnterLeave)
            {
                onFuncMouseEnterLeave(szFuncName, bEnter);
            }
        }

        public FuncManager Clone()
        {
            // Copies only the axis and the functions with math text; the copy has no canvas until
            // FuncMgr_Init, which also wires each function to the new manager.
            var funcMgr = new FuncManager();
            funcMgr.FunctionAxis = this.FunctionAxis.Clone();
            foreach (var function in this.funcCollection)
            {
                if (string.IsNullOrEmpty(function.FuncMathString))
                {
                    continue;
                }
                var func = function.Clone();
                funcMgr.FuncsList.Add(func);
            }
            return funcMgr;
        }
        #region Test
        private void FuncMgr_VirtualDrawFunc()
        {
            // Caps the thread pool at one worker and one I/O thread per function. It then queues
            // each path computation with a list holding the axis and the current selection, in
            // that order, as its state.
            System.Threading.ThreadPool.SetMaxThreads(funcCollection.Count, funcCollection.Count);
            foreach (var function in funcCollection)
            {
                if (string.IsNullOrEmpty(function.FuncMathString))
                {
                    continue;
                }
                List<Object> lstInfo = new List<object>();
                lstInfo.Add(funcAxis);
                lstInfo.Add(this.curMathFunc);
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(function.VirtualDrawFunctionPath), lstInfo);
            }
        }

        /// <summary>
        /// TestFunc
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private Point funcSqure(double x)
        {
            // x = 1 gives 1 - 3 + 4 = 2.
            double y = x * x - 3 * x + 4;
            return new Point(x, y);
        }

        private Point funcLine(double x)
        {
            // x = 1 gives 0.5 + 0.25 = 0.75.
            double y = x / 2 + 0.25;
            return new Point(x, y);
        }

        private Point funcSin(double x)
        {
            // Argument in radians: x = π/2 gives 1.
            double y = Math.Sin(x);
            return new Point(x, y);
        }

        private Point funcLog(double x)
        {
            // Base-2 logarithm: x = 8 gives 3; x = 0 gives negative infinity and x < 0 gives NaN.
            var y = Math.Log(x, 2);
            return new Point(x, y);
        }

        private Point funcPow(double x)
        {
            // x = 3 gives 8.
            double y = Math.Pow(2, x);
            return new Point(x, y);
        }

        private Point funcPowRevert(double x)
        {
            // Reciprocal: x = 4 gives 0.25, and x = 0 gives positive infinity.
            double y = Math.Pow(x, -1);
            return new Point(x, y);
        }
        #endregion Test
    }
}
