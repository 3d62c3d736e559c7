/*
 * Shows ClientCache's ranking data in rankList. The data is loaded at construction and then
 * reassigned every six seconds by a DispatcherTimer. A double-clicked row's ObjectName is passed
 * out through RankItemDoubleClick.
 */
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// RankingList.xaml 的交互逻辑
    /// </summary>
    public partial class RankingList : UserControl
    {
        DispatcherTimer timer;
        public RankingList()
        {
            InitializeComponent();
            LoadData();
            // Ticks run on the UI dispatcher, so each reload touches rankList from the thread that
            // owns it.
            timer = new DispatcherTimer()
            {
                Interval= new TimeSpan(0, 0, 0, 6, 0)
            };
            timer.Tick += new EventHandler(timer_tick);
            timer.Start();
        }

        bool isLoading = false;

        private void timer_tick(object sender, EventArgs e)
        {
            if (isLoading)
                return;

            LoadData();
        }

        /// <summary>
        /// Rebinds ItemsSource to whatever ClientCache currently returns. Any exception is
        /// swallowed, and isLoading is cleared in every case.
        /// </summary>
        private void LoadData()
        {
            isLoading = true;
            try
            {
                rankList.ItemsSource = ClientCache.Instance.RankListData;
            }
            catch (Exception) { }
            finally { isLoading = false; }
        }

        public void DeActive()
        {
            timer.Stop();
        }

        /// <summary>
        /// Reloads immediately rather than waiting up to six seconds for the first tick after
        /// DeActive.
        /// </summary>
        public void Active()
        {
            LoadData();
            timer.Start();
        }

        public event EventHandler RankItemDoubleClick;

        private void rankList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var rankList = sender as ListView;
            if(rankList!=null)
            {
                var model = rankList.SelectedItem as RankingModel;
                if(model!=null)
                {
                    RankItemDoubleClick(model.ObjectName, e);
                }
            }
        }
    }
}
