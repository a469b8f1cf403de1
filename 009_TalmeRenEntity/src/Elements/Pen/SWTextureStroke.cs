/*
 * Adds StrPenFile, a file path string kept alongside an ink stroke. Cloning is inherited, and
 * because strings are immutable the copy's path needs no extra step.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using TalmeRen.Enumerates;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;

namespace TalmeRen.Entity.Elements.Pen
{
    public class SWTextureStroke : SWStroke
    {
        private string strPenFile;

        public string StrPenFile
        {
            get { return this.strPenFile; }
            set { this.strPenFile = value; }
        }

        public SWTextureStroke()
            : base()
        {
        }
    }
}
