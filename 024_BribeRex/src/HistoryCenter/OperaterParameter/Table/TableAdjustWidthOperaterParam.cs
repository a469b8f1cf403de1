/*
 * Records a table width change together with a per-column width map, old and new, keyed by column
 * index. Each side is written as the width, a '!', then the map as JSON, and Parse splits on '!'
 * to restore both.
 */
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>
    /// 表格宽度调整 参数类
    /// </summary>
    public class TableAdjustWidthOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// 之前的宽度
        /// </summary>
        public double OldTableWidth
        {
            get;
            set;
        }
        /// <summary>
        /// 修改后的宽度
        /// </summary>
        public double NewTableWidth
        {
            get;
            set;
        }


        /// <summary>
        /// 之前的每一列的宽度记录
        /// </summary>
        public Dictionary<int, double> OldWidthRecord
        {
            get;
            set;
        }

        /// <summary>
        /// 修改后的每一列的宽度记录
        /// </summary>
        public Dictionary<int, double> NewWidthRecord
        {
            get;
            set;
        }

        public TableAdjustWidthOperaterParam()
        {
            this.Type = SWElementType.TABLE;
            this.Action = SWOperationAction.TABLE_ADJEST_WIDTH;
        }

        public override bool CheckHasChanged()
        {
            // For example, a width of 300 on both sides with column 0 going from 100 to 120 still
            // counts as changed, because the two maps serialize to different JSON text.
            return !this.OldTableWidth.Equal(this.NewTableWidth)
                        || OldWidthRecord.ToJson() != NewWidthRecord.ToJson();
        }

        public override void ConvertToHistoryInfo()
        {
            base.ConvertToHistoryInfo();
            base.ConvertToHistoryInfo();
            // For example, width 300 gives "300!" followed by the map's JSON. The JSON must
            // contain no '!' for the split in Parse to keep it whole.
            OldAttribute = this.OldTableWidth + "!" + this.OldWidthRecord.ToJson();
            NewAttribute = this.NewTableWidth + "!" + NewWidthRecord.ToJson();
        }

        public override void Parse()
        {
            base.Parse();
            string[] arrOld = OldAttribute.Split('!');
            // double.Parse reads the number back with the current culture, the same culture the
            // concatenation above used to write it.
            this.OldTableWidth = double.Parse(arrOld[0]);
            this.OldWidthRecord = arrOld[1].ToObject<Dictionary<int, double>>();

            string[] arrNew = NewAttribute.Split('!');
            this.NewTableWidth = double.Parse(arrNew[0]);
            this.NewWidthRecord = arrNew[1].ToObject<Dictionary<int, double>>();
        }
    }
}
