/*
 * Holds the editor's commands as static, settable properties so that views can bind to them
 * without holding a reference to a handler. The properties stay null until a CommandHandler
 * constructor assigns them. Constructing another handler overwrites every one of them, which
 * rebinds the buttons to the newer container.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;

namespace TalmeRen.FormulaEditor.Bizlogic
{
    public static class Commands
    {
        /// <summary>
        /// CommandHandler does not assign this property, so it remains null unless set elsewhere.
        /// </summary>
        public static ICommand TestCommand { get; set; }
        
        /// <summary>
        /// These three commands carry a CommandParameter from the binding. The rest are
        /// parameterless DelegateCommand instances.
        /// </summary>
        public static DelegateCommand<Object> StringCommand { get; set; }
        public static DelegateCommand<Object> CharCommand { get; set; }

        public static DelegateCommand<Object> SvgCommand { get; set; }

        #region  按钮函数
        /// <summary>
        /// Navigation and editing commands: move the cursor left or right, delete, finish input and
        /// reset the formula text.
        /// </summary>
        public static DelegateCommand PreCommand { get; set; }
        public static DelegateCommand NextCommand { get; set; }
        public static DelegateCommand BackspaceCommand { get; set; }
        public static DelegateCommand EnterCommand { get; set; }

        public static DelegateCommand ClearCommand { get; set; }
        #endregion

        #region 左侧输入键盘  通用命令
        /// <summary>
        /// Each of these inserts a function name or absolute-value bars and then leaves the cursor
        /// near the inserted text.
        /// </summary>
        public static DelegateCommand SinCommand { get; set; }
        public static DelegateCommand CosCommand { get; set; }
        public static DelegateCommand TanCommand { get; set; }
        public static DelegateCommand LnCommand { get; set; }
        public static DelegateCommand LogCommand { get; set; }
        public static DelegateCommand AbsoluteCommand { get; set; }
        #endregion
        #region 右侧样式键盘
        /// <summary>
        /// Each of these builds a structured model, such as a root, fraction, script, over or under
        /// mark, big operator or arrow with slots, and inserts it. Most of them move the cursor
        /// into the model's first slot.
        /// </summary>
        public static DelegateCommand SqrtCommand { get; set; }
        public static DelegateCommand SqrtXCommand { get; set; }
        public static DelegateCommand FractionCommand { get; set; }
        public static DelegateCommand SubCommand { get; set; }
        public static DelegateCommand SupCommand { get; set; }
        public static DelegateCommand SupsubCommand { get; set; }
        public static DelegateCommand SupXCommand { get; set; }
        public static DelegateCommand XSupCommand { get; set; }
        public static DelegateCommand TopLeftArrowCommand { get; set; }
        public static DelegateCommand TopRightArrowCommand { get; set; }
        public static DelegateCommand TopLineCommand { get; set; }
        public static DelegateCommand TopEqualCommand { get; set; }
        public static DelegateCommand BottomLineCommand { get; set; }
        public static DelegateCommand BottomEqualCommand { get; set; }
        public static DelegateCommand IntegralCommand { get; set; }
        public static DelegateCommand IntergralSumCommand { get; set; }
        public static DelegateCommand CustomIntergralCommand { get; set; }
        public static DelegateCommand SumCommand { get; set; }
        public static DelegateCommand IntersectionCommand { get; set; }
        public static DelegateCommand BottomIntersectionCommand { get; set; }
        public static DelegateCommand CustomIntersectionCommand { get; set; }
        public static DelegateCommand UnionCommand { get; set; }
        public static DelegateCommand BottomUnionCommand { get; set; }
        public static DelegateCommand CustomUnionCommand { get; set; }
        public static DelegateCommand MidLeftArrowCommand { get; set; }
        public static DelegateCommand MidRightArrowCommand { get; set; }
        public static DelegateCommand MidEqualCommand { get; set; }
        public static DelegateCommand MidBothArrowCommand { get; set; }
        public static DelegateCommand TopHeatingCommand { get; set; }
        public static DelegateCommand BottomHeatingCommand { get; set; }
        public static DelegateCommand SubNCommand { get; set; }
        public static DelegateCommand SupNCommand { get; set; }
        public static DelegateCommand TopNCommand { get; set; }
        #endregion
    }
}
