/*
 * Keeps the page list and the current 1-based page number, and announces each selection by raising
 * SelectionChanged with the chosen page's paperCanvas. Every selection goes through SelectPage.
 * Adding a page appends a new PaperVM and selects it as the last page. The next-page command
 * advances by one only while a later page exists. InitData clears the list before adding, so it
 * ends with one page, number 1.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using TalmeRen.WritingPaper.Model;

namespace TalmeRen.WritingPaper.ViewModel
{
    /// <summary>
    /// 书写纸的页面：每页一个 PaperVM（及其 PaperCanvas），PageNumber 从 1 开始。
    /// 选中页改变时以本对象为 sender、该页的 PaperCanvas 为参数发出 SelectionChanged。
    /// </summary>
    public class PageControlVM : NotificationObject
    {
        /// <summary>
        /// 选中页改变
        /// </summary>
        public event EventHandler<object> SelectionChanged;

        /// <summary>
        /// 所有页
        /// </summary>
        public ObservableCollection<PaperVM> LstPageVM { get; } = new ObservableCollection<PaperVM>();

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageNumber { get; private set; }

        /// <summary>
        /// 下一页（btnNext）
        /// </summary>
        public DelegateCommand NextPageCommand { get; }

        /// <summary>
        /// 新增一页并选中（btnAddPage）
        /// </summary>
        public DelegateCommand AddPageCommand { get; }

        public PageControlVM()
        {
            NextPageCommand = new DelegateCommand(() =>
            {
                // At the last page PageNumber equals Count, so the command does nothing; for
                // example, with 3 pages it stops at 3.
                if (PageNumber < LstPageVM.Count)
                {
                    SelectPage(PageNumber + 1);
                }
            });
            AddPageCommand = new DelegateCommand(AddPage);
        }

        /// <summary>
        /// 初始化：建第一页并选中
        /// </summary>
        public void InitData()
        {
            // Clearing raises no SelectionChanged; the event fires only once the new first page is
            // selected.
            LstPageVM.Clear();
            AddPage();
        }

        private void AddPage()
        {
            LstPageVM.Add(new PaperVM());
            SelectPage(LstPageVM.Count);
        }

        private void SelectPage(int number)
        {
            PageNumber = number;
            // number is 1-based, hence the -1; both callers keep it within 1 to Count.
            SelectionChanged?.Invoke(this, LstPageVM[number - 1].paperCanvas);
        }
    }
}
