/*
 * Loads the class list, the selected class's students and the comment catalogue from CloudCenter,
 * and shows the students in a list filtered by initial. It can also draw one or more students at
 * random and send chosen comments to them. Loading runs in a fixed order: classes first (an empty
 * list stops loading with a tip), then students for the combo's selected item, then comments, and
 * only then are the event handlers attached. Both the random draw and a click on a student fill
 * LstSelection and render one UcStudent card per entry into plWrap. SendCommentEvent reads the
 * ticked comments back from those cards, updates local counts and submits the batch on a
 * background task.
 */
using TalmeRen.Cloud;
using TalmeRen.Comment.ViewModels;
using TalmeRen.Entity.Cloud.School;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace TalmeRen.Comment.UserControls
{
    /// <summary>
    /// UcStudentList.xaml 的交互逻辑
    /// </summary>
    public partial class UcStudentList : UserControl
    {
        #region   基础数据
        /// <summary>
        /// Replaced on every class load; its LstSwStudent feeds the draw, the filter letters and
        /// the count limits, and its LstStudentVM feeds the filtered view.
        /// </summary>
        internal StudentListVM StudentListVM;
        /// <summary>
        /// Students picked by the current draw or by a click; cleared at the start of each draw and
        /// used there to reject repeats.
        /// </summary>
        internal List<SWStudent> LstSelection = new List<SWStudent>();
        /// <summary>
        /// Eleven opaque colours in #AARRGGBB form.
        /// </summary>
        internal readonly string[] LstBackground = new string[] { "#FF74DAA4", "#FFFFE26B", "#FF456D9E", "#FF8EE7FE", "#FFFD5B67", "#FFF19065", "#FF99D573", "#FF91A6FF", "#FFFDCFAB", "#FFFFC231", "#FF945C45" };
        /// <summary>
        /// Filled once in InitData and not reloaded when the class changes.
        /// </summary>
        internal List<SWComment> LstAllComment;
        /// <summary>
        /// Holds "全" at index 0, followed by the class's distinct initials in sorted order; bound
        /// to lstFilterBox.
        /// </summary>
        internal ObservableCollection<string> LstFilter;
        #endregion
        #region    启动数据
        public UcStudentList()
        {
            InitializeComponent();
            // InitData is async void, so the constructor returns before loading ends and every
            // error is handled inside InitData.
            InitData();
        }

        private async void InitData()
        {
            try
            {
                // The root panel stays hidden until all three loads succeed, so partial data is
                // never shown.
                plRoot.Visibility = Visibility.Hidden;
                ucLoading.Play();
                // With no classes, the loading control is left showing the tip and no handlers are
                // attached.
                if (!await InitClassInfo())
                {
                    ucLoading.OnShowTips("  还没有班级哦，请联系管理员！");
                    return;
                }
                // InitStudentInfo reads cboClassInfo.SelectedItem, so the combo must have a
                // selection once its items are set.
                await InitStudentInfo();
                await InitCommentInfo();
                ucLoading.Stop();
                plRoot.Visibility = Visibility.Visible;
                // Attached only now, so selection changes made during the first load (filling the
                // combo, setting the filter index) do not trigger a reload or a refresh.
                InitEvent();
            }
            catch (Exception ex)
            {
                // Messages containing the word for timeout call OnError(false); any other error
                // calls OnError(true).
                if (ex.Message.ToLower().IndexOf("超时") > -1 || ex.Message.ToLower().IndexOf("超时") > -1)
                {
                    ucLoading.OnError(false);
                }
                else
                {
                    ucLoading.OnError(true);
                }
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }

        private async Task<bool> InitClassInfo()
        {
            List<SWClassInfo> lstClassInfo = null;
            // GetClassInfo is a blocking call, so it runs on a pool thread and the result is
            // captured in the local.
            await Task.Factory.StartNew(() =>
              {
                  lstClassInfo = CloudCenter.Instance.GetClassInfo();
              });
            if (lstClassInfo == null || lstClassInfo.Count == 0) { return false; }
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.cboClassInfo.ItemsSource = lstClassInfo;
            }));
            return true;
        }

        private async Task InitStudentInfo()
        {
            var lstStudent = new List<SWStudent>();
            // Throws if the combo has no selection; the exception reaches the caller's catch.
            var classID = (cboClassInfo.SelectedItem as SWClassInfo).ID;
            await Task.Factory.StartNew(() =>
              {
                  lstStudent = CloudCenter.Instance.GetStudentInfo(classID);
              });
            // Collapses the tools row to height 0 when the class has fewer than two students, e.g.
            // 1 student gives 0 and 2 gives 60.
            rowTools.Height = lstStudent.Count < 2 ? new GridLength(0) : new GridLength(60);
            StudentListVM = new StudentListVM(lstStudent, this);
            // Once the view model is ready, its LstStudentVM becomes the source of the
            // StudentFilter view, which StudentCollectionViewSource_Filter filters.
            await this.StudentListVM.InitData();
            ((CollectionViewSource)this.FindResource("StudentFilter")).Source = this.StudentListVM.LstStudentVM;
            InitFilter();
        }

        private void InitFilter()
        {
            this.LstFilter = new ObservableCollection<string>();
            var lstSort = new List<string>();
            // Collects distinct initials, e.g. Z, L, Z, A gives Z, L, A; after sorting, LstFilter
            // becomes 全, A, L, Z.
            StudentListVM.LstSwStudent.ForEach(student =>
            {
                if (!lstSort.Contains(student.Initials))
                {
                    lstSort.Add(student.Initials);
                }
            });
            lstSort.OrderBy((x) => x).ToList().ForEach(initials =>
            {
                this.LstFilter.Add(initials);
            });
            LstFilter.Insert(0, "全");
            this.lstFilterBox.ItemsSource = LstFilter;
            // Index 0 is "全", so every student is shown after a reload.
            this.lstFilterBox.SelectedIndex = 0;
            this.btnFilter.IsChecked = false;
        }

        private async Task InitCommentInfo()
        {
            List<SWComment> lstComment = null;
            await Task.Factory.StartNew(() =>
            {
                lstComment = CloudCenter.Instance.GetCommentInfo();
            });
            this.LstAllComment = lstComment;
        }
        #endregion
        #region     事件处理
        private void InitEvent()
        {
            //切换过滤器
            this.lstFilterBox.SelectionChanged += LstFilterBox_SelectionChanged;
            //切换班级
            this.cboClassInfo.SelectionChanged += CboClassInfo_SelectionChanged;
            //调整随机个数
            this.btnRemove.Click += RemoveCount;
            // Remove and Add change lblCount, the number of students picked per draw.
            this.btnAdd.Click += AddCount;
            //随机
            this.btnRamdom.Click += OnRamdom;
            //重新随机
            this.btnRamdomSelection.Click += RamdomSelection;
            // Refresh draws again without the OnRamdomSelection storyboard; RamdomSelection draws
            // and also starts it.
            this.btnRefresh.Click += Refresh;
            //返回隐藏随机界面
            this.btnHidden1.Click += HiddentView;
            this.btnHidden2.Click += HiddentView;
            //给抽中的表扬
            this.btnComment.Click += SendCommentEvent;
        }
        private void CboClassInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The reload is started without being awaited; the count is reset to its minimum of 1,
            // so Remove is disabled.
            InitStudentByClass();
            this.btnAdd.IsEnabled = true;
            this.btnRemove.IsEnabled = false;
            this.lblCount.Text = "1";
        }

        private async void InitStudentByClass()
        {
            try
            {
                plRoot.Visibility = Visibility.Hidden;
                ucLoading.Play();
                await InitStudentInfo();
                ucLoading.Stop();
                plRoot.Visibility = Visibility.Visible;
            }
            catch (Exception)
            {
                // Reload errors appear only on the loading control, not in a message box.
                ucLoading.OnError(true);
            }
        }
        private void OnRamdom(object sender, RoutedEventArgs e)
        {
            this.btnFilter.IsChecked = false;
            this.lstFilterBox.SelectedIndex = 0;
            ((Storyboard)this.FindResource("OnShowRamdomView")).Begin();
        }
        private void BackView(object sender, RoutedEventArgs e)
        {
            ((Storyboard)this.FindResource("OnShowResult")).Begin();
        }
        public void HiddentView(object sender, RoutedEventArgs e)
        {
            // plMask is hit-test visible while a draw runs, so hiding the view is ignored
            // mid-draw.
            if (this.plMask.IsHitTestVisible == false)
            {
                ((Storyboard)this.FindResource("OnHiddenRamdomView")).Begin();
            }
        }
        private void Refresh(object sender, EventArgs e)
        {
            try
            {
                // StartRamdom is async void and handles its own errors; this catch only sees
                // errors thrown before its first await.
                StartRamdom();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }
        private void RamdomSelection(object sender, EventArgs e)
        {
            try
            {
                StartRamdom();
                ((Storyboard)this.FindResource("OnRamdomSelection")).Begin();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }

        }

        private async void StartRamdom()
        {
            try
            {
            this.LstSelection.Clear();
            this.plWrap.Children.Clear();
            this.plWrapScroll.ScrollToHome();
            this.plMask.IsHitTestVisible = true;
            // A zero-length animation makes the mask fully opaque at once, and it now catches
            // input for the whole draw.
            this.plMask.BeginAnimation(OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(0))));
            int count = lblCount.Text.ToInt32();
            await Task.Factory.StartNew(() =>
            {
                for (int j = 0; j < count; j++)
                {
                    bool has = true;
                    int randomSpeed = 1;
                    do
                    {
                        // A fresh Random is seeded from the first four bytes of a new Guid on
                        // every pass, so passes in quick succession do not share a time-based
                        // seed.
                        var random = new System.Random(BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0));
                        var index = random.Next(0, StudentListVM.LstSwStudent.Count);
                        var currentStudent = StudentListVM.LstSwStudent[index];

                        // Invoke blocks the worker until the UI shows the candidate, which
                        // produces the flicker of names and photos.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.imgLogo.Source = new BitmapImage(new Uri(currentStudent.Logo, UriKind.Absolute));
                            this.lblName.Text = currentStudent.Name;
                        }));
                        // A candidate is accepted only on passes where randomSpeed is a multiple
                        // of 100 / count (integer division) and it is not already chosen. For
                        // example, count 4 gives 25, so acceptance can happen on pass 25, 50 and
                        // so on; count 1 gives every 100th pass.
                        if (randomSpeed % (100 / count) == 0 && !LstSelection.Contains(currentStudent))
                        {
                            has = false;
                            this.LstSelection.Add(currentStudent);
                        }
                        randomSpeed++;
                        // The index doubles as the delay: indexes 0 to 9 are multiplied by 10 (3
                        // gives 30 ms), while larger ones sleep their own value (25 gives 25 ms).
                        if (index < 10)
                        {
                            index = index * 10;
                        }
                        Thread.Sleep(index);
                    } while (has);
                }
            });
            // The mask is released first, then fades out over 200 ms.
            this.plMask.IsHitTestVisible = false;
            this.plMask.BeginAnimation(OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200))));
            // Waits 400 ms off the UI thread so the fade finishes before the cards appear.
            await Task.Factory.StartNew(() =>
            {
                Thread.Sleep(400);
            });
            for (int i = 0; i < LstSelection.Count; i++)
            {
                var item = new UcStudent(LstSelection[i], this);
                this.plWrap.Children.Add(item);
            }
            }
            catch (Exception ex)
            {
                // Releases the mask on failure so the draw view is not left blocked.
                this.plMask.IsHitTestVisible = false;
                this.plMask.BeginAnimation(OpacityProperty, new System.Windows.Media.Animation.DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200))));
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void RemoveCount(object sender, EventArgs e)
        {
            var count = lblCount.Text.ToInt32();
            // 1 is the floor.
            if (count > 1)
            {
                this.lblCount.Text = (--count).ToString();
            }
            SetEnableState();
        }
        private void SetEnableState()
        {
            if (this.lblCount.Text.ToInt32() > 1)
            {
                this.btnRemove.IsEnabled = true;
            }
            else
            {
                this.btnRemove.IsEnabled = false;
            }
            // The upper limit is 12, or one less than the student count for classes of 12 or
            // fewer, e.g. 8 students give 7 and 20 give 12.
            int maxCount = 12;
            if (StudentListVM.LstSwStudent.Count <= maxCount)
            {
                maxCount = StudentListVM.LstSwStudent.Count - 1;
            }
            if (this.lblCount.Text.ToInt32() < maxCount)
            {
                this.btnAdd.IsEnabled = true;
            }
            else
            {
                this.btnAdd.IsEnabled = false;
            }
        }
        private void AddCount(object sender, EventArgs e)
        {
            var count = lblCount.Text.ToInt32();
            // Same limit as SetEnableState.
            int maxCount = 12;
            if (StudentListVM.LstSwStudent.Count <= maxCount)
            {
                maxCount = StudentListVM.LstSwStudent.Count - 1;
            }
            if (count < maxCount)
            {
                this.lblCount.Text = (++count).ToString();
            }
            SetEnableState();
        }
        /// <summary>
        /// 鼠标触摸滑动时，消息不传递到listBox
        /// </summary>
        private void SCManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling it stops the default boundary feedback that moves the window when a touch
            // scroll reaches its end.
            e.Handled = true;
        }
        /// <summary>
        /// Refreshing the view runs the filter again for every student.
        /// </summary>
        private void LstFilterBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((CollectionViewSource)this.FindResource("StudentFilter")).View.Refresh();
        }

        private void StudentCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            // With no selection, e.Accepted keeps its default of true.
            if (lstFilterBox.SelectedItem != null)
            {
                string filter = lstFilterBox.SelectedItem.ToString();
                StudentVM stuVM = e.Item as StudentVM;
                if (stuVM != null)
                {
                    switch (filter)
                    {
                        case "全":
                            {
                                e.Accepted = true;
                                break;
                            }
                        default:
                            {
                                // Substring match against the student's initials, e.g. filter "Z"
                                // accepts "ZH".
                                e.Accepted = stuVM.SwStudent.Initials.Contains(filter);
                                break;
                            }
                    }
                }
            }
        }
        private void SendCommentEvent(object sender, EventArgs e)
        {

            try
            {
                // Comments are read from the rendered cards, so only students now shown in plWrap
                // can receive them.
                var lst = this.plWrap.Children.OfType<UcStudent>().ToList();
                if (lst.Count == 0)
                {
                    (this.FindResource("Warning") as Storyboard).Begin();
                    return;
                }
                var swComment = new SWSendComment();
                swComment.ClassID = (cboClassInfo.SelectedItem as SWClassInfo).ID;
                bool isAll = false;
                string username = string.Empty;
                BitmapImage logo = null;
                // A single card whose student has Initials "全" stands for the whole class: its
                // ticked comments are applied to every entry in LstSwStudent and the name shown is
                // "全班".
                if (lst.Count == 1 && lst[0].CurrentStudent.Initials == "全")
                {
                    var lstSelcted = lst[0].LstComment.Where((item) => { return item.IsSelected; }).ToList();
                    if (lstSelcted.Count > 0)
                    {
                        StudentListVM.LstSwStudent.ForEach(student =>
                        {
                            InitSendInfo(student, swComment, lstSelcted);
                        });
                        username = "全班";
                        isAll = true;
                    }
                }
                else
                {
                    // isAll is also set when several cards are sent; only a single-student send
                    // passes a logo to ucSending.
                    if (lst.Count > 1)
                    {
                        isAll = true;
                    }
                    else
                    {
                        logo = new BitmapImage(new Uri(lst[0].CurrentStudent.Logo, UriKind.RelativeOrAbsolute));
                    }
                    foreach (var ucStu in lst)
                    {
                        var lstSelcted = ucStu.LstComment.Where((item) => { return item.IsSelected; }).ToList();
                        if (lstSelcted.Count > 0)
                        {
                            InitSendInfo(ucStu.CurrentStudent, swComment, lstSelcted);
                            // Names are joined with a trailing comma, which is trimmed below, e.g.
                            // "A,B," becomes "A,B".
                            username = username + ucStu.CurrentStudent.Name + ",";
                        }
                    }
                    if (username.Length > 0)
                    {
                        username = username.Substring(0, username.Length - 1);
                    }
                }
                // LstSendInfo grows only in InitSendInfo, so it is empty when no card has a ticked
                // comment, and the warning plays instead.
                if (swComment.LstSendInfo.Count > 0)
                {
                    HiddentView(null, null);
                    ucSending.Show(username, isAll, logo);
                    // Runs without being awaited; local counts were already raised in
                    // InitSendInfo, and the handler here only reports errors.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            CloudCenter.Instance.SubmitComment(swComment);
                        }
                        catch (Exception ex)
                        {
                            ShowMessageBox.ShowError(ex.ToString(), ex);
                        }
                    });
                }
                else
                {
                    (this.FindResource("Warning") as Storyboard).Begin();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Builds one SWSelctedComment per student. For each ticked comment it raises the count if
        /// the student already holds that comment ID, or adds a copy with count 1. It then adds the
        /// number of ticked comments to the student's CommentCount and to the LstStudentVM[0]
        /// entry. Example: two ticked comments, one held with Count 3, give Count 4, a new entry
        /// with Count 1, and CommentCount +2.
        /// </summary>
        private void InitSendInfo(SWStudent student, SWSendComment swComment, List<SWStudentComment> lstSelcted)
        {
            var selectedComment = new SWSelctedComment();
            selectedComment.StudentID = student.ID;
            lstSelcted.ForEach(item =>
            {
                selectedComment.LstSWComment.Add(item.SwComment);
                var c = student.LstComment.FirstOrDefault((sWStudentComment) => sWStudentComment.SwComment.ID == item.SwComment.ID);
                if (c != null)
                {
                    c.Count++;
                }
                else
                {
                    // Copies the comment's fields into a new SWComment, so the student's entry
                    // does not share the source object.
                    student.LstComment.Add(new SWStudentComment()
                    {
                        Count = 1,
                        SwComment = new SWComment
                        {
                            ID = item.SwComment.ID,
                            Comment = item.SwComment.Comment,
                            Content = item.SwComment.Content,
                            Logo = item.SwComment.Logo,
                            Tips = item.SwComment.Tips,
                            Type = item.SwComment.Type
                        }
                    });
                }
            });
            swComment.LstSendInfo.Add(selectedComment);
            student.CommentCount += selectedComment.LstSWComment.Count;
            this.StudentListVM.LstStudentVM[0].SwStudent.CommentCount += selectedComment.LstSWComment.Count;//更新全班评价
        }
        /// <summary>
        /// Adds one use of swComment to each student, storing the given object itself rather than a
        /// copy, and raises each CommentCount by 1.
        /// </summary>
        private void UpdateStudentCommentCount(List<SWStudent> lstStudent, SWComment swComment)
        {
            lstStudent.ForEach(student =>
            {
                var c = student.LstComment.FirstOrDefault((sWStudentComment) => sWStudentComment.SwComment.ID == swComment.ID);
                if (c != null)
                {
                    c.Count++;
                }
                else
                {
                    c = new SWStudentComment();
                    c.Count = 1;
                    c.SwComment = swComment;
                    student.LstComment.Add(c);
                }
                student.CommentCount++;
            });
        }
        /// <summary>
        /// Clicking a student skips the draw: LstSelection becomes that one student, the filter
        /// resets to 全 and a single card is shown.
        /// </summary>
        private void ShowCommentViewEvent(object sender, MouseButtonEventArgs e)
        {
            var student = (((FrameworkElement)sender).DataContext as StudentVM).SwStudent;
            this.btnFilter.IsChecked = false;
            this.lstFilterBox.SelectedIndex = 0;
            LstSelection.Clear();
            LstSelection.Add(student);
            this.plWrap.Children.Clear();
            this.plWrapScroll.ScrollToHome();
            for (int i = 0; i < LstSelection.Count; i++)
            {
                var item = new UcStudent(LstSelection[i], this);
                this.plWrap.Children.Add(item);
            }
            ((Storyboard)this.FindResource("OnShowCommentBySelectStudent")).Begin();
        }
        #endregion
    }
}
