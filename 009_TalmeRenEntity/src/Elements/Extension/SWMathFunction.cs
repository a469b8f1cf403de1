/*
 * Math-function element whose configuration lives in an extension-data object. That object is
 * created with each instance and replaced through Data.Clone() when the element is cloned.
 */
using Newtonsoft.Json;
using TalmeRen.Entity.Extension;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace TalmeRen.Entity.Elements.Extension
{
    /// <summary>
    /// 数学函数
    /// </summary>
    public class SWMathFunction : SWElement
    {
        /// <summary>
        /// 实体扩展集
        /// </summary>
        private SWExtensionBase data = new SWExtensionBase();
        public SWMathFunction()
        {
            this.SwElementType = SWElementType.MathFunction;
            StrTypeName = "数学函数";
        }

        /// <summary>
        /// 数学函数配置文件
        /// </summary>
        public SWExtensionBase Data
        {
            get { return data; }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        public override SWElement Clone(bool newID = true)
        {
            var result = MemberwiseClone() as SWMathFunction;
            // Data is used without a null check. The field initializer supplies one, but the
            // setter also accepts null.
            result.Data = Data.Clone();

            result.SetANewID(newID);
            return result;

        }
    }
}
