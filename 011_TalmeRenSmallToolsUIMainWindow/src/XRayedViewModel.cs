/*
 * Holds the lens rectangle and layer selection that XRayed binds to, raising PropertyChanged on
 * each change. NewBrushZIndex rebuilds ZIndexDic from the RectList entries that intersect the
 * lens, numbering them 1, 2, 3 in key order, and ZIndex names the current key. Changing ZIndex
 * calls the SetLayer callback so the window swaps its visual. The up and down commands step ZIndex
 * through the dictionary keys, then ask the owning window, held weakly, to raise an event for
 * other windows on its dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TalmeRen.SmallTools.UI.MainWindow
{
    public class XRayedViewModel : INotifyPropertyChanged
    {

        private double top;

        public double Top
        {
            get { return top; }
            set
            {
                this.top = value;
                
                RaisePropertyChanged("Top");


            }
        }
        private double left;

        public double Left
        {
            get { return left; }
            set 
            { 
                this.left = value;

                RaisePropertyChanged("Left");
            }
        }

        private double width;

        public double Width
        {
            get { return width; }
            set 
            { 
                this.width = value;
                RaisePropertyChanged("Width");
            }
        }
        private double height;

        public double Height
        {
            get { return height; }
            set 
            {
                this.height = value; 
                RaisePropertyChanged("Height");
            }
        }


        public  Action SetLayer { get; set; }
        private int zIndex;

        /// <summary>
        /// SetLayer runs and ZIndex is raised only on a real change, but ShowZIndex is raised on
        /// every set.
        /// </summary>
        public int ZIndex
        {
            get { return zIndex; }
            set 
            {
                if(zIndex!=value)
                {
                    zIndex = value;
                    SetLayer?.Invoke();
                    RaisePropertyChanged("ZIndex");
                }
                
                RaisePropertyChanged("ShowZIndex");
            }
        }

        /// <summary>
        /// Highest position number, which equals the count of intersecting layers because positions
        /// are assigned 1 to n; 0 when there are none.
        /// </summary>
        public int AllZIndex
        {
            get
            {
                if(ZIndexDic==null|| !ZIndexDic.Any())
                {
                    return 0;
                }

                return ZIndexDic.Values.Max();
            }
        }

        /// <summary>
        /// 1-based position of the current key. For example, keys 5 and 9 intersecting give {5:1,
        /// 9:2}, so ZIndex 9 shows 2. Returns 0 when ZIndex is not among them.
        /// </summary>
        public int ShowZIndex
        {
            get
            {
                if (ZIndexDic == null || !ZIndexDic.Any()|| !ZIndexDic.ContainsKey(ZIndex))
                {
                    return 0;
                }

                return ZIndexDic[ZIndex];
            }
        }


        public Point OffsetVector { get; set; }

        /// <summary>
        /// Lens rectangle minus OffsetVector on both axes, used for the intersection test in
        /// NewBrushZIndex.
        /// </summary>
        public Rect GetRect
        {
            get
            {
                return new Rect(left-OffsetVector.X,top-OffsetVector.Y, width, height);
            }
        }
        public Dictionary<int, Rect> RectList { get; set; }

        public Dictionary<int, int> ZIndexDic { get; set; }

        public ICommand UpLayerCommand { get; set; }
        public ICommand DownLayerCommand { get; set; }

        /// <summary>
        /// Weak, so the model does not keep its window alive; the commands skip the event once the
        /// window is gone.
        /// </summary>
        WeakReference<XRayed> wr_originalSource = new WeakReference<XRayed>(null);
        /// <summary>
        /// Parameter order is top, then left. ZIndexDic starts empty, so neither command can
        /// execute until NewBrushZIndex fills it.
        /// </summary>
        public XRayedViewModel(XRayed win,Dictionary<int,Rect> paramRectList,double paramTop,double paramLeft,double paramWidth,double paramHeight,Action paramSetLayer, Point paramOffsetVector)
        {
            wr_originalSource.SetTarget(win);
            UpLayerCommand = new RelayCommand(UpLaylerExecuted, UpLayerCanExecuted);
            DownLayerCommand = new RelayCommand(DownLayerExecuted, DownLayerCanExecuted);

            SetLayer = paramSetLayer;
            ZIndexDic = new Dictionary<int, int>();

            RectList = paramRectList;

            Width = paramWidth; Height = paramHeight;
            Left = paramLeft; Top = paramTop;
            OffsetVector = paramOffsetVector;

        }

        /// <summary>
        /// Down is enabled while some key is smaller than ZIndex; an empty dictionary disables it.
        /// </summary>
        private bool DownLayerCanExecuted(object obj)
        {
            if (ZIndexDic != null && ZIndexDic.Any())
            {
                return ZIndexDic.Keys.Min() < ZIndex;
            }

            return false;
        }

        /// <summary>
        /// Steps ZIndex to the previous key in enumeration order, or to the smallest key when
        /// ZIndex is absent. It then raises XRayedDownLayerEvent through the window on that
        /// window's dispatcher thread.
        /// </summary>
        private void DownLayerExecuted(object obj)
        {
            if (ZIndexDic != null && ZIndexDic.Any())
            {
                if (ZIndexDic.ContainsKey(ZIndex))
                {
                    List<int> zIndexList = new List<int>(ZIndexDic.Keys);
                    int index = zIndexList.IndexOf(ZIndex);
                   
                        if (index - 1 >= 0)
                        {
                            ZIndex = zIndexList[index - 1];
                        }
                    
                }
                else
                {
                    ZIndex = ZIndexDic.Keys.Min();
                }
            }
            XRayed obj_xray = null;
            if (wr_originalSource.TryGetTarget(out obj_xray))
            {
                obj_xray.Dispatcher.Invoke(()=> {
                    obj_xray.InvokeToolbarVMEvent("XRayedDownLayerEvent", null);
                });
            }

           
        }

        /// <summary>
        /// Up is enabled while some key is larger than ZIndex.
        /// </summary>
        private bool UpLayerCanExecuted(object obj)
        {
            if (ZIndexDic != null && ZIndexDic.Any())
            {
                return ZIndexDic.Keys.Max() > ZIndex;
            }

            return false;
        }

        /// <summary>
        /// Same as the down step but toward the next key; an absent ZIndex jumps to the largest
        /// key.
        /// </summary>
        private void UpLaylerExecuted(object obj)
        {
            if (ZIndexDic != null && ZIndexDic.Any())
            {
                if (ZIndexDic.ContainsKey(ZIndex))
                {
                    List<int> zIndexList = new List<int>(ZIndexDic.Keys);
                    int index = zIndexList.IndexOf(ZIndex);
                    if (index + 1 < zIndexList.Count)
                    {
                        ZIndex = zIndexList[index + 1];
                    }
                }
                else
                {
                    ZIndex = ZIndexDic.Keys.Max();
                }
            }
            XRayed obj_xray = null;
            if (wr_originalSource.TryGetTarget(out obj_xray))
            {
                obj_xray.Dispatcher.Invoke(() => {
                    obj_xray.InvokeToolbarVMEvent("XRayedUpLayerEvent", null);
                });
            }
        }

        /// <summary>
        /// Called from SetViewBox on every lens change. ZIndex is kept if its rectangle still meets
        /// the lens; otherwise it moves to the smallest intersecting key, and it is left alone when
        /// nothing intersects. A null or empty RectList leaves ZIndexDic as it was.
        /// </summary>
        public void NewBrushZIndex()
        {
            if(RectList!=null&&RectList.Any())
            {
                
                ZIndexDic.Clear();
                foreach (var item in RectList.Keys.OrderBy(s=>s))
                {
                    if(RectList[item].IntersectsWith(GetRect))
                    {
                        // Values count up from 1 because keys are visited in ascending order.
                        ZIndexDic.Add(item, ZIndexDic.Any() ? ZIndexDic.Values.Max() + 1 : 1);
                    }
                }

                if(!RectList.ContainsKey(ZIndex)|| !RectList[ZIndex].IntersectsWith(GetRect))
                {
                    if(ZIndexDic.Any())
                    {
                        ZIndex = ZIndexDic.Keys.Min();
                    }
                }
            }
            RaisePropertyChanged("ShowZIndex");
            RaisePropertyChanged("AllZIndex");
        }



        #region Implement INotifyPropertyChanged 
        /// <summary> 
        /// Property Changed for Two way data binding
        /// </summary> 
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary> 
        /// Property Changed for Two way data binding
        /// </summary> 
        /// 
        /// <param name="propertyName"></param> 
        public void RaisePropertyChanged(string propertyName)
        {
            
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
