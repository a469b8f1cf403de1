/*
 * A stroke element that also carries a pen image file name. PenImageSource resolves that name
 * through PaintHelper on every read and returns null if the lookup throws.
 */
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Ink.Helper;
using System;
using System.Windows.Media;

namespace TalmeRen.WritingPaper.Model
{
    public class PaintStrokeElement : StrokeElement
    {
        public string PenFile
        {
            get;set;
        }

        public ImageSource PenImageSource
        {
            get
            {
                try
                {
                    // Nothing is cached: each read calls the helper again.
                    return PaintHelper.GetImageBrushByFileName(PenFile).ImageSource;
                }
                catch (Exception)
                {
                    return null;
                }
                
            }
        }

        public PaintStrokeElement()
        {
        }
    }
}
