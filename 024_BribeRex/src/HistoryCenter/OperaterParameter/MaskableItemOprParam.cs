/*
 * Tracks an element's erase and mask state for undo history: whether it is erased, the erase
 * geometry as a string, and whether it is masked, each with an old and a new value. Each side is
 * written as three parts in the order erased, geometry, masked. Parse reads them back by the same
 * positions, and it fills a side only when that side's attribute is non-empty.
 */
using System;
using TalmeRen.Utilities;
using TalmeRen.Enumerates;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class MaskableItemOprParam : OperaterParamBase
    {
        public MaskableItemOprParam()
            : base()
        {
            Action = SWOperationAction.MaskableItem;
        }

        #region 擦除

        public bool OldIsErased { get; set; }

        public bool NewIsErased { get; set; }

        /// <summary>
        /// Erase geometry kept as string data, so it is compared and stored as text rather than as
        /// a geometry object.
        /// </summary>
        public string OldEraseGeometryData { get; set; }

        public string NewEraseGeometryData { get; set; }

        #endregion 擦除

        #region 遮罩

        public bool OldIsMasked { get; set; }

        public bool NewIsMasked { get; set; }

        #endregion 遮罩

        public override bool CheckHasChanged()
        {
            // Any one of the three values differing is enough. For example, redrawing only the
            // erase area with both flags unchanged still counts as a change, because the geometry
            // strings differ.
            return (this.OldIsMasked != this.NewIsMasked ||
                this.OldIsErased != this.NewIsErased ||
                this.OldEraseGeometryData != this.NewEraseGeometryData);
        }

        public override void ConvertToHistoryInfo()
        {
            // For example, an element that is erased with geometry data G and is not masked is
            // written as "True", SP, G, SP, "False".
            NewAttribute = this.NewIsErased.ToString() + SP +
                            this.NewEraseGeometryData + SP +
                            this.NewIsMasked.ToString();
            OldAttribute = this.OldIsErased.ToString() + SP +
                            this.OldEraseGeometryData + SP +
                            this.OldIsMasked.ToString();
        }

        public override void Parse()
        {
            // An empty attribute leaves that side's properties untouched, so a record with only
            // one side filled still parses.
            if (!string.IsNullOrEmpty(this.NewAttribute))
            {
                string[] newArray = this.NewAttribute.SplitArray();
                this.NewIsErased = newArray[0].ToBool();
                this.NewEraseGeometryData = newArray[1];
                this.NewIsMasked = newArray[2].ToBool();
            }

            if (!string.IsNullOrEmpty(this.OldAttribute))
            {
                string[] oldArray = this.OldAttribute.SplitArray();
                this.OldIsErased = oldArray[0].ToBool();
                this.OldEraseGeometryData = oldArray[1];
                this.OldIsMasked = oldArray[2].ToBool();
            }
        }
    }
}
