/*
 * A content control that shows an editing mirror for the motion animation selected in its
 * AnimationBox list. OnApplyTemplate, which is skipped in design mode, looks up the list and grid
 * parts, hooks selection changes, and binds the grid's visibility to the document's
 * ShowItemAnimationView flag. In Instructor mode, deselecting a custom or path motion releases the
 * mirror. Selecting one builds a matching mirror for the DataContext designer item and shows it as
 * Content. Init builds a mirror only while none exists.
 */
using BribeRex.Animation.AnimationMirrors;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Animation.Entity;
using TalmeRen.Animation.Entity.Effects.Actions;
using TalmeRen.Animation.Enumerates;
using TalmeRen.Enumerates;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BribeRex.Animation
{
    /// <summary>
    /// 动画预览,编辑元素
    /// </summary>
    [TemplatePart(Name = "AnimationBox", Type = typeof(ListBox))]
    [TemplatePart(Name = "AnimationGrid", Type = typeof(Grid))]
    public class AnimationView : ContentControl
    {
        public ListBox AnimationBox { get; set; }
        public Grid AnimationGrid { get; set; }
        /// <summary>
        /// Current mirror, or null. Init builds one only when this is null, and Release resets it
        /// to null.
        /// </summary>
        public AnimationMirror Mirror;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // In the designer the parts and bindings are skipped, so AnimationBox stays null
            // there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            AnimationBox = Template.FindName("AnimationBox", this) as ListBox;
            if (AnimationBox == null)
            {
                throw new Exception("AnimationBox template is missing!");
            }
            AnimationBox.SelectionChanged += OnSelectionChanged;
            AnimationGrid = Template.FindName("AnimationGrid", this) as Grid;
            if (AnimationGrid == null)
            {
                throw new Exception("AnimationGrid is missing!");
            }
            // Grid visibility follows the document's flag: true shows the grid and false collapses
            // it.
            Binding showItemAnimationBinding = new Binding
            {
                Source = ServiceRegistry.DocumentVM,
                Path = new PropertyPath("ShowItemAnimationView"),
                Converter = new BooleanToVisibilityConverter()
            };
            AnimationGrid.SetBinding(Grid.VisibilityProperty, showItemAnimationBinding);
        }


        internal void SelectAllAnimation()
        {
            // Selects everything only when nothing is selected, so an existing selection is kept.
            if (AnimationBox.SelectedItems.Count == 0)
            {
                AnimationBox.SelectAll();
            }
        }

        internal void UnSelectAllAnimation()
        {
            // Clears the selection only if something is selected.
            if (AnimationBox.SelectedItems.Count > 0)
            {
                AnimationBox.UnselectAll();
            }
        }


        protected void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Mirrors are built or released only in Instructor mode. In any other mode,
                // selection changes have no effect here.
                if (StartupManager.Instance.Mode != AppStartupMode.Instructor)
                {
                    return;
                }
                if (e.RemovedItems.Count > 0)
                {
                    // Deselecting any motion item drops the current mirror, whichever animation it
                    // was built for. This runs before the added items, so switching from one motion
                    // item to another builds the new mirror after the old one is gone.
                    foreach (object item in e.RemovedItems)
                    {
                        // Each removed item is read as an ItemAnimation, and only its Effect
                        // decides whether the mirror is released.
                        AnimationEffect effect = (item as ItemAnimation).Effect;
                        switch (effect)
                        {
                            case AnimationEffect.CustomMotion:
                            case AnimationEffect.PathMotion:
                                Release();
                                break;
                        }
                    }
                }
                // If several motion items are added at once, only the first gets a mirror, because
                // Init does nothing once Mirror is set.
                if (e.AddedItems.Count > 0)
                {
                    foreach (object item in e.AddedItems)
                    {
                        ItemAnimation itemAnimation = item as ItemAnimation;
                        AnimationEffect effect = itemAnimation.Effect;
                        switch (effect)
                        {
                            case AnimationEffect.CustomMotion:
                                Init(itemAnimation as CustomAnimation);
                                break;
                            case AnimationEffect.PathMotion:
                                Init(itemAnimation as PathAnimation);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.ToString(), ex);
            }
        }

        private void Init(PathAnimation pathAnimation)
        {
            // The mirrored visual comes from the DesignerItem this view is bound to.
            DesignerItem designerItem = DataContext as DesignerItem;
            if (Mirror == null)
            {
                Mirror = new PathAnimationMirror(pathAnimation, designerItem.GetMirrorContent());
                Content = Mirror;
            }
        }

        private void Init(CustomAnimation customAnimation)
        {
            DesignerItem designerItem = DataContext as DesignerItem;
            if (Mirror == null)
            {
                Mirror = new CustomAnimationMirror(customAnimation, designerItem.GetMirrorContent());
                Content = Mirror;
            }
        }

        private void Release()
        {
            // Content is cleared before the mirror releases, so the mirror is off screen when its
            // parts are dropped.
            Content = null;
            if (Mirror != null)
            {
                Mirror.Release();
            }
            Mirror = null;
        }
    }
}
