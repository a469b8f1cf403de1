using System.Windows;
using System.Windows.Controls;

using TalmeRen.Entity.Elements.Media;

namespace TalmeRen.ImageEditor
{
    /// <summary>
    /// The crop frame of the clipping editor. Its margins inside the editor's image grid are the
    /// clip; the move and resize thumbs in it change them and find the frame as their data context.
    /// </summary>
    public partial class ClippingArea : UserControl
    {
        private ClippingEditor editor;

        public ClippingArea()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        public ClippingEditor Editor
        {
            get { return editor; }
            set
            {
                editor = value;
                this.clippingImage.DataContext = editor.SwClippingImage;
            }
        }

        public SWImage SwClippingImage
        {
            get { return editor.SwClippingImage; }
        }

        /// <summary>
        /// A resize changes the frame's size, which is when the clip is taken from the new margins;
        /// a move keeps the size and updates the clip itself.
        /// </summary>
        private void ClippingArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            editor?.UpdateClippingArea();
        }
    }
}
