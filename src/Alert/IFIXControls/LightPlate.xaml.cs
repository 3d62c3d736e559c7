/*
 * Counts unconfirmed alerts from ClientCache.Instance.AlertInfos into a fixed set of AlertBlock
 * tiles, showing per tile the count and the highest numeric rank. Every 3 seconds LoadData zeroes
 * all tiles. Then, for each unconfirmed alert, BlockMatch picks a tile from Category1 and
 * Category2, adds one to its count and raises its rank through RankCompare. Active reloads at once
 * and restarts the timer, and DeActive stops it. Double-clicking a tile raises AlertBlockClick
 * with that tile as sender.
 */
using SYTERIA.Data;
using SYTERIA.IFIXControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// LightPlate.xaml 的交互逻辑
    /// </summary>
    public partial class LightPlate : UserControl
    {
        private DispatcherTimer timer;
        public LightPlate()
        {
            InitializeComponent();
            timer = new System.Windows.Threading.DispatcherTimer() { Interval = new TimeSpan(0, 0, 0, 3, 0) };
            timer.Tick += new EventHandler(timer_tick);
            // No load runs here, so the first counts appear only after the first 3-second tick.
            timer.Start();
        }

        private bool isLoading = false;
        void timer_tick(object sender, EventArgs e)
        {
            // Skips a tick while a load is still running.
            if (isLoading)
            { return; }
            LoadData();
        }
        private void LoadData()
        {
            isLoading = true;
            try
            {
                IList<AlertInfo> alertInfos = null;
                // If the cache is null, the tiles are not reset and keep their last counts.
                if (ClientCache.Instance.AlertInfos != null)
                    alertInfos = ClientCache.Instance.AlertInfos.Where(q => q.IsConfirmed == false).ToList();
                if (alertInfos != null)
                {
                    ResetAlertBlock();
                    foreach (var item in alertInfos)
                    {
                        AlertBlock block = BlockMatch(item.Category1, item.Category2);
                        if (block != null)
                        {
                            block.AlertNumber = block.AlertNumber + 1;
                            // Example: unconfirmed alerts of ranks "2", "3" and "1" on one tile
                            // give AlertNumber 3 and Rank "3".
                            if (RankCompare(item.Rank, block.Rank)) block.Rank = item.Rank;
                        }
                    }
                }

            }
            catch (Exception)
            { }
            finally
            { isLoading = false; }
        }

        /// <summary>
        /// Chooses the tile group from the first category; an unknown first category returns null,
        /// and that alert is not counted on any tile.
        /// </summary>
        private AlertBlock BlockMatch(string c1, string c2)
        {
            switch (c1)
            {
                case "windturbine":
                    return MatchWindturbineBlock(c2);
                case "custom":
                    return MatchCustomBlock(c2);
                case "GF":
                    return MatchGFBlock(c2);
                case "SYZ":
                    return MatchSYZBlock(c2);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Any unlisted wind turbine subcategory, null included, lands in w_other.
        /// </summary>
        private AlertBlock MatchWindturbineBlock(string category)
        {
            switch (category)
            {
                case "bj":
                    return w_bj;
                case "blq":
                    return w_blq;
                case "bpq":
                    return w_bpq;
                case "clx":
                    return w_clx;
                case "dw":
                    return w_dw;
                case "fdj":
                    return w_fdj;
                case "jcjr":
                    return w_jcjr;
                case "kz":
                    return w_kz;
                case "other":
                    return w_other;
                case "ph":
                    return w_ph;
                case "xb":
                    return w_xb;
                case "yl":
                    return w_yl;
                case "yy":
                    return w_yy;
                case "zz":
                    return w_zz;
                default:
                    return w_other;
            }
        }

        /// <summary>
        /// Codes "3" and "4" share c_line; any other code returns null, so the alert is dropped
        /// rather than counted in an other tile.
        /// </summary>
        private AlertBlock MatchCustomBlock(string category)
        {
            switch (category)
            {
                case "1":
                    return c_windturbine;
                case "2":
                    return c_station;
                case "3":
                    return c_line;
                case "4":
                    return c_line;
                case "5":
                    return c_electrical;
                default:
                    return null;
            }
        }

        private AlertBlock MatchGFBlock(string category)
        {
            switch (category)
            {
                case "nbq":
                    return g_nbq;
                case "gfdw":
                    return g_dw;
                default:
                    // Anything other than the two listed codes counts as g_other.
                    return g_other;
            }
        }

        /// <summary>
        /// Only SYZKG and SYZBJ have their own tiles; every other code, null included, counts
        /// toward s_sg.
        /// </summary>
        private AlertBlock MatchSYZBlock(string category)
        {
            switch (category)
            {
                case "SYZKG":
                    return s_kg;
                case "SYZBJ":
                    return s_pt;
                default:
                    return s_sg;
            }
        }


        /// <summary>
        /// Zeroes all 24 tiles before a recount; Rank "0" is the floor that RankCompare must beat.
        /// </summary>
        private void ResetAlertBlock()
        {
            w_bj.AlertNumber = 0; w_bj.Rank = "0";
            w_blq.AlertNumber = 0; w_blq.Rank = "0";
            w_bpq.AlertNumber = 0; w_bpq.Rank = "0";
            w_clx.AlertNumber = 0; w_clx.Rank = "0";
            w_dw.AlertNumber = 0; w_dw.Rank = "0";
            w_fdj.AlertNumber = 0; w_fdj.Rank = "0";
            w_jcjr.AlertNumber = 0; w_jcjr.Rank = "0";
            w_kz.AlertNumber = 0; w_kz.Rank = "0";
            w_other.AlertNumber = 0; w_other.Rank = "0";
            w_ph.AlertNumber = 0; w_ph.Rank = "0";
            w_xb.AlertNumber = 0; w_xb.Rank = "0";
            w_yl.AlertNumber = 0; w_yl.Rank = "0";
            w_yy.AlertNumber = 0; w_yy.Rank = "0";
            w_zz.AlertNumber = 0; w_zz.Rank = "0";
            g_dw.AlertNumber = 0; g_dw.Rank = "0";
            g_nbq.AlertNumber = 0; g_nbq.Rank = "0";
            g_other.AlertNumber = 0; g_other.Rank = "0";
            s_kg.AlertNumber = 0; s_kg.Rank = "0";
            s_pt.AlertNumber = 0; s_pt.Rank = "0";
            s_sg.AlertNumber = 0; s_sg.Rank = "0";
            c_electrical.AlertNumber = 0; c_electrical.Rank = "0";
            c_line.AlertNumber = 0; c_line.Rank = "0";
            c_station.AlertNumber = 0; c_station.Rank = "0";
            c_windturbine.AlertNumber = 0; c_windturbine.Rank = "0";
        }

        /// <summary>
        /// True only when both strings parse as integers and r1 is greater. A non-numeric rank
        /// never replaces the tile's rank, and because tiles start at "0", ranks of 0 or below
        /// leave it at "0".
        /// </summary>
        private bool RankCompare(string r1, string r2)
        {
            int i1;
            if (!int.TryParse(r1, out i1))
                return false;
            int i2;
            if (!int.TryParse(r2, out i2))
                return false;
            return i1 > i2;
        }

        /// <summary>
        /// 双击AlertBlock
        /// </summary>
        public event EventHandler AlertBlockClick;

        private void AlertBlock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.AlertBlockClick != null)
            {
                // Raised on double-click, with the tile itself as sender.
                this.AlertBlockClick(sender, e);

            }
        }

        /// <summary>
        /// 全确认
        /// </summary>
        public void ConfirmAll()
        {
            // Only clears the tiles locally; the next LoadData recounts from the cache, so tiles
            // come back for any alert the cache still holds as unconfirmed.
            ResetAlertBlock();
        }

        public void DeActive()
        {
            timer.Stop();
        }

        public void Active()
        {
            // Loads at once without checking isLoading, then restarts the 3-second cycle.
            LoadData();
            timer.Start();
        }
    }
}
