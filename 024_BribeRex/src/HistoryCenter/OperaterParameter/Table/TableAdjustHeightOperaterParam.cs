/*
 * Records a table height change together with each row's size list, old and new. Each side is
 * stored as the height, a '!' and the row list as JSON, and Parse splits on '!' to restore both.
 */
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;

namespace BribeRex.HistoryCenter.OperaterParameter.Table
{
    /// <summary>
    /// 表格高度调整参数类
    /// </summary>
    public class TableAdjustHeightOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// 操作前表格高度记录
        /// </summary>
        public double OldTableHeight
        {
            get;
            set;
        }

        /// <summary>
        /// 操作后表格高度记录
        /// </summary>
        public double NewTableHeight
        {
            get;
            set;
        }

        /// <summary>
        /// 操作前各行大小记录
        /// </summary>
        public List<RowSizeRecord> OldRowRecordList
        {
            get;
            set;
        }

        /// <summary>
        /// 操作后各行大小记录
        /// </summary>
        public List<RowSizeRecord> NewRowRecordList
        {
            get;
            set;
        }

        public TableAdjustHeightOperaterParam()
        {
            this.Type = SWElementType.TABLE;
            this.Action = SWOperationAction.TABLE_ADJEST_HEIGHT;
        }

        /// <summary>
        /// Reports a change on every call; heights and row lists are not compared.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            base.ConvertToHistoryInfo();
            // For example, height 240 gives "240!" followed by the list's JSON. The JSON must hold
            // no '!', or the list part would be cut short when split.
            OldAttribute = this.OldTableHeight + "!" + this.OldRowRecordList.ToJson();
            NewAttribute = this.NewTableHeight + "!" + this.NewRowRecordList.ToJson();
        }

        public override void Parse()
        {
            base.Parse();
            // Only the first two parts are read. double.Parse uses the current culture, the same
            // culture the concatenation used when it wrote the number.
            string[] arrOld = OldAttribute.Split('!');
            this.OldTableHeight = double.Parse(arrOld[0]);
            this.OldRowRecordList = arrOld[1].ToObject<List<RowSizeRecord>>();

            string[] arrNew = NewAttribute.Split('!');
            this.NewTableHeight = double.Parse(arrNew[0]);
            this.NewRowRecordList = arrNew[1].ToObject<List<RowSizeRecord>>();
        }
    }
}
