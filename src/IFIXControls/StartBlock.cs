/*
 * Shows the given turbine numbers after the start label in green; nums is shown as passed.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace SYTERIA.IFIXControls
{
    /// <summary>
    /// 启机块，显示要启机的风机编号
    /// </summary>
    public class StartBlock : TextBlock
    {
        public StartBlock(string nums)
        {
            this.Text = "启机：" + nums;
            this.Foreground = Brushes.Green;
        }
    }
}
