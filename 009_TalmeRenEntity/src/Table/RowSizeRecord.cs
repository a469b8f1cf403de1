/*
 * Plain record of one table row's sizing: its index, its manually set height, and the largest
 * document height with the column where it occurs.
 */
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;

namespace TalmeRen.Entity.Table
{
    public class RowSizeRecord
    {
        public int RowIndex { get; set; }

        public double ManualSettingHeight { get; set; }

        public double MaxDocumentHeight { get; set; }

        public int MaxDocumentHeightColumn { get; set; }
    }
}
