/*
 * Plays back classify answers as pairs of titles shown side by side. SetDataSource shows items 0
 * and 1 and shows Next only when there are more than two items. Next shows the second page: with
 * exactly three items, item 2 alone in OneView; otherwise items 2 and 3 in the two panels.
 * Previous brings back the first page, and Reset raises the shared reset-game event. Items past
 * index 3 are never shown.
 */
using System.Collections.Generic;
using TalmeRen.Game.BAL;
using TalmeRen.Entity.Game.Classify;

namespace TalmeRen.Game.UserControls.Answers
{
    /// <summary>
    /// UCAnswerClassify.xaml 的交互逻辑，两个分类对比的答案回放控件
    /// </summary>
    public partial class UCAnswerClassify : UCShowAnswerBase
    {
        //数据源
        List<SWClassifyTitle> dataSource;
        public UCAnswerClassify()
        {
            InitializeComponent();
            AnimationView = MainView; //这一句，千万别忘记，在Loaded的时候是会去执行的，具体可以看基类。
            btnReset.Click += BtnReset_Click;
            btnPrevious.Click += BtnPrevious_Click;
            btnNext.Click += BtnNext_Click;
        }

        /// <summary>
        /// Reached only with more than two items, since Next is hidden otherwise. With four items,
        /// spLeft gets item 2 and spRight gets item 3.
        /// </summary>
        private void BtnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnNext.Visibility = System.Windows.Visibility.Hidden;
            btnPrevious.Visibility = System.Windows.Visibility.Visible;
            //只有一次的时候
            if (dataSource.Count == 3)
            {
                MainView.Visibility = System.Windows.Visibility.Hidden;
                OneView.Visibility = System.Windows.Visibility.Visible;
                spOneLeft.DataContext = dataSource[2];
            }
            //多次的情况
            else
            {
                spLeft.DataContext = dataSource[2];
                spRight.DataContext = dataSource[3];
            }
        }

        /// <summary>
        /// With three items, the views are swapped back. The two panels are reset either way; in
        /// the three-item case they had not changed.
        /// </summary>
        private void BtnPrevious_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnNext.Visibility = System.Windows.Visibility.Visible;
            btnPrevious.Visibility = System.Windows.Visibility.Hidden;
            //只有一次的情况下
            if (dataSource.Count == 3)
            {
                MainView.Visibility = System.Windows.Visibility.Visible;
                OneView.Visibility = System.Windows.Visibility.Hidden;
            }
            spLeft.DataContext = dataSource[0];
            spRight.DataContext = dataSource[1];
        }

        //重放按钮的回调
        private void BtnReset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GameEventCenter.Instance.OnResetGame();
        }

        //设置数据源
        public void SetDataSource(List<SWClassifyTitle> lstData)
        {
            // Needs at least two items, because items 0 and 1 are always bound.
            dataSource = lstData;
            //大于2，说明至少是多次的了，需要按钮上一张与下一张
            if (lstData.Count > 2)
            {
                btnNext.Visibility = System.Windows.Visibility.Visible;
                btnPrevious.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                //说明只好一次，就是必须能填满，不用去控制这两个按钮了。
                btnNext.Visibility = System.Windows.Visibility.Hidden;
                btnPrevious.Visibility = System.Windows.Visibility.Hidden;
            }
            spLeft.DataContext = lstData[0];
            spRight.DataContext = lstData[1];
        }
    }
}
