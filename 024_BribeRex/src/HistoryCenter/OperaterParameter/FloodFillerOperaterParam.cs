/*
 * Records a flood fill as the image path before and after the fill, plus the path of the source
 * image, which is written into both history attributes.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class FloodFillerOperaterParam : OperaterParamBase
    {
        public string OldImagePath { get; set; }

        public string NewImagePath { get; set; }

        public string ImageSourcePath { get; set; }

        public override bool CheckHasChanged()
        {
            // A fill that leaves the image path the same is not recorded as a change;
            // string.Equals also treats two nulls as equal.
            return !string.Equals(OldImagePath, NewImagePath);
        }

        public FloodFillerOperaterParam()
            : base()
        {
            Action = SWOperationAction.FloodFiller;
        }

        public override void ConvertToHistoryInfo()
        {
            // Each side is two parts: the fill's image path first, then the shared source path.
            OldAttribute = this.OldImagePath + SP + ImageSourcePath;
            NewAttribute = this.NewImagePath + SP + ImageSourcePath;
        }

        public override void Parse()
        {
            string[] oldArray = this.OldAttribute.SplitArray();
            string[] newArray = this.NewAttribute.SplitArray();
            this.OldImagePath = oldArray[0];
            // The source path is read from the old attribute only; the copy in the new attribute
            // is not read back.
            this.ImageSourcePath = oldArray[1];
            this.NewImagePath = newArray[0];
        }
    }
}
