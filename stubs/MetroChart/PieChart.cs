// 替身：De.TorstenMandelkow.MetroChart 图表库在这里取不到，这是一个不绘图的简单替身，
// 只有 StationPieChart.xaml 用到的 PieChart.Series 与 ChartSeries 的 ValueMember、ItemsSource。
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace De.TorstenMandelkow.MetroChart
{
    /// <summary>
    /// 扇形图（替身，不绘图）
    /// </summary>
    public class PieChart : Control
    {
        private readonly ObservableCollection<ChartSeries> series = new ObservableCollection<ChartSeries>();

        /// <summary>
        /// 数据系列
        /// </summary>
        public ObservableCollection<ChartSeries> Series
        {
            get { return series; }
        }
    }

    /// <summary>
    /// 图表数据系列（替身）
    /// </summary>
    public class ChartSeries
    {
        /// <summary>
        /// 取值的属性名
        /// </summary>
        public string ValueMember { get; set; }

        /// <summary>
        /// 数据源
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
    }
}
