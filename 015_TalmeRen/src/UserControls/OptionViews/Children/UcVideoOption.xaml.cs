/*
 * Shows the options for a video element. With exactly one selected item, InitData passes that
 * item's video to the view model; otherwise it passes null. The view model comes from the
 * DataContext, and the interface hooks are empty.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.ViewModels.Core;
using TalmeRen.Entity.Elements.Media;
using System.Collections.Generic;
using System.Windows.Controls;
using TalmeRen.UserControls.OptionViews.Interface;

namespace TalmeRen.UserControls.OptionViews.Children
{
	public partial class UcVideoOption : UserControl, IOptionViewMethod
	{		
		private DesignerVM DesignerVM
		{
			get { return this.DataContext as DesignerVM; }
		}

        public UcVideoOption()
		{
			InitializeComponent();
		}

        public void InitData(List<ISelectable> lstSelection)
        {
            // Zero or several selections clear the video options rather than picking one item.
            if (lstSelection.Count == 1)
            {
                // A non-video element becomes null here, but a non-DesignerItem selection throws.
                var video = (lstSelection[0] as DesignerItem).SwElement as SWVideo;
                DesignerVM.SetVideoOptionElement(video);
            }
            else
            {
                DesignerVM.SetVideoOptionElement(null);
            }
        }

        #region Implementation of IOptionViewMethod

        public void SetDefaultValue()
        {
        }

        public void AddValueChangeEvent()
        {
        }

        public void RemoveValueChangeEvent()
        {
        }

        public void AddHistoryChangeEvent()
        {
        }
        #endregion
	}
}
