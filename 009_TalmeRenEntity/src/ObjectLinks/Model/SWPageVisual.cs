/*
 * Pairs a page link with the WPF Visual of that page. VslPage is JsonIgnore, so only the link is
 * written to JSON and the Visual comes back null after deserialization.
 */
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace TalmeRen.Entity.ObjectLinks.Model
{
    /// <summary>
    /// 页面可视化承载体
    /// </summary>
    public class SWPageVisual
    {
        private SWPageLink swPageLink;
        private Visual vslPage;

        public SWPageLink SwPageLink
        {
            get { return swPageLink; }
            set { swPageLink = value; }
        }
        [JsonIgnore]
        public Visual VslPage
        {
            get { return vslPage; }
            set { vslPage = value; }
        }
    }
}
