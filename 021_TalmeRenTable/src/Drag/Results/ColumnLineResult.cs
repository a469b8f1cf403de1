namespace TalmeRen.Table.Drag.Results
{
    /// <summary>
    /// 拖拽列边框的结果：列号、起始位置和偏移
    /// </summary>
    public class ColumnLineResult : DragResult
    {
        public int ColumnIndex { get; set; }

        public double OriginalPoc { get; set; }

        public double Offset { get; set; }
    }
}
