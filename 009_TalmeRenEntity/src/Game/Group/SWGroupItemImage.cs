/*
 * Extends GameImageInfo with two extra image paths read from "right" and "wrong", each raising
 * PropertyChanged when replaced. Both stay null until set, so a reader must handle a missing
 * variant.
 */
using Newtonsoft.Json;



namespace TalmeRen.Entity.Game.Group
{
    [JsonObject]
    public class SWGroupItemImage : GameImageInfo
    {
        [JsonProperty(PropertyName = "right")]
        public string StrRightImagePath
        {
            get
            {
                return rightPath;
            }
            set
            {
                rightPath = value;
                RaisePropertyChanged("StrRightImagePath");
            }
        }

        [JsonProperty(PropertyName = "wrong")]
        public string StrWrongImagePath
        {
            get
            {
                return wrongPath;
            }
            set
            {
                wrongPath = value;
                RaisePropertyChanged("StrWrongImagePath");
            }
        }

        private string rightPath;

        private string wrongPath;
    }
}
