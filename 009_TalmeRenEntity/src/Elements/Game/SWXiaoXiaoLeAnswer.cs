/*
 * Defines an answer tile for the XiaoXiaoLe game. It holds a path, width and height for its normal
 * image and again for its selected image, and it implements IAnswerImage. The constructor tags the
 * element type and starts the answer hidden in teaching.
 */
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Game
{
    /// <summary>
    /// 消消乐游戏答案
    /// </summary>
    public class SWXiaoXiaoLeAnswer : SWGameAnswer, IAnswerImage
    {

        private string rightPath;
        /// <summary>
        /// 正常时的图片路径
        /// </summary>
        public string StrRightImagePath
        {
            get { return rightPath; }
            set { rightPath = value; RaisePropertyChanged("StrRightImagePath"); }
        }

        /// <summary>
        /// Sizes are stored separately from the image files and default to 0. Nothing here reads
        /// them from the image, so a caller must set them.
        /// </summary>
        private double rightWidth;
        /// <summary>
        /// 正常时的图片宽度
        /// </summary>
        public double DblRightWidth
        {
            get { return rightWidth; }
            set { rightWidth = value; RaisePropertyChanged("DblRightWidth"); }
        }

        private double rightHeight;
        /// <summary>
        /// 正常时的图片高度
        /// </summary>
        public double DblRightHeight
        {
            get { return rightHeight; }
            set { rightHeight = value; RaisePropertyChanged("DblRightHeight"); }
        }

        /// <summary>
        /// Selected-state values are kept apart from the normal ones, so the two images can differ
        /// in path and size.
        /// </summary>
        private string selectedPath;
        /// <summary>
        /// 选中时的图片路径
        /// </summary>
        public string StrSelectedPath
        {
            get { return selectedPath; }
            set { selectedPath = value; RaisePropertyChanged("StrSelectedPath"); }
        }

        private double selectedWidth;
        /// <summary>
        /// 选中时的图片宽度
        /// </summary>
        public double DblSelectedWidth
        {
            get { return selectedWidth; }
            set { selectedWidth = value; RaisePropertyChanged("DblSelectedWidth"); }
        }

        private double selectedHeight;
        /// <summary>
        /// 选中时的图片高度
        /// </summary>
        public double DblSelectedHeight
        {
            get { return selectedHeight; }
            set { selectedHeight = value; RaisePropertyChanged("DblSelectedHeight"); }
        }

        /// <summary>
        /// 创建一个新的消消乐游戏答案对象
        /// </summary>
        public SWXiaoXiaoLeAnswer()
        {
            this.SwElementType = SWElementType.XIAOXIAOLEGAMEANSWER;
            // As in SWGroupAnswer, a new answer starts with IsHiddenInTeaching set to true.
            this.IsHiddenInTeaching = true;
            this.StrTypeName = "消消乐游戏答案";
        }

        /// <summary>
        /// 克隆该元素
        /// </summary>
        /// <param name="newID">控制克隆出来的是不是新的ID</param>
        /// <returns>返回被克隆的元素</returns>
        public override SWElement Clone(bool newID = true)
        {
            // All six image values are carried over, strings by reference and sizes by value,
            // before SetANewID applies the newID flag.
            SWXiaoXiaoLeAnswer returnValue = this.MemberwiseClone() as SWXiaoXiaoLeAnswer;
            returnValue.SetANewID(newID);
            return returnValue;
        }
    }
}
