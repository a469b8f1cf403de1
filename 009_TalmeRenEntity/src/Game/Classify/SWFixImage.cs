/*
 * Holds an image path plus its size and position, raises change notification on each set, and
 * serialises with Json.NET under short lowercase keys.
 */
using Newtonsoft.Json;
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Game.Classify
{

    /// <summary>
    /// Json.NET includes every public member by default; the JsonProperty names below make the JSON
    /// keys image, width, height, x and y instead of the C# property names.
    /// </summary>
    [JsonObject]
    public class SWFixImage : NotificationObject
    {
        private string imagePath;
        [JsonProperty(PropertyName = "image")]
        public string StrImagePath
        {
            get { return imagePath; }
            set { imagePath = value; RaisePropertyChanged("StrImagePath"); }
        }

        private double width;
        [JsonProperty(PropertyName = "width")]
        public double DblWidth
        {
            get { return width; }
            set { width = value; RaisePropertyChanged("DblWidth"); }
        }

        private double height;
        [JsonProperty(PropertyName = "height")]
        public double DblHeight
        {
            get { return height; }
            set { height = value; RaisePropertyChanged("DblHeight"); }
        }

        private double x;
        [JsonProperty(PropertyName = "x")]
        public double DblX
        {
            get { return x; }
            set { x = value; RaisePropertyChanged("DblX"); }
        }

        private double y;
        [JsonProperty(PropertyName = "y")]
        public double DblY
        {
            get { return y; }
            set { y = value; RaisePropertyChanged("DblY"); }
        }
    }
}
