using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// 操作者抽象类
    /// </summary>
    public abstract class OperaterBase
    {
        /// <summary>
        /// 用于执行 撤销
        /// </summary>
        /// <param name="record"></param>
        public abstract void Undo(OperaterParamBase record);
        /// <summary>
        /// 用于执行 重做
        /// </summary>
        /// <param name="record"></param>
        public abstract void Redo(OperaterParamBase record);
    }
}
