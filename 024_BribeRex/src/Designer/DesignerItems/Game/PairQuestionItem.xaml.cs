/*
 * Shows the question side of a pairing game and holds at most one answer item matched to it. Drag
 * code calls MoveOverCurrentAnswer and MoveLeaveCurrentAnswer while an answer hovers,
 * SetCurrentAnswer when it is dropped, and IsHasAnswer and CheckAnswer to judge the pair.
 * CheckAnswer compares the answer's text with the question's StrAnswer. Resizing and text editing
 * are allowed only when the app starts in Stem mode.
 */
using System;
using System.Windows.Controls;
using TalmeRen.Entity.Elements.Game;
using BribeRex.Common;
using System.Windows;
using System.Windows.Input;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Game;

namespace BribeRex.Designer.DesignerItems.Game
{
    /// <summary>
    /// PairQuestionItem.xaml 的交互逻辑
    /// </summary>
    public partial class PairQuestionItem : GameContainerItem
    {
        private SWPairQuestion _swEntity = null;

        /// <summary>
        /// The answer item currently paired with this question, or null.
        /// </summary>
        private PairAnswerItem currentAnswer;

        public PairQuestionItem(SWPairQuestion entity)
        {
            InitializeComponent();
            this.AllowRotate = false;
            // Resizing is allowed only in Stem mode, and rotation is never allowed.
            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.Stem)
            {
                this.AllowResize = true;
            }
            else
            {
                this.AllowResize = false;
            }
            SwElement = entity;
            _swEntity = entity;
            SetBinding();

            //设置文本
            RegistryTextChangedEvent(txtContent);

        }
        /// <summary>
        /// 设置绑定
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
        }

        public override void SetSource(string path)
        {
            this.img.SetStaticImage(path);
        }

        /// <summary>
        /// 设置动态语句
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            try
            {
                this.SetSource(_swEntity.StrBackgroundKey);
            }
            catch (Exception e)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Outside Stem mode a double click is ignored entirely, including the base handling.
            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.Stem)
            {
                base.OnPreviewMouseDoubleClick(e);
                this.SetEditMode(true);
                this.txtContent.SetIsEnableEdit(true, true);
            }
        }

        public void SetCurrentAnswer(PairAnswerItem answerDI)
        {
            // A question holds one answer, so the previous one is reset before the new one is
            // stored.
            if (currentAnswer != null)
            {
                this.currentAnswer.Reset();
            }
            this.currentAnswer = answerDI;
        }

        /// <summary>
        /// Returns true when a different answer already occupies the question, dimming it to half
        /// opacity. Returns false when the question is empty, or when the hovering item is the held
        /// answer, which is then released.
        /// </summary>
        public bool MoveOverCurrentAnswer(PairAnswerItem newItem)
        {
            if (this.currentAnswer != null)
            {
                if (currentAnswer.ID == newItem.ID)
                {
                    currentAnswer = null;
                    return false;
                }
                else
                {
                    currentAnswer.SetOpacity(0.5);
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        public void MoveLeaveCurrentAnswer()
        {
            // Undoes the dimming done by MoveOverCurrentAnswer.
            if (this.currentAnswer != null)
            {
                this.currentAnswer.SetOpacity(1);
            }
        }
        /// <summary>
        /// Only forgets the answer; unlike SetCurrentAnswer it does not reset the answer item.
        /// </summary>
        public void Reset()
        {
            this.currentAnswer = null;
        }
        public bool IsHasAnswer()
        {
            return this.currentAnswer != null;
        }
        public bool CheckAnswer()
        {
            // A wrong answer is reset and released, and false is returned. No answer, a correct
            // answer, or an answer whose entity is not an SWPairAnswer all return true.
            if (currentAnswer != null)
            {
                SWPairAnswer itemAnswer = this.currentAnswer.SwElement as SWPairAnswer;
                if (itemAnswer != null && itemAnswer.StrContent != _swEntity.StrAnswer)
                {
                    this.currentAnswer.Reset();
                    this.currentAnswer = null;
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 转换比例
        /// </summary>
        /// <param name="type"></param>
        public override void ConvertRatio(TalmeRen.Enumerates.PageConvertRatioType type)
        {
            // Same position conversion as the fill-blank question. X 40 becomes 30 going to PC and
            // 40 again going back, while Y is shifted by 180 or 135 around the scaling.
            switch (type)
            {
                case TalmeRen.Enumerates.PageConvertRatioType.Pad_E209_PC:
                case TalmeRen.Enumerates.PageConvertRatioType.Pad_E110_PC:
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    break;
                case TalmeRen.Enumerates.PageConvertRatioType.PC_Pad_E209:
                case TalmeRen.Enumerates.PageConvertRatioType.PC_Pad_E110:
                    SwElement.DblX = SwElement.DblX * 4 / 3;
                    SwElement.DblY = (SwElement.DblY - 135) * 4 / 3;
                    break;
                default:
                    //比例不变
                    break;
            }
        }
    }
}
