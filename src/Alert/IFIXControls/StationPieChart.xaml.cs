/*
 * Binds a pie chart to the nine entries of ClientCache.Instance.StationPieChartData with the
 * largest Total. It loads once in the constructor and then every 10 seconds, and Active and
 * DeActive restart and stop that timer. AlertSummaryItem pairs a name with a decimal value and
 * stores a null name as an empty string.
 */
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// StationPieChart.xaml的交互逻辑
    /// </summary>
    public partial class StationPieChart : UserControl
    {
        private DispatcherTimer timer;
        public StationPieChart()
        {
            InitializeComponent();
            // Loads before the timer starts, so the chart is filled at once rather than after 10
            // seconds.
            LoadData();
            timer = new System.Windows.Threading.DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 10, 0) };
            timer.Tick += new EventHandler(timer_tick);
            timer.Start();
        }

        void timer_tick(object sender, EventArgs e)
        {
            if (isLoading)
            { return; }
            LoadData();
        }

        private bool isLoading = false;
        private void LoadData()
        {
            isLoading = true;
            try
            {
                var items = ClientCache.Instance.StationPieChartData;
                // With fewer than nine entries all are bound, and OrderByDescending keeps source
                // order among equal totals. A null StationPieChartData throws here; the catch
                // swallows it and the chart keeps its previous items.
                pieChart.ItemsSource = items.OrderByDescending(a => a.Total).Take(9).ToArray();
            }
            catch (Exception)
            { }
            finally
            { isLoading = false; }
        }

        public void DeActive()
        {
            timer.Stop();
        }

        public void Active()
        {
            LoadData();
            timer.Start();
        }

        /// <summary>
        /// Maps each listed full station name to its short form; any other name, null included,
        /// comes back unchanged.
        /// </summary>
        private string GetSimplifyStationName(string name)
        {
            switch (name)
            {
                case "牛首山风场":
                    return "牛首山";
                case "香山风场":
                    return "香山";
                case "麻黄山风场":
                    return "麻黄山";
                case "青山风场":
                    return "青山";
                case "石板泉风场":
                    return "石板泉";
                case "大武口光伏电站":
                    return "大武口";
                case "平罗光伏电站":
                    return "平罗";
                case "马场湖光伏电站":
                    return "马场湖";
                case "宣和光伏电站":
                    return "宣和";
                default:
                    return name;
            }
        }

    }

    public class AlertSummaryItem
    {
        private string _tickerSymbol;
        private decimal _sumValue;
        public AlertSummaryItem(string tickerSymbol, decimal sumValue)
        {
            this.TickerSymbol = tickerSymbol;
            this.SumValue = sumValue;
        }

        public string TickerSymbol
        {
            get { return _tickerSymbol; }
            set
            {
                // A null symbol is stored as an empty string, so TickerSymbol never returns null.
                if (value == null)
                {
                    value = string.Empty;
                }
                _tickerSymbol = value;
            }
        }

        public decimal SumValue
        {
            get { return _sumValue; }
            set
            {
                _sumValue = value;
            }
        }
    }

}
