namespace TalmeRen.Ink
{
    /// <summary>
    /// 批注渲染器状态
    /// </summary>
    enum RendererState
    {
        /// <summary>
        /// Zero is the default, so an unset state reads as Invalid.
        /// </summary>
        Invalid = 0,            //无效状态
        Writing = 1,            //书写状态
        Erasing = 2,            //擦除状态
    }
}
