/*
 * Captures a tracing table's row count, column count and foreground color before and after a
 * settings change. Each side becomes one text entry of three parts in that order. Parse reads the
 * parts back by position, parsing the counts as integers and the color through the WPF
 * ColorConverter.
 */
using System;
using System.Windows.Media;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class ChsEnTableSetingOperaterParam : OperaterParamBase
    {
        public int NewRowCount { get; set; }

        public int NewColumnCount { get; set; }

        public Color NewForeground { get; set; }

        public int OldRowCount { get; set; }

        public int OldColumnCount { get; set; }

        public Color OldForeground { get; set; }

        public ChsEnTableSetingOperaterParam()
            : base()
        {
            Action = SWOperationAction.ChsEnTableSetting;
        }

        public override bool CheckHasChanged()
        {
            // Always reports a change, so the record is kept even when nothing differs.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // For example, 3 rows, 4 columns and opaque black give "3", SP, "4", SP, "#FF000000".
            // Color.ToString writes the #AARRGGBB form that ColorConverter reads back.
            OldAttribute = this.OldRowCount.ToString() + SP + this.OldColumnCount.ToString() + SP + this.OldForeground.ToString();
            NewAttribute = this.NewRowCount.ToString() + SP + this.NewColumnCount.ToString() + SP + this.NewForeground.ToString();
        }

        public override void Parse()
        {
            // Both attributes must hold all three parts. A missing part makes the indexing throw
            // and a non-numeric count makes int.Parse throw, and nothing here catches it.
            string[] oldArray = this.OldAttribute.SplitArray();
            OldRowCount = int.Parse(oldArray[0]);
            OldColumnCount = int.Parse(oldArray[1]);
            OldForeground = (Color)ColorConverter.ConvertFromString(oldArray[2]);

            string[] newArray = this.NewAttribute.SplitArray();
            NewRowCount = int.Parse(newArray[0]);
            NewColumnCount = int.Parse(newArray[1]);
            NewForeground = (Color)ColorConverter.ConvertFromString(newArray[2]);
        }
    }
}
