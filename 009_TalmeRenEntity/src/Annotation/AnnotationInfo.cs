namespace TalmeRen.Entity.Annotation
{
    public class AnnotationInfo
    {
        /// <summary>
        /// Page number starts at 0 and the path at empty rather than null, so callers can read them
        /// without a null check.
        /// </summary>
        public AnnotationInfo()
        {
            PageNum = 0;
            FilePath = string.Empty;
        }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 内置路径地址
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// X坐标 视图坐标系
        /// </summary>
        public float LocationX { get; set; }

        /// <summary>
        /// Y坐标 视图坐标系
        /// </summary>
        public float LocationY { get; set; }

        /// <summary>
        /// 图片的宽
        /// </summary>
        public float ImageWidth { get; set; }

        /// <summary>
        /// 图片的高
        /// </summary>
        public float ImageHeight { get; set; }
    }
}
