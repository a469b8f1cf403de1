using System.Windows;

namespace TalmeRen.Table.Drag.Results
{
    /// <summary>
    /// 拖拽表格边框的结果：表格的新尺寸
    /// </summary>
    public class TableSizeResult : DragResult
    {
        public Size Size { get; set; }
    }
}
