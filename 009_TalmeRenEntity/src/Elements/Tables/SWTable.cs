/*
 * Table element made of a list of cells addressed by row and column numbers, per-row size records,
 * row and column length maps keyed by index, an original size and an optional theme.
 * GetSwTableCell finds a cell by its exact position. Clone rebuilds each collection and the theme,
 * so the copy's lists and dictionaries can be changed without changing the source's.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Microsoft.Practices.Prism.ViewModel;

using TalmeRen.Entity.Table;
using Newtonsoft.Json;
using TalmeRen.Entity.Extension;
using TalmeRen.Enumerates;

namespace TalmeRen.Entity.Elements.Tables
{
    /// <summary>
    /// Table item
    /// </summary>
    public class SWTable : SWElement
    {
        public SWTable()
        {
            this.SwElementType = SWElementType.Table;
            StrTypeName = "表格";

        }

        /// <summary>
        /// 原始宽度
        /// </summary>
        public double OriginalWidth
        {
            get
            {
                return this._originalWidth;
            }
            set
            {
                // The default is NaN, and NaN never equals itself, so assigning NaN to a NaN size
                // still notifies; any other repeated value is ignored. The height setter behaves
                // the same way.
                if (this._originalWidth == value)
                {
                    return;
                }
                this._originalWidth = value;
                this.RaisePropertyChanged(() => this.OriginalWidth);
            }
        }

        /// <summary>
        /// 原始高度
        /// </summary>
        public double OriginalHeight
        {
            get
            {
                return this._originalHeight;
            }
            set
            {
                if (this._originalHeight == value)
                {
                    return;
                }
                this._originalHeight = value;
                this.RaisePropertyChanged(() => this.OriginalHeight);
            }
        }

        


        private List<SWTableCell> cells = new List<SWTableCell>();

        /// <summary>
        /// 表格Cell集合
        /// </summary>
        public List<SWTableCell> Cells
        {
            get { return this.cells; }
            set
            {
                // This is a reference check: replacing the list with another instance notifies
                // even when the cells are identical.
                if (this.cells == value)
                {
                    return;
                }
                this.cells = value;
                this.RaisePropertyChanged(() => this.Cells);
            }
        }

        public List<RowSizeRecord> RowSizeRecords { get; set; } = new List<RowSizeRecord>();

        private TableTheme theme;

        /// <summary>
        /// 主题
        /// </summary>
        public TableTheme Theme
        {
            get { return this.theme; }
            set
            {
                if (this.theme == value)
                {
                    return;
                }
                this.theme = value;
                this.RaisePropertyChanged(() => this.Theme);
            }
        }

        public SWTableCell GetSwTableCell(int rowIndex, int columnIndex)
        {
            // The match is on exact RowNo and ColumnNo only; RowSpan and ColumnSpan are not
            // consulted. If several cells match, the first in list order wins; if none matches,
            // First throws InvalidOperationException.
            return this.Cells.First(p => p.RowNo == rowIndex && p.ColumnNo == columnIndex);
        }

		private double _originalWidth = double.NaN;

		private double _originalHeight = double.NaN;

		public Dictionary<int, GridLength> RowDefinitionRecords { get; set; } = new Dictionary<int, GridLength>();

		
		public Dictionary<int, GridLength> ColumnDefinitionRecords { get; set; } = new Dictionary<int, GridLength>();

		/// <summary>
		/// 克隆对象
		/// </summary>
		/// <param name="needCreateId">是否需要新的Id</param>
		public override SWElement Clone(bool needCreateId = true)
		{
			var cloneTable = MemberwiseClone() as SWTable;
			List<SWTableCell> clonedCells = new List<SWTableCell>();
			foreach (var cell in Cells)
			{
				// Each cell gets the table's flag, so the cells' IDs follow the same choice as the
				// table's own. The cast works because SWTableCell.Clone returns a memberwise copy
				// whose runtime type is still SWTableCell.
				clonedCells.Add(cell.Clone(needCreateId) as SWTableCell);
			}

			// cloneTable.cells still holds the source's list from MemberwiseClone, so the setter's
			// reference check passes and the copy raises a notification.
			cloneTable.Cells = clonedCells;

			var newRowSizeRecords = new List<RowSizeRecord>();
			foreach (var rowSizeRecord in RowSizeRecords)
			{
				// Only these four values are carried into each new record.
				newRowSizeRecords.Add(new RowSizeRecord()
				{
					RowIndex = rowSizeRecord.RowIndex,
					ManualSettingHeight = rowSizeRecord.ManualSettingHeight,
					MaxDocumentHeight = rowSizeRecord.MaxDocumentHeight,
					MaxDocumentHeightColumn = rowSizeRecord.MaxDocumentHeightColumn
				});
			}

			cloneTable.RowSizeRecords = newRowSizeRecords;

			var newRowDefinitionRecords = new Dictionary<int, GridLength>();
			foreach (var rowDefinitionRcord in RowDefinitionRecords)
			{
				// GridLength is a struct, so copying the entries gives the copy its own values.
				// Add cannot meet a duplicate key, because the source keys are already unique.
				newRowDefinitionRecords.Add(rowDefinitionRcord.Key, rowDefinitionRcord.Value);
			}

			cloneTable.RowDefinitionRecords = newRowDefinitionRecords;
			var newColumnDefinitionRecords = new Dictionary<int, GridLength>();
			foreach (var columnDefinitionRecord in ColumnDefinitionRecords)
			{
				newColumnDefinitionRecords.Add(columnDefinitionRecord.Key, columnDefinitionRecord.Value);
			}

			cloneTable.ColumnDefinitionRecords = newColumnDefinitionRecords;

			// A new theme, but its brushes are the same instances as the source's. A null Theme
			// stays null.
			cloneTable.Theme = this.Theme == null ? null : new TableTheme
			{
				BorderStyle = this.Theme.BorderStyle,
				BorderThickness = this.Theme.BorderThickness,
				TableBorderBrush = this.Theme.TableBorderBrush,
				ThemeType = this.Theme.ThemeType,
				HeaderForeground = this.Theme.HeaderForeground,
				HeaderBackground = this.Theme.HeaderBackground,
				SingleRowBackground = this.Theme.SingleRowBackground,
				DoubleRowBackground = this.Theme.DoubleRowBackground
			};
			cloneTable.SetANewID(needCreateId);
			return cloneTable;
		}
	}
}
