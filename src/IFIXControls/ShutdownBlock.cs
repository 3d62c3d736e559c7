/*
 * Shows the given turbine numbers after the stop label in red; nums is shown as passed.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace SYTERIA.IFIXControls
{
    /// <summary>
    /// 停机块，显示要停机的风机编号
    /// </summary>
    public class ShutdownBlock : TextBlock
    {
        public ShutdownBlock(string nums)
        {
            this.Text = "停机：" + nums;
            this.Foreground = Brushes.Red;
        }
    }
}
