/*
 * Star-system element with a star kind and extension data. The constructor creates the data and
 * locks the element, and Clone gives the copy the result of Data.Clone().
 */
using TalmeRen.Entity.Extension;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Extension
{
    public class SWStarModel: SWElement
    {
        private SWStarType starType;
        public SWStarType StarType
        {
            get { return starType; }
            set
            {
                starType = value;
                RaisePropertyChanged("StarType");
            }
        }

        private SWExtensionBase data;

        /// <summary>
        /// 星球系统的扩展数据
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




        public SWStarModel()
        {
            this.SwElementType = SWElementType.StarModel;
            // Assigning the field directly means no Data notification is raised during
            // construction.
            this.data = new SWExtensionBase();
            StrTypeName = "星球";
            IsLock = true;
        }

        public override SWElement Clone(bool newID = true)
        {
            var result = MemberwiseClone() as SWStarModel;
            // Data must be non-null here; the constructor provides it.
            result.Data = Data.Clone();

            result.SetANewID(newID);
            return result;


        }

    }
}
