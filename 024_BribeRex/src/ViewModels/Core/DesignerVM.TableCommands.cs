/*
 * A WPF view model's table editing commands act on whatever is in ServiceRegistry.Selection, and
 * every handler first requires that selection to be non-empty and made only of TableItem objects.
 * InitCommandExecuted binds the command properties to the private handlers, and InitThemeExecuted
 * fills the list of preset themes that AppyThemeCommand later receives. Most handlers follow the
 * same three steps: snapshot the table state, call the TableItem operation, then snapshot the
 * result. Those before/after snapshots become operation parameters passed as one batch to
 * ServiceRegistry.HistoryHelper.AddHistory. Several handlers share the TableHistoryParams list as
 * scratch storage and clear it at their start. The file also declares bindable colour, element and
 * command properties for a circle shape.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using BribeRex.Common;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Entity;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Geometry;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;

namespace BribeRex.ViewModels.Core
{ 
    public partial class DesignerVM:NotificationObject
    {
        /// <summary>
        /// Builds a new TableThemes collection on each call, replacing any earlier instance, with
        /// nine preset themes in a fixed order. Each theme sets the header background and
        /// foreground, the border brush, and the two row backgrounds SingleRowBackground and
        /// DoubleRowBackground. A theme chosen from this list is passed as the parameter of
        /// AppyThemeCommand. Where both row backgrounds are Brushes.White, rows get no alternating
        /// shading.
        /// </summary>
        private void InitThemeExecuted()
        {
            TableThemes = new ObservableCollection<TableTheme>();

            TableThemes.Add(new TableTheme()
            { HeaderBackground = new SolidColorBrush(Color.FromRgb(103, 154, 239)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(51, 114, 220)), HeaderForeground = Brushes.White,
                SingleRowBackground = Brushes.White, DoubleRowBackground = Brushes.White
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = new SolidColorBrush(Color.FromRgb(81, 188, 175)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(17, 153, 137)),
                HeaderForeground = Brushes.White,
                SingleRowBackground = Brushes.White,
                DoubleRowBackground = Brushes.White
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = Brushes.White,
                TableBorderBrush = Brushes.Black,
                HeaderForeground = Brushes.Black,
                SingleRowBackground = Brushes.White,
                DoubleRowBackground = Brushes.White
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = Brushes.White,
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(240, 112, 20)),
                HeaderForeground = Brushes.Black,
                SingleRowBackground = new SolidColorBrush(Color.FromRgb(255, 210, 177)),
                DoubleRowBackground = Brushes.White
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = Brushes.White,
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(97, 145, 39)),
                HeaderForeground = Brushes.Black,
                SingleRowBackground = new SolidColorBrush(Color.FromRgb(212, 237, 183)),
                DoubleRowBackground = Brushes.White
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = new SolidColorBrush(Color.FromRgb(246, 242, 255)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(77, 35, 160)),
                HeaderForeground = Brushes.Black,
                SingleRowBackground =new SolidColorBrush(Color.FromRgb(201, 180, 242)),
                DoubleRowBackground = new SolidColorBrush(Color.FromRgb(246, 242, 255))
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = new SolidColorBrush(Color.FromRgb(49, 49, 49)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(83, 83, 83)),
                HeaderForeground = Brushes.Black,
                SingleRowBackground = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                DoubleRowBackground = Brushes.White
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = new SolidColorBrush(Color.FromRgb(140, 143, 144)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(83, 83, 83)),
                HeaderForeground = Brushes.White,
                SingleRowBackground = new SolidColorBrush(Color.FromRgb(220, 220, 220)),
                DoubleRowBackground = new SolidColorBrush(Color.FromRgb(140, 143, 144))
            });

            TableThemes.Add(new TableTheme()
            {
                HeaderBackground = new SolidColorBrush(Color.FromRgb(201, 87, 84)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(162, 51, 48)),
                HeaderForeground = Brushes.White,
                SingleRowBackground = new SolidColorBrush(Color.FromRgb(255, 229, 229)),
                DoubleRowBackground = Brushes.White
            });
        }


#region 几何图形

        /// <summary>
        /// Bindable fill colour held as a string. The setter raises PropertyChanged on every
        /// assignment, including when the value is unchanged.
        /// </summary>
        public string GeometryCircleFillColor
        {
            get { return _geometryCircleFillColor; }
            set { _geometryCircleFillColor = value; RaisePropertyChanged(() => GeometryCircleFillColor); }
        }
        public string GeometryCircleBorderColor
        {
            get { return _geometryCircleBorderColor; }
            set { _geometryCircleBorderColor = value; RaisePropertyChanged(() => GeometryCircleBorderColor); }
        }

        /// <summary>
        /// The circle element being edited. Like the colour properties, it notifies on every set
        /// without comparing to the old value.
        /// </summary>
        public SWGeometryCircle GeometryCircleSwElement
        {
            get { return _geometryCircleSwElement; }
            set { _geometryCircleSwElement = value; RaisePropertyChanged(() => GeometryCircleSwElement); }
        }
    


        /// <summary>
        /// The object parameter lets the view pass any colour representation. The Started and End
        /// variants take no parameter, so they carry no colour.
        /// </summary>
        public DelegateCommand<object> ChangeGeometryCircleFillColorCommand { get; set; }
        public DelegateCommand ChangeGeometryCircleFillColorStartedCommand { get; set; }
        public DelegateCommand ChangeGeometryCircleFillColorEndCommand { get; set; }
      
        public DelegateCommand<object> ChangeGeometryCircleBorderColorCommand { get; set; }
    
#endregion

        /// <summary>
        /// Creates every table command and binds it to its handler; the command properties stay
        /// null until this has run. The Color? and int? parameters are read with .Value in the
        /// handlers, so a command executed with a null parameter throws InvalidOperationException.
        /// MegerCellCommand is bound to MergeCellExecuted.
        /// </summary>
        private void InitCommandExecuted()
        {
            AppyThemeCommand = new DelegateCommand<TableTheme>(AppyThemeExecuted);
            InsertRowCommand = new DelegateCommand(InsertRowExecuted);
            InsertColumnCommand = new DelegateCommand(InsertColumnExecuted);
            AddRowCommand = new DelegateCommand(AddRowExecuted);
            AddColumnCommand = new DelegateCommand(AddColumnExecuted);
            DeleteRowCommand = new DelegateCommand(DeleteRowExecuted);
            DeleteColumnCommand = new DelegateCommand(DeleteColumnExecuted);
            MegerCellCommand = new DelegateCommand(MergeCellExecuted);
            UnMergeCommand = new DelegateCommand(UnMergeCellExecuted);
            AdjustRowHeightCommand = new DelegateCommand(AdjustRowHeightExecuted);
            AdjustColumnWidthCommand = new DelegateCommand(AdjustColumnWidthExecuted);
            SetTableBorderBrushCommand = new DelegateCommand<Color?>(SetBoderBrushExecuted);
            SetCellBackgroundCommand = new DelegateCommand<Color?>(SetCellBackgroundExecuted);
            SetBorderThinessCommand = new DelegateCommand<int?>(SetBorderThinessExecuted);
            SetBorderStyleCommand = new DelegateCommand<int?>(SetTableBorderStyleExecuted);
        }

        /// <summary>
        /// The insert, add, merge and unmerge handlers just forward to the matching TableItem
        /// method for each selected table. They record no history in this file.
        /// </summary>
        private void InsertRowExecuted()
        {
            if(!IsAllSelectionTable())return;
            ServiceRegistry.Selection.ForEach(item =>{ (item as TableItem)?.InsertRow(); });
        }

        private void AddRowExecuted()
        {
            if (!IsAllSelectionTable()) return;
            ServiceRegistry.Selection.ForEach(item => { (item as TableItem)?.AddRow(); });
        }

        private void InsertColumnExecuted()
        {
            if (!IsAllSelectionTable()) return;
            ServiceRegistry.Selection.ForEach(item => { (item as TableItem)?.InsertColumn(); });
        }

        private void AddColumnExecuted()
        {
            if (!IsAllSelectionTable()) return;
            ServiceRegistry.Selection.ForEach(item => { (item as TableItem)?.AddColumn(); });
        }

        /// <summary>
        /// Deletes the current row in every selected table. DeleteRow returns a pair: when Item1 is
        /// true the whole table item is to be removed, otherwise Item2 is that table's undo
        /// parameter. For example, with two selected tables where only the first reports true, the
        /// second's Item2 is collected at once. The first table's ID is kept so the item can be
        /// removed afterwards.
        /// </summary>
        private void DeleteRowExecuted()
        {
            if(!IsAllSelectionTable())return;
            var deleteTable = new List<Guid>();
            var oprParams = new List<OperaterParamBase>();

            ServiceRegistry.Selection.ForEach(item =>
            {
                if (item is TableItem)
                {
                    // The ?. yields null only for a non-TableItem, which the is check above
                    // already excludes, so result is taken as non-null here.
                    var result = (item as TableItem)?.DeleteRow();
                    if (result.Item1)
                    {
                        deleteTable.Add((item as TableItem).ID);
                    }
                    else
                    {
                        oprParams.Add(result.Item2);
                    }
                }
            });

            // Removal is deferred until the ForEach over the selection has finished. Each removed
            // table gets a create/delete parameter with SWElementNew null and a clone of the old
            // element. That lets the history restore the table, and the clone is taken before
            // RemoveDesignerItem runs.
            foreach (var id in deleteTable)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
                oprParams.Add(new CreateDeleteItemOperaterParam()
                {
                    ID = designerItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = designerItem.SwElement.SwElementType,
                    SWElementNew = null,
                    SWElementOld = designerItem.SwElement.Clone()
                });
                ServiceRegistry.DesignerPage.RemoveDesignerItem(designerItem);
            }
            // The deleted-row parameters and the table-removal parameters go into one history
            // call, so they form a single step.
            ServiceRegistry.HistoryHelper.AddHistory(oprParams);
        }

        /// <summary>
        /// Same flow as DeleteRowExecuted, but for columns. A true Item1 from DeleteColumn means
        /// the whole table item is removed and recorded as a deletion; otherwise the returned
        /// parameter is recorded.
        /// </summary>
        private void DeleteColumnExecuted()
        {
            if (!IsAllSelectionTable()) return;
            var deleteTableIds = new List<Guid>();
            var oprParams = new List<OperaterParamBase>();
            ServiceRegistry.Selection.ForEach(item =>
            {
                if (item is TableItem)
                {
                    var result=(item as TableItem)?.DeleteColumn();
                    if (result.Item1)
                    {
                        deleteTableIds.Add((item as TableItem).ID);
                    }
                    else
                    {
                        oprParams.Add(result.Item2);
                    }
                }
            });
            foreach (var id in deleteTableIds)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
                oprParams.Add(new CreateDeleteItemOperaterParam()
                {
                    ID = designerItem.ID,
                    PageID = ServiceRegistry.DesignerPage.SwPage.Guid,
                    Type = designerItem.SwElement.SwElementType,
                    SWElementNew = null,
                    SWElementOld = designerItem.SwElement.Clone()
                });
                ServiceRegistry.DesignerPage.RemoveDesignerItem(designerItem);
            }
            ServiceRegistry.HistoryHelper.AddHistory(oprParams);
        }

        private void MergeCellExecuted()
        {
            if (!IsAllSelectionTable()) return;
            ServiceRegistry.Selection.ForEach(item => { (item as TableItem)?.MergeCells(); });
        }

        private void UnMergeCellExecuted()
        {
            if (!IsAllSelectionTable()) return;
            ServiceRegistry.Selection.ForEach(item => { (item as TableItem)?.UnmergeCell(); });
        }

        /// <summary>
        /// The cast to TableItem is not null-checked because IsAllSelectionTable has already
        /// required every selected item to be one. The shared TableHistoryParams list is cleared
        /// first, so parameters left from an earlier command are not recorded again.
        /// </summary>
        private void AdjustRowHeightExecuted()
        {
           if(!IsAllSelectionTable())return;
            TableHistoryParams.Clear();
            ServiceRegistry.Selection.ForEach(item =>
            {
                var param = new TableAdjustHeightOperaterParam();
                var tableItem = item as TableItem;
                param.ID = tableItem.ID;
                param.OldTableHeight = tableItem.SwElement.DblHeight;
                // The old records are copied field by field into new RowSizeRecord objects. The
                // snapshot therefore keeps the pre-adjustment values, even though
                // AdjustTableRowHeight below may change the objects it works from.
                param.OldRowRecordList=new List<RowSizeRecord>();
                param.NewRowRecordList=new List<RowSizeRecord>();
                foreach (var recordSize in (tableItem.SwElement as SWTable).RowSizeRecords)
                {
                    param.OldRowRecordList.Add(new RowSizeRecord()
                    {
                        RowIndex = recordSize.RowIndex,
                        ManualSettingHeight = recordSize.ManualSettingHeight,
                        MaxDocumentHeight = recordSize.MaxDocumentHeight,
                        MaxDocumentHeightColumn = recordSize.MaxDocumentHeightColumn
                    });
                }
                // AdjustTableRowHeight returns the new row records (Item1) and the new overall
                // table height (Item2). The height is written back to the element here and stored
                // as NewTableHeight for the history entry.
                var newTable = tableItem.AdjustTableRowHeight();
                tableItem.SwElement.DblHeight = newTable.Item2;
                param.NewTableHeight = newTable.Item2;
                foreach (var recordSize in newTable.Item1)
                {
                    param.NewRowRecordList.Add(new RowSizeRecord()
                    {
                        RowIndex = recordSize.RowIndex,
                        ManualSettingHeight = recordSize.ManualSettingHeight,
                        MaxDocumentHeight = recordSize.MaxDocumentHeight,
                        MaxDocumentHeightColumn = recordSize.MaxDocumentHeightColumn
                    });
                }
                // The select bar is refreshed after the element's height changes so it reflects
                // the new row sizes.
                tableItem.table.RefreshSelectBar();
                TableHistoryParams.Add(param);
            });
            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// Mirrors AdjustRowHeightExecuted for columns. The old widths are read from
        /// ColumnDefinitionRecords as a column-key to width dictionary before
        /// AdjustTableColumnWidth runs. The new widths come from its Item1, and Item2 becomes the
        /// element's DblWidth.
        /// </summary>
        private void AdjustColumnWidthExecuted()
        {
            if (!IsAllSelectionTable()) return;
            TableHistoryParams.Clear();
            ServiceRegistry.Selection.ForEach(item =>
            {
                var param=new TableAdjustWidthOperaterParam();
                var tableItem = item as TableItem;
                param.ID = tableItem.ID;
                param.OldTableWidth = tableItem.SwElement.DblWidth;
                param.OldWidthRecord=new Dictionary<int, double>();
                param.NewWidthRecord=new Dictionary<int, double>();
                foreach (var widthRecord in (tableItem.SwElement as SWTable).ColumnDefinitionRecords)
                {
                    // Dictionary.Add throws on a repeated key. The keys come from another
                    // dictionary's keys, so each one occurs once.
                    param.OldWidthRecord.Add(widthRecord.Key, widthRecord.Value.Value);
                }
                var result = tableItem.AdjustTableColumnWidth();
                tableItem.SwElement.DblWidth = result.Item2;
                foreach (var widthRecord in result.Item1)
                {
                    param.NewWidthRecord.Add(widthRecord.Key, widthRecord.Value.Value);
                }
                tableItem.table.RefreshSelectBar();
                TableHistoryParams.Add(param);
            });
            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// Only tables that have at least one selected cell are changed; other selected tables are
        /// skipped without error. SetBackground returns the previous brush of each affected cell,
        /// keyed by the cell's row and column. One history parameter is added per cell, so changing
        /// three cells records three entries.
        /// </summary>
        private void SetCellBackgroundExecuted(Color? background)
        {
            if (!IsAllSelectionTable()) return;
            TableHistoryParams.Clear();
            foreach (var item in ServiceRegistry.Selection)
            {
                var tableItem = item as TableItem;
                if (tableItem != null && tableItem.table.AnyCellSelected())
                {
                    var oldBrushes=tableItem.SetBackground(background.Value);
                    foreach (var row in oldBrushes)
                    {
                        TableHistoryParams.Add(new TableCellBackgroundOperaterParam()
                        {
                            ID = tableItem.ID,
                            RowIndex = row.Key.RowNo,
                            ColumnIndex = row.Key.ColumnNo,
                            OldBackground = row.Value,
                            NewBackground = new SolidColorBrush(background.Value)
                        });
                    }
                }
            }
            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// The integer parameter is turned into SWDottedStyle by parsing its decimal string. For
        /// example, 2 becomes "2", which Enum.Parse maps to the member with underlying value 2.
        /// </summary>
        private void SetTableBorderStyleExecuted(int? strokeDashArry)
        {
            if(!IsAllSelectionTable())return;
            var strokeType=(SWDottedStyle) Enum.Parse(typeof(SWDottedStyle), strokeDashArry.Value.ToString());
            TableHistoryParams.Clear();
            ServiceRegistry.Selection.ForEach(item =>
            {
                var tableItem = item as TableItem;
                var swTable = tableItem.SwElement as SWTable;
                var param = new TableBorderOperaterParam()
                {
                    ID = tableItem.ID
                };
                // All three border properties are captured before and after the change, even
                // though only the style is set. The history entry then holds the table's complete
                // border state, and this parameter type is shared with the thickness and brush
                // handlers.
                param.OldTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.OldTableBorderThiness = swTable.Theme.BorderThickness;
                param.OldTableBorderStyle = swTable.Theme.BorderStyle;
                tableItem.SetBorderStyle(strokeType);
                param.NewTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.NewTableBorderThiness = swTable.Theme.BorderThickness;
                param.NewTableBorderStyle = swTable.Theme.BorderStyle;
                TableHistoryParams.Add(param);
            });
            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// Same before/after pattern as SetTableBorderStyleExecuted, but for thickness.
        /// </summary>
        private void SetBorderThinessExecuted(int? borderThiness)
        {
            if (!IsAllSelectionTable()) return;
            TableHistoryParams.Clear();
            ServiceRegistry.Selection.ForEach(item =>
            {
                var tableItem = item as TableItem;
                var swTable = tableItem.SwElement as SWTable;
                var param = new TableBorderOperaterParam()
                {
                    ID = tableItem.ID
                };
                param.OldTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.OldTableBorderThiness = swTable.Theme.BorderThickness;
                param.OldTableBorderStyle = swTable.Theme.BorderStyle;
                // The value passed on is the parameter plus one. For example, a parameter of 0
                // sets thickness 1, and 2 sets thickness 3.
                tableItem.SetBorderThiness(borderThiness.Value+1);
                param.NewTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.NewTableBorderThiness = swTable.Theme.BorderThickness;
                param.NewTableBorderStyle = swTable.Theme.BorderStyle;
                TableHistoryParams.Add(param);
            });
            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// Same snapshot pattern again, for the border colour. The Color? parameter is unwrapped
        /// with .Value and handed to SetBorderBrush.
        /// </summary>
        private void SetBoderBrushExecuted(Color? borderBrush)
        {
            if (!IsAllSelectionTable()) return;
            TableHistoryParams.Clear();
            ServiceRegistry.Selection.ForEach(item =>
            {
                var tableItem = item as TableItem;
                var swTable = tableItem.SwElement as SWTable;
                var param = new TableBorderOperaterParam()
                {
                    ID = tableItem.ID
                };
                param.OldTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.OldTableBorderThiness = swTable.Theme.BorderThickness;
                param.OldTableBorderStyle = swTable.Theme.BorderStyle;
                tableItem.SetBorderBrush(borderBrush.Value);
                param.NewTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.NewTableBorderThiness = swTable.Theme.BorderThickness;
                param.NewTableBorderStyle = swTable.Theme.BorderStyle;
                TableHistoryParams.Add(param);
            });
            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// Applies the chosen preset's five colours to each selected table. The old and new values
        /// of those same five properties are recorded, read back from the element's Theme after
        /// ApplyThem runs. Border thickness and style are neither changed nor recorded here.
        /// </summary>
        private void AppyThemeExecuted(TableTheme theme)
        {
            if (!IsAllSelectionTable()) return;
            TableHistoryParams.Clear();
            ServiceRegistry.Selection.ForEach(item =>
            {
                var tableItem = item as TableItem;
                if (tableItem == null)return;
                var param = new TableThemeOperaterParam()
                {
                    ID=tableItem.ID
                };
                var swTable = tableItem.SwElement as SWTable;
                param.OldTableBorderBrush=swTable.Theme.TableBorderBrush;
                param.OldHeaderBackground=swTable.Theme.HeaderBackground;
                param.OldHeaderForeground = swTable.Theme.HeaderForeground;
                param.OldSingleRowBackground = swTable.Theme.SingleRowBackground;
                param.OldDoubleRowBackground = swTable.Theme.DoubleRowBackground;

                tableItem.ApplyThem(theme.TableBorderBrush, theme.HeaderBackground, theme.HeaderForeground,theme.SingleRowBackground,theme.DoubleRowBackground);

                param.NewTableBorderBrush = swTable.Theme.TableBorderBrush;
                param.NewHeaderBackground = swTable.Theme.HeaderBackground;
                param.NewHeaderForeground = swTable.Theme.HeaderForeground;
                param.NewSingleRowBackground = swTable.Theme.SingleRowBackground;
                param.NewDoubleRowBackground = swTable.Theme.DoubleRowBackground;
                TableHistoryParams.Add(param);
            });

            ServiceRegistry.HistoryHelper.AddHistory(TableHistoryParams);
        }

        /// <summary>
        /// True only when at least one item is selected and every selected item is a TableItem. An
        /// empty selection returns false because of the Count check; All alone would return true
        /// for it. A selection holding a table and any other item also returns false, so no command
        /// changes anything.
        /// </summary>
        private bool IsAllSelectionTable()
        {
            return ServiceRegistry.Selection.Count > 0 && ServiceRegistry.Selection.All(p => p is TableItem);
        }
    }
}
