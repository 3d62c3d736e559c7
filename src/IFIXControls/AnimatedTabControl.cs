/*
 * Fades the newly selected tab's content from transparent to opaque over 300 milliseconds after
 * each selection change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SYTERIA.IFIXControls
{
    /// <summary>
    /// 切换时淡入新内容的选项卡
    /// </summary>
    public class AnimatedTabControl : TabControl
    {
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            TabItem item = this.SelectedItem as TabItem;
            // Items that are not TabItems, or whose content is not a UIElement, change without a
            // fade.
            UIElement content = item == null ? null : item.Content as UIElement;
            if (content != null)
            {
                content.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300)));
            }
        }
    }
}
