/*
 * Shows, for each station, the numbers from the cached SSPredictModels list. Entries flagged 1
 * become one StartBlock and entries flagged 0 become one ShutdownBlock, each placed in a row
 * chosen by the current hour. The constructor loads once and starts a five-minute DispatcherTimer.
 * Each tick refreshes the date header and, unless a load is in progress, clears every panel and
 * rebuilds it. Active and DeActive let a host restart or pause this refresh cycle.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SYTERIA.Data;

#endregion

namespace SYTERIA.IFIXControls
{
    /// <summary>
    ///     CurrentWork.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentWork
    {
        /// <summary>
        /// This flag is set for the whole of LoadData and cleared in its finally block, so a tick
        /// that arrives while it is set skips the clear-and-reload step.
        /// </summary>
        private bool isLoading = false;

        public CurrentWork()
        {
            InitializeComponent();
            // The first load runs before the timer exists, so the board fills at once instead of
            // waiting for the first tick.
            LoadData();

            // TimeSpan(0, 0, 5, 0) is days, hours, minutes and seconds, so the board refreshes
            // every five minutes.
            timer = new DispatcherTimer
                        {
                            Interval = new TimeSpan(0, 0, 5, 0)
                        };
            timer.Tick += timer_tick;
            timer.Start();
        }

        private void timer_tick(object sender, EventArgs e)
        {
            today = DateTime.Now;
            // The header is set only here, so until the first tick it keeps what the markup gives
            // it. Its text is the month, 月, the day, 日, a full-width comma and the weekday text
            // from CommonMethod.DayOfWeek.
            txtToday.Text = string.Format("{0}月{1}日，{2}", today.Month, today.Day, CommonMethod.DayOfWeek(today));

            if (isLoading)
                return;
            // LoadData only adds blocks, so the panels must be emptied first, or each tick would
            // stack duplicates.
            ClearBlocks();
            LoadData();
        }

        /// <summary>
        /// Each panel name pairs a station prefix (MH, NS, QS, SB, XS) with a row suffix. A is for
        /// hours 7–11, P for hours 12–17 and E for all other hours, matching the branches in
        /// LoadData.
        /// </summary>
        private void ClearBlocks()
        {
            spnlMHA.Children.Clear();
            spnlMHE.Children.Clear();
            spnlMHP.Children.Clear();

            spnlNSA.Children.Clear();
            spnlNSE.Children.Clear();
            spnlNSP.Children.Clear();

            spnlQSA.Children.Clear();
            spnlQSE.Children.Clear();
            spnlQSP.Children.Clear();

            spnlSBA.Children.Clear();
            spnlSBE.Children.Clear();
            spnlSBP.Children.Clear();

            spnlXSA.Children.Clear();
            spnlXSE.Children.Clear();
            spnlXSP.Children.Clear();
        }

        private void LoadData()
        {
            isLoading = true;
            try
            {
                // The list is read from the shared cache on every load, so each reload shows
                // whatever the cache holds at that moment.
                IList<SSPredictModel> sspredict = ClientCache.Instance.SSPredictModels;
                // A null or empty list leaves every panel empty, without error.
                if (sspredict != null && sspredict.Count > 0)
                {
                    //mhs 启机
                    string[] ids =
                        sspredict.Where(q => q.StationId == "MHS_FDC" && q.SSFlag == 1).Select(q => q.Num).ToArray();
                    // A station's numbers are joined with commas, so entries numbered 3 and 7
                    // become one block labelled "3,7". An empty result adds no block, so a station
                    // with no matching entries adds nothing to its rows.
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new StartBlock(string.Join(",", ids));
                        // Hours 7–11 go to the morning row and 12–17 to the afternoon row. Every
                        // other hour goes to the evening row, including 0–6 and 18–23.
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlMHA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlMHP.Children.Add(block);
                        else //晚上
                            spnlMHE.Children.Add(block);
                    }
                    //mhs 停机
                    ids =
                        sspredict.Where(q => q.StationId == "MHS_FDC" && q.SSFlag == 0).Select(q => q.Num).ToArray();
                    // Shutdown entries use SSFlag 0 and go to the same row as the station's start
                    // block, after it. A row can therefore hold a start block followed by a
                    // shutdown block.
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new ShutdownBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlMHA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlMHP.Children.Add(block);
                        else //晚上
                            spnlMHE.Children.Add(block);
                    }
                    //NSS 启机
                    ids =
                        sspredict.Where(q => q.StationId == "NSS_FDC" && q.SSFlag == 1).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new StartBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlNSA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlNSP.Children.Add(block);
                        else //晚上
                            spnlNSE.Children.Add(block);
                    }
                    //NSS停机
                    ids =
                        sspredict.Where(q => q.StationId == "NSS_FDC" && q.SSFlag == 0).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new ShutdownBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlNSA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlNSP.Children.Add(block);
                        else //晚上
                            spnlNSE.Children.Add(block);
                    }
                    //QS 启机
                    ids =
                        sspredict.Where(q => q.StationId == "QS_FDC" && q.SSFlag == 1).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new StartBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlQSA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlQSP.Children.Add(block);
                        else //晚上
                            spnlQSE.Children.Add(block);
                    }
                    //QS停机
                    ids =
                        sspredict.Where(q => q.StationId == "QS_FDC" && q.SSFlag == 0).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new ShutdownBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlQSA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlQSP.Children.Add(block);
                        else //晚上
                            spnlQSE.Children.Add(block);
                    }
                    //SBS 启机
                    ids =
                        sspredict.Where(q => q.StationId == "SBQ_FDC" && q.SSFlag == 1).Select(q => q.Num).ToArray();
                    // The station id tested here is SBQ_FDC, and it feeds the SB panels.
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new StartBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlSBA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlSBP.Children.Add(block);
                        else //晚上
                            spnlSBE.Children.Add(block);
                    }
                    //SBS停机
                    ids =
                        sspredict.Where(q => q.StationId == "SBQ_FDC" && q.SSFlag == 0).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new ShutdownBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlSBA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlSBP.Children.Add(block);
                        else //晚上
                            spnlSBE.Children.Add(block);
                    }
                    //XS 启机
                    ids =
                        sspredict.Where(q => q.StationId == "XS_FDC" && q.SSFlag == 1).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new StartBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlXSA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlXSP.Children.Add(block);
                        else //晚上
                            spnlXSE.Children.Add(block);
                    }
                    //XS停机
                    ids =
                        sspredict.Where(q => q.StationId == "XS_FDC" && q.SSFlag == 0).Select(q => q.Num).ToArray();
                    if (ids != null && ids.Length > 0)
                    {
                        var block = new ShutdownBlock(string.Join(",", ids));
                        if (DateTime.Now.Hour > 6 && DateTime.Now.Hour < 12) //上午
                            spnlXSA.Children.Add(block);
                        else if (DateTime.Now.Hour >= 12 && DateTime.Now.Hour < 18) //下午
                            spnlXSP.Children.Add(block);
                        else //晚上
                            spnlXSE.Children.Add(block);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The flag is cleared even after an exception, which the empty catch discards. A
                // failed load can leave the panels partly filled, and later ticks try the load
                // again.
                isLoading = false;
            }
        }

        /// <summary>
        /// Each tick sets this to the tick time, and it is read only to build the header text.
        /// </summary>
        private DateTime today;
        private DispatcherTimer timer;

        /// <summary>
        /// Only the timer stops. The blocks already shown stay on screen, and nothing reloads until
        /// Active is called.
        /// </summary>
        public void DeActive()
        {
            timer.Stop();
        }

        /// <summary>
        /// Clears and reloads at once instead of waiting for the next tick, then starts the timer
        /// again.
        /// </summary>
        public void Active()
        {
            ClearBlocks();
            LoadData();
            timer.Start();
        }
    }
}
