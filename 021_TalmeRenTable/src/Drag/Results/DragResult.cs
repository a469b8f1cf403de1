namespace TalmeRen.Table.Drag.Results
{
    /// <summary>
    /// 拖拽结果基类，由拖拽装饰器在绘制时填写
    /// </summary>
    public class DragResult
    {
    }
}
