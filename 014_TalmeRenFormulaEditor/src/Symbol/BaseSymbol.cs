/*
 * Base of the visual formula tree: each symbol is a WPF FrameworkElement whose Contents list also
 * serves as its visual children, so VisualChildrenCount and GetVisualChild index straight into it.
 * Setting Location or Context pushes the new value down through every descendant. For Location,
 * each child is placed at the parent's point plus the child's offset in RelativeLoctions. Size
 * maps onto Width and Height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using TalmeRen.FormulaEditor.Bizlogic;
using TalmeRen.FormulaEditor.Model;

namespace TalmeRen.FormulaEditor.Symbol
{
    public abstract class BaseSymbol : FrameworkElement
    {
        private Point _location;

        private FormulaContext _context;


        public readonly List<BaseSymbol> Contents;

        /// <summary>
        /// Offset of each child from this symbol's Location. Every child needs an entry before
        /// Location is set, or the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<BaseSymbol, Point> RelativeLoctions;

        public virtual int Level { get; set; }

        
        public Size Size
        {
            get
            {
                return new Size(Width, Height);
            }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }

        public Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
                // Example: a parent moved to (10, 20) with a child offset of (3, 4) puts the child
                // at (13, 24), and that child then repositions its own children the same way.
                foreach (var item in Contents)
                {
                    item.Location = new Point(value.X + RelativeLoctions[item].X, value.Y + RelativeLoctions[item].Y);
                }
            }
        }




        public double AlignY { get; set; }

        public BaseSymbol Father { get; set; }

        public FormulaContext Context
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
                foreach (var child in Contents)
                {
                    child.Context = _context;
                }
            }
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return Contents.Count;
            }
        }
        protected BaseSymbol()
        {
            Contents = new List<BaseSymbol>();
            RelativeLoctions = new Dictionary<BaseSymbol, Point>();
            // Context is assigned after Contents exists because its setter walks Contents.
            // Children added later keep the context they were built with until Context is set
            // again on an ancestor.
            Context = new FormulaContext();
        }

        protected override Visual GetVisualChild(int index)
        {
            return Contents[index];
        }

        /// <summary>
        /// Reports a hit at the tested point without checking any geometry, so each point WPF tests
        /// against this element counts as inside it.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }

    }
}
