/*
 * Describes a writing-curtain element that holds a list of ink strokes. Each StrokeElement keeps
 * its own ID, layer, placement, colours and WPF ink data in DrawingAttributes and StylusPoints.
 * SWCurtain owns the list and deep-copies it in Clone, so a copy's strokes can change
 * independently of the original's. ConvertRatio rescales only the curtain's horizontal position
 * and width, leaving Y, height and the strokes untouched.
 */
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Input;

namespace TalmeRen.Entity.Elements.WritingPaper
{
    /// <summary>
    /// Not an SWElement; strokes exist only inside a curtain's LstStroke.
    /// </summary>
    public class StrokeElement : NotificationObject
    {
        private Guid id;
        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        private int zIndex;

        public int ZIndex
        {
            get { return zIndex; }
            set { zIndex = value; RaisePropertyChanged("ZIndex"); }
        }

        private double opacity;
        /// <summary>
        /// 不透明度（透明度 = 1 - 不透明度）
        /// </summary>
        public double Opacity
        {
            get { return opacity; }
            set { opacity = value; RaisePropertyChanged("Opacity"); }
        }

        private double x;
        /// <summary>
        /// 横坐标
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; RaisePropertyChanged("X"); }
        }

        private double y;
        /// <summary>
        /// 纵坐标
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = value; RaisePropertyChanged("Y"); }
        }

        private double width;
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get { return width; }
            set { width = value; RaisePropertyChanged("Width"); }
        }

        private double height;
        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {
            get { return height; }
            set { height = value; RaisePropertyChanged("Height"); }
        }

        private double rotate;
        /// <summary>
        /// 旋转角度
        /// </summary>
        public double Rotate
        {
            get { return rotate; }
            set { rotate = value; RaisePropertyChanged("Rotate"); }
        }

        private string fillColor;
        /// <summary>
        /// 填充样式
        /// </summary>
        public string FillColor
        {
            get { return fillColor; }
            set { fillColor = value; RaisePropertyChanged("FillColor"); }
        }

        private string strokeColor;
        /// <summary>
        /// 描边样式
        /// </summary>
        public string StrokeColor
        {
            get { return strokeColor; }
            set { strokeColor = value; RaisePropertyChanged("StrokeColor"); }
        }

        private int strokeThickness;
        /// <summary>
        /// 描边粗细
        /// </summary>
        public int StrokeThickness
        {
            get { return strokeThickness; }
            set { strokeThickness = value; RaisePropertyChanged("StrokeThickness"); }
        }

        private DrawingAttributes drawingAttributes;
        public DrawingAttributes DrawingAttributes
        {
            get { return drawingAttributes; }
            set { drawingAttributes = value; }
        }
        private StylusPointCollection stylusPoints;
        public StylusPointCollection StylusPoints
        {
            get { return stylusPoints; }
            set { stylusPoints = value; }
        }

        /// <summary>
        /// DrawingAttributes and StylusPoints are left null here, so both must be assigned before
        /// Clone is called, because Clone calls Clone on each.
        /// </summary>
        public StrokeElement()
        {
            ID = Guid.NewGuid();
            Opacity = 1;
            FillColor = "#dbe6f4";
            StrokeColor = "#000000";
        }

        public StrokeElement Clone(bool newID = true)
        {
            // The shallow copy would share the ink objects with the original; cloning them keeps
            // edits to one stroke's points or attributes from showing up in the other.
            StrokeElement newEle = this.MemberwiseClone() as StrokeElement;
            newEle.DrawingAttributes = DrawingAttributes.Clone();
            newEle.StylusPoints = StylusPoints.Clone();
            if (newID)
                newEle.ID = System.Guid.NewGuid();
            return newEle;
        }
    }

    public class SWCurtain : SWElement
    {
        #region "属性"
        /// <summary>
        /// The LstStroke setter can replace the list, but it must not be set to null, because Clone
        /// enumerates it.
        /// </summary>
        private List<StrokeElement> lstStroke;
        /// <summary>
        /// 笔画集合
        /// </summary>
        public List<StrokeElement> LstStroke
        {
            get { return lstStroke; }
            set { lstStroke = value; }
        }
        #endregion

        public SWCurtain()
        {
            this.StrTypeName = "幕布";
            this.SwElementType = SWElementType.WRITINGCURTAIN;

            lstStroke = new List<StrokeElement>();

            // SWElementFactory.Create replaces this ID with another new one.
            ID = Guid.NewGuid();
        }

        public override SWElement Clone(bool newID = true)
        {
            SWCurtain newEle = this.MemberwiseClone() as SWCurtain;

            // A new list is needed because MemberwiseClone left the copy pointing at the
            // original's list. Each stroke is cloned with a new ID, whatever the curtain's newID
            // argument is.
            newEle.lstStroke = new List<StrokeElement>();
            foreach (var item in this.LstStroke)
            {
                newEle.lstStroke.Add(item.Clone(true));
            }
            newEle.SetANewID(newID);
            return newEle;
        }

        public void ConvertRatio(PageConvertRatioType type)
        {
            switch (type)
            {
                case PageConvertRatioType._4ConvertTo16:
                case PageConvertRatioType._4ConvertTo16Stretch:
                    // Example: X 400 and width 800 become 300 and 600; the other branch multiplies
                    // by 4/3 and restores 400 and 800, apart from floating-point rounding. Any
                    // other conversion type changes nothing.
                    this.DblWidth *= 0.75;
                    this.DblX *= 0.75;
                    return;
                case PageConvertRatioType._16ConvertTo4:
                case PageConvertRatioType._16ConvertTo4Stretch:
                    this.DblX = this.DblX * 4.0 / 3.0;
                    this.DblWidth = this.DblWidth * 4.0 / 3.0;
                    return;
            }
        }
    }
}
