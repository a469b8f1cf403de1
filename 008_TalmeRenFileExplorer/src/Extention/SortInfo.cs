/*
 * Holds the column header that was last sorted on and the current adorner, both settable by any
 * caller.
 */
using System.Windows.Controls;

namespace TalmeRen.FileExplorer.Extention
{
    class SortInfo
    {
        public GridViewColumnHeader LastSortColumn { get; set; }
        public UIElementAdorner CurrentAdorner { get; set; }
    }
}
