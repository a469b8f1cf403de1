/*
 * Plain data for a disk or folder navigation entry: a name, a path and an icon Visual, with no
 * change notification.
 */
using System.Windows.Media;

namespace TalmeRen.FileExplorer.ViewModel
{
  internal class NavigationItemVM
    {
        public string StrName { get; set; }

        public string StrPath { get; set; }
         
        /// <summary>
        /// 对应图标
        /// </summary>
        public Visual StrIcon { get; set; }

    }
}
