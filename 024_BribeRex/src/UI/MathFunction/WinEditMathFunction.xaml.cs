/*
 * Lets the user edit a math function entity in a window. The window either starts from a new
 * SWMathFunctionEntity or from the result of cloning an existing function's Data, and hands that
 * entity to ucMathFunction. On save, the control's CheckCanSave text decides the outcome:
 * subscribers get the entity and the window closes, or the message is shown. When the window
 * loads, its size is capped to fit the virtual screen.
 */
using System;
using System.Windows;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Extension.Entity.MathFunction;

namespace BribeRex.UI.MathFunction
{
    /// <summary>
    /// WinEditMathFunction.xaml 的交互逻辑
    /// </summary>
    public partial class WinEditMathFunction
    {
        /// <summary>
        /// Raised only after validation passes, with the same entity instance that ucMathFunction
        /// edited.
        /// </summary>
        public event Action<SWMathFunctionEntity> SaveMathFunctionEvent;  

        SWMathFunctionEntity entity;

        public WinEditMathFunction() 
        {
            this.InitializeComponent();

            entity = new SWMathFunctionEntity();

            this.ucMathFunction.Init(entity);
        }

        public WinEditMathFunction(SWMathFunction swMathFunction)
        {
            this.InitializeComponent();

            // The result of Clone() is cast with "as", so it is null if Clone returns another
            // type.
            entity = swMathFunction.Data.Clone() as SWMathFunctionEntity;

            this.ucMathFunction.Init(entity);
        }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            string error = ucMathFunction.CheckCanSave();
            // A null or empty message means the control found nothing blocking the save.
            if(string.IsNullOrEmpty(error))
            {
                if (SaveMathFunctionEvent != null)
                {
                    SaveMathFunctionEvent(entity);
                }
                // The window closes only on a successful check; otherwise it stays open with the
                // message shown.
                this.Close();
            }
            else
            {
                this.txtErrorTip.Text = error;
            }
        }

        /// <summary>
        /// Lets the control push live error text into the same tip used by the save check.
        /// </summary>
        void UcMathFunction_OnErrorTipChanged(string strError)
        {
            this.txtErrorTip.Text = strError;
        }

        /// <summary>
        /// For example, with a virtual screen height of 1000 and ActualHeight 980, 930 &lt; 980, so
        /// MaxHeight becomes 930 and Top becomes 20.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //显示不全的情况下
            if (SystemParameters.VirtualScreenHeight - 70 < ActualHeight)
            {
                MaxHeight = SystemParameters.VirtualScreenHeight - 70;
                Top = 20;
            }
            if (SystemParameters.VirtualScreenWidth - 20 < ActualWidth)
            {
                MaxWidth = SystemParameters.VirtualScreenWidth - 20;
                Left = 10;
            }
        }
    }
}
