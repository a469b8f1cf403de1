/*
 * Extends GameImageInfo with four strings keyed by phase ("launchprepare", "launchbefore",
 * "launching", "launchafter"), a position (x, y) and a separate muzzle point (muzzlex, muzzley).
 * Every setter writes its field and raises PropertyChanged through the inherited method, with no
 * validation or defaulting. Unset strings therefore stay null and unset numbers stay 0. The class
 * keeps no link between the two coordinate pairs: changing DblX or DblY does not move the muzzle
 * point, and any relative meaning is decided by the code that reads them.
 */
using Newtonsoft.Json;


namespace TalmeRen.Entity.Game.Choice
{
    [JsonObject]
    public class SWMachineInfo : GameImageInfo
    {
        #region 构造函数

        public SWMachineInfo()
        {
        }

        #endregion

        #region 公共属性

        [JsonProperty(PropertyName = "launchbefore")]
        public string StrLaunchBefore
        {
            get
            {
                return launchbefore;
            }
            set
            {
                launchbefore = value;

                RaisePropertyChanged("StrLaunchBefore");
            }
        }

        [JsonProperty(PropertyName = "launching")]
        public string StrLaunching
        {
            get
            {
                return launching;
            }
            set
            {
                launching = value;

                RaisePropertyChanged("StrLaunching");
            }
        }

        [JsonProperty(PropertyName = "launchafter")]
        public string StrLaunchAfter
        {
            get
            {
                return launchafter;
            }
            set
            {
                launchafter = value;

                RaisePropertyChanged("StrLaunchAfter");
            }
        }

        [JsonProperty(PropertyName = "launchprepare")]
        public string StrLaunchPrepare
        {
            get
            {
                return launchprepare;
            }
            set
            {
                launchprepare = value;

                RaisePropertyChanged("StrLaunchPrepare");
            }
        }

        /// <summary>
        /// The keys "x" and "y" hold the position only, and the muzzle has its own keys. A JSON
        /// object with just x and y therefore leaves the muzzle at 0,0.
        /// </summary>
        [JsonProperty(PropertyName = "x")]
        public double DblX
        {
            get
            {
                return x;
            }
            set
            {
                x = value;

                RaisePropertyChanged("DblX");
            }
        }

        [JsonProperty(PropertyName = "y")]
        public double DblY
        {
            get
            {
                return y;
            }
            set
            {
                y = value;

                RaisePropertyChanged("DblY");
            }
        }

        [JsonProperty(PropertyName = "muzzlex")]
        public double DblMuzzleX
        {
            get
            {
                return muzzlex;
            }
            set
            {
                muzzlex = value;

                RaisePropertyChanged("DblMuzzleX");
            }
        }

        [JsonProperty(PropertyName = "muzzley")]
        public double DblMuzzleY
        {
            get
            {
                return muzzley;
            }
            set
            {
                muzzley = value;

                RaisePropertyChanged("DblMuzzleY");
            }
        }



        #endregion

        #region 私有属性

        private string launchbefore;
        private string launching;
        private string launchafter;
        private string launchprepare;
        private double x;
        private double y;

        /// <summary>
        /// A muzzle coordinate that JSON omits stays 0, which cannot be told apart from an explicit
        /// 0.
        /// </summary>
        private double muzzlex;
        private double muzzley;

        #endregion

    }
}
