using System.Windows.Controls;

namespace SYTERIA.IFIXControls
{
    /// <summary>
    /// 菜单列表
    /// </summary>
    public class MyListBox : ListBox
    {
    }

    /// <summary>
    /// 菜单列表项
    /// </summary>
    public class MyListBoxItem : ListBoxItem
    {
    }
}
