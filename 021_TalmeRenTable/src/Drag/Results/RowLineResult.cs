namespace TalmeRen.Table.Drag.Results
{
    /// <summary>
    /// 拖拽行边框的结果：行号、起始位置和偏移
    /// </summary>
    public class RowLineResult : DragResult
    {
        public int RowIndex { get; set; }

        public double OriginalPoc { get; set; }

        public double Offset { get; set; }
    }
}
